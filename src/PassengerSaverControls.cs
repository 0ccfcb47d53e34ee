/*
 * Runs one passenger-saver episode from start to timeout and keeps the saved-passenger tally.
 * ActivatePassengerSaver moves the vehicle the generator chose into place, enables it, blocks
 * bridge generation and shows a lane warning. Each frame during play, an active episode ends once
 * PassengerSaverDuration seconds have passed since LastActiveTime. Passengers come from a pool:
 * SavePassenger takes the first one and places it at the car, and RecyclePassenger returns it and
 * counts it as saved. Ending an episode adds the episode count to a running total and reports one
 * achievement band through Social.
 */
using System.Collections.Generic;
using UnityEngine;

sealed internal class PassengerSaverControls : MonoBehaviour
{
    #region UNITY VARIABLES

    /// <summary>
    /// Pool of inactive passenger objects. Passengers are taken from the front and returned at the
    /// end.
    /// </summary>
    [SerializeField]
    private List<GameObject> passengers;

    [SerializeField]
    private float passengerSaverDuration;

    [SerializeField]
    private int maxSavingPassenger;

    [SerializeField]
    private float tapInterval;

    [SerializeField]
    private bool isPassengerSaverActive;

    [SerializeField]
    private GameObject warningRight;

    [SerializeField]
    private GameObject warningLeft;

    [SerializeField]
    private ObstacleGenerator obstacleGen;

    [SerializeField]
    private ObstructionSystem obstructionSystemScript;

    [SerializeField]
    private PassengerSaverGenerator passengerSaverGen;

    [SerializeField]
    private PlayerCarManager playerCarMan;

    [SerializeField]
    private ThemeGenerator themeGen;

    [SerializeField]
    private SoundControls soundControl;

    [SerializeField]
    private UIManager uiMan;

    #endregion

    #region SCRIPT VARIABLES

    private static PassengerSaverControls instance;

    internal static PassengerSaverControls Instance
    {
        get
        {
            if (instance != null)
                return instance;

            instance = FindObjectOfType(typeof(PassengerSaverControls)) as PassengerSaverControls;

            if (instance != null)
                return instance;

            var go = new GameObject("PassengerSaverControls");
            instance = go.AddComponent<PassengerSaverControls>();
            return instance;
        }
    }

    internal List<GameObject> Passengers
    {
        get { return passengers; }
        set { passengers = value; }
    }

    internal float PassengerSaverDuration
    {
        get { return passengerSaverDuration; }
        set { passengerSaverDuration = value; }
    }

    internal int MaxSavingPassenger
    {
        get { return maxSavingPassenger; }
        set { maxSavingPassenger = value; }
    }

    internal float TapInterval
    {
        get { return tapInterval; }
        set { tapInterval = value; }
    }

    internal bool IsPassengerSaverActive
    {
        get { return isPassengerSaverActive; }
        set { isPassengerSaverActive = value; }
    }

    internal GameObject WarningRight
    {
        get { return warningRight; }
        set { warningRight = value; }
    }

    internal GameObject WarningLeft
    {
        get { return warningLeft; }
        set { warningLeft = value; }
    }

    internal ObstacleGenerator ObstacleGen
    {
        get { return obstacleGen; }
        set { obstacleGen = value; }
    }

    internal ObstructionSystem ObstructionSystemScript
    {
        get { return obstructionSystemScript; }
        set { obstructionSystemScript = value; }
    }

    internal PassengerSaverGenerator PassengerSaverGen
    {
        get { return passengerSaverGen; }
        set { passengerSaverGen = value; }
    }

    internal PlayerCarManager PlayerCarMan
    {
        get { return playerCarMan; }
        set { playerCarMan = value; }
    }

    internal ThemeGenerator ThemeGen
    {
        get { return themeGen; }
        set { themeGen = value; }
    }

    internal SoundControls SoundControl
    {
        get { return soundControl; }
        set { soundControl = value; }
    }

    internal UIManager UiMan
    {
        get { return uiMan; }
        set { uiMan = value; }
    }

    /// <summary>
    /// Passengers returned through RecyclePassenger in the current episode. Either deactivation
    /// method adds this to the total and resets it to zero.
    /// </summary>
    internal int SavedPassengerCount { get; set; }

    internal int TotalSavedPassengerCount { get; set; }

    internal float LastActiveTime { get; set; }

    /// <summary>
    /// 0 selects the left warning and, in YellowAreaBehaviour, lane position 1. Any other value
    /// selects the right warning and lane position 2.
    /// </summary>
    internal int SelectedLane { get; set; }

    internal bool InYellowArea { get; set; }

    internal string SelectedPassengerSaverName { get; set; }
    #endregion

    void Update()
    {
        UpdatePassengerSaverActivation();
    }

    /// <summary>
    /// The timeout only runs while the game is Playing and the flag is set, so pausing does not end
    /// the episode. Time.time keeps advancing meanwhile, so the episode can end on the first frame
    /// after a long pause.
    /// </summary>
    private void UpdatePassengerSaverActivation()
    {
        if (GameStateManager.CurrentGameState !=
            GameStateManager.GameStates.Playing) return;

        if (!IsPassengerSaverActive) return;

        if (!IsTimeUp()) return;

        DeactivatePassengerSaver();
    }

