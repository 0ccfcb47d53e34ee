/*
 * Reads pointer input and the Escape key each frame and turns them into car steering, nitro,
 * passenger saves, car selection and game state changes. Update branches on GameStateManager's
 * static state: while Playing an upward swipe fires nitro and presses in a configured screen
 * rectangle save passengers; in MainMenu sideways swipes change the car and a double tap loads the
 * game scene. It then clears the direction SwipeManager produced, so a swipe is read for at most
 * one frame, and maps Escape to an action picked by the current UI menu. The steering methods
 * scale a direction by the car's Handling and by InputReverseValue, which ObstacleControls flips
 * to -1 while reversed input is on.
 */
using UnityEngine;
using UnityStandardAssets.Vehicles.Car;

public class InputControls : MonoBehaviour
{
    private static InputControls instance;

    internal enum InputTypes { Button, Acceleration }
    /// <summary>
    /// Last steering value: plus or minus Handling / 8, or 0 after a reset or SetVehicleInputsTo.
    /// </summary>
    [SerializeField]
    private float activeInputValue;

    /// <summary>
    /// Bounds are fractions of screen width and height; IsAnyGameInput accepts a held press only
    /// strictly inside them. Example: with width bounds 0.2 and 0.8, x = 0.5 passes but x = 0.2
    /// does not.
    /// </summary>
    [SerializeField]
    [Range(0f, 1f)]
    internal float InputWidthMin;
    [SerializeField]
    [Range(0f, 1f)]
    internal float InputWidthMax;
    [SerializeField]
    [Range(0f, 1f)]
    internal float InputHeightMin;
    [SerializeField]
    [Range(0f, 1f)]
    internal float InputHeightMax;
    /// <summary>
    /// Seconds a first tap waits for a second one before UpdateDoubleTap resets the count.
    /// </summary>
    [SerializeField]
    private float doubleTapInterval;

    [SerializeField]
    private PassengerSaverControls passengerSaverControl;
    [SerializeField]
    private SwipeManager swipeManagerScript;
    [SerializeField]
    private PlayerCarManager playerCarManScript;
    [SerializeField]
    private PlayerCarSelection playerCarSelectScript;
    [SerializeField]
    private UIManager uiManagerScript;
    [SerializeField]
    private GameStateManager gameStateManScript;

    [SerializeField]
    private CarController currentCarControl;

    [SerializeField]
    private SoundControls soundControl;

    [SerializeField]
    private bool isVehicleInputEnable = true;

    /// <summary>
    /// Returns the cached component, otherwise the first one found, otherwise a fresh one on a new
    /// GameObject.
    /// </summary>
    internal static InputControls Instance
    {
        get
        {
            if (instance != null)
                return instance;

            instance = FindObjectOfType(typeof(InputControls)) as InputControls;

            if (instance != null)
                return instance;

            GameObject go = new GameObject("InputControls");
            instance = go.AddComponent<InputControls>();
            return instance;
        }
    }

    internal InputTypes InputType
    {
        get
        {
            // Stored as the enum's integer value. A missing key reads as Button.
            return (InputTypes) PlayerPrefs.GetInt("InputType", (int) InputTypes.Button);
        }
        set
        {
            PlayerPrefs.SetInt("InputType", (int) value);
        }
    }

    internal bool IsVehicleInputEnable
    {
        get { return isVehicleInputEnable; }
        set { isVehicleInputEnable = value; }
    }
    internal float ActiveInputValue
    {
        get { return activeInputValue; }
        set { activeInputValue = value; }
    }
    internal float DoubleTapInterval
    {
        get { return doubleTapInterval; }
        set { doubleTapInterval = value; }
    }

