using UnityEngine;

/// <summary>
/// Whether the drive takes steering input. InputControls.SetVehicleInputsTo sets it and
/// CarController reads it.
/// </summary>
public class CarMain : MonoBehaviour
{
    public static bool canSendInput = true;
}
