/*
 * Runs the three timed pickup effects: shield, double coin and magnet. Each effect has an active
 * flag and a start time, and Update switches it off once its duration has passed. Every Activate
 * method first calls DeactivateAllPickupProperties and then sets only its own flag, so at most one
 * effect is active at a time. The shield toggles the car's shield object, double coin sets the
 * coin multiplier to 2, and the magnet swaps which of two car colliders is enabled. Other code
 * reads IsShieldActive, and PassengerSaverBehaviour uses it to ignore crashes.
 */
using UnityEngine;

sealed internal class PickupControls : MonoBehaviour
{
    #region UNITY VARIABLES

    [SerializeField]
    private float doubleCoinDuration;

    [SerializeField]
    private float shieldDuration;

    [SerializeField]
    private float magnetDuration;

    [SerializeField]
	private PlayerCarManager playerCarMan;
	
	[SerializeField]
    private CoinSystem coinSystemScript;

    [SerializeField]
    private SoundControls soundControl;

    #endregion

    #region SCRIPT VARIABLES

    private static PickupControls instance;

    internal static PickupControls Instance
    {
        get
        {
            if (instance != null)
                return instance;

            instance = FindObjectOfType(typeof(PickupControls)) as PickupControls;

            if (instance != null)
                return instance;

            var go = new GameObject("PickupControls");
            instance = go.AddComponent<PickupControls>();
            return instance;
        }
    }

    internal float DoubleCoinDuration
    {
        get { return doubleCoinDuration; }
        set { doubleCoinDuration = value; }
    }

    internal float ShieldDuration
    {
        get { return shieldDuration; }
        set { shieldDuration = value; }
    }

    internal float MagnetDuration
    {
        get { return magnetDuration; }
        set { magnetDuration = value; }
    }
	
	internal PlayerCarManager PlayerCarMan
    {
        get { return playerCarMan; }
        set { playerCarMan = value; }
    }
	
	internal CoinSystem CoinSystemScript
    {
        get { return coinSystemScript; }
        set { coinSystemScript = value; }
    }

    internal SoundControls SoundControl
    {
        get { return soundControl; }
        set { soundControl = value; }
    }

    internal bool IsDoubleCoinActive { get; set; }

    internal float LastDoubleCoinActiveTime { get; set; }

    internal bool IsShieldActive { get; set; }

    internal float LastShieldActiveTime { get; set; }

    internal bool IsMagnetActive { get; set; }

    internal float LastMagnetActiveTime { get; set; }
    #endregion

    void Update()
    {
        UpdateMagnetActivation();
        UpdateShieldActivation();
        UpdateDoubleCoinActivation();
    }

    private void UpdateShieldActivation()
    {
        if (!IsShieldActive) return;

        if (!IsShieldTimeIsUp()) return;

        DeactivateShield();
    }

    private bool IsShieldTimeIsUp()
    {
        // Strict comparison. A shield started at 10 with a duration of 5 ends on the first frame
        // after Time.time passes 15.
        return LastShieldActiveTime + ShieldDuration < Time.time;
    }
    
    internal void ActivateShield()
    {
        // Clears every effect, including a running shield, so picking a shield up again restarts
        // its timer instead of adding time.
        DeactivateAllPickupProperties();

        LastShieldActiveTime = Time.time;
        PlayerCarMan.CurrentPlayerCar.ShieldGo.SetActive(true);
        IsShieldActive = true;
        SoundControl.PlayShieldPickup();
        // Taking a shield also turns off reverse input through the ObstacleControls singleton.
        ObstacleControls.Instance.DeactivateReverseInput();
    }

    internal void DeactivateShield()
    {
        PlayerCarMan.CurrentPlayerCar.ShieldGo.SetActive(false);
        IsShieldActive = false;
    }   

    private void UpdateDoubleCoinActivation()
    {
        if (!IsDoubleCoinActive) return;

        if (!IsDoubleCoinTimeIsUp()) return;

        DeactivateDoubleCoin();
    }

    internal bool IsDoubleCoinTimeIsUp()
    {
        return LastDoubleCoinActiveTime + DoubleCoinDuration < Time.time;
    }

    internal void ActivateDoubleCoin()
    {
        DeactivateAllPickupProperties();
        LastDoubleCoinActiveTime = Time.time;
        IsDoubleCoinActive = true;
        // Deactivation sets the multiplier back to 1, not to whatever value it held before.
        CoinSystemScript.CoinCostMultiplier = 2;
        SoundControl.PlayDoubleCoinPickup();
    }

    internal void DeactivateDoubleCoin()
    {
        IsDoubleCoinActive = false;
        CoinSystemScript.CoinCostMultiplier = 1;
    }

    private void UpdateMagnetActivation()
    {
        if (!IsMagnetActive) return;

        if (!IsMagnetTimeIsUp()) return;

        DeactivateMagnet();
    }

    internal bool IsMagnetTimeIsUp()
    {
        return LastMagnetActiveTime + MagnetDuration < Time.time;
    }

    internal void ActivateMagnet()
    {
        DeactivateAllPickupProperties();

        // While the magnet runs, MagnetActiveCollider is the enabled one. This overrides the
        // swap back that DeactivateAllPickupProperties just made.
        PlayerCarMan.CurrentPlayerCar.MagnetActiveCollider.enabled = true;
        PlayerCarMan.CurrentPlayerCar.MagnetDeactiveCollider.enabled = false;
        LastMagnetActiveTime = Time.time;
        IsMagnetActive = true;
        SoundControl.PlayMagnetPickup();
    }

    internal void DeactivateMagnet()
    {
        IsMagnetActive = false;
        // DeactivateAllPickupProperties runs this on every activation, so the colliders are put
        // back to the non-magnet setting even when no magnet was active.
        PlayerCarMan.CurrentPlayerCar.MagnetActiveCollider.enabled = false;
        PlayerCarMan.CurrentPlayerCar.MagnetDeactiveCollider.enabled = true;
    }

    /// <summary>
    /// Each step sets its state unconditionally, so this works whether or not any effect is
    /// running. It plays no sound.
    /// </summary>
    internal void DeactivateAllPickupProperties()
    {
        DeactivateShield();
        DeactivateDoubleCoin();
        DeactivateMagnet();
    }
}
