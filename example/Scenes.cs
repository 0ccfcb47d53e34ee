/*
 * Register hands each scene's builder to EngineHost, and each builder lays out its scene from
 * scratch with the Kit helpers. BuildMenu and BuildGame both start with Begin, which makes the
 * state manager, UI root and UI manager, and later call Managers to create and cross-wire the
 * managers both scenes share. After that, each builder adds its own panels, labels and buttons and
 * fills in the rest of the shared managers' references. BuildGame also builds pools of inactive
 * obstacles, pickups, coin groups, passengers and savers, plus three themes of road parts. The
 * static themeGen field must be set before DriveParts or Saver runs, because both read it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.Cameras;
using UnityStandardAssets.Vehicles.Car;
using static Kit;

/// <summary>
/// The two scenes, built from the game's own scripts with the values a scene would hold:
/// scnMenu (build index 0) and scnGame (build index 1). Art is left out: objects are blank,
/// sounds are named clips and animation clips hold only their length and events.
/// </summary>
internal static class Scenes
{
    /// <summary>
    /// The scene names that Register pairs with build indices 0 and 1; Program's ScreenText maps
    /// loadedLevel 0 to Menu and any other level to Game.
    /// </summary>
    internal const string Menu = "scnMenu";
    internal const string Game = "scnGame";

    /// <summary>
    /// Set only by BuildGame, before the buses, savers and yellow areas that read it are built.
    /// BuildMenu never sets it, so after a game scene it still points at that scene's generator.
    /// </summary>
    private static ThemeGenerator themeGen;

    /// <summary>
    /// Per-bus stock values that Bus copies onto a PlayerCarData.
    /// </summary>
    private sealed class BusSpec
    {
        public string CarName, MarketName;
        public int Priority;
        public float Cost, MinSpeed, MaxSpeed, Handling, Acceleration, NitroSpeed;
    }

    /// <summary>
    /// Array order is the bus order everywhere: Icons, the cars arrays and autoCam.targetMetrobus
    /// are all indexed alike, and index 0 becomes CurrentPlayerCar in both scenes.
    /// </summary>
    private static readonly BusSpec[] Buses =
    {
        new BusSpec { CarName = "Metrobus1", MarketName = "Metrobus", Priority = 1, Cost = 0, MinSpeed = 30, MaxSpeed = 100, Handling = 8, Acceleration = 0.6f, NitroSpeed = 40 },
        new BusSpec { CarName = "Metrobus2", MarketName = "Limousine Metrobus", Priority = 2, Cost = 500, MinSpeed = 35, MaxSpeed = 110, Handling = 9, Acceleration = 0.7f, NitroSpeed = 45 },
        new BusSpec { CarName = "Metrobus3", MarketName = "Akarus", Priority = 3, Cost = 0, MinSpeed = 40, MaxSpeed = 120, Handling = 10, Acceleration = 0.8f, NitroSpeed = 50 },
    };

    /// <summary>
    /// Builders are passed, not called, so each scene's objects are made only when EngineHost loads
    /// that scene.
    /// </summary>
    internal static void Register()
    {
        // The menu's build index is 0, which is what Program reads back through
        // Application.loadedLevel.
        EngineHost.RegisterScene(Menu, 0, BuildMenu);
        EngineHost.RegisterScene(Game, 1, BuildGame);
    }

    // ------------------------------------------------------------------ shared parts

    private static SoundControls Sounds(GameStateManager gsm)
    {
        // A root object; every sound and source below becomes a child of it, so they share one
        // parent in the hierarchy.
        SoundControls s = Add<SoundControls>("SoundControls");
        Transform t = s.transform;
        s.GameStateMan = gsm;
        // Sound adds a UIPlaySound and Source adds an AudioSource, and each gets a clip named
        // after its object.
        s.Music = Source("Music", t);
        // Music starts on its own when the object wakes, and ScreenText reports its volume only
        // while it is playing.
        s.Music.playOnAwake = true;
        s.CarChangeSound = Sound("CarChange", t);
        s.NotEnoughCoinSound = Sound("NotEnoughCoin", t);
        s.ObstacleSlowdownSound = Sound("ObstacleSlowdown", t);
        // Each random-pick array holds one clip with the same name as its player object, so a pick
        // from it always returns that clip.
        s.ObstacleSlowdown = new[] { Clip("ObstacleSlowdown") };
        s.PassengerSavingDialog = Sound("PassengerSavingDialog", t);
        s.PassengerSavingDialogs = new[] { Clip("PassengerSavingDialog") };
        s.PassengerThrow = Sound("PassengerThrow", t);
        s.PassengerThrows = new[] { Clip("PassengerThrow") };
        s.PickupComing = Sound("PickupComing", t);
        s.HelicopterComing = Sound("HelicopterComing", t);
        s.HelicopterComings = new[] { Clip("HelicopterComing") };
        s.NitroInUse = Source("NitroInUse", t);
        s.OilEffect = Source("OilEffect", t);
        s.ObstacleCrashSound = Sound("ObstacleCrash", t);
        s.ObstacleCrash = new[] { Clip("ObstacleCrash") };
        s.RandomAmbianceSound = Sound("Ambiance", t);
        s.AmbianceSounds = new[] { Clip("Ambiance") };
        s.MotorWork = Sound("MotorWork", t);
        s.NitroPickup = Sound("NitroPickup", t);
        s.MagnetPickup = Sound("MagnetPickup", t);
        s.DoubleCoinPickup = Sound("DoubleCoinPickup", t);
        s.ShieldPickup = Sound("ShieldPickup", t);
        s.CollectCoin = Source("CollectCoin", t);
        s.TrafficOfficeSound = Sound("TrafficOffice", t);
        s.TrafficOfficeSounds = new[] { Clip("TrafficOffice") };
        s.HelicopterLoop = Source("HelicopterLoop", t);
        return s;
    }

    /// <summary>A bus with its data and upgrades; the game's buses also drive.</summary>
    private static PlayerCarData Bus(BusSpec spec, PlayerCarManager pcm, GameObject icon, bool menu)
    {
        // Every bus is a root object at local x 0, z 5, tagged Player, so all three start on the
        // same spot.
        GameObject go = Obj(spec.CarName, null, true, 0f, 5f, "Player");
        PlayerCarData data = go.AddComponent<PlayerCarData>();
        data.CarName = spec.CarName;
        data.MarketName = spec.MarketName;
        data.PriorityNumber = spec.Priority;
        data.Cost = spec.Cost;
        data.MinSpeed = spec.MinSpeed;
        data.MaxSpeed = spec.MaxSpeed;
        data.Handling = spec.Handling;
        data.Acceleration = spec.Acceleration;
        data.NitroSpeed = spec.NitroSpeed;
        // Nitro duration, slowdown speed and the XScale/ZScale footprint are the same for every
        // bus; only the BusSpec values differ.
        data.NitroDuration = 4;
        data.SlowdownSpeed = 10;
        data.XScale = 2.5f;
        data.ZScale = 10f;
        // CarGo points back at the bus's own object.
        data.CarGo = go;

        PlayerUpgradeData upgrades = go.AddComponent<PlayerUpgradeData>();
        // Upgrades are keyed by the market name, unlike PlayerCarData, which also holds CarName.
        upgrades.CarName = spec.MarketName;
        upgrades.PlayerCarMan = pcm;
        upgrades.MetrobusIcon = icon;
        // Each upgrade has five levels with the same step at each level: nitro 5, max speed 4 and
        // handling 1.
        upgrades.NitroUpgrade = new PlayerUpgradeData.UpgradeData { UpgradeValues = new float[] { 5, 5, 5, 5, 5 } };
        upgrades.MaxSpeedUpgrade = new PlayerUpgradeData.UpgradeData { UpgradeValues = new float[] { 4, 4, 4, 4, 4 } };
        upgrades.HandlingUpgrade = new PlayerUpgradeData.UpgradeData { UpgradeValues = new float[] { 1, 1, 1, 1, 1 } };
        // Fifteen level thresholds.
        var scores = new PlayerUpgradeData.UpgradeScoreValue[15];
        // Each level needs 15 more points than the one before: level 0 needs 30 and level 14 needs
        // 30 + 15 × 14 = 240.
        for (int i = 0; i < scores.Length; i++) scores[i] = new PlayerUpgradeData.UpgradeScoreValue { levelNum = i, score = 30 + 15 * i };
        upgrades.UpgradeScoreValues = scores;

        // Only menu buses get showroom parts; game buses get their drive parts from DriveParts
        // instead.
        if (menu)
        {
            // Clip names follow the car name, for example animMetrobus1MenuBringIn and
            // animMetrobus1MenuDismiss, each 0.5 s long and with no events.
            Anim(go, Clip("anim" + spec.CarName + "MenuBringIn", 0.5f), Clip("anim" + spec.CarName + "MenuDismiss", 0.5f));
            // A child spinner turning at speed 20.
            Add<SpinObject>("Turntable", go.transform).SpinSpeed = 20;
        }
        return data;
    }

    private static GameObject[] Icons(Transform parent)
    {
        // Index i of the result matches Buses[i], and Bus pairs each bus with its icon by that
        // index.
        var icons = new GameObject[Buses.Length];
        // Icons are labels that show the market name, so ScreenText lists them whenever their
        // panel is active.
        for (int i = 0; i < Buses.Length; i++) icons[i] = Label("Icon" + Buses[i].CarName, parent, Buses[i].MarketName).gameObject;
        return icons;
    }

    /// <summary>The managers both scenes hold, with the references they share.</summary>
    private sealed class Core
    {
        /// <summary>
        /// Fields are filled in stages: Begin sets Gsm, UiRoot and Ui, Managers fills the rest, and
        /// the scene builders read them afterwards.
        /// </summary>
        public GameStateManager Gsm;
        public UIManager Ui;
        public Transform UiRoot;
        public SoundControls Sounds;
        public InputControls Input;
        public CoinSystem Coins;
        public ScoreSystem Score;
        public PlayerCarManager Cars;
        public PlayerUpgradeControls Upgrades;
        public GameObject[] Icons;
    }

    /// <summary>
    /// Creates the state manager first so that its CurrentScene is set before any other manager of
    /// the scene exists.
    /// </summary>
    private static Core Begin(GameStateManager.SceneStates scene)
    {
        Core c = new Core { Gsm = Add<GameStateManager>("GameStateManager") };
        c.Gsm.CurrentScene = scene;
        // A plain holder; every panel of both scenes is parented under it.
        c.UiRoot = Obj("UI Root").transform;
        c.Ui = Add<UIManager>("UIManager");
        return c;
    }

    /// <summary>
    /// Sound, swipes, input, coins, score, the car manager and level progress (its bar under hud,
    /// the bus icons under iconPanel), wired to each other; each scene adds its own labels.
    /// </summary>
    private static void Managers(Core c, Transform hud, Transform iconPanel)
    {
        // Each manager gets its own root object named after its type.
        c.Sounds = Sounds(c.Gsm);
        SwipeManager swipe = Add<SwipeManager>("SwipeManager");
        // The swipe area value is handed over as it stands.
        swipe.SwipeScreenArea = 8;
        c.Input = Add<InputControls>("InputControls");
        c.Coins = Add<CoinSystem>("CoinSystem");
        c.Score = Add<ScoreSystem>("ScoreSystem");
        c.Cars = Add<PlayerCarManager>("PlayerCarManager");
        // CarMain shares an object with the car manager rather than getting its own.
        c.Cars.CarMainData = c.Cars.gameObject.AddComponent<CarMain>();
        c.Upgrades = Add<PlayerUpgradeControls>("PlayerUpgradeControls");
        c.Icons = Icons(iconPanel);

        // The level label, progress bar and star particle all sit under the hud parent: the main
        // menu panel in scnMenu and the hub in scnGame.
        c.Upgrades.LevelNumLabel = new[] { Label("LevelLabel", hud) };
        c.Upgrades.ProgressBarGo = Obj("ProgressBarGo", hud);
        c.Upgrades.ProgressBar = Add<UIProgressBar>("ProgressBar", c.Upgrades.ProgressBarGo.transform);
        c.Upgrades.StarParticle = Obj("StarParticle", hud).AddComponent<ParticleSystem>();
        // Equal to the 30 points set for level 0 in each bus's UpgradeScoreValues.
        c.Upgrades.TargetLevelScore = 30;
        // The same icon array that Bus later gives to each bus, one icon per bus.
        c.Upgrades.MetrobusIcons = c.Icons;
        c.Upgrades.PlayerCarMan = c.Cars;
        c.Upgrades.ScoreSys = c.Score;
        c.Upgrades.UiMan = c.Ui;

        c.Ui.GameStateMan = c.Gsm;
        c.Ui.InputControl = c.Input;
        c.Ui.PlayerCarMan = c.Cars;

        c.Input.SwipeManagerScript = swipe;
        c.Input.PlayerCarManScript = c.Cars;
        c.Input.UiManagerScript = c.Ui;
        c.Input.GameStateManScript = c.Gsm;
        c.Input.SoundControl = c.Sounds;

        // Every label array starts empty, never null. Each scene then replaces only the arrays it
        // has labels for: the menu sets the total-coin and highscore labels, and the game sets
        // current, in-game total, total score and highscore. CoinScoreLabels and
        // SavedPassengerLabels stay empty in both scenes.
        c.Coins.CurrentCoinLabels = new UILabel[0];
        c.Coins.InGameTotalCoinLabels = new UILabel[0];
        c.Coins.MenuTotalCoinLabels = new UILabel[0];
        c.Coins.PlayerCarMan = c.Cars;
        c.Coins.SoundControl = c.Sounds;

        c.Score.CoinScoreLabels = new UILabel[0];
        c.Score.SavedPassengerLabels = new UILabel[0];
        c.Score.TotalScoreLabels = new UILabel[0];
        c.Score.HighscoreLabels = new UILabel[0];
        c.Score.UiMan = c.Ui;

        // The state manager's references are set last, once every manager it points to exists.
        c.Gsm.UiManagerScript = c.Ui;
        c.Gsm.PlayerCarManScript = c.Cars;
        c.Gsm.CoinSystemScript = c.Coins;
        c.Gsm.ScoreSys = c.Score;
        c.Gsm.SoundControl = c.Sounds;
        c.Gsm.PlayerUpgradeControl = c.Upgrades;
    }

    // ------------------------------------------------------------------ scnMenu

    private static void BuildMenu()
    {
        // The bus selection wakes first: a menu that opens on the market shows its focused bus.
        PlayerCarSelection selection = Add<PlayerCarSelection>("PlayerCarSelection");
        // Begin runs after PlayerCarSelection has been added, so the selection comes first in the
        // scene.
        Core c = Begin(GameStateManager.SceneStates.MainMenu);
        // The menu has a bare tagged camera; the game's camera hangs under the AutoCam rig
        // instead.
        Add<Camera>("MainCamera").tag = "MainCamera";
        Transform ui = c.UiRoot;
        // All panels start inactive, so ScreenText shows none of their buttons or labels until
        // something activates a panel.
        GameObject main = Obj("PanelMainMenu", ui, false);
        GameObject market = Obj("PanelMarket", ui, false);
        GameObject loading = Obj("PanelLoading", ui, false);
        GameObject options = Obj("PanelOptionsMenu", ui, false);
        // Its text is fixed and never set anywhere else.
        Label("LoadingLabel", loading.transform, "Loading...");

        // Main menu
        UILabel mainCoins = Label("TotalCoinLabel", main.transform);
        UILabel highscore = Label("HighscoreLabel", main.transform);
        UILabel fps = Label("FpsLabel", main.transform);
        Button("ButtonPlay", main.transform);
        // The double-tap interval of 0.3 s is set on the ButtonEvents that Button added, the same
        // value that InputControls gets later.
        Button("ButtonPlayDoubleTap", main.transform).GetComponent<ButtonEvents>().DoubleTapInterval = 0.3f;
        Button("ButtonOptions", main.transform);
        Button("ButtonMarket", main.transform);
        Button("ButtonShowLeaderboard", main.transform);

        // Market
        UILabel marketCoins = Label("TotalCoinLabel", market.transform);
        UILabel carName = Label("CarNameLabel", market.transform);
        UILabel levelNum = Label("LevelNumLabel", market.transform);
        UISlider menuNitro = Slider("MenuNitroSlider", market.transform);
        UISlider menuMaxSpeed = Slider("MenuMaxSpeedSlider", market.transform);
        UISlider menuHandling = Slider("MenuHandlingSlider", market.transform);
        UIButton purchase = Button("ButtonPurchaseCar", market.transform);
        // The cost label is a child of the purchase button, so it shows and hides together with
        // that button.
        UILabel cost = Label("CostLabel", purchase.transform);
        // Starts inactive, unlike the general purchase button, and is passed to the selection as
        // its own reference.
        UIButton purchaseAkarus = Button("ButtonPurchaseAkarus", market.transform, false);
        UIButton upNitro = Button("ButtonUpgradeNitro", market.transform);
        UIButton upMaxSpeed = Button("ButtonUpgradeMaxSpeed", market.transform);
        UIButton upHandling = Button("ButtonUpgradeHandling", market.transform);
        UILabel nitroCost = Label("NitroCostLabel", market.transform);
        UILabel maxSpeedCost = Label("MaxSpeedCostLabel", market.transform);
        UILabel handlingCost = Label("HandlingCostLabel", market.transform);
        UISlider nitroSlider = Slider("NitroSlider", market.transform);
        UISlider maxSpeedSlider = Slider("MaxSpeedSlider", market.transform);
        UISlider handlingSlider = Slider("HandlingSlider", market.transform);
        Button("ButtonNextCar", market.transform);
        Button("ButtonPreviousCar", market.transform);
        Button("ButtonMarketBack", market.transform);
        Button("ButtonMarketPlay", market.transform);

        // Options
        UISlider music = SliderButton("ButtonMusic", options.transform);
        UISlider soundFx = SliderButton("ButtonSoundFx", options.transform);
        Button("ButtonControlAcc", options.transform);
        Button("ButtonControlArrows", options.transform);
        Button("ButtonOptionsBack", options.transform);
        // Both steering-mode labels carry text and start active, so ScreenText lists both while
        // the options panel is open.
        GameObject arrowControl = Label("ArrowControlSelected", options.transform, "Steering: arrow buttons").gameObject;
        GameObject accControl = Label("AccControlSelected", options.transform, "Steering: tilt").gameObject;
        // These icons have no onClick entries, so Program's button list leaves them out and "click
        // ArrowIcon" finds no button.
        UIButton arrowIcon = Add<UIButton>("ArrowIcon", options.transform);
        UIButton accIcon = Add<UIButton>("AccIcon", options.transform);

        // In the menu, both the level widgets and the bus icons go under the main menu panel.
        Managers(c, main.transform, main.transform);
        // Set after Managers because Sounds, called inside it, creates the SoundControls.
        c.Sounds.MusicSlider = music;
        c.Sounds.SoundFxSlider = soundFx;

        var cars = new PlayerCarData[Buses.Length];
        for (int i = 0; i < Buses.Length; i++) cars[i] = Bus(Buses[i], c.Cars, c.Icons[i], true);
        c.Cars.PlayerCars = cars;
        // The car manager starts on Metrobus.
        c.Cars.CurrentPlayerCar = cars[0];

        // A root object with a renderer and a 1 s clip, handed to the selection below.
        GameObject glow = Obj("SelectedGlow");
        glow.AddComponent<Renderer>();
        Anim(glow, Clip("animSelectedGlow", 1f));

        selection.PlayerCars = cars;
        selection.SelectedGlow = glow;
        selection.PurchaseButton = purchase.gameObject;
        selection.PurchaseAkarusButton = purchaseAkarus.gameObject;
        selection.CostLabel = cost;
        selection.LevelNumLabel = levelNum;
        selection.MenuNitroSlider = menuNitro;
        selection.MenuMaxSpeedSlider = menuMaxSpeed;
        selection.MenuHandlingSlider = menuHandling;
        // The in-game maximums are handed over as they stand; the highest stock values in Buses
        // are 50 nitro speed, 120 max speed and 10 handling.
        selection.MaxNitroInGame = 80;
        selection.MaxSpeedInGame = 160;
        selection.MaxHandlingInGame = 16;

        PlayerUpgradeControls upgrades = c.Upgrades;
        upgrades.CarNameLabel = carName;
        upgrades.NitroCostLabel = nitroCost;
        upgrades.NitroUpgradeButton = upNitro.gameObject;
        upgrades.NitroSlider = nitroSlider;
        upgrades.MaxSpeedCostLabel = maxSpeedCost;
        upgrades.MaxSpeedUpgradeButton = upMaxSpeed.gameObject;
        upgrades.MaxSpeedSlider = maxSpeedSlider;
        upgrades.HandlingCostLabel = handlingCost;
        upgrades.HandlingUpgradeButton = upHandling.gameObject;
        upgrades.HandlingSlider = handlingSlider;

        UIManager uim = c.Ui;
        uim.PanelMainMenu = main;
        uim.PanelMarket = market;
        uim.PanelLoading = loading;
        uim.PanelOptionsMenu = options;
        uim.ArrowControlButton = arrowControl;
        uim.AccControlButton = accControl;
        uim.ArrowIconButton = arrowIcon;
        uim.AccIconButton = accIcon;

        c.Input.PlayerCarSelectScript = selection;
        c.Input.DoubleTapInterval = 0.3f;
        // The main-menu and market total-coin labels both show the same total; both have the same
        // name, and ScreenText lists each one that is active.
        c.Coins.MenuTotalCoinLabels = new[] { mainCoins, marketCoins };
        c.Score.HighscoreLabels = new[] { highscore };

        Add<IABilling>("IABilling");
        GameCenterManager gameCenter = Add<GameCenterManager>("GameCenterManager");
        // The leaderboard id is handed over exactly as written.
        gameCenter.ScoreLeaderboardId = "YOUR_LEADERBOARD_ID";
        // A second leaderboard button that calls GameCenterManager.ShowLeaderboard directly, while
        // ButtonShowLeaderboard goes through ButtonEvents; both appear in the button list when the
        // main menu is active.
        Button("ShowLeaderboard", main.transform, gameCenter, "ShowLeaderboard");
        Add<LocalizationManager>("LocalizationManager");
        Add<DeviceSettings>("DeviceSettings");
        // Updates every 0.5 s into the main menu's FpsLabel; the game's meter gets no labels.
        FpsMeter meter = Add<FpsMeter>("FpsMeter");
        meter.UpdateInterval = 0.5f;
        meter.FpsLabels = new[] { fps };

        // Runs last, so its objects come after every other object of the menu.
        Inventory(main.transform);
    }

    /// <summary>NGUI's inventory example: a database, an equipment that equips items at start, a random-item button and a slot.</summary>
    private static void Inventory(Transform parent)
    {
        InvDatabase db = Add<InvDatabase>("ItemDatabase");
        // Ids 1 to 3: one head item and two hands items, each with its own level range.
        db.items.Add(new InvBaseItem { id = 1, name = "Driver Cap", slot = InvBaseItem.Slot.Head, minItemLevel = 1, maxItemLevel = 5 });
        db.items.Add(new InvBaseItem { id = 2, name = "Ticket Punch", slot = InvBaseItem.Slot.Hands, minItemLevel = 2, maxItemLevel = 8 });
        db.items.Add(new InvBaseItem { id = 3, name = "Driving Gloves", slot = InvBaseItem.Slot.Hands, minItemLevel = 1, maxItemLevel = 3 });

        GameObject driver = Obj("Driver");
        // Equips ids 1 and 2, which fall in different slots, head and hands, so neither displaces
        // the other.
        driver.AddComponent<EquipItems>().itemIDs = new[] { 1, 2 };
        GameObject random = Obj("EquipRandomItem", parent);
        // The button has no onClick entries, so it stays off Program's button list.
        random.AddComponent<UIButton>();
        // InvEquipment is added here, on the driver; the slot below reads it back with
        // GetComponent, so it must be added first.
        random.AddComponent<EquipRandomItem>().equipment = driver.AddComponent<InvEquipment>();
        UIEquipmentSlot slot = Add<UIEquipmentSlot>("HandsSlot", parent);
        slot.equipment = driver.GetComponent<InvEquipment>();
        slot.slot = InvBaseItem.Slot.Hands;
        // The slot writes into a label on its own object; ScreenText prints that label only when
        // its text is not empty.
        slot.label = slot.gameObject.AddComponent<UILabel>();
    }

    // ------------------------------------------------------------------ scnGame

    private static void BuildGame()
    {
        Core c = Begin(GameStateManager.SceneStates.Game);
        GameStateManager gsm = c.Gsm;
        UIManager uim = c.Ui;
        Transform ui = c.UiRoot;
        // Every game panel starts inactive.
        GameObject hub = Obj("PanelHub", ui, false);
        GameObject intro = Obj("PanelIntro", ui, false);
        GameObject loading = Obj("PanelLoading", ui, false);
        GameObject countdownPanel = Obj("PanelCountdown", ui, false);
        GameObject pause = Obj("PanelPauseMenu", ui, false);
        GameObject repair = Obj("PanelRepairCarMenu", ui, false);
        GameObject notEnough = Obj("PanelRepairNotEnoughCoin", ui, false);
        GameObject gameOver = Obj("PanelGameOver", ui, false);
        GameObject nitroUp = Obj("NitroUpgradePanel", ui, false);
        GameObject handlingUp = Obj("HandlingUpgradePanel", ui, false);
        GameObject maxSpeedUp = Obj("MaxSpeedUpgradePanel", ui, false);
        Label("LoadingLabel", loading.transform, "Loading...");

        // In-game hub
        UILabel speed = Label("SpeedLabel", hub.transform);
        UILabel distance = Label("DistanceLabel", hub.transform);
        UILabel hubCoins = Label("CoinLabel", hub.transform);
        UILabel hubTotal = Label("TotalCoinLabel", hub.transform);
        // The nitro button also carries a sprite, and it is later handed to the UI manager as
        // NitroButton.
        UIButton nitro = Button("ActivateNitro", hub.transform);
        nitro.gameObject.AddComponent<UISprite>();
        Button("ButtonPause", hub.transform);
        GameObject arrows = Obj("Arrows", hub.transform);
        // Press-only buttons have no click, so Program drives them with "press ButtonLeft" and
        // "release ButtonLeft".
        UIButton left = PressButton("ButtonLeft", arrows.transform);
        UIButton right = PressButton("ButtonRight", arrows.transform);
        Add<UISprite>("ArrowLeft", left.transform);
        Add<UISprite>("ArrowRight", right.transform);
        // GetChild(0) finds the arrow sprite only because that sprite was the first child added to
        // each button.
        TweenScale leftTween = left.transform.GetChild(0).gameObject.AddComponent<TweenScale>();
        TweenScale rightTween = right.transform.GetChild(0).gameObject.AddComponent<TweenScale>();
        // The negative x mirrors the arrow. The tween grows it from scale 1 to 1.2 on x and y and
        // leaves z at 1.
        leftTween.to = rightTween.to = new Vector3(-1.2f, 1.2f, 1f);
        leftTween.from = rightTween.from = new Vector3(-1f, 1f, 1f);
        // Disabled, so neither tween runs until something enables it; ObstacleControls receives
        // both.
        leftTween.enabled = rightTween.enabled = false;
        GameObject warnLeft = Label("WarningLeft", hub.transform, "<< Passengers to save!").gameObject;
        GameObject warnRight = Label("WarningRight", hub.transform, "Passengers to save! >>").gameObject;
        // The labels are created active and then switched off, so they keep their text for when
        // they are shown.
        warnLeft.SetActive(false);
        warnRight.SetActive(false);
        // A root object, not under the hub, that is registered with EngineHost.MakePrefab and
        // passed to the UI manager as ExtraPointGo.
        GameObject extraPoint = Obj("OvertakingStar");
        extraPoint.AddComponent<OvertakingStar>();
        extraPoint.AddComponent<UILabel>().text = "* overtaking star";
        EngineHost.MakePrefab(extraPoint);

        // Intro, countdown, pause
        Label("IntroLabel", intro.transform, "Istanbul, rush hour...");
        IntroController introController = intro.AddComponent<IntroController>();
        // The intro lasts 3 s unless ButtonSkipIntro is clicked.
        introController.Duration = 3;
        Button("ButtonSkipIntro", intro.transform);
        Countdown countdown = countdownPanel.AddComponent<Countdown>();
        // Counts down from 3 in steps of 1, with its label and fading background under the
        // countdown panel.
        countdown.CountdownValue = 3;
        countdown.CountdownRange = 1;
        countdown.CountdownLabel = Label("CountdownLabel", countdownPanel.transform);
        countdown.BlackBG = Add<TweenAlpha>("BlackBG", countdownPanel.transform);
        Button("ButtonResume", pause.transform);
        Button("ButtonPauseMainMenu", pause.transform);

        // Repair, not enough coin, game over, upgrades
        UILabel repairCost = Label("RepairCostLabel", repair.transform);
        UILabel repairTotal = Label("TotalCoinLabel", repair.transform);
        RepairCarTimer timer = repair.AddComponent<RepairCarTimer>();
        // The repair offer counts down from 5 in steps of 1 and plays a beep sound under the
        // repair panel.
        timer.CountdownValue = 5;
        timer.CountdownRange = 1;
        timer.CountdownLabel = Label("RepairTimerLabel", repair.transform);
        timer.CountdownBeep = Sound("CountdownBeep", repair.transform);
        Button("ButtonRepairCar", repair.transform);
        // A button with this name also appears in the not-enough-coin panel; Program's click uses
        // the first active match, and the button list shows the name once.
        Button("ButtonOpenGameOverMenu", repair.transform);
        Label("NotEnoughCoinLabel", notEnough.transform, "Not enough coins to repair");
        RepairCountdown notEnoughCountdown = notEnough.AddComponent<RepairCountdown>();
        // Counts down from 3 in steps of 1.
        notEnoughCountdown.CountdownValue = 3;
        notEnoughCountdown.CountdownRange = 1;
        notEnoughCountdown.CountdownLabel = Label("NotEnoughCoinTimerLabel", notEnough.transform);
        Button("ButtonOpenGameOverMenu", notEnough.transform);
        UILabel goDistance = Label("GoDistanceLabel", gameOver.transform);
        UILabel goCoins = Label("GoCoinLabel", gameOver.transform);
        UILabel goSaved = Label("GoSavedPassengerLabel", gameOver.transform);
        UILabel goScore = Label("GoTotalScoreLabel", gameOver.transform);
        UILabel goHighscore = Label("GoHighscoreLabel", gameOver.transform);
        Button("ButtonRestartGame", gameOver.transform);
        Button("ButtonGameOverMainMenu", gameOver.transform);
        Button("ButtonModifiyInGame", gameOver.transform);
        // The three upgrade panels each have an UpgradeLabel and a ButtonUpgradeBack with the same
        // names, told apart only by which panel is active.
        Label("UpgradeLabel", nitroUp.transform, "Nitro upgraded!");
        Label("UpgradeLabel", handlingUp.transform, "Handling upgraded!");
        Label("UpgradeLabel", maxSpeedUp.transform, "Max speed upgraded!");
        Button("ButtonUpgradeBack", nitroUp.transform);
        Button("ButtonUpgradeBack", handlingUp.transform);
        Button("ButtonUpgradeBack", maxSpeedUp.transform);

        // Tutorial
        GameObject tutorialGo = Obj("Tutorial", ui, false);
        Tutorial tutorial = tutorialGo.AddComponent<Tutorial>();
        // Each tutorial text gets 3 s.
        tutorial.DurationPerText = 3;
        tutorial.SpeedTut = Obj("SpeedTutorial", tutorialGo.transform, false);
        tutorial.SpeedLabel = Label("SpeedTutorialLabel", tutorial.SpeedTut.transform);
        // Only the speed tutorial's text goes through a field; the nitro tutorial's label text is
        // set directly.
        tutorial.SpeedText1 = "Keep your speed up: slow buses crash";
        tutorial.NitroTut = Obj("NitroTutorial", tutorialGo.transform, false);
        Label("NitroTutorialLabel", tutorial.NitroTut.transform, "Swipe up or press nitro to boost");
        tutorial.GameStateMan = gsm;

        // Managers
        Managers(c, hub.transform, gameOver.transform);
        SoundControls sounds = c.Sounds;
        InputControls input = c.Input;
        // The whole screen takes the taps that save passengers.
        input.InputWidthMax = 1f;
        input.InputHeightMax = 1f;
        CoinSystem coins = c.Coins;
        ScoreSystem score = c.Score;
        PlayerCarManager pcm = c.Cars;
        // Gameplay managers are created in this order; the theme generator's place in it is fixed
        // by the note above.
        PickupControls pickups = Add<PickupControls>("PickupControls");
        ObstacleControls obstacleControls = Add<ObstacleControls>("ObstacleControls");
        PassengerSaverControls saverControls = Add<PassengerSaverControls>("PassengerSaverControls");
        PassengerSaverGenerator saverGen = Add<PassengerSaverGenerator>("PassengerSaverGenerator");
        // Wakes after the car manager and the saver generator, and lays the first roads then.
        themeGen = Add<ThemeGenerator>("ThemeGenerator");
        ObstructionSystem obstruction = Add<ObstructionSystem>("ObstructionSystem");
        ObstacleGenerator obstacleGen = Add<ObstacleGenerator>("ObstacleGenerator");
        PickupGenerator pickupGen = Add<PickupGenerator>("PickupGenerator");
        CoinGenerator coinGen = Add<CoinGenerator>("CoinGenerator");
        ThemeSystem themes = Add<ThemeSystem>("Themes");
        // The fog fades in and out over 1 s.
        Add<FogControl>("FogControl").FadeInOutDuration = 1;
        Add<SoundFxPlayer>("SoundFxPlayer");
        FpsMeter meter = Add<FpsMeter>("FpsMeter");
        meter.UpdateInterval = 0.5f;
        // An empty label array keeps the meter running with nowhere to write.
        meter.FpsLabels = new UILabel[0];

        // Camera rig
        AutoCam autoCam = Add<AutoCam>("CameraRig");
        // The camera sits 8 units behind the rig's origin on z and is the scene's tagged main
        // camera.
        Obj("MainCamera", autoCam.transform, true, 0f, -8f, "MainCamera").AddComponent<Camera>();
        CameraMovement sky = Add<CameraMovement>("Sky");
        sky.TargetToFollow = autoCam.transform;
        // The sky follows the rig at a fixed offset of 50 down and 300 back.
        sky.Distance = new Vector3(0f, -50f, -300f);

        // Buses
        var cars = new PlayerCarData[Buses.Length];
        for (int i = 0; i < Buses.Length; i++)
        {
            cars[i] = Bus(Buses[i], pcm, c.Icons[i], false);
            // Must run after themeGen is set, because DriveParts hands themeGen to the bus's
            // PlayerMovement.
            DriveParts(cars[i], pcm, input, uim, gsm, sounds, autoCam);
        }
        pcm.PlayerCars = cars;
        pcm.CurrentPlayerCar = cars[0];
        // The camera's target list holds each bus transform in the same order as PlayerCars.
        autoCam.targetMetrobus = System.Array.ConvertAll(cars, c => c.transform);

        // Wiring
        uim.NitroBarDuration = 3;
        uim.Arrows = arrows;
        uim.ExtraPointGo = extraPoint;
        uim.CurrentSpeedLabel = speed;
        uim.CurrentDistanceLabel = distance;
        uim.GoDistanceLabel = goDistance;
        uim.TotalPsSavedLabel = goSaved;
        uim.NitroButton = nitro;
        uim.PanelHub = hub;
        uim.PanelIntro = intro;
        uim.PanelLoading = loading;
        uim.PanelCountdown = countdownPanel;
        uim.PanelPauseMenu = pause;
        uim.PanelRepairCarMenu = repair;
        uim.PanelRepairNotEnoughCoin = notEnough;
        uim.PanelGameOver = gameOver;
        uim.NitroUpgradePanel = nitroUp;
        uim.HandlingUpgradePanel = handlingUp;
        uim.MaxSpeedUpgradePanel = maxSpeedUp;
        uim.PassengerSaverControl = saverControls;

        countdown.PlayerCarManagerScript = pcm;
        countdown.GameStateManScript = gsm;
        introController.GameStateMan = gsm;

        input.PassengerSaverControl = saverControls;
        // The hub and game-over coin labels show the run's coins, and the hub and repair-panel
        // labels show the total.
        coins.CurrentCoinLabels = new[] { hubCoins, goCoins };
        coins.InGameTotalCoinLabels = new[] { hubTotal, repairTotal };
        coins.RepairCarCoinLabel = repairCost;
        score.TotalScoreLabels = new[] { goScore };
        score.HighscoreLabels = new[] { goHighscore };
        score.PsControl = saverControls;

        // Double coin, shield and magnet each last 8 s.
        pickups.DoubleCoinDuration = 8;
        pickups.ShieldDuration = 8;
        pickups.MagnetDuration = 8;
        pickups.PlayerCarMan = pcm;
        pickups.CoinSystemScript = coins;
        pickups.SoundControl = sounds;

        // Reversed steering from an obstacle lasts 4 s.
        obstacleControls.ReverseInputDuration = 4;
        obstacleControls.InputControlScript = input;
        obstacleControls.SoundControl = sounds;
        obstacleControls.ArrowLeft = leftTween.transform;
        obstacleControls.ArrowLeftTween = leftTween;
        obstacleControls.ButtonArrowLeft = left;
        obstacleControls.ArrowRight = rightTween.transform;
        obstacleControls.ArrowRightTween = rightTween;
        obstacleControls.ButtonArrowRight = right;

        gsm.PassengerSaverControl = saverControls;
        gsm.TutorialGo = tutorialGo;

        // Passenger savers and passengers
        saverControls.PassengerSaverDuration = 8;
        saverControls.MaxSavingPassenger = 5;
        saverControls.TapInterval = 0.25f;
        saverControls.WarningLeft = warnLeft;
        saverControls.WarningRight = warnRight;
        saverControls.ObstacleGen = obstacleGen;
        saverControls.ObstructionSystemScript = obstruction;
        saverControls.PassengerSaverGen = saverGen;
        saverControls.PlayerCarMan = pcm;
        saverControls.ThemeGen = themeGen;
        saverControls.SoundControl = sounds;
        saverControls.UiMan = uim;
        // Ten pooled passengers.
        saverControls.Passengers = new List<GameObject>();
        for (int i = 1; i <= 10; i++)
        {
            // Each passenger is a root object, inactive until used, with a 0.5 by 0.5 trigger
            // tagged Passenger.
            GameObject passenger = Obj("Passenger" + i, null, false);
            Box(passenger, 0.5f, 0.5f, true, "Passenger");
            PassengerBehaviour walk = passenger.AddComponent<PassengerBehaviour>();
            walk.PassengerSaverGenScript = saverGen;
            walk.PassengerSaverControl = saverControls;
            walk.PlayerCarMan = pcm;
            walk.SoundControl = sounds;
            saverControls.Passengers.Add(passenger);
        }
        // One helicopter and one pickup truck; their clip suffixes give names such as
        // animBringInHelicopter and animBringInPickup.
        saverGen.Helicopter = Saver("Helicopter", "Helicopter", saverGen, saverControls, pcm, pickups, sounds);
        saverGen.PickupVehicle = Saver("PickupTruck", "Pickup", saverGen, saverControls, pcm, pickups, sounds);
        // The road interval between savers is given as the pair (3, 6).
        saverGen.GenerationRoadInterval = new Vector2(3, 6);
        saverGen.ThemeGen = themeGen;
        saverGen.PassengerSaverControl = saverControls;

        // Obstacles, pickups and coins
        obstruction.MaxObjCountPerRoad = 2;
        obstruction.CoinThresholdObstacleCount = 2;
        obstruction.PickupThresholdObstacleCount = 3;
        obstruction.ObstacleGenScript = obstacleGen;
        obstruction.PickupGenScript = pickupGen;
        obstruction.CoinGenScript = coinGen;

        obstacleGen.PassengerSaverControl = saverControls;
        obstacleGen.ThemeGenScript = themeGen;
        obstacleGen.ObstructionSystemScript = obstruction;
        // Two pools: the main list, and the list flagged IsWithoutBridgeList.
        obstacleGen.ObstaclePoolList = new List<GameObject>();
        obstacleGen.ObstaclePoolWithoutBridge = new List<GameObject>();
        // Three of each obstacle, enough for the most a road ahead holds; the traffic office is
        // part of a road, not pooled.
        foreach (bool withoutBridge in new[] { false, true })
        {
            // Walks every obstacle type, so any type added to the enum is pooled without further
            // changes here.
            foreach (ObstacleProperties.ObstacleTypes type in System.Enum.GetValues(typeof(ObstacleProperties.ObstacleTypes)))
            {
                // The && binds first, so Bridge is skipped only in the without-bridge pass, while
                // TrafficOffice is skipped in both. For N types, the main list gets 3 × (N − 1)
                // objects and the other gets 3 × (N − 2).
                if (withoutBridge && type == ObstacleProperties.ObstacleTypes.Bridge || type == ObstacleProperties.ObstacleTypes.TrafficOffice) continue;
                for (int copy = 0; copy < 3; copy++)
                {
                    // Pool objects are inactive root objects; without-bridge copies carry a B
                    // suffix, for example ObstacleTrafficB.
                    GameObject obstacle = Obstacle(type, withoutBridge, pcm, obstacleGen, pickups, obstacleControls, sounds);
                    (withoutBridge ? obstacleGen.ObstaclePoolWithoutBridge : obstacleGen.ObstaclePoolList).Add(obstacle);
                }
            }
        }

        pickupGen.ThemeGen = themeGen;
        pickupGen.ObstructionSystemScript = obstruction;
        pickupGen.PickupPoolList = new List<GameObject>();
        // Exactly one pooled object per pickup type.
        foreach (PickupProperties.PickupTypes type in System.Enum.GetValues(typeof(PickupProperties.PickupTypes)))
        {
            GameObject pickup = Obj("Pickup" + type, null, false);
            // A 1.5 by 1.5 trigger tagged Pickup, spinning at 90.
            Box(pickup, 1.5f, 1.5f, true, "Pickup");
            pickup.AddComponent<SpinObject>().SpinSpeed = 90;
            PickupProperties p = pickup.AddComponent<PickupProperties>();
            p.PickupType = type;
            p.GridArea = new Vector2(1, 1);
            p.PickupGenScript = pickupGen;
            p.PickupControlScript = pickups;
            p.PlayerCarManagerScript = pcm;
            pickupGen.PickupPoolList.Add(pickup);
        }

        coinGen.ThemeGenScript = themeGen;
        coinGen.ObstructionSystemScript = obstruction;
        coinGen.CoinPoolList = new List<GameObject>();
        // Four coin groups, each with five coins.
        for (int g = 1; g <= 4; g++)
        {
            GameObject group = Obj("CoinGroup" + g, null, false);
            CoinProperties props = group.AddComponent<CoinProperties>();
            // Length 10 covers the five coins, set 2 units apart at z 0, 2, 4, 6 and 8.
            props.Length = 10;
            props.GridArea = new Vector2(1, 1);
            props.CoinGenScript = coinGen;
            props.SoundControl = sounds;
            for (int n = 0; n < 5; n++)
            {
                GameObject coin = Obj("Coin" + n, group.transform, true, 0f, n * 2f);
                Box(coin, 1f, 1f, true, "Coin");
                coin.AddComponent<SpinObject>().SpinSpeed = 180;
                CoinController cc = coin.AddComponent<CoinController>();
                // Only group 4 gives double coins; groups 1 to 3 are normal. Every coin is worth 5
                // points.
                cc.MultiplierType = g == 4 ? CoinController.MultiplierTypes.Double : CoinController.MultiplierTypes.Normal;
                cc.Point = 5;
                // Only the coin at n = 4, the farthest, is marked last.
                cc.IsLastCoin = n == 4;
                cc.PlayerCarManagerScript = pcm;
                cc.PickupControlScript = pickups;
                cc.CoinSystemScript = coins;
                cc.CoinProperty = props;
            }
            coinGen.CoinPoolList.Add(group);
        }

        // Themes and road parts; the theme generator lays the first roads when it wakes
        themes.ThemeArray = new[]
        {
            Theme("City", 1, themes, obstacleGen, obstruction, saverControls),
            Theme("Bridge", 2, themes, obstacleGen, obstruction, saverControls),
            Theme("Forest", 3, themes, obstacleGen, obstruction, saverControls),
        };
        // Roads start at the origin, with a part distance of 40 that matches the 40-unit length in
        // each part's RoadScale.
        themeGen.InitialPosition = new Vector3(0f, 0f, 0f);
        themeGen.PartDistance = 40;
        themeGen.ObstructionSystemScript = obstruction;
        themeGen.ObstacleGen = obstacleGen;
        themeGen.PassengerSaverGen = saverGen;
        themeGen.ThemeSystemScript = themes;
        // Every road part needs the generator, which Theme could not be given because it builds
        // parts before this point.
        foreach (ThemeSystem.Themes theme in themes.ThemeArray)
            foreach (GameObject part in theme.ThemeParts) part.GetComponent<RoadBehaviour>().ThemeGenScript = themeGen;

        // A traffic office stands on the Forest's middle road part: part of the road, not pooled.
        GameObject office = Obstacle(ObstacleProperties.ObstacleTypes.TrafficOffice, false, pcm, obstacleGen, pickups, obstacleControls, sounds);
        office.transform.parent = themes.ThemeArray[2].ThemeParts[1].transform;
        // x −4.5 is the leftmost of the lane positions, and z 20 is the middle of the 40-unit
        // part.
        office.transform.localPosition = new Vector3(-4.5f, 0f, 20f);
        // Activated here, since Obstacle creates every object inactive.
        office.SetActive(true);

        // A skid mark left on the road, under a holder of detached trails; it goes after its persist time.
        SkidTrail skid = Add<SkidTrail>("SkidTrail", Obj("SkidTrails", null, true, 1.5f, 30f).transform);
        // m_PersistTime is non-public, so it is set by reflection to 10 s. If no such field
        // exists, GetField returns null and SetValue throws.
        typeof(SkidTrail).GetField("m_PersistTime", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(skid, 10f);
    }

    /// <summary>The drive, camera, shield, magnet colliders, wheels and lights of a game bus.</summary>
    private static void DriveParts(PlayerCarData car, PlayerCarManager pcm, InputControls input, UIManager uim, GameStateManager gsm, SoundControls sounds, AutoCam autoCam)
    {
        // The bus object from Bus gets its drive parts added directly to it.
        GameObject go = car.gameObject;
        // The bus's own collider is solid, not a trigger: 2.5 wide, 10 long and 3 high, matching
        // its XScale and ZScale.
        Box(go, 2.5f, 10f, false, "Player", 3f);
        CarController drive = go.AddComponent<CarController>();
        drive.xVelMultiplier = 4;
        go.AddComponent<CarControl>();
        // The repair clip is 1 s long, and PlayerMovement receives this Animation.
        Animation anim = Anim(go, Clip("animRepairCar", 1f));
        // The body holds the suspension, brake light and mudguard, so the lean turns them with it.
        Transform body = Obj("Body", go.transform).transform;
        // CarUserControl leans the body toward Euler(0, ±10, 180), so it rests at Euler(0, 0, 180).
        body.localRotation = Quaternion.Euler(0f, 0f, 180f);
        // The steering script gets the body to lean and the camera rig; 10 is its camera speed
        // threshold.
        CarUserControl user = go.AddComponent<CarUserControl>();
        user.PlayerCarMan = pcm;
        user.inputControl = input;
        user.autoCam = autoCam;
        user.bodyT = body;
        user.camSpeedThreshold = 10;
        PlayerMovement move = go.AddComponent<PlayerMovement>();
        move.Anim = anim;
        move.CarControllerScript = drive;
        move.CarUserCont = user;
        move.InputControl = input;
        move.UiMan = uim;
        move.PlayerCarMan = pcm;
        move.ThemeGen = themeGen;
        move.GameStateMan = gsm;
        move.SoundControl = sounds;

        // The shield starts inactive.
        car.ShieldGo = Obj("Shield", go.transform, false);
        GameObject magnet = Obj("MagnetCollider", go.transform);
        // The magnet has two triggers tagged PlayerMagnet: a 3 × 10 one that is on by default, and
        // a 14 × 30 one that starts disabled for when the magnet is active.
        car.MagnetDeactiveCollider = Box(magnet, 3f, 10f, true, "PlayerMagnet", 3f);
        GameObject field = Obj("MagnetField", go.transform);
        car.MagnetActiveCollider = Box(field, 14f, 30f, true, "PlayerMagnet", 3f);
        car.MagnetActiveCollider.enabled = false;

        // The front wheel sits 4 forward and the middle wheel at the centre; the middle wheel is
        // passed as a one-element array.
        GameObject frontWheel = Obj("FrontWheel", go.transform, true, 0f, 4f);
        GameObject middleWheel = Obj("MiddleWheel", go.transform, true, 0f, 0f);
        WheelSpin spin = go.AddComponent<WheelSpin>();
        spin.FrontWheel = frontWheel.transform;
        spin.MiddleWheels = new[] { middleWheel.transform };
        spin.PlayerCarMan = pcm;
        // The suspension sits under the body but points at the front wheel, which hangs off the
        // bus itself.
        Add<Suspension>("FrontSuspension", body).wheel = frontWheel;
        GameObject brakeLight = Obj("BrakeLight", body);
        brakeLight.AddComponent<Renderer>();
        brakeLight.AddComponent<BrakeLight>().car = drive;
        Add<Mudguard>("Mudguard", body).carController = drive;
    }

    private static GameObject Saver(string name, string clipSuffix, PassengerSaverGenerator gen, PassengerSaverControls controls, PlayerCarManager pcm, PickupControls pickups, SoundControls sounds)
    {
        // Savers start inactive with their body trigger off.
        GameObject go = Obj(name, null, false);
        Collider body = Box(go, 3f, 8f, true, "PassengerSaver", 3f);
        body.enabled = false;
        // Any name other than Helicopter gets the pickup sound event.
        string coming = name == "Helicopter" ? "PlayHelicopterComingSound" : "PlayPickupComingSound";
        // Each clip is 1.5 s long. Bring-in plays the coming sound at 0 and calls Activate at 1.5;
        // dismiss calls Deactivate at 0 and SetActivateToFalse at 1.5.
        Animation anim = Anim(go,
            Clip("animBringIn" + clipSuffix, 1.5f, (0f, coming), (1.5f, "Activate")),
            Clip("animDismiss" + clipSuffix, 1.5f, (0f, "Deactivate"), (1.5f, "SetActivateToFalse")));

        // The yellow area is an inactive child with a 3 × 12 trigger, longer than the saver's own
        // 3 × 8 body.
        GameObject area = Obj("YellowArea", go.transform, false);
        Box(area, 3f, 12f, true, "YellowArea", 3f);
        YellowAreaBehaviour yellow = area.AddComponent<YellowAreaBehaviour>();
        yellow.PassengerSaverControl = controls;
        // Reads the static themeGen, so Saver must run after BuildGame sets it.
        yellow.ThemeGen = themeGen;
        yellow.Graphic = area.AddComponent<Renderer>();
        yellow.SoundControl = sounds;

        PassengerSaverBehaviour saver = go.AddComponent<PassengerSaverBehaviour>();
        saver.SaverName = name;
        saver.AnimClip = anim;
        saver.BodyCollider = body;
        saver.YellowArea = area;
        saver.PassengerSaverGen = gen;
        saver.PassengerSaverControl = controls;
        saver.PlayerCarMan = pcm;
        saver.PickupControl = pickups;
        saver.SoundControl = sounds;

        // The animation events object sits on the same object as the Animation, with references to
        // the saver, its controls and the generator.
        PassengerSaverAnimationEvents events = go.AddComponent<PassengerSaverAnimationEvents>();
        events.ParentBehaviour = saver;
        events.PassengerSaverControl = controls;
        events.PassengerSaverGenScript = gen;
        return go;
    }

    private static GameObject Obstacle(ObstacleProperties.ObstacleTypes type, bool withoutBridge, PlayerCarManager pcm, ObstacleGenerator gen, PickupControls pickups, ObstacleControls controls, SoundControls sounds)
    {
        // Bridge obstacles are named ObstacleBrokenBridge; every other type is named Obstacle plus
        // the type name.
        string name = type == ObstacleProperties.ObstacleTypes.Bridge ? "ObstacleBrokenBridge" : "Obstacle" + type;
        // The B suffix goes only on the object name; ObstacleName keeps the name without it.
        GameObject go = Obj(name + (withoutBridge ? "B" : ""), null, false);
        // Bus stations are 8 long, bridges 6 and all others 4. Bridges are also 4 wide against 2.5
        // for the rest.
        float length = type == ObstacleProperties.ObstacleTypes.BusStation ? 8f : type == ObstacleProperties.ObstacleTypes.Bridge ? 6f : 4f;
        float width = type == ObstacleProperties.ObstacleTypes.Bridge ? 4f : 2.5f;
        // The traffic office gets its own tag; every other obstacle is tagged Obstacle.
        Box(go, width, length, true, type == ObstacleProperties.ObstacleTypes.TrafficOffice ? "ObstacleTrafficOffice" : "Obstacle");
        if (type == ObstacleProperties.ObstacleTypes.Traffic)
        {
            // Only traffic moves: it gets a rigidbody and a speed range of 8 to 14.
            go.AddComponent<Rigidbody>();
            go.AddComponent<TrafficBehaviour>().SpeedInterval = new Vector2(8f, 14f);
        }
        ObstacleProperties p = go.AddComponent<ObstacleProperties>();
        p.ObstacleName = name;
        p.ObstacleType = type;
        p.Length = length;
        p.GridArea = new Vector2(1, 1);
        p.IsWithoutBridgeList = withoutBridge;
        p.PlayerCarManagerScript = pcm;
        p.ObstacleGenScript = gen;
        p.PickupControlScript = pickups;
        p.ObstacleControlScript = controls;
        p.SoundControl = sounds;
        return go;
    }

    private static ThemeSystem.Themes Theme(string name, int priority, ThemeSystem themes, ObstacleGenerator obstacleGen, ObstructionSystem obstruction, PassengerSaverControls saverControls)
    {
        // Each theme's parts sit under a holder named after the theme, under the ThemeSystem
        // object.
        Transform parent = Obj(name, themes.transform).transform;
        // Three road parts per theme.
        var parts = new GameObject[3];
        for (int i = 0; i < parts.Length; i++)
        {
            GameObject part = Obj(name + "Road" + i, parent, false);
            RoadBehaviour road = part.AddComponent<RoadBehaviour>();
            // Each part is 12 wide and 40 long, laid out as a 4 × 4 grid.
            road.RoadScale = new Vector2(12, 40);
            road.ColumnCount = 4;
            road.RowCount = 4;
            // Four lane centres 3 apart, inside the 12-unit width: ±1.5 and ±4.5.
            road.LanePositions = new Vector4(-4.5f, -1.5f, 1.5f, 4.5f);
            // Only the third part, index 2, is flagged last.
            road.IsLastPart = i == parts.Length - 1;
            road.ObstacleGenScript = obstacleGen;
            road.ObstructionSystemScript = obstruction;
            road.PassengerSaverControl = saverControls;
            // The borders are solid 1-unit walls centred at ±6.75, so their inner faces sit at
            // ±6.25, just outside the road's ±6 half-width, and they span the full 40 length from
            // z 20.
            Box(Obj("BorderLeft", part.transform, true, -6.75f, 20f), 1f, 40f, false, "Border", 3f);
            Box(Obj("BorderRight", part.transform, true, 6.75f, 20f), 1f, 40f, false, "Border", 3f);
            parts[i] = part;
        }
        // The priorities given are 1 for City, 2 for Bridge and 3 for Forest.
        return new ThemeSystem.Themes { ThemeName = name, PriorityNum = priority, Parent = parent, ThemeParts = parts };
    }
}
