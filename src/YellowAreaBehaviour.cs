/*
 * Tracks whether the player car is inside the yellow zone beside the passenger-saver. When
 * enabled, it moves to the lane column chosen through SelectedLane and resets to the outside
 * state. A player collider entering or leaving it sets InYellowArea on the controls and tints the
 * zone green or white.
 */
using UnityEngine;

sealed internal class YellowAreaBehaviour : MonoBehaviour
{
    #region UNITY VARIABLES

    [SerializeField]
    private PassengerSaverControls passengerSaverControl;

    [SerializeField]
    private ThemeGenerator themeGen;

    [SerializeField]
    private Renderer graphic;

    [SerializeField]
    private SoundControls soundControl;

    #endregion

    #region SCRIPT VARIABLES

    private static YellowAreaBehaviour instance;

    internal static YellowAreaBehaviour Instance
    {
        get
        {
            if (instance != null)
                return instance;

            instance = FindObjectOfType(typeof(YellowAreaBehaviour)) as YellowAreaBehaviour;

            if (instance != null)
                return instance;

            var go = new GameObject("YellowAreaBehaviour");
            instance = go.AddComponent<YellowAreaBehaviour>();
            return instance;
        }
    }

    internal PassengerSaverControls PassengerSaverControl
    {
        get { return passengerSaverControl; }
        set { passengerSaverControl = value; }
    }

    internal ThemeGenerator ThemeGen
    {
        get { return themeGen; }
        set { themeGen = value; }
    }

    internal Renderer Graphic
    {
        get { return graphic; }
        set { graphic = value; }
    }

    internal SoundControls SoundControl
    {
        get { return soundControl; }
        set { soundControl = value; }
    }
    #endregion

    void OnEnable()
    {
        SetPosition();
		// Resetting through the false branch also plays the save dialog each time the zone is
		// enabled.
		SetActivateTo(false);
    }

    private void SetPosition()
    {
        // Only x changes: lane 0 uses LanePositions[1], and every other lane uses
        // LanePositions[2].
        if (PassengerSaverControl.SelectedLane == 0)
        {
            transform.position
                = new Vector3(ThemeGen.CurrentPart.LanePositions[1], transform.position.y, transform.position.z);
        }
        else
        {
            transform.position
                = new Vector3(ThemeGen.CurrentPart.LanePositions[2], transform.position.y, transform.position.z);
        }
    }

    public void OnTriggerEnter(Collider col)
    {
        if (!col.tag.Equals("Player")) return;

        SetActivateTo(true);
    }

    public void OnTriggerExit(Collider col)
    {
        if (!col.tag.Equals("Player")) return;

        SetActivateTo(false);
    }

    private void SetActivateTo(bool isActive)
    {
        if (isActive)
        {
            PassengerSaverControl.InYellowArea = true;
            // sharedMaterial changes the material asset itself, so every renderer that uses it
            // changes color too.
            Graphic.sharedMaterial.color = Color.green;
        }
        else
        {
            PassengerSaverControl.InYellowArea = false;
            Graphic.sharedMaterial.color = Color.white;
            // Plays on every false call, which means on each exit and on each enable.
            SoundControl.PlayPassengerSaveDialogs();
        }
    }
}