    internal PassengerSaverControls PassengerSaverControl
    {
        get { return passengerSaverControl; }
        set { passengerSaverControl = value; }
    }
    internal SwipeManager SwipeManagerScript
    {
        get { return swipeManagerScript; }
        set { swipeManagerScript = value; }
    }
    internal PlayerCarManager PlayerCarManScript
    {
        get { return playerCarManScript; }
        set { playerCarManScript = value; }
    }
    internal PlayerCarSelection PlayerCarSelectScript
    {
        get { return playerCarSelectScript; }
        set { playerCarSelectScript = value; }
    }
    internal UIManager UiManagerScript
    {
        get { return uiManagerScript; }
        set { uiManagerScript = value; }
    }
    internal GameStateManager GameStateManScript
    {
        get { return gameStateManScript; }
        set { gameStateManScript = value; }
    }
    internal CarController CurrentCarControl
    {
        get { return currentCarControl; }
        set { currentCarControl = value; }
    }
    internal SoundControls SoundControl
    {
        get { return soundControl; }
        set { soundControl = value; }
    }

    /// <summary>
    /// Set to 1, -1 or 0 by the steering methods and read by their ActiveInputValue calculation.
    /// </summary>
    public static float ButtonInputValue { get; set; }

    /// <summary>
    /// 1 normally and -1 while ObstacleControls reverses input, which swaps left and right in
    /// xVelocity. Initialize sets 1 in Awake; the int default of 0 would zero all steering.
    /// </summary>
    internal int InputReverseValue { get; set; }
    /// <summary>
    /// Time.time of the last save; starting at 0, the first press is accepted once Time.time
    /// exceeds TapInterval.
    /// </summary>
    internal float LastPassengerSavedTime { get; set; }

    /// <summary>
    /// Only read and reset in this class: UpdateDoubleTap expects TapCount 1 with TapPassedTime
    /// holding the first tap's time, or TapCount 2.
    /// </summary>
    internal int TapCount { get; set; }
    internal float TapPassedTime { get; set; }

    private void Awake()
    {
        Initialize();
    }
    /// <summary>
    /// Only the Game scene has a player car, so only there is the CarController the steering
    /// methods write to looked up.
    /// </summary>
    private void Start()
    {
        if (GameStateManScript.CurrentScene == GameStateManager.SceneStates.Game)
        {
            CurrentCarControl = PlayerCarManScript.CurrentPlayerCar.GetComponent<CarController>();
        }
    }

    private void Update()
    {
        if (GameStateManager.CurrentGameState == GameStateManager.GameStates.Playing)
        {
            UpdateNitroSwipeInput();
            if (PassengerSaverControl.IsPassengerSaverActive && PassengerSaverControl.InYellowArea)
            {
                UpdatePassengerSaverInput();
            }
        }
        else if (GameStateManager.CurrentGameState == GameStateManager.GameStates.MainMenu)
        {
            UpdateDoubleTap();
            UpdateChangeCarSwipeInput();
        }

        // Cleared every frame in every state, so a swipe made where nothing reads it, such as
        // during Pause, is dropped rather than acted on later.
        SwipeManagerScript.CurrentSwipeDirection = SwipeManager.SwipeDirections.None;
        UpdateBackButtonInput();
    }

    private void Initialize()
    {
        InputReverseValue = 1;
    }

    /// <summary>
    /// An up swipe while nitro is already on returns without clearing; Update clears it at the end
    /// of the frame anyway.
    /// </summary>
    private void UpdateNitroSwipeInput()
    {
        if (SwipeManagerScript.CurrentSwipeDirection == SwipeManager.SwipeDirections.Up)
        {
            if (PlayerCarData.IsNitroActive)
                return;
            PlayerCarManScript.CurrentPlayerCar.ThisPlayerMovement.ActivateNitro();
            SwipeManagerScript.CurrentSwipeDirection = SwipeManager.SwipeDirections.None;
        }
    }
    private void UpdateChangeCarSwipeInput()
    {
        if (SwipeManagerScript.CurrentSwipeDirection == SwipeManager.SwipeDirections.Right)
        {
            PlayerCarSelectScript.GetNextCar();
            SwipeManagerScript.CurrentSwipeDirection = SwipeManager.SwipeDirections.None;
        }
        else if (SwipeManagerScript.CurrentSwipeDirection == SwipeManager.SwipeDirections.Left)
        {
            PlayerCarSelectScript.GetPreviousCar();
            SwipeManagerScript.CurrentSwipeDirection = SwipeManager.SwipeDirections.None;
        }
    }

