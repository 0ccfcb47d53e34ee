/*
 * Routes UI button callbacks to the game's singleton managers. Most handlers open a UI panel,
 * switch the game state, load a scene, or forward the call to a car, upgrade, sound or billing
 * component. References to the state, input, UI, sound and coin managers are cached once in Awake,
 * so those singletons must be reachable by then. Steering presses are kept in three static flags
 * shared by every instance. The resume and repair handlers clear these flags so that a press held
 * across a pause or crash does not carry on steering.
 */
#region Usings
using UnityEngine;
#endregion

internal sealed class ButtonEvents : MonoBehaviour
{
    /// <summary>
    /// Static steering flags: leftpressed and rightpressed are true while that button is held.
    /// lastpressedisleft records which side was pressed most recently, and releasing a button
    /// leaves it unchanged.
    /// </summary>
    public static bool leftpressed = false;
    public static bool rightpressed;
    public static bool lastpressedisleft;
    private int doubleTapCount;
    private float doubleTapPassedTime;
    private InputControls inputControl;
    private GameStateManager gameStateMan;
    private UIManager uiMan;
    private SoundControls soundControl;
    private CoinSystem coinSystem;

    [SerializeField]
    private float doubleTapInterval;
    
    internal float DoubleTapInterval
    {
        get
        {
            return (doubleTapInterval);
        }
        set
        {
            doubleTapInterval = value;
        }
    }

    /// <summary>
    /// The handlers below use these cached fields without null checks, so each manager's Instance
    /// must resolve before any button fires.
    /// </summary>
    private void Awake()
    {
        gameStateMan = GameStateManager.Instance;
        inputControl = InputControls.Instance;
        uiMan = UIManager.Instance;
        soundControl = SoundControls.Instance;
        coinSystem = CoinSystem.Instance;
    }
    
    /// <summary>
    /// Press callback for the steering buttons: isPressed is true on press and false on release.
    /// Input is dropped while vehicle input is off or the tutorial runs. The button is told apart
    /// by its GameObject name, so only objects named exactly ButtonLeft or ButtonRight steer, and
    /// any other name does nothing.
    /// </summary>
    public void OnPress(bool isPressed)
    {
        if (!inputControl.IsVehicleInputEnable)
        {
            return;
        }

        if (gameStateMan.IsTutorialActive)
        {
            return;
        }

        switch (this.name)
        {
            case "ButtonLeft":
                MoveCarToLeft(isPressed);
                break;

            case "ButtonRight":
                MoveCarToRight(isPressed);
                break;
        }
    }
    public void ButtonShowLeaderboard()
    {
        uiMan.ShowLeaderboard();
    }
    /// <summary>
    /// Only stamps the time and raises the tap count on InputControls. Nothing here decides whether
    /// the taps count as a double tap.
    /// </summary>
    public void ButtonPlayDoubleTap()
    {
        inputControl.TapPassedTime = Time.time;
        inputControl.TapCount++;
    }
    /// <summary>
    /// The level index is read before LoadLevel is called, so it is the scene being left. It is
    /// cast straight to SceneStates, so the build indices must line up with that enum's values.
    /// </summary>
    public void ButtonPlay()
    {
        uiMan.OpenMainMenuLoading();
        this.gameStateMan.CurrentScene = (GameStateManager.SceneStates)Application.loadedLevel;
        Application.LoadLevel("scnGame");
    }
    public void ButtonOptions()
    {
        uiMan.OpenOptionsMenu();
        this.gameStateMan.SetGameStateTo(GameStateManager.GameStates.OptionsMenu);
    }
    /// <summary>
    /// Opening the market also refreshes the upgrade costs and properties, so the panel shows
    /// current values.
    /// </summary>
    public void ButtonMarket()
    {
        uiMan.OpenMarket();
        this.gameStateMan.SetGameStateTo(GameStateManager.GameStates.Market);
        PlayerUpgradeControls.Instance.SetCosts();
        PlayerUpgradeControls.Instance.SetUpgradeProperties();
    }
    public void ButtonNextCar()
    {
        PlayerCarSelection.Instance.GetNextCar();
    }
    public void ButtonPreviousCar()
    {
        PlayerCarSelection.Instance.GetPreviousCar();
    }
    public void ButtonPurchaseAkarus()
    {
        IABilling.Instance.PurchaseAkarus();
    }
    public void ButtonPurchaseCar()
    {
        PlayerCarSelection.Instance.PurchaseOnFocusCar();
    }
    public void ButtonSoundFx(float value)
    {
        this.soundControl.SetSoundFxVolumeTo(value);
    }   
    public void ButtonMusic(float value)
    {
        this.soundControl.SetMusicVolumeTo(value);
    }
    public void ButtonControlAcc()
    {
        uiMan.OpenArrowControlGraphics();
        inputControl.InputType = InputControls.InputTypes.Button;
    }
    public void ButtonControlArrows()
    {
        uiMan.OpenAccControlGraphics();
        inputControl.InputType = InputControls.InputTypes.Acceleration;
    }
    public void ButtonOptionsBack()
    {
        uiMan.OpenMainMenu();
        this.gameStateMan.SetGameStateTo(GameStateManager.GameStates.MainMenu);
    }
    public void ButtonMarketPlay()
    {
        uiMan.OpenMainMenuLoading();
        Application.LoadLevel("scnGame");
        this.gameStateMan.CurrentScene = (GameStateManager.SceneStates)Application.loadedLevel;
    }    
    public void ButtonMarketBack()
    {
        uiMan.OpenMainMenu();
        this.gameStateMan.SetGameStateTo(GameStateManager.GameStates.MainMenu);
    }    
    public void ButtonUpgradeNitro()
    {
        PlayerUpgradeControls.Instance.UpgradeNitro();
    }
    public void ButtonUpgradeMaxSpeed()
    {
        PlayerUpgradeControls.Instance.UpgradeMaxSpeed();
    }
    public void ButtonUpgradeHandling()
    {
        PlayerUpgradeControls.Instance.UpgradeHandling();
    }
    public void ButtonSkipIntro()
    {
        gameStateMan.SetGameStateTo(GameStateManager.GameStates.StartGame);
    }
    
