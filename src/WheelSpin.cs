using System;
using UnityEngine;

/*
 * Controls the rotation of middle wheels of limousine
 */
public class WheelSpin : MonoBehaviour
{
    [SerializeField] private Transform frontWheel;
    [SerializeField] private Transform[] middleWheels;

    [SerializeField] private PlayerCarManager playerCarMan;

    #region Properties

    internal Transform FrontWheel
    {
        get { return frontWheel; }
        set { frontWheel = value; }
    }

    internal Transform[] MiddleWheels
    {
        get { return middleWheels; }
        set { middleWheels = value; }
    }

    internal PlayerCarManager PlayerCarMan
    {
        get { return playerCarMan; }
        set { playerCarMan = value; }
    }

    #endregion

    /// <summary>
    /// Update wheel rotation on every frame
    /// </summary>
    private void Update()
    {
        UpdateWheelRotation();
    }

    /// <summary>
    /// Update middle wheels rotation
    /// positions and rotations
    /// </summary>
    private void UpdateWheelRotation()
    {
        SetYPositions();
        RotateWheels();
    }

    /// <summary>
    /// Make the middle wheels' Y position equal to front wheel's Y position
    /// </summary>
    private void SetYPositions()
    {
        // Pins every middle wheel to the front wheel's world height each frame, so they follow it
        // up and down while keeping their own X and Z.
        foreach (Transform middleWheel in MiddleWheels)
        {
            middleWheel.position = new Vector3(middleWheel.position.x, FrontWheel.position.y, middleWheel.position.z);
        }
    }

    /// <summary>
    /// Rotate middle wheels right here right now!
    /// </summary>
    private void RotateWheels()
    {
        foreach (Transform middleWheel in MiddleWheels)
        {
            // The step in degrees is the wall clock's millisecond field (0 to 999) times this
            // factor, so it does not scale with frame time.
            middleWheel.Rotate(Vector3.right, DateTime.Now.Millisecond * 2.236936292f);
        }
    }
}