    /// <summary>
    /// While the saver is active and the car is in the yellow area, a tap saves at most one
    /// passenger per TapInterval. The saver turns off once the count reaches MaxSavingPassenger.
    /// </summary>
    private void UpdatePassengerSaverInput()
    {
        if (!CanPassengerSaveInput())
            return;

        // The time is taken before SavePassenger so the next press is measured from this save.
        LastPassengerSavedTime = Time.time;

        PassengerSaverControl.SavePassenger();

        // The >= test also turns the saver off if the count goes past the maximum.
        if (PassengerSaverControl.SavedPassengerCount >= PassengerSaverControl.MaxSavingPassenger)
        {
            PassengerSaverControl.DeactivatePassengerSaver();
        }
    }
    /// <summary>
    /// Needs a held press inside the input rectangle and strictly more than TapInterval seconds
    /// since the last save. GetMouseButton reports a held button, so holding saves again at that
    /// rate. Example: TapInterval 0.3 and last save at 10.0 refuse a press at 10.25 and accept one
    /// at 10.31.
    /// </summary>
    private bool CanPassengerSaveInput()
    {
        return IsAnyGameInput() && LastPassengerSavedTime + PassengerSaverControl.TapInterval < Time.time;
    }

    /// <summary>
    /// The action depends on UIManager's current menu, not on the game state; Intro and Countdown
    /// ignore Escape.
    /// </summary>
    private void UpdateBackButtonInput()
    {
        if (!Input.GetKeyDown(KeyCode.Escape))
            return;

        switch (UiManagerScript.CurrentMenu)
        {
            case UIManager.Menus.MainMenu:
                Application.Quit();
                break;

            case UIManager.Menus.OptionsMenu:
                UiManagerScript.OpenMainMenu();
                GameStateManScript.SetGameStateTo(GameStateManager.GameStates.MainMenu);
                break;

            case UIManager.Menus.MarketMenu:
                UiManagerScript.OpenMainMenu();
                GameStateManScript.SetGameStateTo(GameStateManager.GameStates.MainMenu);
                break;

            case UIManager.Menus.Intro:
                break;

            case UIManager.Menus.Countdown:
                break;

            // The InGame case set timeScale to 0 when pausing; it is restored before the Playing
            // transition, whose ContinuePlaying reopens the hub and restarts the ambiance repeat.
            case UIManager.Menus.PauseMenu:
                Time.timeScale = 1f;
                GameStateManScript.SetGameStateTo(GameStateManager.GameStates.Playing);
                break;

            // Declining the repair: a pending upgrade shows the upgrade menus first, and
            // UpgradeMenu ends at GameOver once none remain.
            case UIManager.Menus.RepairCarMenu:
            case UIManager.Menus.RepairNotEnoughCoin:
                if (PlayerUpgradeControls.Instance.IsUpgrade)
                {
                    GameStateManScript.SetGameStateTo(GameStateManager.GameStates.Upgrade);
                }
                else
                {
                    GameStateManScript.SetGameStateTo(GameStateManager.GameStates.GameOver);
                }
                break;

            case UIManager.Menus.GameOverMenu:
                // Application.LoadLevel takes effect at the end of the frame, so loadedLevel would
                // still report the scene being left; the menu scene is named instead.
                UiManagerScript.OpenInGameLoading();
                Application.LoadLevel("scnMenu");
                GameStateManScript.SetGameStateTo(GameStateManager.GameStates.MainMenu);
                GameStateManScript.CurrentScene = GameStateManager.SceneStates.MainMenu;
                break;

            // Freezes scaled time, including Time.time and the timers compared against it, before
            // the Pause transition opens the pause menu.
            case UIManager.Menus.InGame:
                Time.timeScale = 0f;
                GameStateManScript.SetGameStateTo(GameStateManager.GameStates.Pause);
                break;

            // Each press shows the next pending upgrade menu, or the game-over menu when none
            // remain.
            case UIManager.Menus.UpgradedMenu:
                GameStateManScript.UpgradeMenu();
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// The pointer is turned into 0 to 1 screen fractions before testing the rectangle. Example: on
    /// a 1920 by 1080 screen, a pointer at (960, 540) gives (0.5, 0.5).
    /// </summary>
    internal bool IsAnyGameInput()
    {
        Vector2 mousePos = new Vector2(Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height);
        bool isMouseInInputBounds = mousePos.x > InputWidthMin && mousePos.x < InputWidthMax &&
                                    mousePos.y > InputHeightMin && mousePos.y < InputHeightMax;

        return Input.GetMouseButton(0) && isMouseInInputBounds;
    }

    /// <summary>
    /// Keeps this class's flag and the static CarMain.canSendInput in step, and clears the stored
    /// steering value.
    /// </summary>
    internal void SetVehicleInputsTo(bool isActive)
    {
        IsVehicleInputEnable = isActive;
        ActiveInputValue = 0f;
        CarMain.canSendInput = isActive;
    }

    /// <summary>
    /// A lone tap expires once DoubleTapInterval has passed since TapPassedTime; a second tap in
    /// time loads the game scene. Example: interval 0.4 and a first tap at 3.0 reset the count
    /// after 3.4 unless it reached 2. The count is reset before loading so the load starts only
    /// once.
    /// </summary>
    private void UpdateDoubleTap()
    {
        if (TapCount == 1)
        {
            if (TapPassedTime + DoubleTapInterval < Time.time)
            {
                TapCount = 0;
            }
        }
        else if (TapCount == 2)
        {
            TapCount = 0;

            SoundControl.PlayMotorWorkSound();
            UiManagerScript.OpenMainMenuLoading();
            Application.LoadLevel("scnGame");
            // As in the Escape GameOver case, loadedLevel still reports the menu scene in this
            // frame.
            GameStateManScript.CurrentScene = (GameStateManager.SceneStates)Application.loadedLevel;
        }
    }

    /// <summary>
    /// xVelocity is ActiveInputValue times xVelMultiplier times InputReverseValue. Example:
    /// Handling 8 gives ActiveInputValue 1; with multiplier 4 and reverse -1, xVelocity is -4, so
    /// the car moves left.
    /// </summary>
    internal void SetCarInputToRight()
    {
        ButtonInputValue = 1f;
        if (ButtonInputValue > 1f)
        {
            ButtonInputValue = 1f;
        }
        ActiveInputValue = ButtonInputValue * (PlayerCarManScript.CurrentPlayerCar.Handling / 8);
        CurrentCarControl.xVelocity = ActiveInputValue * CurrentCarControl.xVelMultiplier * InputReverseValue;
    }
    /// <summary>
    /// Mirrors SetCarInputToRight with a direction of -1.
    /// </summary>
    internal void SetCarInputToLeft()
    {
        ButtonInputValue = -1f;
        if (ButtonInputValue < -1f)
        {
            ButtonInputValue = -1f;
        }
        ActiveInputValue = ButtonInputValue * (PlayerCarManScript.CurrentPlayerCar.Handling / 8);
        CurrentCarControl.xVelocity = ActiveInputValue * CurrentCarControl.xVelMultiplier * InputReverseValue;
    }
    /// <summary>
    /// Zeroes xVelocity directly, so the car stops steering sideways at once.
    /// </summary>
    internal void ResetCarInput()
    {
        ButtonInputValue = 0f;
        ActiveInputValue = 0f;
        CurrentCarControl.xVelocity = 0f;
    }
}