    /// <summary>
    /// Starts the timer and sets the active flag. ActivatePassengerSaver only resets the timer, so
    /// the Update timeout runs only after this has been called.
    /// </summary>
    internal void InitializeProperties()
    {
        LastActiveTime = Time.time;
        IsPassengerSaverActive = true;
    }

    private bool IsTimeUp()
    {
        // Strict comparison. With LastActiveTime 20 and duration 8, this becomes true on the first
        // frame after Time.time passes 28.
        return LastActiveTime + PassengerSaverDuration < Time.time;
    }

    internal void ActivatePassengerSaver()
    {
        // Returns at once while an episode is flagged active, so a running episode is not
        // restarted.
        if (IsPassengerSaverActive) return;

        LastActiveTime = Time.time;
        // Bridges are held back for the episode. DeactivatePassengerSaver lifts this unless the
        // current theme is "Bridge", while the repair variant leaves it as it is.
        ObstacleGen.CanBridgeGenerate = false;

        // x comes from the obstruction system's selected grid, y stays the same and z is the car's
        // z. The vehicle's own Update then moves z to 2.5 ahead of the car.
        PassengerSaverGen.SelectedPassengerSaver.transform.position
         = new Vector3(ObstructionSystemScript.SelectedGridPos.x
                       , PassengerSaverGen.SelectedPassengerSaver.transform.position.y
                       , PlayerCarMan.CurrentPlayerCar.transform.position.z);

        // Enabling the object runs PassengerSaverBehaviour.OnEnable, which registers the vehicle
        // and plays its bring-in animation.
        PassengerSaverGen.SelectedPassengerSaver.SetActive(true);

        ActivateWarning();
    }

    void ActivateWarning()
    {
        // A SelectedLane of 0 shows the left warning, and every other value shows the right one.
        if (SelectedLane == 0)
        {
            NGUITools.SetActive(WarningLeft, true);
        }
        else
        {
            NGUITools.SetActive(WarningRight, true);
        }
    }

    /// <summary>
    /// Hides both warnings whichever lane was chosen.
    /// </summary>
    internal void DeactivateWarning()
    {
        NGUITools.SetActive(WarningLeft, false);
        NGUITools.SetActive(WarningRight, false);
    }
    internal void DeactivatePassengerSaver()
    {
        // Example: a total of 8 plus 3 saved this episode gives 11. The episode count then resets
        // to 0 and the SAVED_10 band is reported.
        TotalSavedPassengerCount += SavedPassengerCount;

        SavedPassengerCount = 0;

        IsPassengerSaverActive = false;

        if (ThemeGen.CurrentTheme.ThemeName != "Bridge")
        {
            ObstacleGen.CanBridgeGenerate = true;
        }

        // Only the dismiss animation plays here, and the object stays active.
        PassengerSaverGen.SelectedPassengerSaver
            .GetComponent<PassengerSaverBehaviour>().PlayDismissAnim();

        // Only the one band that holds the total is reported, so a total of 120 reports SAVED_100
        // alone. A total under 10 reports nothing. The same band is reported again at every
        // deactivation while the total stays in it, and the result callback is ignored.
        if (TotalSavedPassengerCount >= 10 && TotalSavedPassengerCount < 50)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_SAVED_10", 100.0, (bool success) => { });
        }
        else if (TotalSavedPassengerCount >= 50 && TotalSavedPassengerCount < 100)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_SAVED_50", 100.0, (bool success) => { });
        }
        else if (TotalSavedPassengerCount >= 100)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_SAVED_100", 100.0, (bool success) => { });
        }
    }

    /// <summary>
    /// Does the same counting and reporting as DeactivatePassengerSaver. It differs in that it
    /// hides the vehicle at once with no dismiss animation and leaves CanBridgeGenerate unchanged.
    /// Writing the backing field has the same effect as setting the property.
    /// </summary>
    internal void DeactivatePassengerSaverForRepair()
    {
        TotalSavedPassengerCount += SavedPassengerCount;

        SavedPassengerCount = 0;

        isPassengerSaverActive = false;

        PassengerSaverGen.SelectedPassengerSaver.SetActive(false);

        if (TotalSavedPassengerCount >= 10 && TotalSavedPassengerCount < 50)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_SAVED_10", 100.0, (bool success) => { });
        }
        else if (TotalSavedPassengerCount >= 50 && TotalSavedPassengerCount < 100)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_SAVED_50", 100.0, (bool success) => { });
        }
        else if (TotalSavedPassengerCount >= 100)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_SAVED_100", 100.0, (bool success) => { });
        }
    }

    internal void SavePassenger()
    {
        ActivateNextPassenger();
    }

    private void ActivateNextPassenger()
    {
        // Indexing an empty pool throws ArgumentOutOfRangeException.
        var passenger = Passengers[0];
        passenger.transform.position = PlayerCarMan.CurrentPlayerCar.transform.position;
        passenger.SetActive(true);
        Passengers.Remove(passenger);

        // SavedPassengerCount only rises when a passenger is recycled, so it counts returns rather
        // than throws. The sound plays whenever that count is 0, 3, 6 and so on, which includes
        // the very first throw.
        if (SavedPassengerCount % 3 == 0) SoundControl.PlayPassengerThrowSound();
    }

    internal void RecyclePassenger(GameObject passenger)
    {
        Passengers.Add(passenger);
        passenger.SetActive(false);
        SavedPassengerCount++;
    }
}
