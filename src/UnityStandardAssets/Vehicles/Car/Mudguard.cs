/*
 * Holds a CarController reference and a rotation field; Start and Update have empty bodies.
 */
using UnityEngine;

namespace UnityStandardAssets.Vehicles.Car
{
    public class Mudguard : MonoBehaviour
    {
        public CarController carController;
        private Quaternion m_OriginalRotation;


        private void Start()
        {
        }

        private void Update()
        {
        }
    }
}
