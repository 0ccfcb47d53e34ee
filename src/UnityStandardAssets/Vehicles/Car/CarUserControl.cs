/*
 * Drives a CarController from the player's input on every physics step and leans a body transform
 * to match the steering. FixedUpdate first calls Stop while the car has crashed or the game is
 * neither Playing nor StartGame, and calls Resume otherwise. It then sends steering to Move from
 * either on-screen buttons or device tilt, and finally calls Suspension. Stop saves the car and
 * camera speeds before zeroing them, and ResumeFromPause restores them. Awake must run first,
 * because it fetches the components and records the body's rest rotation.
 */
using System;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using UnityStandardAssets.Cameras;


namespace UnityStandardAssets.Vehicles.Car
{
    [RequireComponent(typeof (CarController))]
    public class CarUserControl : MonoBehaviour
    {
		public PlayerCarManager PlayerCarMan;

		public InputControls inputControl;
		public AutoCam autoCam;
        public Transform bodyT;

        private PlayerMovement playerMovement;
		private CarController m_Car; // the car controller we want to use
		/// <summary>
		/// Throttle multiplier: 1 while driving and 0 while stopped. Stop also reads it to tell
		/// whether it has already saved state.
		/// </summary>
		internal float acc;
		internal float brake;
		private float lastVel;
		private float camSpeed;
		public float camSpeedThreshold;

        private Quaternion leftRotation = Quaternion.Euler(0, 10, 180);
        public float deger = 0f;
        public Quaternion initialRotation;
        private Quaternion accelRotation;
        private Quaternion rightRotation = Quaternion.Euler(0, -10, 180);

        /// <summary>
        /// Static, so every instance shares it. Every Move call passes it as the handbrake input.
        /// </summary>
        public static float handbrake = 0f;
        public static DateTime fric = DateTime.Now;


        private void Awake()
        {
			// The selected number counts from 1, so 0 is treated as 1. For example, selection 3
			// targets targetMetrobus[2].
			if(GameStateManager.selectedMetrobusNum == 0)
				GameStateManager.selectedMetrobusNum = 1;

			autoCam.SetTarget(autoCam.targetMetrobus[GameStateManager.selectedMetrobusNum - 1]);
			acc = 1;

            // get the car controller
            m_Car = GetComponent<CarController>();
            playerMovement = GetComponent<PlayerMovement>();
            // The rest pose that Suspension eases back to and that Stop snaps to.
            initialRotation = bodyT.localRotation;
			autoCam.moveSpeedThreshold = camSpeedThreshold;
        }


        /// <summary>
        /// Resume runs on every step that is not stopped, so acc and brake are reset each step.
        /// Speed and camera speed are restored only by ResumeFromPause.
        /// </summary>
        private void FixedUpdate()
        {
            // pass the input to the car!
			if(playerMovement.ActionState == PlayerMovement.ActionStates.Crash || (GameStateManager.CurrentGameState != GameStateManager.GameStates.Playing && GameStateManager.CurrentGameState != GameStateManager.GameStates.StartGame))
				Stop();
			else
				Resume();
				
			if (inputControl.InputType == InputControls.InputTypes.Button)
			{
					// Acceleration is scaled by acc, so it is 0 while stopped. Handling is divided
					// by 8 before it reaches Move.
					m_Car.Move(inputControl.ActiveInputValue * inputControl.InputReverseValue, acc * PlayerCarMan.CurrentPlayerCar.Acceleration, brake, handbrake, PlayerCarMan.CurrentPlayerCar.Handling / 8f, false);
			}
			else
			{
                // Tilt is scaled by 7, and results under 0.2 in magnitude are cut tenfold to act
                // as a dead zone. For example, x = 0.02 gives 0.14 and then 0.014, while x = 0.2
                // gives 1.4, which is clamped to 1.
                deger = Input.acceleration.x * 7;
                if (Math.Abs(deger) < 0.2)
                {
                    deger = deger / 10;
                }

                if (deger < -1) deger = -1;
                if (deger > 1) deger = 1;
				
				m_Car.Move((deger) * inputControl.InputReverseValue, acc * PlayerCarMan.CurrentPlayerCar.Acceleration, brake, handbrake, PlayerCarMan.CurrentPlayerCar.Handling / 8f, true);
			}
            Suspension();
        }

