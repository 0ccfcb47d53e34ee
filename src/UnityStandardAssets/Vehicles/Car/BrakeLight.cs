using UnityEngine;

namespace UnityStandardAssets.Vehicles.Car
{
    public class BrakeLight : MonoBehaviour
    {
        public CarController car;  // reference to the car controller, for brake input
        private Renderer m_Renderer; // the renderer which has the light material on it


        private void Start()
        {
            // The renderer is looked up once and reused every frame.
            m_Renderer = GetComponent<Renderer>();
        }


        private void Update()
        {

            // The light renders only while brake input is above zero.
            m_Renderer.enabled = car.BrakeInput > 0f;
        }
    }
}
