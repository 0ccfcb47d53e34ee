/*
 * A single scene-wide controller switches NGUI panels on and off, split into a main-menu group and
 * an in-game group, and records the shown panel in CurrentMenu. Awake starts an interstitial ad
 * load and opens the panels that fit the current scene and game state. In the Game scene, Update
 * refreshes the speed, distance and nitro HUD every frame, and distance drives the achievements.
 * On game over, distance goes to the leaderboard and the PlayerPrefs best, and an ad may show.
 * Most members read references assigned in the inspector, so those fields must be set before
 * Awake.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Cached by Instance, and nothing in this class assigns it otherwise, so the first Instance
    /// call fixes which object is returned.
    /// </summary>
    private static UIManager instance;

    #region Menus Enum
    /// <summary>
    /// Records which panel an Open method last showed; the three upgrade openers all use
    /// UpgradedMenu, and both loading openers use Loading.
    /// </summary>
    internal enum Menus
    {
        MainMenu,
        OptionsMenu,
        MarketMenu,
        Loading,
        Intro,
        Countdown,
        PauseMenu,
        RepairCarMenu,
        GameOverMenu,
        InGame,
        RepairNotEnoughCoin,
        UpgradedMenu
    }
    #endregion

    #region Properties
    internal static UIManager Instance
    {
        get
        {
            // Lazily finds a UIManager in the scene, or creates a GameObject with one if none
            // exists. A component added here runs Awake immediately, before any caller can assign
            // GameStateMan, which Awake reads.
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(UIManager)) as UIManager;

                if (instance == null)
                {
                    GameObject obj = new GameObject("UIManager");
                    instance = obj.AddComponent<UIManager>();
                }
            }
            return instance;
        }
    }

    #region Enums
    internal Menus CurrentMenu
    {
        get { return currentMenu; }
        set { currentMenu = value; }
    }
    #endregion

    #region Nitro
    internal float NitroBarDuration
    {
        get { return nitroBarDuration; }
        set { nitroBarDuration = value; }
    }

    internal GameObject Arrows
    {
        get { return arrows; }
        set { arrows = value; }
    }

    internal GameObject ExtraPointGo
    {
        get { return extraPointGo; }
        set { extraPointGo = value; }
    }
    #endregion

    #region Labels
    internal UILabel CurrentSpeedLabel
    {
        get { return currentSpeedLabel; }
        set { currentSpeedLabel = value; }
    }

    internal UILabel CurrentDistanceLabel
    {
        get { return currentDistanceLabel; }
        set { currentDistanceLabel = value; }
    }

    internal UILabel GoDistanceLabel
    {
        get { return goDistanceLabel; }
        set { goDistanceLabel = value; }
    }

    internal UILabel TotalPsSavedLabel
    {
        get { return totalPsSavedLabel; }
        set { totalPsSavedLabel = value; }
    }
    #endregion

    #region Nitro Button
    internal UIButton NitroButton
    {
        get { return nitroButton; }
        set { nitroButton = value; }
    }
    #endregion
    
    #region Panels
    internal GameObject PanelMainMenu
    {
        get { return panelMainMenu; }
        set { panelMainMenu = value; }
    }


    internal GameObject PanelMarket
    {
        get { return panelMarket; }
        set { panelMarket = value; }
    }

    internal GameObject PanelLoading
    {
        get { return panelLoading; }
        set { panelLoading = value; }
    }

    internal GameObject PanelIntro
    {
        get { return panelIntro; }
        set { panelIntro = value; }
    }

    internal GameObject PanelCountdown
    {
        get { return panelCountdown; }
        set { panelCountdown = value; }
    }

    internal GameObject PanelHub
    {
        get { return panelHub; }
        set { panelHub = value; }
    }

    internal GameObject PanelPauseMenu
    {
        get { return panelPauseMenu; }
        set { panelPauseMenu = value; }
    }

    internal GameObject PanelOptionsMenu
    {
        get { return panelOptionsMenu; }
        set { panelOptionsMenu = value; }
    }

    internal GameObject PanelRepairCarMenu
    {
        get { return panelRepairCarMenu; }
        set { panelRepairCarMenu = value; }
    }

    internal GameObject PanelRepairNotEnoughCoin
    {
        get { return panelRepairNotEnoughCoin; }
        set { panelRepairNotEnoughCoin = value; }
    }

    internal GameObject PanelGameOver
    {
        get { return panelGameOver; }
        set { panelGameOver = value; }
    }

    internal GameObject ArrowControlButton
    {
        get { return arrowControlButton; }
        set { arrowControlButton = value; }
    }

    internal UIButton ArrowIconButton
    {
        get { return arrowIconButton; }
        set { arrowIconButton = value; }
    }

    internal GameObject AccControlButton
    {
        get { return accControlButton; }
        set { accControlButton = value; }
    }

    internal GameObject NitroUpgradePanel
    {
        get { return nitroUpgradePanel; }
        set { nitroUpgradePanel = value; }
    }

    internal GameObject HandlingUpgradePanel
    {
        get { return handlingUpgradePanel; }
        set { handlingUpgradePanel = value; }
    }

    internal GameObject MaxSpeedUpgradePanel
    {
        get { return maxSpeedUpgradePanel; }
        set { maxSpeedUpgradePanel = value; }
    }

    internal UIButton AccIconButton
    {
        get { return accIconButton; }
        set { accIconButton = value; }
    }
    #endregion

    #region Script References
    internal GameStateManager GameStateMan
    {
        get { return gameStateMan; }
        set { gameStateMan = value; }
    }

    internal InputControls InputControl
    {
        get { return inputControl; }
        set { inputControl = value; }
    }

    internal PlayerCarManager PlayerCarMan
    {
        get { return playerCarMan; }
        set { playerCarMan = value; }
    }

    internal PassengerSaverControls PassengerSaverControl
    {
        get { return passengerSaverControl; }
        set { passengerSaverControl = value; }
    }
    #endregion

    /// <summary>
    /// The player car's z position rounded to an int, rewritten every Game-scene frame by
    /// UpdateDistanceLabel.
    /// </summary>
    internal int CurrentDistance { get; set; }

    /// <summary>
    /// Persisted in PlayerPrefs, so it survives restarts; it reads 0 until first set, and every set
    /// writes through to PlayerPrefs.
    /// </summary>
    internal int BestDistance   
    {
        get { return PlayerPrefs.GetInt("BestDistance", 0); }
        set { PlayerPrefs.SetInt("BestDistance", value); }
    }

    /// <summary>
    /// While true, UpdateNitroLabel keeps filling the nitro bar; EnableNitroButton clears it.
    /// </summary>
    internal bool IsNitroBarActive { get; set; }

    /// <summary>
    /// OpenGameOverMenu shows an ad when PlayedGameCount is a positive multiple of this value; it
    /// must be nonzero by then, since integer modulo by zero throws.
    /// </summary>
    internal int InterstitialShowRange { get; set; }
    #endregion

    #region Member Variables
   	/// <summary>
   	/// Time.time of the last nitro fill step or enable; the next step waits NitroBarDuration/3000
   	/// seconds from here.
   	/// </summary>
   	private float nitroLabelPassedTime;

    #region Editor
    #region Enums
    [SerializeField]
    private Menus currentMenu;
    #endregion
    #region Nitro
    /// <summary>
    /// Sets both the fill interval and the fill step, which is 1/(NitroBarDuration*100) per step.
    /// </summary>
    [SerializeField]
    private float nitroBarDuration;

    [SerializeField]
    private GameObject arrows;

    [SerializeField]
    private GameObject extraPointGo;
    #endregion
    #region Labels
    [SerializeField]
    private UILabel currentSpeedLabel;

    [SerializeField]
    private UILabel currentDistanceLabel;

    [SerializeField]
    private UILabel goDistanceLabel;

    [SerializeField]
    private UILabel totalPsSavedLabel;
    #endregion
    #region Nitro Button
    [SerializeField]
    private UIButton nitroButton;
    #endregion
    #region Panels
    [SerializeField]
    private GameObject panelMainMenu;

    [SerializeField]
    private GameObject panelMarket;

    [SerializeField]
    private GameObject panelLoading;

    [SerializeField]
    private GameObject panelIntro;

    [SerializeField]
    private GameObject panelCountdown;

    [SerializeField]
    private GameObject panelHub;

    [SerializeField]
    private GameObject panelPauseMenu;

    [SerializeField]
    private GameObject panelOptionsMenu;

    [SerializeField]
    private GameObject panelRepairCarMenu;

    [SerializeField]
    private GameObject panelRepairNotEnoughCoin;

    [SerializeField]
    private GameObject panelGameOver;

    [SerializeField]
    private GameObject arrowControlButton;

    [SerializeField]
    private UIButton arrowIconButton;

    [SerializeField]
    private GameObject accControlButton;

    [SerializeField]
    private GameObject nitroUpgradePanel;

    [SerializeField]
    private GameObject handlingUpgradePanel;

    [SerializeField]
    private GameObject maxSpeedUpgradePanel;

    [SerializeField]
    private UIButton accIconButton;
    #endregion
    #region Script References
    [SerializeField]
    private GameStateManager gameStateMan;

    [SerializeField]
    private InputControls inputControl;

    [SerializeField]
    private PlayerCarManager playerCarMan;

    [SerializeField]
    private PassengerSaverControls passengerSaverControl;
    #endregion
    #endregion
    /// <summary>
    /// Created and loaded in Awake; ShowInterstitial reads it.
    /// </summary>
    internal InterstitialAd interstitial; 
    #endregion
    #region Unity Methods

    /// <summary>
    /// The ad load starts before the panels are set up. InitializeMenus reads GameStateMan, and
    /// some states also read InputControl, so both must already be assigned.
    /// </summary>
    private void Awake()
    {
        RequestInterstitial();

        InitializeMenus();
    }
    	
	// Update is called once per frame
    private void Update()
    {
        // Only the Game scene refreshes the HUD labels; the main menu scene does nothing per
        // frame.
        switch (GameStateMan.CurrentScene)
        {
            case GameStateManager.SceneStates.MainMenu:
                break;
            case GameStateManager.SceneStates.Game:
                UpdateSpeedLabel();
                UpdateDistanceLabel();
                UpdateNitroLabel();
                break;
        }
    }

    #endregion   

    #region Methods

    #region Initialization
    private void InitializeMenus()
    {        
        // The main menu scene picks its panel from the current game state and signs in to Play
        // Games; the Game scene opens the hub.
        switch (GameStateMan.CurrentScene)
        {           
            case GameStateManager.SceneStates.MainMenu:
                SetActiveMenu();
                ActivatePlayGameServices();
                break;
            case GameStateManager.SceneStates.Game:
                OpenInGameHub();
                break;
        }        
    }

    private void ActivatePlayGameServices()
    {
        // Sign-in is tried only in the MainMenu game state, so entering the main menu scene in the
        // market or options state skips it.
        if(GameStateManager.CurrentGameState != GameStateManager.GameStates.MainMenu)
        {
            return;
        }

        GooglePlayGames.PlayGamesPlatform.Activate();
        // The authentication result is ignored; the callback only returns.
        Social.localUser.Authenticate((bool success) =>
        {
            return;
        });        
    }

    internal void ShowLeaderboard()
    {
        GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
    }

    /// <summary>
    /// Market also refreshes upgrade costs and properties after its panel opens; any other game
    /// state leaves every panel untouched.
    /// </summary>
    private void SetActiveMenu()
    {
        switch (GameStateManager.CurrentGameState)
        {
            case GameStateManager.GameStates.MainMenu:
                OpenMainMenu();
                break;

            case GameStateManager.GameStates.Market:
                OpenMarket();
                PlayerUpgradeControls.Instance.SetCosts();
                PlayerUpgradeControls.Instance.SetUpgradeProperties();
                break;

            case GameStateManager.GameStates.OptionsMenu:
                OpenOptionsMenu();
                break;
        }
        
    }

    /// <summary>
    /// Any input type other than Acceleration is treated as arrows, so the acceleration pair is
    /// turned off. Only the unused mode's control and icon are changed.
    /// </summary>
    private void InitializeButtonStates()
    {
        if (InputControl.InputType == InputControls.InputTypes.Acceleration)
        {
            ArrowControlButton.SetActive(false);            
            ArrowIconButton.isEnabled = false;
        }
        else
        {
            AccControlButton.SetActive(false);            
            AccIconButton.isEnabled = false;
        }
    }
    #endregion
    #region Public Methods
    internal void OpenOvertakingStar()
    {
        // Each call instantiates another copy of the ExtraPointGo prefab as a child of the hub.
        NGUITools.AddChild(PanelHub, ExtraPointGo);
    }
    #endregion
    #region Update Methods
    private void UpdateSpeedLabel()
    {
        // The controller's float speed is rounded to the nearest int, so 87.6 displays as "88 Km".
        int speed = Mathf.RoundToInt(PlayerCarMan.CurrentPlayerCar.ThisPlayerMovement.CarControllerScript.speed);
        CurrentSpeedLabel.text = speed + " Km";
    }

    private void UpdateDistanceLabel()
    {
        // The rounded z is stored in CurrentDistance, which the game-over label and best-distance
        // check read later.
        CurrentDistance = Mathf.RoundToInt(PlayerCarMan.CurrentPlayerCar.transform.position.z);
        CurrentDistanceLabel.text = CurrentDistance + " m";

        // The bands don't overlap, so each frame reports at most one achievement: 2000–4999 the
        // first, 5000–9999 the second, and 10000 and up the third. At 5200 only the middle one is
        // reported, and it is reported again every frame the distance stays in that band.
        if(CurrentDistance >= 2000 && CurrentDistance < 5000)
        {
            Social.ReportProgress("YOUR_ACHIEVEMENT_2000M_ID", 100, (bool success) =>
            {
                return;
            });
        }
        else if(CurrentDistance >= 5000 && CurrentDistance < 10000)
        {
            Social.ReportProgress("YOUR_ACHIEVEMENT_5000M_ID", 100, (bool success) =>
            {
                return;
            });
        }
        else if(CurrentDistance >= 10000)
        {
            Social.ReportProgress("YOUR_ACHIEVEMENT_10000M_ID", 100, (bool success) =>
            {
                return;
            });
        }
    }

    internal void RefreshGameOverDistanceLabel()
    {
        // Copies the HUD text instead of reformatting, so the game-over label matches the last
        // distance drawn.
        GoDistanceLabel.text = CurrentDistanceLabel.text;

        if (IsBestDistance())
        {
            // A score is only sent when it beats the stored best, which it then replaces.
            Social.ReportScore(CurrentDistance, "YOUR_LEADERBOARD_ID", (bool success) =>
            {
                return;
            });
            BestDistance = CurrentDistance;
        }
    }

    /// <summary>
    /// The comparison is strictly greater, so tying the stored best doesn't count. With a best of
    /// 3000, a run of 3000 returns false and 3001 returns true.
    /// </summary>
    internal bool IsBestDistance()
    {
        return CurrentDistance > BestDistance;
    }

    /// <summary>
    /// Takes at most one fill step per frame, and only once NitroBarDuration/3000 seconds have
    /// passed. With NitroBarDuration 30, the wait is 0.01 s and the step is 1/3000, so 2700 steps
    /// reach 0.9: at least 27 s, or about 45 s at 60 frames per second.
    /// </summary>
    private void UpdateNitroLabel()
    {
        if (!IsNitroBarActive)
        {
            return;
        }

        if (NitroBarDuration/3000 + nitroLabelPassedTime < Time.time)
        {
            nitroLabelPassedTime = Time.time;
            NitroButton.GetComponent<UISprite>().fillAmount += 1 / (NitroBarDuration * 100);
            // At 0.9 the bar snaps to full and becomes usable, so the last tenth never fills step
            // by step.
            if (NitroButton.GetComponent<UISprite>().fillAmount >= 0.9f)
            {
                EnableNitroButton();
            }
        }
    }

    /// <summary>
    /// Besides filling and enabling the button, this stops the fill timer and resets its clock, so
    /// a later fill starts a fresh interval.
    /// </summary>
    internal void EnableNitroButton()
    {
        NitroButton.SetState(UIButtonColor.State.Normal, true);
        NitroButton.GetComponent<UISprite>().fillAmount = 1f;
        NitroButton.isEnabled = true;
        IsNitroBarActive = false;
        nitroLabelPassedTime = Time.time;
    }

    /// <summary>
    /// Empties and disables the bar but leaves IsNitroBarActive unchanged; filling only runs while
    /// that flag is true.
    /// </summary>
    internal void DisableNitroButton()
    {
        NitroButton.SetState(UIButtonColor.State.Disabled, true);
        NitroButton.GetComponent<UISprite>().fillAmount = 0f;
        NitroButton.isEnabled = false;
    }

    #endregion
    #region Hide and Open Control Button Methods
    internal void OpenControlButtons()
    {
        Arrows.SetActive(true);
    }

    internal void CloseControlButtons()
    {
        Arrows.SetActive(false);
    }
    #endregion
    #region Hide and Open Menu Methods
    /// <summary>
    /// Hides every main-menu-scene panel. Each main-menu opener calls this first, so only its own
    /// panel stays visible.
    /// </summary>
    internal void CloseMainMenus()
    {
        NGUITools.SetActive(PanelMarket, false);
        NGUITools.SetActive(PanelLoading, false);
        NGUITools.SetActive(PanelMainMenu, false);
        NGUITools.SetActive(PanelOptionsMenu, false);
    }

    /// <summary>
    /// Hides every in-game panel, including the three upgrade panels; the loading panel belongs to
    /// both groups.
    /// </summary>
    internal void CloseGameMenus()
    {
        NGUITools.SetActive(PanelHub, false);
        NGUITools.SetActive(PanelIntro, false);
        NGUITools.SetActive(PanelLoading, false);
        NGUITools.SetActive(PanelGameOver,false);
        NGUITools.SetActive(PanelPauseMenu, false);
        NGUITools.SetActive(PanelCountdown, false);
        NGUITools.SetActive(NitroUpgradePanel, false);
        NGUITools.SetActive(PanelRepairCarMenu, false);
        NGUITools.SetActive(HandlingUpgradePanel, false);
        NGUITools.SetActive(MaxSpeedUpgradePanel, false);
        NGUITools.SetActive(PanelRepairNotEnoughCoin, false);
    }

    internal void OpenMainMenu()
    {
        CloseMainMenus();
        NGUITools.SetActive(PanelMainMenu, true);
        CurrentMenu = Menus.MainMenu;
    }

    internal void OpenMarket()
    {
        CloseMainMenus();
        NGUITools.SetActive(PanelMarket, true);
        CurrentMenu = Menus.MarketMenu;
    }

    internal void OpenMainMenuLoading()
    {
        CloseMainMenus();
        NGUITools.SetActive(PanelLoading, true);
        CurrentMenu = Menus.Loading;
    }

    /// <summary>
    /// Shows the same loading panel as OpenMainMenuLoading but closes the in-game group instead.
    /// </summary>
    internal void OpenInGameLoading()
    {
        CloseGameMenus();
        NGUITools.SetActive(PanelLoading, true);
        CurrentMenu = Menus.Loading;
    }

    internal void OpenIntro()
    {
        CloseGameMenus();
        NGUITools.SetActive(PanelIntro, true);
        CurrentMenu = Menus.Intro;
    }

    internal void OpenCountdownMenu()
    {
        CloseGameMenus();
        NGUITools.SetActive(PanelCountdown, true);
        CurrentMenu = Menus.Countdown;
    }

    internal void OpenInGameHub()
    {
        CloseGameMenus();
        NGUITools.SetActive(PanelHub, true);
        CurrentMenu = Menus.InGame;
        // Button input shows the arrows and acceleration hides them; any other input type leaves
        // them as they were.
        switch (InputControl.InputType)
        {
            case InputControls.InputTypes.Button:
                OpenControlButtons();
                break;
            case InputControls.InputTypes.Acceleration:
                CloseControlButtons();
                break;
        }
    }

    internal void OpenPauseMenu()
    {
        CloseGameMenus();
        NGUITools.SetActive(PanelPauseMenu, true);
        CurrentMenu = Menus.PauseMenu;
    }

    internal void OpenOptionsMenu()
    {
        CloseMainMenus();
        NGUITools.SetActive(PanelOptionsMenu, true);
        CurrentMenu = Menus.OptionsMenu;
        // Runs after the options panel is active, so the unused control mode is switched off each
        // time the menu opens.
        InitializeButtonStates();
    }

    internal void OpenRepairCarMenu()
    {
        CloseGameMenus();
        NGUITools.SetActive(PanelRepairCarMenu, true);
        CurrentMenu = Menus.RepairCarMenu;
        // Opening this menu always leaves nitro full and ready.
        EnableNitroButton();
    }

    internal void OpenRepairNotEnoughCoinMenu()
    {
        CloseGameMenus();
        NGUITools.SetActive(PanelRepairNotEnoughCoin, true);
        CurrentMenu = Menus.RepairNotEnoughCoin;
    }

    internal void OpenGameOverMenu()
    {
        CloseGameMenus();
        NGUITools.SetActive(PanelGameOver, true);
        CurrentMenu = Menus.GameOverMenu;
        // With InterstitialShowRange 3, the check below shows an ad after games 3, 6, 9 and so on,
        // and never when PlayedGameCount is 0.
        TotalPsSavedLabel.text = PassengerSaverControl.TotalSavedPassengerCount.ToString();
        EnableNitroButton();
        if (GameStateManager.PlayedGameCount > 0 && GameStateManager.PlayedGameCount % InterstitialShowRange == 0)
        {
            ShowInterstitial();
        }
    }

    /// <summary>
    /// Switches to arrow mode by turning the acceleration pair off first, then the arrow pair on;
    /// OpenAccControlGraphics mirrors it.
    /// </summary>
    internal void OpenArrowControlGraphics()
    {
        AccIconButton.isEnabled = false;
        AccControlButton.SetActive(false);    
        ArrowIconButton.isEnabled = true;
        ArrowControlButton.SetActive(true);              
    }

    internal void OpenAccControlGraphics()
    {        
        ArrowIconButton.isEnabled = false;
        ArrowControlButton.SetActive(false);
        AccIconButton.isEnabled = true;
        AccControlButton.SetActive(true);   
    }

    /// <summary>
    /// All three upgrade openers store the same UpgradedMenu value, so CurrentMenu can't tell which
    /// upgrade panel is open.
    /// </summary>
    internal void OpenNitroUpgradeMenu()
    {
        CloseGameMenus();
        NGUITools.SetActive(NitroUpgradePanel, true);
        CurrentMenu = Menus.UpgradedMenu;
    }

    internal void OpenHandlingUpgradeMenu()
    {
        CloseGameMenus();
        NGUITools.SetActive(HandlingUpgradePanel, true);
        CurrentMenu = Menus.UpgradedMenu;
    }

    internal void OpenMaxSpeedUpgradeMenu()
    {
        CloseGameMenus();
        NGUITools.SetActive(MaxSpeedUpgradePanel, true);
        CurrentMenu = Menus.UpgradedMenu;
    }
    #endregion
    #region Interstitial Ads
    /// <summary>
    /// Creates the interstitial ShowInterstitial uses and wires every event to a logging handler.
    /// Loading then starts with the simulator and one device registered as test devices.
    /// </summary>
    private void RequestInterstitial()
    {
        string adUnitId = "ca-app-pub-0000000000000000/0000000000";

        // Initialize an InterstitialAd.
        this.interstitial = new InterstitialAd(adUnitId);
        // Register for ad events.
        this.interstitial.AdLoaded += HandleInterstitialLoaded;
        this.interstitial.AdFailedToLoad += HandleInterstitialFailedToLoad;
        this.interstitial.AdOpened += HandleInterstitialOpened;
        this.interstitial.AdClosing += HandleInterstitialClosing;
        this.interstitial.AdClosed += HandleInterstitialClosed;
        this.interstitial.AdLeftApplication += HandleInterstitialLeftApplication;
        // Load an interstitial ad.
        AdRequest request = new AdRequest.Builder()
                                            .AddTestDevice(AdRequest.TestDeviceSimulator)
                                            .AddTestDevice("YOUR_TEST_DEVICE_ID")
                                            .Build();
        this.interstitial.LoadAd(request);
    }
    
    public void ShowInterstitial()
    {
        // Does nothing if the ad hasn't finished loading or failed to load, so a game over before
        // that shows no ad.
        if (this.interstitial.IsLoaded())
        {
            this.interstitial.Show();
        }
    }

    /// <summary>
    /// Each ad handler only logs through print to the Unity console; none changes game or UI state.
    /// </summary>
    public void HandleInterstitialLoaded(object sender, System.EventArgs args)
    {
        print("HandleInterstitialLoaded event received.");
    }

    public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleInterstitialFailedToLoad event received with message: "
                            + args.Message);
    }

    public void HandleInterstitialOpened(object sender, System.EventArgs args)
    {
        print("HandleInterstitialOpened event received");
    }

    void HandleInterstitialClosing(object sender, System.EventArgs args)
    {
        print("HandleInterstitialClosing event received");
    }

    public void HandleInterstitialClosed(object sender, System.EventArgs args)
    {
        print("HandleInterstitialClosed event received");
    }

    public void HandleInterstitialLeftApplication(object sender, System.EventArgs args)
    {
        print("HandleInterstitialLeftApplication event received");
    }
    #endregion
    #endregion    
}
