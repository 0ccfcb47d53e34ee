/*
 * Runs the passenger-saver vehicle, a helicopter or a pickup, once it is switched on. When
 * enabled, it registers itself as the selected saver with the generator and the controls, then
 * plays its bring-in animation. During play it stays level with the player car and keeps a fixed
 * distance ahead of it. A player collider that touches it crashes the car unless a shield is
 * active. The controls call the dismiss animation when the episode ends.
 */
using UnityEngine;

sealed internal class PassengerSaverBehaviour : MonoBehaviour
{
    #region UNITY VARIABLES

    [SerializeField]
    private string saverName;
   
    [SerializeField]
    private Animation animClip;

    [SerializeField]
    private Collider bodyCollider;

    [SerializeField]
    private GameObject yellowArea;

    [SerializeField]
    private PassengerSaverGenerator passengerSaverGen;

    [SerializeField]
    private PassengerSaverControls passengerSaverControl;

    [SerializeField]
    private PlayerCarManager playerCarMan;

    [SerializeField]
    private PickupControls pickupControl;

    [SerializeField]
    private SoundControls soundControl;

    #endregion

    #region SCRIPT VARIABLES

    private static PassengerSaverBehaviour instance;

    /// <summary>
    /// Returns the cached instance if there is one, otherwise the first one found in the scene,
    /// otherwise a new GameObject with this component added. A created instance has none of its
    /// serialized references set.
    /// </summary>
    internal static PassengerSaverBehaviour Instance
    {
        get
        {
            if (instance != null)
                return instance;

            instance = FindObjectOfType(typeof(PassengerSaverBehaviour)) as PassengerSaverBehaviour;

            if (instance != null)
                return instance;

            var go = new GameObject("PassengerSaverBehaviour");
            instance = go.AddComponent<PassengerSaverBehaviour>();
            return instance;
        }
    }

    internal string SaverName
    {
        get { return saverName; }
        set { saverName = value; }
    }

    internal Animation AnimClip
    {
        get { return animClip; }
        set { animClip = value; }
    }

    internal Collider BodyCollider
    {
        get { return bodyCollider; }
        set { bodyCollider = value; }
    }

    internal GameObject YellowArea
    {
        get { return yellowArea; }
        set { yellowArea = value; }
    }

    internal PassengerSaverGenerator PassengerSaverGen
    {
        get { return passengerSaverGen; }
        set { passengerSaverGen = value; }
    }

    internal PassengerSaverControls PassengerSaverControl
    {
        get { return passengerSaverControl; }
        set { passengerSaverControl = value; }
    }

    internal PlayerCarManager PlayerCarMan
    {
        get { return playerCarMan; }
        set { playerCarMan = value; }
    }

    internal PickupControls PickupControl
    {
        get { return pickupControl; }
        set { pickupControl = value; }
    }

    internal SoundControls SoundControl
    {
        get { return soundControl; }
        set { soundControl = value; }
    }
    #endregion

    /// <summary>
    /// ActivatePassengerSaver in the controls calls SetActive(true) after positioning the vehicle,
    /// and that call runs this. Registering with the generator and the controls comes before the
    /// animation.
    /// </summary>
    void OnEnable()
    {
        PassengerSaverGen.SelectedPassengerSaver = gameObject;
        PassengerSaverControl.SelectedPassengerSaverName = SaverName;
        PlayBringInAnim();
    }

    void Update()
    {
        UpdateMovement();
    }

    private void UpdateMovement()
    {
        if (GameStateManager.CurrentGameState != GameStateManager.GameStates.Playing) return;

        // Keeps x and y and sets z to the car's z plus 2.5, so a car at z 100 puts the vehicle at
        // 102.5. Outside the Playing state the vehicle stops following.
        transform.position = new Vector3(transform.position.x, transform.position.y
            , PlayerCarMan.CurrentPlayerCar.transform.position.z + 2.5f);
    }

    void OnTriggerEnter(Collider col)
    {
        if (GameStateManager.CurrentGameState != GameStateManager.GameStates.Playing) return;

        // While the shield is up, contact is ignored completely and nothing else is checked.
        if (PickupControl.IsShieldActive) return;

        if (!col.tag.Equals("Player")) return;

        // Records this object as what the car hit, then switches the car's movement state to
        // Crash.
        PlayerCarMan.CurrentPlayerCar.CrashedObstacle = gameObject;
        PlayerCarMan.CurrentPlayerCar.ThisPlayerMovement.SetStateTo(PlayerMovement.ActionStates.Crash, false);
    }

    internal void PlayBringInAnim()
    {
        // The test is case-sensitive: only a name containing "Helicopter" gets the helicopter
        // animation and the looping sound. Every other name gets the pickup animation and no
        // sound.
        if (SaverName.Contains("Helicopter"))
        {
            AnimClip.Play("animBringInHelicopter");
            SoundControl.PlayHelicopterLoop();
        }
        else
        {
            AnimClip.Play("animBringInPickup");
        }
    }

    internal void PlayDismissAnim()
    {
        // Uses the same name test as the bring-in animation. No sound is stopped here.
        if (SaverName.Contains("Helicopter"))
        {
            AnimClip.Play("animDismissHelicopter");
        }
        else
        {
            AnimClip.Play("animDismissPickup");
        }
    }
}
