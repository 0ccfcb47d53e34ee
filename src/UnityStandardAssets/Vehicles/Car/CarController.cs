using UnityEngine;

namespace UnityStandardAssets.Vehicles.Car
{
    /// <summary>
    /// The bus's drive. Speed is in km/h and follows the accelerator toward m_Topspeed; the bus
    /// moves forward by speed / 3.6 metres a second and sideways by xVelocity.
    /// </summary>
    public class CarController : MonoBehaviour
    {
        [SerializeField] private float m_AccelerationRate = 20f; // km/h gained per second at full accel
        [SerializeField] private float m_HandbrakeRate = 0.5f;   // share of the speed taken per second per unit of handbrake

        public float speed;
        public float m_Topspeed;
        public float xVelocity;
        public float xVelMultiplier = 1f;

        public float BrakeInput { get; private set; }

        /// <summary>
        /// Called every physics step. A footbrake stops the bus; otherwise speed rises with accel
        /// toward m_Topspeed, falls back to it when above, and the handbrake takes off a share of
        /// it. Tilt steering sets xVelocity here; button steering sets it through InputControls.
        /// </summary>
        public void Move(float steering, float accel, float footbrake, float handbrake, float handling, bool isTilt)
        {
            BrakeInput = footbrake;
            float step = Time.deltaTime;

            if (footbrake > 0f)
            {
                speed = 0f;
            }
            else
            {
                if (speed < m_Topspeed)
                    speed = Mathf.Min(m_Topspeed, speed + accel * m_AccelerationRate * step);
                else if (speed > m_Topspeed)
                    speed = Mathf.Max(m_Topspeed, speed - m_AccelerationRate * step);

                speed = Mathf.Max(0f, speed - speed * handbrake * m_HandbrakeRate * step);
            }

            if (isTilt)
                xVelocity = steering * handling * xVelMultiplier;

            float sideways = CarMain.canSendInput ? xVelocity : 0f;
            transform.position = transform.position + new Vector3(sideways, 0f, speed / 3.6f) * step;
        }
    }
}
