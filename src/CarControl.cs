using UnityEngine;

/// <summary>
/// Marks a bus object; PlayerMovement.ThisCarControl looks it up on the bus.
/// </summary>
public class CarControl : MonoBehaviour
{
}