        /// <summary>
        /// Each call slerps the body a fraction Time.deltaTime * 15 of the way to its target
        /// rotation. With a step of 0.02, that is 0.3 of the remaining angle.
        /// </summary>
        internal void Suspension()
        {
            float speed = 15;

            if (inputControl.InputType == InputControls.InputTypes.Button)
            {
                // Button -1 leans left. When InputReverseValue is -1, the lean is mirrored.
                if (InputControls.ButtonInputValue == -1)
                {
                   
                    if (inputControl.InputReverseValue == 1)
                        bodyT.localRotation = Quaternion.Slerp(bodyT.localRotation, leftRotation, Time.deltaTime * speed);
                    else if (inputControl.InputReverseValue == -1)
                        bodyT.localRotation = Quaternion.Slerp(bodyT.localRotation, rightRotation, Time.deltaTime * speed);
                }
                else if (InputControls.ButtonInputValue == 1)
                {
                    if (inputControl.InputReverseValue == 1)
                        bodyT.localRotation = Quaternion.Slerp(bodyT.localRotation, rightRotation, Time.deltaTime * speed);
                    else if (inputControl.InputReverseValue == -1)
                        bodyT.localRotation = Quaternion.Slerp(bodyT.localRotation, leftRotation, Time.deltaTime * speed);
                }
                else
                {
                   bodyT.localRotation = Quaternion.Slerp(bodyT.localRotation, initialRotation, Time.deltaTime * speed);
                }
            }
            else
            {
               
                // Positive tilt leans left, the opposite of button +1. Between 0.1 and 0.12 in
                // magnitude, no branch matches and the body keeps its current lean.
                if (Input.acceleration.x > 0.12f)
                {
                    if (inputControl.InputReverseValue == 1)
                        bodyT.localRotation = Quaternion.Slerp(bodyT.localRotation, leftRotation, Time.deltaTime * speed);
                    else if (inputControl.InputReverseValue == -1)
                        bodyT.localRotation = Quaternion.Slerp(bodyT.localRotation, rightRotation, Time.deltaTime * speed);
                }
                else if (Input.acceleration.x < -0.12f)
                {
                    if (inputControl.InputReverseValue == 1)
                        bodyT.localRotation = Quaternion.Slerp(bodyT.localRotation, rightRotation, Time.deltaTime * speed);
                    else if (inputControl.InputReverseValue == -1)
                        bodyT.localRotation = Quaternion.Slerp(bodyT.localRotation, leftRotation, Time.deltaTime * speed);
                }
                else if (Input.acceleration.x > -0.1f)
                {
                    if (Input.acceleration.x < 0.1f)
                        bodyT.localRotation = Quaternion.Slerp(bodyT.localRotation, initialRotation, Time.deltaTime * speed);
                }
            }
        }

		/// <summary>
		/// Besides zeroing throttle and speed, Stop clears the static button state so that a press
		/// held at stop time does not steer after resuming.
		/// </summary>
		internal void Stop()
		{
			// ResumeFromPause restores these two values. Stop runs again on every physics step
			// while stopped, so only the first call, made while acc still reads 1, saves them.
			if (acc != 0)
			{
				camSpeed = autoCam.m_MoveSpeed;
				lastVel = m_Car.speed;
			}
			acc = 0;
			brake = 1;
			m_Car.speed = 0;
			autoCam.m_MoveSpeed = 1;
			ButtonEvents.rightpressed = false;
			ButtonEvents.leftpressed = false;
			ButtonEvents.lastpressedisleft = false;
			InputControls.ButtonInputValue = 0;
            bodyT.localRotation = initialRotation;
		}
		internal void Resume()
		{
            acc = 1;
            brake = 0;
        }

		/// <summary>
		/// This relies on an earlier Stop, because lastVel and camSpeed start at 0.
		/// </summary>
		internal void ResumeFromPause()
		{
			m_Car.speed = lastVel;
			acc = 1;
			brake = 0;
			autoCam.m_MoveSpeed = camSpeed;
		}
    }
}
