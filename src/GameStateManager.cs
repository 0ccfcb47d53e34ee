/*
 * Keeps the game's current state in a static field and turns each state change into calls on the
 * UI, car, coin, score, sound, passenger-saver and upgrade components wired in through serialized
 * fields. Start takes the loaded level index as the scene, asks for Intro on the first Game scene
 * load of the process and StartGame on later ones, and sets the interstitial range and a delayed
 * tutorial from a first-play flag in PlayerPrefs. Other code, including InputControls, requests
 * transitions through SetGameStateTo, and handlers such as RepairCar and UpgradeMenu call it again
 * to chain into the next state. The state is static, so it outlives scene reloads, while the
 * instance and its references belong to one scene.
 */
using UnityEngine;
using System.Collections;

sealed class GameStateManager : MonoBehaviour
{
    /// <summary>
    /// Cached by Instance; Unity's overloaded null check treats a destroyed component as null, so
    /// after a scene change the getter searches again.
    /// </summary>
    private static GameStateManager instance;

    public static int selectedMetrobusNum;

    /// <summary>
    /// Values are cast from Application.loadedLevel, so their order must match the build index:
    /// MainMenu is 0 and Game is 1.
    /// </summary>
    internal enum SceneStates { MainMenu, Game }
    [SerializeField]
    private SceneStates currentScene;

    internal enum GameStates { MainMenu, Market, Intro, StartGame, Playing, Pause, OptionsMenu, RepairCarMenu, RepairCar, Restart, GameOver, Upgrade }
    [SerializeField]
    private static GameStates currentGameState;

    [SerializeField]
    private UIManager uiManagerScript;
    [SerializeField]
    private PlayerCarManager playerCarManScript;
    [SerializeField]
    private CoinSystem coinSystemScript;
    [SerializeField]
    private ScoreSystem scoreSys;
    [SerializeField]
    private SoundControls soundControl;
    [SerializeField]
    private PassengerSaverControls passengerSaverControl;
    [SerializeField]
    private PlayerUpgradeControls playerUpgradeControl;
    [SerializeField]
    private GameObject tutorialGo;

    /// <summary>
    /// Returns the cached component, otherwise the first one found in the loaded scenes, otherwise
    /// a fresh component on a new GameObject.
    /// </summary>
    internal static GameStateManager Instance
    {
        get
        {
            if (instance != null)
                return instance;

            instance = FindObjectOfType(typeof(GameStateManager)) as GameStateManager;

            if (instance != null)
                return instance;

            GameObject go = new GameObject("GameStateManager");
            instance = go.AddComponent<GameStateManager>();
            return instance;
        }
    }

    /// <summary>
    /// Stored inverted: 0 or a missing key means first play, and setting false writes 1. Example:
    /// after IsFirstPlay = false the key holds 1 and the getter returns false.
    /// </summary>
    internal bool IsFirstPlay
    {
        get
        {
            return PlayerPrefs.GetInt("IsFirstPlay", 0) == 0 ? true : false;
        }
        set
        {
            PlayerPrefs.SetInt("IsFirstPlay", value ? 0 : 1);
        }
    }

    /// <summary>
    /// Static, so InputControls.Update reads it directly; writing through this setter skips the
    /// switch in SetGameStateTo and runs no handler.
    /// </summary>
    internal static GameStates CurrentGameState
    {
        get { return currentGameState; }
        set { currentGameState = value; }
    }

    internal SceneStates CurrentScene
    {
        get { return currentScene; }
        set { currentScene = value; }
    }

    internal UIManager UiManagerScript
    {
        get { return uiManagerScript; }
        set { uiManagerScript = value; }
    }

    internal PlayerCarManager PlayerCarManScript
    {
        get { return playerCarManScript; }
        set { playerCarManScript = value; }
    }

    internal CoinSystem CoinSystemScript
    {
        get { return coinSystemScript; }
        set { coinSystemScript = value; }
    }

    internal ScoreSystem ScoreSys
    {
        get { return scoreSys; }
        set { scoreSys = value; }
    }

    internal SoundControls SoundControl
    {
        get { return soundControl; }
        set { soundControl = value; }
    }

    internal PassengerSaverControls PassengerSaverControl
    {
        get { return passengerSaverControl; }
        set { passengerSaverControl = value; }
    }
    internal PlayerUpgradeControls PlayerUpgradeControl
    {
        get { return playerUpgradeControl; }
        set { playerUpgradeControl = value; }
    }

    internal GameObject TutorialGo
    {
        get { return tutorialGo; }
        set { tutorialGo = value; }
    }
    internal bool IsTutorialActive { get; set; }

    /// <summary>
    /// Static so it spans scene reloads: only the first Game scene load in a process shows the
    /// intro, and later loads, restarts included, start with the countdown.
    /// </summary>
    internal static bool IsFirstOpen = true;
    /// <summary>
    /// Raised in GameOver and not persisted, so it starts again at zero with each process.
    /// </summary>
    internal static int PlayedGameCount { get; set; }

