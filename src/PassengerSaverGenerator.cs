/*
 * Decides when a passenger-saver episode starts and which vehicle it uses. The theme generator
 * counts the roads it has generated. A new episode is allowed once that count passes the road of
 * the last episode plus a random gap plus 10. GeneratePassengerSaver chooses a helicopter or a
 * pickup with equal odds, has the current theme part select a grid, hands activation to the
 * controls and then rolls the next gap.
 */
using UnityEngine;

sealed internal class PassengerSaverGenerator : MonoBehaviour
{
    #region UNITY VARIABLES

    [SerializeField]
    private GameObject helicopter;

    [SerializeField]
    private GameObject pickupVehicle;

    /// <summary>
    /// x is the lower and y the upper bound of the random road gap between episodes.
    /// </summary>
    [SerializeField]
    private Vector2 generationRoadInterval;

    [SerializeField]
    private ThemeGenerator themeGen;

    [SerializeField]
    private PassengerSaverControls passengerSaverControl;

    #endregion

    #region SCRIPT VARIABLES

    private static PassengerSaverGenerator instance;

    internal static PassengerSaverGenerator Instance
    {
        get
        {
            if (instance != null)
                return instance;

            instance = FindObjectOfType(typeof(PassengerSaverGenerator)) as PassengerSaverGenerator;

            if (instance != null)
                return instance;

            var go = new GameObject("PassengerSaverGenerator");
            instance = go.AddComponent<PassengerSaverGenerator>();
            return instance;
        }
    }

    internal GameObject Helicopter
    {
        get { return helicopter; }
        set { helicopter = value; }
    }

    internal GameObject PickupVehicle
    {
        get { return pickupVehicle; }
        set { pickupVehicle = value; }
    }

    internal Vector2 GenerationRoadInterval
    {
        get { return generationRoadInterval; }
        set { generationRoadInterval = value; }
    }

    internal ThemeGenerator ThemeGen
    {
        get { return themeGen; }
        set { themeGen = value; }
    }

    internal PassengerSaverControls PassengerSaverControl
    {
        get { return passengerSaverControl; }
        set { passengerSaverControl = value; }
    }

    internal GameObject SelectedPassengerSaver { get; set; }

    internal int SelectedRoadNumber { get; set; }

    internal int LastGeneratedRoadNumber { get; set; }

    internal bool IsRoadSelected
    {
        get { return isRoadSelected; }
        set { isRoadSelected = value; }
    }

    private bool isRoadSelected;
    #endregion

    #region
    void Awake()
    {
        Initialize();
    }
    #endregion

    private void Initialize()
    {
        // The float overload of Random.Range includes both ends, and the int cast truncates. With
        // (3, 7), a roll of 5.8 gives 5, and 7 comes up only on an exact 7.0.
        SelectedRoadNumber = (int)Random.Range(GenerationRoadInterval.x,
                                               GenerationRoadInterval.y);
    }

    internal void GeneratePassengerSaver()
    {
        // The vehicle must be chosen first, because ActivatePassengerSaver moves and enables
        // SelectedPassengerSaver.
        SelectPassengerSaver();

        ThemeGen.CurrentPart.SelectPassengerSaverGrid();
        PassengerSaverControl.ActivatePassengerSaver();

        // Runs after activation, so the next gap is counted from the road where this episode
        // started.
        SelectNextRoadNumber();
    }

    private void SelectPassengerSaver()
    {
        // The int overload excludes its maximum, so this returns 0 or 1 with equal odds.
        int select = Random.Range(0, 2);

        if (select == 0)
        {
            SelectedPassengerSaver = Helicopter;
        }
        else
        {
            SelectedPassengerSaver = PickupVehicle;
        }
    }

    internal bool CanGeneratePassengerSaver()
    {
        // Strict comparison. With last road 20 and gap 5, this becomes true once
        // GeneratedRoadNumber reaches 36.
        return SelectedRoadNumber + LastGeneratedRoadNumber + 10 < ThemeGen.GeneratedRoadNumber;
    }

    internal void SelectNextRoadNumber()
    {
        SelectedRoadNumber = (int)Random.Range(GenerationRoadInterval.x
            , GenerationRoadInterval.y);

        // Records the current road count as the base for the next CanGeneratePassengerSaver check.
        LastGeneratedRoadNumber = ThemeGen.GeneratedRoadNumber;
    }
}
