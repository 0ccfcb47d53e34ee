/*
 * Tests drive the menu scene through the GameTest harness: each one seeds PlayerPrefs, calls
 * Launch, feeds text commands ("click", "wait", "key", "swipe") to Do, then checks the current
 * Menu, active objects, label texts, saved prefs and the shared Log. Prefs written before Launch
 * stand in for a saved game, so the order of seeding and launching matters. Later tests build on
 * facts shown earlier, for example that browsing is ignored until a bus has finished arriving.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

/// <summary>The menu scene: launch, bus choice, play, options, market, leaderboards, quit, billing.</summary>
public class MenuTests : GameTest
{
    [Fact]
    public void LaunchOpensTheMainMenuSignsInAndShowsTheSavedTotals()
    {
        // Turkish UI culture is set before Launch so localization picks Türkçe, then reset after
        // the wait so the culture cannot leak into later assertions or tests.
        CultureInfo.CurrentUICulture = new CultureInfo("tr-TR");
        PlayerPrefs.SetInt("TotalCoin", 120);
        PlayerPrefs.SetInt("Highscore", 45);
        Launch();
        Do("wait 1");
        CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;

        Assert.Equal(UIManager.Menus.MainMenu, Menu);
        Assert.True(Active("PanelMainMenu") != null);
        string log = Log.ToString();
        Assert.Contains("Play Games activated", log);
        Assert.Contains("Authenticated, checking achievements", log);
        Assert.Equal("Türkçe", Localization.language);
        Assert.Equal(SleepTimeout.NeverSleep, UnityEngine.Screen.sleepTimeout);
        Assert.Equal("50.00 Fps", Label("FpsLabel"));
        Assert.Equal("120", Label("TotalCoinLabel"));
        Assert.Equal("45", Label("HighscoreLabel"));
    }

    /// <summary>
    /// Covers both start paths: a first run saves and selects Metrobus1, while a later run restores
    /// whichever bus the prefs mark as selected.
    /// </summary>
    [Fact]
    public void FirstPlaySelectsThePriorityOneBusAndLaterPlaysTheSavedOne()
    {
        Launch(firstPlay: true);
        Assert.Equal("Metrobus1", PlayerPrefs.GetString("SelectedCar"));
        Assert.Equal(PlayerCarData.States.Selected, PlayerCarSelection.Instance.OnFocusCar.CurrentState);

        // Both the SelectedCar name and that bus's state key are seeded, and selectedMetrobusNum
        // then reads 2.
        PlayerPrefs.SetString("SelectedCar", "Metrobus2");
        PlayerPrefs.SetInt("Metrobus2CurrentState", (int)PlayerCarData.States.Selected);
        Launch();
        Assert.Equal("Metrobus2", PlayerCarSelection.Instance.OnFocusCar.CarName);
        Assert.Equal(2, GameStateManager.selectedMetrobusNum);
    }

    /// <summary>
    /// Each row joins several commands with '|', split into separate Do steps; the rows cover the
    /// direct play button, play from the market, and a double tap.
    /// </summary>
    [Theory]
    [InlineData("click ButtonPlay")]
    [InlineData("click ButtonMarket|click ButtonMarketPlay")]
    [InlineData("click ButtonPlayDoubleTap|click ButtonPlayDoubleTap")]
    public void PlayLoadsTheGameScene(string commands)
    {
        Launch();
        Do(commands.Split('|'));
        // The short wait gives the scene load time to finish before loadedLevel is read.
        Do("wait 0.1");
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void TwoTapsFurtherApartThanTheIntervalDoNotPlay()
    {
        Launch();
        // A 0.5 second gap is wider than the double-tap interval, so the second tap starts a new
        // count and level 0 stays loaded.
        Do("click ButtonPlayDoubleTap", "wait 0.5", "click ButtonPlayDoubleTap", "wait 0.1");
        Assert.Equal(0, Application.loadedLevel);
    }

    [Fact]
    public void OptionsSetAndSaveVolumesAndSteeringAndGoBack()
    {
        // Seeding acceleration steering makes the options screen open with the acceleration marker
        // shown and the arrow marker hidden.
        PlayerPrefs.SetInt("InputType", (int)InputControls.InputTypes.Acceleration);
        Launch();
        Do("click ButtonOptions");
        Assert.Equal(UIManager.Menus.OptionsMenu, Menu);
        Assert.Null(Active("ArrowControlSelected"));
        Assert.NotNull(Active("AccControlSelected"));

        Do("click ButtonMusic 0.3", "click ButtonSoundFx 0");
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("MusicVolume"));
        Assert.Equal(0.3f, SoundControls.Instance.Music.volume);
        Assert.False(SoundControls.IsSoundFxOn);

        // Each control click flips the saved InputType between its two values, as the following
        // asserts show.
        Do("click ButtonControlAcc");
        Assert.Equal((int)InputControls.InputTypes.Button, PlayerPrefs.GetInt("InputType"));
        Assert.NotNull(Active("ArrowControlSelected"));
        Do("click ButtonControlArrows");
        Assert.Equal((int)InputControls.InputTypes.Acceleration, PlayerPrefs.GetInt("InputType"));

        Do("click ButtonOptionsBack");
        Assert.Equal(UIManager.Menus.MainMenu, Menu);
        // Escape in a submenu only returns to the main menu and requests no quit, unlike escape on
        // the main menu itself.
        Do("click ButtonOptions", "key escape");
        Assert.Equal(UIManager.Menus.MainMenu, Menu);
        Assert.False(EngineHost.QuitRequested);
    }

    [Fact]
    public void MarketShowsTheBusAndBrowsesWithWrapAround()
    {
        Launch();
        Do("click ButtonMarket");
        Assert.Equal(UIManager.Menus.MarketMenu, Menu);
        Assert.Equal("Metrobus", Label("CarNameLabel"));
        Assert.Equal("0", Label("LevelNumLabel"));
        // The slider shows max speed out of 160, so 100 gives 0.625, compared to three decimals.
        Assert.Equal(100f / 160f, Active("MenuMaxSpeedSlider").GetComponent<UISlider>().value, 3);
        Assert.Equal("0", Label("NitroCostLabel"));
        Assert.Null(Active("CostLabel"));

        // The 0.6 second wait lets the bus finish arriving;
        // BrowsingIsIgnoredWhileTheBusIsStillComingIn shows that earlier clicks are dropped.
        Do("click ButtonNextCar", "wait 0.6");
        Assert.Equal("Metrobus2", PlayerCarSelection.Instance.OnFocusCar.CarName);
        Assert.NotNull(Active("ButtonPurchaseCar"));
        Assert.Equal("500", Label("CostLabel"));

        Do("click ButtonNextCar", "wait 0.6");
        Assert.Null(Active("ButtonPurchaseCar"));
        Assert.Null(Active("CostLabel"));
        Assert.NotNull(Active("ButtonPurchaseAkarus"));
        Assert.Equal("Akarus", Label("CarNameLabel"));

        Do("click ButtonMarketBack");
        Assert.Equal(UIManager.Menus.MainMenu, Menu);
        // Swiping on the main menu also browses and saves SelectedCar. From Akarus (Metrobus3), a
        // right swipe wraps forward to Metrobus1 and a left swipe wraps back to Metrobus3.
        Do("swipe right", "wait 0.6");
        Assert.Equal("Metrobus1", PlayerCarSelection.Instance.OnFocusCar.CarName);
        Assert.Equal("Metrobus1", PlayerPrefs.GetString("SelectedCar"));
        Do("swipe left", "wait 0.6");
        Assert.Equal("Metrobus3", PlayerCarSelection.Instance.OnFocusCar.CarName);

        Do("click ButtonMarket", "key escape");
        Assert.Equal(UIManager.Menus.MainMenu, Menu);
    }

    [Fact]
    public void BrowsingIsIgnoredWhileTheBusIsStillComingIn()
    {
        Launch();
        Do("click ButtonMarket", "click ButtonNextCar", "click ButtonNextCar");
        Assert.Equal("Metrobus2", PlayerCarSelection.Instance.OnFocusCar.CarName);
    }

    [Fact]
    public void PurchaseBuysWithCoinsAndSelectsTheBus()
    {
        // 600 coins minus the 500 price leaves 100, which is checked in prefs, in the label and in
        // the analytics line.
        PlayerPrefs.SetInt("TotalCoin", 600);
        Launch();
        Do("click ButtonMarket", "click ButtonNextCar", "click ButtonPurchaseCar");
        PlayerCarData bus = PlayerCarSelection.Instance.OnFocusCar;
        Assert.Equal(PlayerCarData.States.Selected, bus.CurrentState);
        Assert.Equal(100, PlayerPrefs.GetInt("TotalCoin"));
        Assert.Equal("100", Label("TotalCoinLabel"));
        Assert.Equal(2, GameStateManager.selectedMetrobusNum);
        Assert.Contains("analytics: P, Limousine Metrobus, 500, 100", Log.ToString());

        Do("click ButtonUpgradeNitro", "click ButtonUpgradeNitro");
        // Once bought, the label shows the full name instead of the "Metrobus" shown for the
        // default bus.
        Assert.Equal("Limousine Metrobus", Label("CarNameLabel"));
        // Each upgrade level adds 0.2 to the slider, so two clicks give 0.4.
        Assert.Equal(0.4f, Active("NitroSlider").GetComponent<UISlider>().value, 3);
        Assert.Equal(2, PlayerPrefs.GetInt("Metrobus2NitroUpgradeLevel"));
        Assert.Equal(55f, PlayerPrefs.GetFloat("Metrobus2NitroSpeed"));
        // Upgrade levels are stored per bus, so Metrobus1 keeps level 0.
        Assert.Equal(0, PlayerPrefs.GetInt("Metrobus1NitroUpgradeLevel"));
    }

    [Fact]
    public void PurchaseWithoutEnoughCoinsBuysNothingAndSoundsIt()
    {
        // One coin short of the 500 price: the bus stays locked, the balance is unchanged, a sound
        // plays and nothing goes to analytics.
        PlayerPrefs.SetInt("TotalCoin", 499);
        Launch();
        Do("click ButtonMarket", "click ButtonNextCar", "click ButtonPurchaseCar");
        Assert.Equal(PlayerCarData.States.Lock, PlayerCarSelection.Instance.OnFocusCar.CurrentState);
        Assert.Equal(499, PlayerPrefs.GetInt("TotalCoin"));
        Assert.Contains("sound: NotEnoughCoin", Log.ToString());
        Assert.DoesNotContain("analytics: P", Log.ToString());
    }

    /// <summary>
    /// Each row gives the upgrade button, its slider, the level key, the stat key, and the stat
    /// expected after a single upgrade of Metrobus1.
    /// </summary>
    [Theory]
    [InlineData("ButtonUpgradeNitro", "NitroSlider", "Metrobus1NitroUpgradeLevel", "Metrobus1NitroSpeed", 45f)]
    [InlineData("ButtonUpgradeMaxSpeed", "MaxSpeedSlider", "Metrobus1MaxSpeedUpgradeLevel", "Metrobus1MaxSpeed", 104f)]
    [InlineData("ButtonUpgradeHandling", "HandlingSlider", "Metrobus1HandlingUpgradeLevel", "Metrobus1Handling", 9f)]
    public void UpgradesRaiseTheStatUpToLevelFive(string button, string slider, string key, string statKey, float stat)
    {
        Launch();
        Do("click ButtonMarket", "click " + button);
        Assert.Equal(1, PlayerPrefs.GetInt(key));
        Assert.Equal(stat, PlayerPrefs.GetFloat(statKey));
        Assert.Equal(0.2f, Active(slider).GetComponent<UISlider>().value, 3);
        // Four more clicks reach the cap of 5 (slider 1.0), after which the button is hidden.
        for (int i = 0; i < 4; i++) Do("click " + button);
        Assert.Equal(5, PlayerPrefs.GetInt(key));
        Assert.Equal(1f, Active(slider).GetComponent<UISlider>().value);
        Assert.Null(Active(button));
    }

    [Fact]
    public void LeaderboardsShowTheScoresThatGamesReported()
    {
        // A run that hits a roadblock ends the game and records BestDistance; escape then returns
        // to the menu, where both services should report that same distance.
        Drive();
        ObstacleAhead(ObstacleProperties.ObstacleTypes.RoadBlock);
        Do("wait 1", "click ButtonOpenGameOverMenu", "key escape", "wait 0.1");
        int distance = PlayerPrefs.GetInt("BestDistance");
        Do("click ButtonShowLeaderboard", "click ShowLeaderboard");
        Assert.Contains("Play Games leaderboard YOUR_LEADERBOARD_ID: " + distance, Log.ToString());
        Assert.Contains("Game Center leaderboard YOUR_LEADERBOARD_ID: " + distance, Log.ToString());
    }

    [Fact]
    public void EscapeOnTheMainMenuQuits()
    {
        Launch();
        Do("key escape");
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void BillingIsSupportedAndAnUnpaidAkarusStaysLocked()
    {
        Launch();
        Do("wait 0.1");
        Assert.True(IABilling.isBillingSupported);
        Assert.Contains("Is akarus purchased? False", Log.ToString());

        // From Metrobus1, the previous button wraps to Akarus. The purchase request fails in this
        // setup and logs purchaseFailedEvent, leaving the bus locked.
        Do("click ButtonMarket", "click ButtonPreviousCar", "click ButtonPurchaseAkarus", "wait 0.1");
        Assert.Contains("purchaseFailedEvent", Log.ToString());
        Assert.Equal(PlayerCarData.States.Lock, PlayerCarSelection.Instance.OnFocusCar.CurrentState);

        // Firing the success callback by hand unlocks Akarus, selects it, saves Metrobus3 and
        // hides its purchase button.
        GoogleIABManager.PurchaseSucceededForTest(IABilling.skuBuyAkarus);
        Assert.True(IABilling.IsAkarusPurchased);
        Assert.Equal(PlayerCarData.States.Selected, PlayerCarSelection.Instance.OnFocusCar.CurrentState);
        Assert.Equal("Metrobus3", PlayerPrefs.GetString("SelectedCar"));
        Assert.Null(Active("ButtonPurchaseAkarus"));
    }

    [Fact]
    public void InventoryExampleEquipsAtStartAndOnClick()
    {
        Launch();
        InvEquipment equipment = Find<InvEquipment>();
        Assert.Equal(1, equipment.GetItem(InvBaseItem.Slot.Head).id);
        Assert.Contains("Ticket Punch", Label("HandsSlot"));
        Assert.Null(Find<EquipItems>());

        // EquipRandomItem picks items at random, so the loop clicks up to 20 times until gloves
        // appear, and the assert fails if they never do.
        for (int i = 0; i < 20 && !Label("HandsSlot").Contains("Gloves"); i++) Do("click EquipRandomItem");
        Assert.Contains("Driving Gloves", Label("HandsSlot"));
    }
}