    /// <summary>
    /// Whole seconds from Time.realtimeSinceStartup, which keeps counting while Time.timeScale is
    /// 0, so paused time is part of GameplayTime. Example: start 120 and end 305 give 185.
    /// </summary>
    internal int GameplayStartTime { get; set; }
    internal int GameplayEndTime { get; set; }
    internal int GameplayTime { get; set; }

    private void Start()
    {
        InitializeScene();
        GameplayStartTime = (int) Time.realtimeSinceStartup;

        // A first play gets an interstitial range of 5 and later sessions 3; the tutorial opens
        // only in the Game scene, through the delayed OpenTutorial.
        if (IsFirstPlay)
        {
            UiManagerScript.InterstitialShowRange = 5;
            if (CurrentScene == SceneStates.Game)
            {
                StartCoroutine(OpenTutorial());
            }
        }
        else
        {
            UiManagerScript.InterstitialShowRange = 3;
        }
    }
    /// <summary>
    /// WaitForSeconds uses scaled time, so a pause with timeScale 0 holds the five-second delay.
    /// </summary>
    private IEnumerator OpenTutorial()
    {
        yield return new WaitForSeconds(5f);
        TutorialGo.SetActive(true);
    }
    /// <summary>
    /// In the menu scene no state is set here; the static state keeps its value, which is MainMenu,
    /// the enum's zero, at process start.
    /// </summary>
    private void InitializeScene()
    {
        CurrentScene = (SceneStates)Application.loadedLevel;

        if (CurrentScene == SceneStates.Game)
        {
            if (IsFirstOpen)
            {
                SetGameStateTo(GameStates.Intro);
                IsFirstOpen = false;
            }
            else
            {
                SetGameStateTo(GameStates.StartGame);
            }
        }
    }

