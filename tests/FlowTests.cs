/*
 * Drives the game scene through the player's typed commands and checks the results: state, open
 * menu, label text, time scale, stored prefs and the captured log. Each test starts either from
 * Launch, which opens the menu scene, or from Drive, which plays until the bus is moving with no
 * obstacles laid. ObstacleAhead then forces a crash when a test needs the repair or game-over
 * path. CountdownUntilPlaying steps frame by frame so that every countdown label can be seen.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static ObstacleProperties.ObstacleTypes;

/// <summary>The game scene's flow: intro, countdown, tutorial, pause, crash and repair, game over, levels.</summary>
public class FlowTests : GameTest
{
    /// <summary>
    /// Runs one frame at a time until the state is Playing or 400 frames pass, so a stalled
    /// countdown returns a partial list instead of hanging. It records each label text that differs
    /// from the one recorded just before it, so a digit held for many frames appears once: frames
    /// "3","3","2","2","1" give ["3","2","1"].
    /// </summary>
    private List<string> CountdownUntilPlaying()
    {
        var shown = new List<string>();
        for (int i = 0; i < 400 && State != GameStateManager.GameStates.Playing; i++)
        {
            string text = Label("CountdownLabel");
            // A null text means the label is inactive and is skipped. Only the last entry is
            // compared, so a text that returns after a different one is added again.
            if (text != null && (shown.Count == 0 || shown[shown.Count - 1] != text)) shown.Add(text);
            Program.Run(1);
        }
        return shown;
    }

    [Fact]
    public void FirstGameOfALaunchPlaysTheIntroThenCountsDownIntoPlaying()
    {
        Launch();
        Do("click ButtonPlay", "wait 0.1");
        Assert.Equal(UIManager.Menus.Intro, Menu);
        Do("wait 3");
        Assert.Equal(GameStateManager.GameStates.StartGame, State);
        // The label reaches "0" while the state is still StartGame, and only afterwards does the
        // state become Playing.
        Assert.Equal(new[] { "3", "2", "1", "0" }, CountdownUntilPlaying());
        Assert.Equal(UIManager.Menus.InGame, Menu);

        // Playing again in the same launch goes straight to the countdown, so the intro shows only
        // on the launch's first game.
        Do("click ButtonPause", "click ButtonPauseMainMenu", "wait 0.1", "click ButtonPlay", "wait 0.1");
        Assert.Equal(UIManager.Menus.Countdown, Menu);
    }

    [Fact]
    public void SkipIntroStartsTheCountdownAtOnce()
    {
        Launch();
        Do("click ButtonPlay", "wait 0.1", "click ButtonSkipIntro");
        Assert.Equal(UIManager.Menus.Countdown, Menu);
        Assert.Equal("3", Label("CountdownLabel"));
    }

    [Fact]
    public void TutorialOnFirstPlayFreezesTimeIgnoresPressesAndClearsTheFlag()
    {
        // With firstPlay true the IsFirstPlay pref is left unset, which is what makes the tutorial
        // appear.
        Launch(firstPlay: true);
        Do("click ButtonPlay", "wait 5.1");
        Assert.NotNull(Active("Tutorial"));
        Assert.True(GameStateManager.Instance.IsTutorialActive);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("Keep your speed up: slow buses crash", Label("SpeedTutorialLabel"));
        // During the tutorial a press, the back key and the pause button all have no effect: the
        // state stays Playing and the left flag stays false.
        Do("wait 2.1", "press ButtonLeft", "key escape", "click ButtonPause");
        Assert.Equal(GameStateManager.GameStates.Playing, State);
        Assert.False(ButtonEvents.leftpressed);

        // One more second moves the tutorial from the speed page to the nitro page.
        Do("wait 1");
        Assert.NotNull(Active("NitroTutorial"));
        Assert.Null(Active("SpeedTutorial"));
        // Once the tutorial closes, the flags are cleared, the time scale goes back to 1 and
        // presses register again.
        Do("wait 3.1");
        Assert.Null(Active("Tutorial"));
        Assert.False(GameStateManager.Instance.IsTutorialActive);
        Assert.False(GameStateManager.Instance.IsFirstPlay);
        Assert.Equal(1f, Time.timeScale);
        Do("press ButtonLeft");
        Assert.True(ButtonEvents.leftpressed);
    }

    [Fact]
    public void PauseAndResumeByButtonAndByBackKey()
    {
        Drive();
        Do("click ButtonPause");
        Assert.Equal(UIManager.Menus.PauseMenu, Menu);
        Assert.Equal(0f, Time.timeScale);
        // With the time scale at 0 the bus's z stays the same through a second of waiting.
        float z = Bus.transform.position.z;
        Do("wait 1");
        Assert.Equal(z, Bus.transform.position.z);

        Do("click ButtonResume");
        Assert.Equal(GameStateManager.GameStates.Playing, State);
        Assert.Equal(UIManager.Menus.InGame, Menu);
        Assert.Equal(1f, Time.timeScale);

        // The back key toggles between pause and play.
        Do("key escape");
        Assert.Equal(GameStateManager.GameStates.Pause, State);
        Do("key escape");
        Assert.Equal(GameStateManager.GameStates.Playing, State);

        Do("click ButtonPause", "click ButtonPauseMainMenu");
        Assert.Equal(0, Application.loadedLevel);
        Assert.Equal(UIManager.Menus.MainMenu, Menu);
        Assert.Null(Active("IconMetrobus2"));
    }

    [Fact]
    public void RepairWithEnoughCoinsSpendsThemClearsObstaclesAndPlaysOn()
    {
        // Prefs start empty, so the coins must be seeded for the repair to be affordable.
        PlayerPrefs.SetInt("TotalCoin", 100);
        Drive();
        Do("wait 3");
        // The obstacle is placed 12 m ahead by default, close enough to crash within the next
        // second and open the repair menu.
        ObstacleAhead(RoadBlock);
        Do("wait 1");
        Assert.Equal(GameStateManager.GameStates.RepairCarMenu, State);
        // Integer division: at 57 m the cost is 5 coins. A cost above zero needs at least 10 m,
        // which the three-second drive beforehand supplies.
        int cost = UIManager.Instance.CurrentDistance / 10;
        Assert.True(cost > 0);
        Assert.Equal(cost.ToString(), Label("RepairCostLabel"));
        Assert.Equal("5", Label("RepairTimerLabel"));

        // Repairing spends the coins, empties the obstacles in use, recentres the bus on x = 0 and
        // logs an R analytics line with car, theme, distance and cost.
        Do("click ButtonRepairCar");
        Assert.Equal(100 - cost, PlayerPrefs.GetInt("TotalCoin"));
        Assert.Empty(ObstacleGenerator.Instance.ObstaclesInUse);
        Assert.Equal(0f, Bus.transform.position.x);
        string theme = ThemeGenerator.Instance.CurrentTheme.ThemeName;
        Assert.Contains("analytics: R, Metrobus, " + theme + ", " + UIManager.Instance.CurrentDistance + ", " + cost, Log.ToString());
        // About 4.5 seconds after the repair the bus is playing again at a positive speed.
        Do("wait 4.5");
        Assert.Equal(GameStateManager.GameStates.Playing, State);
        Assert.True(Bus.ThisPlayerMovement.CarControllerScript.speed > 0f);
    }

    [Fact]
    public void RepairWithoutEnoughCoinsOpensTheNoticeAndBackGoesToGameOver()
    {
        Drive();
        Do("wait 3");
        ObstacleAhead(RoadBlock);
        Do("wait 1", "click ButtonRepairCar");
        Assert.Equal(UIManager.Menus.RepairNotEnoughCoin, Menu);
        // No coins were seeded, so the balance stays at 0 and the notice opens instead of a
        // repair.
        Assert.Equal(0, PlayerPrefs.GetInt("TotalCoin"));
        Do("key escape");
        Assert.Equal(UIManager.Menus.GameOverMenu, Menu);
        Assert.Equal(GameStateManager.GameStates.GameOver, State);
        Assert.Contains("analytics: G", Log.ToString());
    }

    [Fact]
    public void TheRepairCountdownEndsInGameOver()
    {
        Drive();
        ObstacleAhead(BrokenCar);
        // Seven seconds outlasts the repair timer, which starts at 5.
        Do("wait 7");
        Assert.Equal(GameStateManager.GameStates.GameOver, State);
    }

    [Fact]
    public void GameOverShowsTheRunAndStoresABeatenHighscoreAndBestDistance()
    {
        Drive();
        Do("wait 5");
        ObstacleAhead(RoadBlock);
        // Opening the game-over menu straight from the repair menu skips the repair.
        Do("wait 1", "click ButtonOpenGameOverMenu");
        int distance = UIManager.Instance.CurrentDistance;
        int score = ScoreSystem.Instance.TotalScore;
        Assert.True(score > 0);
        Assert.Equal(distance + " m", Label("GoDistanceLabel"));
        Assert.Equal("0", Label("GoCoinLabel"));
        Assert.Equal("0", Label("GoSavedPassengerLabel"));
        Assert.Equal(score.ToString(), Label("GoTotalScoreLabel"));
        // The prefs are empty, so any positive score becomes the highscore, and the run's distance
        // becomes the best distance.
        Assert.Equal(score.ToString(), Label("GoHighscoreLabel"));
        Assert.Equal(score, PlayerPrefs.GetInt("Highscore"));
        Assert.Equal(distance, PlayerPrefs.GetInt("BestDistance"));
        Assert.Contains("score reported: " + distance, Log.ToString());
        string theme = ThemeGenerator.Instance.CurrentTheme.ThemeName;
        Assert.Contains("analytics: G, Metrobus, " + theme + ", " + distance + ", 0, " + score + ", 0", Log.ToString());

        // Back from game over loads scene 0, whose highscore label shows the stored score.
        Do("key escape", "wait 0.1");
        Assert.Equal(0, Application.loadedLevel);
        Assert.Equal(score.ToString(), Label("HighscoreLabel"));
    }

    [Fact]
    public void AShorterRunKeepsTheHighscoreAndReportsNoScore()
    {
        // Stored values set above anything a run this short reaches, so neither is replaced.
        PlayerPrefs.SetInt("Highscore", 500);
        PlayerPrefs.SetInt("BestDistance", 5000);
        Drive();
        ObstacleAhead(RoadBlock);
        Do("wait 1", "click ButtonOpenGameOverMenu");
        Assert.Equal(500, PlayerPrefs.GetInt("Highscore"));
        Assert.Equal(5000, PlayerPrefs.GetInt("BestDistance"));
        Assert.DoesNotContain("score reported", Log.ToString());
    }

    [Fact]
    public void RestartCountsDownAndPlaysAgain()
    {
        Drive();
        ObstacleAhead(RoadBlock);
        Do("wait 1", "click ButtonOpenGameOverMenu", "click ButtonRestartGame", "wait 0.1");
        Assert.Equal(UIManager.Menus.Countdown, Menu);
        // Restarting puts the bus back at z = 5, compared at zero decimal places.
        Assert.Equal(5f, Bus.transform.position.z, 0);
        Do("wait 4.5");
        Assert.Equal(GameStateManager.GameStates.Playing, State);

        ObstacleAhead(RoadBlock);
        Do("wait 1", "click ButtonOpenGameOverMenu");
        // Takes the last game-over analytics line of the second run and requires its final
        // space-separated field to be 5 or 6.
        string sent = Log.ToString().Split('\n').Last(l => l.StartsWith("analytics: G"));
        Assert.InRange(int.Parse(sent.Substring(sent.LastIndexOf(' ') + 1)), 5, 6);
    }

    [Fact]
    public void GameOverButtonsLeadToTheMenuAndTheMarket()
    {
        // At handling level 5 the market shows the handling slider at 1 and hides its upgrade
        // button.
        PlayerPrefs.SetInt("Metrobus1HandlingUpgradeLevel", 5);
        Drive();
        ObstacleAhead(RoadBlock);
        Do("wait 1", "click ButtonOpenGameOverMenu", "click ButtonModifiyInGame", "wait 0.1");
        Assert.Equal(0, Application.loadedLevel);
        Assert.Equal(UIManager.Menus.MarketMenu, Menu);
        Assert.Equal("Metrobus", Label("CarNameLabel"));
        Assert.Equal(1f, Active("HandlingSlider").GetComponent<UISlider>().value);
        Assert.Null(Active("ButtonUpgradeHandling"));

        // From the market, play and 4.6 seconds lead back into a run that can crash again.
        Do("click ButtonMarketPlay", "wait 4.6");
        ObstacleAhead(RoadBlock);
        Do("wait 1", "click ButtonOpenGameOverMenu", "click ButtonGameOverMainMenu", "wait 0.1");
        Assert.Equal(UIManager.Menus.MainMenu, Menu);
    }

    [Fact]
    public void AnInterstitialShowsEveryThirdGameOfALaterPlay()
    {
        Drive();
        // Each pass checks for the ad before its crash, so the first three game-overs log none.
        // The ad appears only after the third game over and restart.
        for (int game = 1; game <= 3; game++)
        {
            Assert.DoesNotContain("ad: interstitial", Log.ToString());
            ObstacleAhead(RoadBlock);
            Do("wait 1", "click ButtonOpenGameOverMenu", "click ButtonRestartGame", "wait 4.6");
        }
        Assert.Contains("ad: interstitial", Log.ToString());
    }

    [Fact]
    public void TheProgressBarLevelsUpAndGameOverShowsTheUpgrades()
    {
        PlayerPrefs.SetFloat("Metrobus1ProgressBarValue", 0.5f);
        Drive();
        // Half a bar plus a jump to 950 m fills the progress bar within a second. That gives level
        // 1, resets the bar to 0, sets the upgrade flag and starts the star particle.
        Bus.transform.position = new Vector3(0f, 0f, 950f);
        Do("wait 1.1");
        Assert.Equal("1", Label("LevelLabel"));
        Assert.Equal(1, PlayerPrefs.GetInt("Metrobus1LevelNum"));
        Assert.Equal(0f, PlayerPrefs.GetFloat("Metrobus1ProgressBarValue"));
        Assert.True(PlayerUpgradeControls.Instance.IsUpgrade);
        Assert.True(PlayerUpgradeControls.Instance.StarParticle.isPlaying);

        ObstacleAhead(RoadBlock);
        Do("wait 1", "click ButtonOpenGameOverMenu");
        Assert.NotNull(Active("HandlingUpgradePanel"));
        // The level-up raised handling to 9, and the game-over menu first shows the handling
        // upgrade panel.
        Assert.Equal(9f, Bus.Handling);
        Do("click ButtonUpgradeBack");
        Assert.Equal(GameStateManager.GameStates.GameOver, State);
        Assert.Equal(1, PlayerPrefs.GetInt("Metrobus1LevelNum"));
    }

    [Fact]
    public void TheBackKeyStepsThroughUpgradePanelsToGameOver()
    {
        // Starting at level 1, a jump to 2100 m reaches level 2.
        PlayerPrefs.SetInt("Metrobus1LevelNum", 1);
        Drive();
        Bus.transform.position = new Vector3(0f, 0f, 2100f);
        Do("wait 1.1");
        Assert.Equal("2", Label("LevelLabel"));
        ObstacleAhead(RoadBlock);
        // Back from the repair menu opens the handling upgrade panel, the next back opens the max
        // speed panel, and the third reaches the game-over menu.
        Do("wait 1", "key escape");
        Assert.NotNull(Active("HandlingUpgradePanel"));
        Do("key escape");
        Assert.NotNull(Active("MaxSpeedUpgradePanel"));
        Do("key escape");
        Assert.Equal(UIManager.Menus.GameOverMenu, Menu);
        // Back on game over leaves for the menu scene, and the scene being left records that.
        GameStateManager left = GameStateManager.Instance;
        Do("key escape");
        Assert.Equal(UIManager.Menus.MainMenu, Menu);
        Assert.Equal(GameStateManager.SceneStates.MainMenu, left.CurrentScene);
    }
}
