/*
 * Public parameterless methods of the kind Unity animation events can call, used to switch the
 * passenger saver's hit area on and off, hide the selected saver and play its sounds. Activate and
 * Deactivate keep the saver's collider, yellow area and the controls' active flag in step.
 */
using UnityEngine;
#pragma warning disable 0168 // variable declared but not used.
#pragma warning disable 0219 // variable assigned but not used.
#pragma warning disable 0414 // private field assigned but not used.

internal sealed class PassengerSaverAnimationEvents : MonoBehaviour
{
    private static PassengerSaverAnimationEvents instance;
    [SerializeField] private PassengerSaverBehaviour parentBehaviour;
	[SerializeField] private PassengerSaverControls passengerSaverControl;
	[SerializeField] private PassengerSaverGenerator passengerSaverGenScript;
	
	/// <summary>
	/// Lazy accessor: returns the cached instance, else the first one found in the scene, else one
	/// added to a new GameObject.
	/// </summary>
	internal static PassengerSaverAnimationEvents Instance
	{
		get
		{
			if (instance != null)
			{
				return instance;
			}

			instance = FindObjectOfType(typeof(PassengerSaverAnimationEvents)) as PassengerSaverAnimationEvents;

			if (instance != null)
			{
				return instance;
			}

			GameObject singletonGameObject = new GameObject("PassengerSaverAnimationEvents");

			instance = singletonGameObject.AddComponent<PassengerSaverAnimationEvents>();

			return instance;
		}
	}

    internal PassengerSaverBehaviour ParentBehaviour
    {
        get { return parentBehaviour; }
        set { parentBehaviour = value; }
    }

	internal PassengerSaverControls PassengerSaverControl
	{
		get { return passengerSaverControl; }
		set { passengerSaverControl = value; }
	}

	internal PassengerSaverGenerator PassengerSaverGenScript
	{
		get { return passengerSaverGenScript; }
		set { passengerSaverGenScript = value; }
	}

    /// <summary>
    /// Besides enabling the collider and area, this stamps LastActiveTime with Time.time and hides
    /// the warning. Deactivate undoes only the first three steps, so LastActiveTime keeps the time
    /// of the last activation.
    /// </summary>
    public void Activate()
    {
        ParentBehaviour.BodyCollider.enabled = true;
        ParentBehaviour.YellowArea.SetActive(true);
        PassengerSaverControl.IsPassengerSaverActive = true;
        PassengerSaverControl.LastActiveTime = Time.time;
        PassengerSaverControl.DeactivateWarning();
    }

    public void Deactivate()
    {
        ParentBehaviour.BodyCollider.enabled = false;
        ParentBehaviour.YellowArea.SetActive(false);
        PassengerSaverControl.IsPassengerSaverActive = false;
    }

	/// <summary>
	/// Hides the generator's selected saver rather than the parent behaviour's object, so it acts
	/// on whichever saver is selected when the event fires.
	/// </summary>
	public void SetActivateToFalse()
	{
		passengerSaverGenScript.SelectedPassengerSaver.SetActive(false);
	}

    public void PlayPickupComingSound()
    {
        ParentBehaviour.SoundControl.PlayPickupComingSound();
    }

    public void PlayHelicopterComingSound()
    {
        ParentBehaviour.SoundControl.HelicopterComingSound();
    }
}
