/*
 * Makes this object copy a wheel's local movement: Start records both local positions, and Update
 * reapplies the wheel's offset every frame.
 */
using UnityEngine;
namespace UnityStandardAssets.Vehicles.Car
{
    public class Suspension : MonoBehaviour
    {
        public GameObject wheel;
        private Vector3 m_TargetOriginalPosition;

        private Vector3 m_Origin;


        // Use this for initialization
        private void Start()
        {
            m_TargetOriginalPosition = wheel.transform.localPosition;
            m_Origin = transform.localPosition;
        }

        // Update is called once per frame
        private void Update()
        {
            // If the wheel's y goes from 0.3 to 0.2, this object moves 0.1 down.
            transform.localPosition = m_Origin + (wheel.transform.localPosition - m_TargetOriginalPosition);
        }
    }
}
