/*
 * Moves a passenger toward the currently selected passenger saver each frame and returns it to the
 * passenger saver controls once it touches the saver's trigger or the saver is no longer active.
 */
using UnityEngine;
#pragma warning disable 0168 // variable declared but not used.
#pragma warning disable 0219 // variable assigned but not used.
#pragma warning disable 0414 // private field assigned but not used.

internal sealed class PassengerBehaviour : MonoBehaviour
{
    [SerializeField] private PassengerSaverGenerator passengerSaverGenScript;
    [SerializeField] private PassengerSaverControls passengerSaverControl;
    [SerializeField] private PlayerCarManager playerCarMan;
    [SerializeField] private SoundControls soundControl;

    internal PassengerSaverGenerator PassengerSaverGenScript
    {
        get { return passengerSaverGenScript; }
        set { passengerSaverGenScript = value; }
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

    internal SoundControls SoundControl
    {
        get { return soundControl; }
        set { soundControl = value; }
    }

    /// <summary>
    /// Faces the saver once on enable; the later movement does not turn the passenger.
    /// </summary>
    private void OnEnable()
    {
        transform.LookAt(PassengerSaverGenScript.SelectedPassengerSaver.transform);
    }

    private void Update()
    {
        UpdatePosition();
    }

    private void UpdatePosition()
    {
        // Speed is the player car's current speed divided by 1.2, per second: at speed 24 the
        // passenger covers 20 units a second, 0.4 in a 0.02 s frame. MoveTowards stops exactly on
        // the target without overshoot.
        transform.position = Vector3.MoveTowards(transform.position, PassengerSaverGenScript.SelectedPassengerSaver.transform.position, Time.deltaTime * (PlayerCarMan.CurrentPlayerCar.CurrentSpeed / 1.2f));
        
        // The move happens before this check, so the passenger still steps once in the frame it is
        // recycled.
        if (!PassengerSaverControl.IsPassengerSaverActive)
        {
            PassengerSaverControl.RecyclePassenger(gameObject);
        }
    }
    
    #region Triggers
    public void OnTriggerEnter(Collider col)
    {
        if (!col.tag.Equals("PassengerSaver"))
        {
            return;
        }

        PassengerSaverControl.RecyclePassenger(gameObject);
    }

    #endregion
}