    /// <summary>
    /// A timeScale of 0 freezes scaled time, including Time.deltaTime and WaitForSeconds, until
    /// ButtonResume sets it back to 1.
    /// </summary>
    public void ButtonPause()
    {
        Time.timeScale = 0.0f;
        gameStateMan.SetGameStateTo(GameStateManager.GameStates.Pause);
    }   
    /// <summary>
    /// Resuming restores normal time, returns to Playing, shows the in-game HUD and clears every
    /// steering flag, so a button held at pause time does not keep steering.
    /// </summary>
    public void ButtonResume()
    {
        Time.timeScale = 1f;
        gameStateMan.SetGameStateTo(GameStateManager.GameStates.Playing);
        
        
        uiMan.OpenInGameHub();
        leftpressed = false; rightpressed = false; lastpressedisleft = false;
    }    
    /// <summary>
    /// Shows the loading panel, requests the menu scene, and records both the game state and the
    /// scene as main menu.
    /// </summary>
    public void ButtonPauseMainMenu()
    {
        uiMan.OpenInGameLoading();
        Application.LoadLevel("scnMenu");
        gameStateMan.SetGameStateTo(GameStateManager.GameStates.MainMenu);
        gameStateMan.CurrentScene = GameStateManager.SceneStates.MainMenu;
    }

    public void ButtonGameOverMainMenu()
    {
        uiMan.OpenInGameLoading();
        Application.LoadLevel("scnMenu");
        gameStateMan.SetGameStateTo(GameStateManager.GameStates.MainMenu);
        gameStateMan.CurrentScene = GameStateManager.SceneStates.MainMenu;
    }    
    /// <summary>
    /// Repair is priced at the current car's CurrentRepairCost in coins, and that amount is checked
    /// before it is spent.
    /// </summary>
    public void ButtonRepairCar()
    {
        // On success the coins are spent, the labels are refreshed, the state becomes RepairCar,
        // the countdown opens, the steering flags reset and all obstacles are recycled.
        if (coinSystem.IsEnoughCoin(PlayerCarManager.Instance.CurrentPlayerCar.CurrentRepairCost))
        {
            coinSystem.SpendCoin(PlayerCarManager.Instance.CurrentPlayerCar.CurrentRepairCost);
            coinSystem.RefreshInGameTotalCoinLabels();
            gameStateMan.SetGameStateTo(GameStateManager.GameStates.RepairCar);
            uiMan.OpenCountdownMenu();
            leftpressed = false; rightpressed = false; lastpressedisleft = false;
            
            ObstacleGenerator.Instance.RecycleAllObstacles();

            // When a crash obstacle is recorded, an active passenger saver is first deactivated
            // for the repair, then the crash reference is cleared.
            if (PlayerCarManager.Instance.CurrentPlayerCar.CrashedObstacle != null)
            {
                if (PassengerSaverControls.Instance.IsPassengerSaverActive)
                {
                    PassengerSaverControls.Instance.DeactivatePassengerSaverForRepair();
                }
                PlayerCarManager.Instance.CurrentPlayerCar.CrashedObstacle = null;
            }
        }
        else
        {
            // With too few coins, only the not-enough-coin panel opens; no coins are spent and the
            // state does not change.
            uiMan.OpenRepairNotEnoughCoinMenu();
        }
    }
    
    public void ButtonRestartGame()
    {
        gameStateMan.SetGameStateTo(GameStateManager.GameStates.Restart);
    }    
    
    /// <summary>
    /// Goes to the Upgrade state instead of GameOver whenever PlayerUpgradeControls reports
    /// IsUpgrade.
    /// </summary>
    public void ButtonOpenGameOverMenu()
    {
        if (PlayerUpgradeControls.Instance.IsUpgrade)
        {
            gameStateMan.SetGameStateTo(GameStateManager.GameStates.Upgrade);
        }
        else
        {
            gameStateMan.SetGameStateTo(GameStateManager.GameStates.GameOver);
        }
    }   
    
    /// <summary>
    /// Leaves the game scene for the menu scene, but enters the Market state rather than the main
    /// menu.
    /// </summary>
    public void ButtonModifiyInGame()
    {
        uiMan.OpenInGameLoading();
        Application.LoadLevel("scnMenu");
        gameStateMan.SetGameStateTo(GameStateManager.GameStates.Market);
        gameStateMan.CurrentScene = GameStateManager.SceneStates.MainMenu;
    }
    
    public void ButtonUpgradeBack()
    {
        gameStateMan.UpgradeMenu();
    }

    /// <summary>
    /// Sets leftpressed on press and clears it on release. lastpressedisleft is only written on
    /// press.
    /// </summary>
    private void MoveCarToLeft(bool isPressed)
    {
        if (isPressed)
        {
            leftpressed = true; lastpressedisleft = true;
        }
        else { leftpressed = false; }
    }
    /// <summary>
    /// Mirror of the left handler: a right press sets lastpressedisleft to false, and a release
    /// only clears rightpressed.
    /// </summary>
    public void MoveCarToRight(bool isPressed)
    {
        if (isPressed)
        {
            rightpressed = true; lastpressedisleft = false;
        }
        else { rightpressed = false; }
    }
    public void ActivateNitro()
    {
        PlayerCarManager.Instance.CurrentPlayerCar.ThisPlayerMovement.ActivateNitro();
    }
}