    /// <summary>
    /// The new state is stored before dispatching, so a handler that calls back in (RepairCar to
    /// StartGame, UpgradeMenu to GameOver) passes the duplicate guard and sees the updated state.
    /// </summary>
    internal void SetGameStateTo(GameStates state)
    {
        // A repeated state is ignored, so each handler runs once per change. A pause is refused
        // while the tutorial shows.
        if (CurrentGameState == state || (state == GameStates.Pause && IsTutorialActive))
            return;
        CurrentGameState = state;

        switch (CurrentGameState)
        {
            // MainMenu, Market and OptionsMenu only record the state; callers open their UI
            // themselves, as the back button does for the main menu.
            case GameStates.MainMenu:
                break;

            case GameStates.Market:
                break;

            case GameStates.Intro:
                Intro();
                break;

            case GameStates.StartGame:
                StartGame();
                break;

            case GameStates.Playing:
                ContinuePlaying();
                break;

            case GameStates.Pause:
                PauseGame();
                break;

            case GameStates.OptionsMenu:
                break;

            case GameStates.RepairCarMenu:
                RepairCarMenu();
                break;

            case GameStates.RepairCar:
                RepairCar();
                break;

            case GameStates.Restart:
                RestartGame();
                break;

            case GameStates.GameOver:
                GameOver();
                break;
			
			case GameStates.Upgrade:
                // UpgradeProperties runs before UpgradeMenu reads the IsHandlingUpgraded,
                // IsMaxSpeedUpgraded and IsNitroUpgraded flags.
                PlayerUpgradeControl.UpgradeProperties();
                UpgradeMenu();
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Dispatched on a non-first Game scene load and again from RepairCar, each time opening a new
    /// countdown.
    /// </summary>
    internal void StartGame()
    {
        UiManagerScript.OpenCountdownMenu();
        PlayerCarManScript.CurrentPlayerCar.ThisPlayerMovement.SetStateTo(PlayerMovement.ActionStates.Default, true);
    }

    internal void ContinuePlaying()
    {
        UiManagerScript.OpenInGameHub();
        // The random repeat interval is picked once per call and kept for every later repeat. The
        // first ambiance sound plays after 15 s; a repeat left from before a pause is dropped.
        SoundControl.StopAmbianceSound();
        SoundControl.InvokeRepeating("PlayRandomAmbianceSound", 15f, Random.Range(25f, 30f));
    }

    internal void Intro()
    {
        UiManagerScript.OpenIntro();
    }

    internal void PauseGame()
    {
        UiManagerScript.OpenPauseMenu();
    }

    /// <summary>
    /// Not among the handlers SetGameStateTo dispatches; the Playing state runs ContinuePlaying
    /// instead.
    /// </summary>
    internal void ResumeGame()
    {
        UiManagerScript.OpenInGameHub();
        PlayerCarManScript.CurrentPlayerCar.ThisPlayerMovement.ResumeVehicle();
    }

    /// <summary>
    /// The repair cost is set before the repair coin label refreshes, and the total coin count is
    /// recounted before the in-game total labels refresh; keep that order when moving lines. The
    /// car is stopped and the looping sounds and an active passenger saver are shut off.
    /// </summary>
    internal void RepairCarMenu()
    {
        UiManagerScript.OpenRepairCarMenu();
        PlayerCarManScript.CurrentPlayerCar.SetRepairCost();
        PlayerCarManScript.CurrentPlayerCar.ThisPlayerMovement.StopVehicle();
        CoinSystemScript.RefreshRepairCarCoinLabel();
        CoinSystemScript.SetTotalCoinCount();
        CoinSystemScript.RefreshInGameTotalCoinLabels();

        SoundControl.StopAmbianceSound();
        SoundControl.OilEffect.Stop();
        SoundControl.HelicopterLoop.Stop();

        if (PassengerSaverControl.IsPassengerSaverActive)
        {
            PassengerSaverControl.DeactivatePassengerSaverForRepair();
        }
    }
    /// <summary>
    /// Repairs the car, clears any oil reverse input, then chains into StartGame; the event sent
    /// afterwards carries "R", the car's market name, theme name, distance and repair cost.
    /// </summary>
    internal void RepairCar()
    {
        PlayerCarManScript.CurrentPlayerCar.ThisPlayerMovement.RepairVehicle();
        ObstacleControls.Instance.DeactivateReverseInput();
        SetGameStateTo(GameStates.StartGame);
		
		MelvoLiaSystem.MelvoLia.SendCustomEvent(new string[] { "R", 
			PlayerCarManScript.CurrentPlayerCar.MarketName,
			ThemeGenerator.Instance.CurrentTheme.ThemeName,
			UiManagerScript.CurrentDistance.ToString(),
			PlayerCarManScript.CurrentPlayerCar.CurrentRepairCost.ToString()
		});
    }

    internal void RestartGame()
    {
        // LoadLevel swaps the scene at the end of the frame, so the speed reset below still
        // reaches the current car.
        Application.LoadLevel("scnGame");

        PlayerCarManScript.CurrentPlayerCar.ThisPlayerMovement.SetToDefaultSpeed();

        // The state stays Restart, so the reloaded scene's request for StartGame runs its countdown.
        CurrentScene = (SceneStates)Application.loadedLevel;
    }

    /// <summary>
    /// GameplayTime runs from this scene's Start, so a repair in the same scene adds to it, while a
    /// restart reloads the scene and Start sets a new start time.
    /// </summary>
    internal void GameOver()
    {
        PlayedGameCount++;

        UiManagerScript.OpenGameOverMenu();
        UiManagerScript.RefreshGameOverDistanceLabel();

        CoinSystemScript.RefreshCurrentCoinLabels();
        ScoreSys.RefreshTotalScoreLabels();
        ScoreSys.CalculateHighscore();

        SoundControl.StopAmbianceSound();
        SoundControl.OilEffect.Stop();

        // When GameOver is reached through UpgradeMenu's last branch, UpgradeProperties has
        // already run once in the Upgrade case and runs again here.
        PlayerUpgradeControl.UpgradeProperties();

        GameplayEndTime = (int) Time.realtimeSinceStartup;
        GameplayTime = GameplayEndTime - GameplayStartTime;

		MelvoLiaSystem.MelvoLia.SendCustomEvent(new string[]{"G",
			PlayerCarManScript.CurrentPlayerCar.MarketName,
			ThemeGenerator.Instance.CurrentTheme.ThemeName,
			UiManagerScript.CurrentDistance.ToString(),
			CoinSystemScript.CurrentCoinCountGo.ToString(),
			ScoreSys.TotalScore.ToString(),
			PassengerSaverControl.TotalSavedPassengerCount.ToString(),
			GameplayTime.ToString()
		});
    }

    /// <summary>
    /// Each call shows one pending upgrade menu, in the order handling, max speed, nitro, and
    /// clears that flag; Escape on an UpgradedMenu calls it again. Example: with handling and nitro
    /// set, the first call shows handling, the second nitro, the third goes to GameOver, marks the
    /// game-over menu current and clears IsUpgrade.
    /// </summary>
    internal void UpgradeMenu()
    {
        if (PlayerUpgradeControl.IsHandlingUpgraded)
        {
            UiManagerScript.OpenHandlingUpgradeMenu();
            PlayerUpgradeControl.IsHandlingUpgraded = false;
        }
        else if (PlayerUpgradeControl.IsMaxSpeedUpgraded)
        {
            UiManagerScript.OpenMaxSpeedUpgradeMenu();
            PlayerUpgradeControl.IsMaxSpeedUpgraded = false;
        }
        else if (PlayerUpgradeControl.IsNitroUpgraded)
        {
            UiManagerScript.OpenNitroUpgradeMenu();
            PlayerUpgradeControl.IsNitroUpgraded = false;
        }
        else
        {
            SetGameStateTo(GameStates.GameOver);
            UiManagerScript.CurrentMenu = UIManager.Menus.GameOverMenu;
            PlayerUpgradeControl.IsUpgrade = false;
        }
    }
}
