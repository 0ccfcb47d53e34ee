/*
 * Drives the player car every frame: Update turns tilt readings or on-screen button flags into
 * steering calls on the input controller, then runs the work for the current action state.
 * SetStateTo is the switch between Default, Nitro, Stumble, Crash and Repair. Entering a state
 * raises or restores the controller's top speed, sets or releases the shared handbrake, or pauses
 * or repairs the car. A static flag arms a crash check once the car reaches its data's maximum
 * speed. A later drop below the minimum while playing moves the car to Crash and the game to the
 * repair menu.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityStandardAssets.Vehicles.Car;

public class PlayerMovement : MonoBehaviour
{
        /// Variables
        public static bool isReachedMaxSpeed = false;
        Vector3 maxVelocity, Fdrag, Frr;
        bool isMaxSpeedFixed;
        internal Vector3 currentForce;
        /// <summary>
        /// Time.time stamps taken when nitro or slowdown starts; IsNitroEnd and IsSlowdownEnd add
        /// the car data's durations to them.
        /// </summary>
        float nitroActivatedTime, slowdownActivatedTime;
        Vector3 lastVelocity;

        /// References

        [SerializeField] Animation anim;
        [SerializeField] ActionStates actionState;
        [SerializeField] CarController carControllerScript;
        [SerializeField] CarUserControl carUserCont;
        [SerializeField] InputControls inputControl;
        [SerializeField] UIManager uiMan;
        [SerializeField] PlayerCarManager playerCarMan;
        [SerializeField] ThemeGenerator themeGen;
        [SerializeField] GameStateManager gameStateMan;
        [SerializeField] SoundControls soundControl;

        /// <summary>
        /// Looked up with GetComponent on every access, so the car data component must be on the
        /// same GameObject as this one.
        /// </summary>
        internal PlayerCarData ThisCarData
        {
                get { return GetComponent<PlayerCarData>(); }
        }
        internal CarControl ThisCarControl
        {
                get { return GetComponent<CarControl>(); }
        }
        /// <summary>
        /// Snapshots of the car data's speeds taken in Initialize. DeactivateNitro and
        /// SetToDefaultSpeed reset the top speed to InitialMaxSpeed, not to any later value of
        /// MaxSpeed.
        /// </summary>
        internal float InitialMaxSpeed { get; set; }
        internal float InitialMinSpeed { get; set; }
        internal Animation Anim
        {
                get { return anim; }
                set { anim = value; }
        }
        internal ActionStates ActionState
        {
                get { return actionState; }
                set { actionState = value; }
        }
        internal CarController CarControllerScript
        {
                get { return carControllerScript; }
                set { carControllerScript = value; }
        }
        internal CarUserControl CarUserCont
        {
                get { return carUserCont; }
                set { carUserCont = value; }
        }
        internal InputControls InputControl
        {
                get { return inputControl; }
                set { inputControl = value; }
        }
        internal UIManager UiMan
        {
                get { return uiMan; }
                set { uiMan = value; }
        }
        internal PlayerCarManager PlayerCarMan
        {
                get { return playerCarMan; }
                set { playerCarMan = value; }
        }
        internal ThemeGenerator ThemeGen
        {
                get { return themeGen; }
                set { themeGen = value; }
        }
        internal GameStateManager GameStateMan
        {
                get { return gameStateMan; }
                set { gameStateMan = value; }
        }
        internal SoundControls SoundControl
        {
                get { return soundControl; }
                set { soundControl = value; }
        }

        internal enum Directions
        {
                None,
                Right,
                Left
        }
        /// <summary>
        /// Only Default, Nitro and Stumble get per-frame work in UpdateActionState; Crash and
        /// Repair do their work once, on entry in SetStateTo.
        /// </summary>
        internal enum ActionStates
        {
                Default,
                Nitro,
                Stumble,
                Crash,
                Repair
        }

        /// MonoBehaviour Functions

        void Awake()
        {
                // Runs in Awake so the initial speeds exist before Start enters Default, which
                // sets the top speed from InitialMaxSpeed.
                Initialize();
        }

        void Start()
        {
                SetStateTo(ActionStates.Default, true);
        }

        void Update()
        {
                // Steering is skipped outside Playing, but the state routine runs in every game
                // state.
                UpdateDirection();
                UpdateActionState();
        }

        /// Private Functions

        void Initialize()
        {
                // Properties are loaded from PlayerPrefs before MaxSpeed and MinSpeed are copied,
                // so the snapshots hold the saved values.
                ThisCarData.GetPropertiesFromPlayerPrefs();
                InitialMaxSpeed = ThisCarData.MaxSpeed;
                InitialMinSpeed = ThisCarData.MinSpeed;
        }

        void UpdateActionState()
        {
                switch (ActionState)
                {
                        case ActionStates.Default:
                                UpdateSpeed();
                                break;
                        case ActionStates.Nitro:
                                UpdateSpeed();
                                UpdateNitro();
                                break;
                        case ActionStates.Stumble:
                                UpdateSpeed();
                                UpdateSlowdown();
                                break;
                        default:
                                break;
                }
        }

        void UpdateDirection()
        {
                // Outside Playing the button flags keep their values and no steering call is made.
                if (GameStateManager.CurrentGameState != GameStateManager.GameStates.Playing) return;

                /// This part is for acceleration input
                if (InputControl.InputType == InputControls.InputTypes.Acceleration)
                {
                        // Tilt uses two thresholds: beyond ±0.2 it steers, inside ±0.15 it
                        // releases, and between 0.15 and 0.2 on either side the flags stay as they
                        // were. For example, x = 0.17 after a right tilt keeps steering right, so
                        // readings near the edge do not flicker.
                        if (Input.acceleration.x > 0.2f)
                        {
                                ButtonEvents.leftpressed = false;
                                ButtonEvents.rightpressed = true;
                                ButtonEvents.lastpressedisleft = false;
                        }
                        else if (Input.acceleration.x < -0.2f)
                        {
                                ButtonEvents.leftpressed = true;
                                ButtonEvents.rightpressed = false;
                                ButtonEvents.lastpressedisleft = true;
                        }
                        else if (Input.acceleration.x < 0.15f && Input.acceleration.x > -0.15f)
                        {
                                ButtonEvents.leftpressed = false;
                                ButtonEvents.rightpressed = false;
                                ButtonEvents.lastpressedisleft = false;
                        }
                }

                /// This part is for button inputs
                if (ButtonEvents.rightpressed && ButtonEvents.leftpressed)
                {
                        // With both flags set, the side pressed last wins, so holding right and
                        // then adding left steers left.
                        if (ButtonEvents.lastpressedisleft)
                        {
                                InputControl.SetCarInputToLeft();
                        }
                        else
                        {
                                InputControl.SetCarInputToRight();
                        }
                }
                else if (!ButtonEvents.rightpressed && !ButtonEvents.leftpressed)
                {
                        // With neither flag set, steering is released.
                        InputControl.ResetCarInput();
                }
                else
                {
                        // Exactly one flag is set here, so only one of the two calls runs.
                        if (ButtonEvents.rightpressed)
                        {
                                InputControl.SetCarInputToRight();
                        }

                        if (ButtonEvents.leftpressed)
                        {
                                InputControl.SetCarInputToLeft();
                        }
                }
        }

        void UpdateSpeed()
        {
                // The handbrake set by border contact is released once the time in fric has
                // passed, but not while stumbling, so the slowdown's handbrake stays on for the
                // whole stumble.
                if (ActionState != ActionStates.Stumble)
                        if (CarUserControl.fric < DateTime.Now)
                                CarUserControl.handbrake = 0;
                // Speed is rounded before comparing: with MaxSpeed 100, a speed of 99.6 rounds to
                // 100 and arms the crash check. isReachedMaxSpeed is static, so every instance and
                // any other code share it.
                if (Mathf.RoundToInt(CarControllerScript.speed) >= ThisCarData.MaxSpeed)
                        isReachedMaxSpeed = true;

                if (isReachedMaxSpeed && GameStateManager.CurrentGameState == GameStateManager.GameStates.Playing)
                {
                        // Continuing the example with MinSpeed 30, a later speed of 29.4 rounds to
                        // 29, which is below 30, so the car crashes. The flag is then cleared and
                        // must be armed again before another crash can happen.
                        if (Mathf.RoundToInt(CarControllerScript.speed) < ThisCarData.MinSpeed)
                        {
                                // Passing true lets the crash go through even if the state is
                                // already Crash.
                                SetStateTo(ActionStates.Crash, true);
                                CarUserCont.Stop();
                                isReachedMaxSpeed = false;
                        }
                }
        }

        void UpdateNitro()
        {
                // IsNitroActive is read from PlayerCarData as a static, so it is one shared flag
                // rather than a value on this car's data.
                if (!PlayerCarData.IsNitroActive) return;

                // When the duration has run out, returning to Default restores the top speed and
                // starts the fog fade-out through SetToDefaultSpeed.
                if (IsNitroEnd())
                {
                        SetStateTo(ActionStates.Default, false);
                }
        }

        void UpdateSlowdown()
        {
                if (!ThisCarData.IsSlowdownActive) return;

                // After the return to Default, UpdateSpeed releases the slowdown's handbrake once
                // the time in fric has passed.
                if (IsSlowdownEnd())
                {
                        SetStateTo(ActionStates.Default, false);
                }
        }

        internal void SetStateTo(ActionStates state, bool isRepeatInvoke)
        {
                // With isRepeatInvoke false, asking for the current state does nothing. Start
                // passes true so Default's setup runs even though ActionState already starts as
                // Default. A stumble is ignored after a crash.
                if ((!isRepeatInvoke && ActionState == state) || (state == ActionStates.Stumble && ActionState == ActionStates.Crash)) return;

                ActionState = state;

                switch (ActionState)
                {
                        case ActionStates.Default:
                                SetToDefaultSpeed();
                                break;
                        case ActionStates.Nitro:
                                ActivateNitro();
                                break;
                        case ActionStates.Stumble:
                                ActivateSlowdown();
                                break;
                        case ActionStates.Crash:
                                // Crash hands control to the repair menu game state and freezes
                                // input; no per-frame work runs in this state until Repair or
                                // Default is set.
                                GameStateMan.SetGameStateTo(GameStateManager.GameStates.RepairCarMenu);
                                PauseVehicle();
                                break;
                        // RepairVehicle itself moves the state on to Default.
                        case ActionStates.Repair:
                                RepairVehicle();
                                break;
                        default:
                                break;
                }
        }

        internal bool IsMaxSpeed()
        {
                // Compares against the controller's current top speed, which includes any nitro
                // boost.
                return ThisCarData.CurrentSpeed >= CarControllerScript.m_Topspeed;
        }

        internal bool IsMinSpeed()
        {
                // Inclusive: a speed exactly equal to MinSpeed counts as minimum.
                return ThisCarData.CurrentSpeed <= ThisCarData.MinSpeed;
        }


        bool IsNitroEnd()
        {
                // Strict comparison: with activation at 10 s and a 5 s duration, nitro ends on the
                // first frame after 15 s.
                return nitroActivatedTime + ThisCarData.NitroDuration < Time.time;
        }

        /// <summary>
        /// Does its work only when called while the state is Default. It then calls
        /// SetStateTo(Nitro), whose call back into this method stops at this guard because the
        /// state is already Nitro.
        /// </summary>
        internal void ActivateNitro()
        {
                if (ActionState != ActionStates.Default) return;

                UiMan.DisableNitroButton();
                PlayerCarData.IsNitroActive = true;
                // The boost is added to whatever top speed is set now; DeactivateNitro sets the
                // top speed back to InitialMaxSpeed rather than subtracting the boost.
                CarControllerScript.m_Topspeed = CarControllerScript.m_Topspeed + ThisCarData.NitroSpeed;
                nitroActivatedTime = Time.time;
                SetStateTo(ActionStates.Nitro, false);
                SoundControl.PlayNitroInUse();
                StartCoroutine(FadeInFog());
                SoundControl.PlayNitroPickup();
                UiMan.IsNitroBarActive = true;
        }

        internal void DeactivateNitro()
        {
                // Runs on every entry to Default, including the one from Start, so the nitro sound
                // is stopped and a fog fade-out starts even when nitro was never used.
                CarControllerScript.m_Topspeed = InitialMaxSpeed;
                PlayerCarData.IsNitroActive = false;
                SoundControl.NitroInUse.Stop();
                StartCoroutine(FadeOutFog());
        }

        bool IsSlowdownEnd()
        {
                return slowdownActivatedTime + ThisCarData.SlowdownDuration < Time.time;
        }

        internal void ActivateSlowdown()
        {
                // Same crash guard as in SetStateTo, applied to direct calls made while crashed.
                if (ActionState == ActionStates.Crash)
                {
                        return;
                }
                ThisCarData.IsSlowdownActive = true;
                // The handbrake stays on through the stumble; UpdateSpeed releases it only after
                // the state has left Stumble.
                CarUserControl.handbrake = 1;
                slowdownActivatedTime = Time.time;
                // Disarms the crash check, so the slowdown cannot itself trigger a crash until
                // MaxSpeed is reached again.
                isReachedMaxSpeed = false;
        }

        internal void DeactivateSlowdown()
        {
                CarUserControl.handbrake = 0;
                ThisCarData.IsSlowdownActive = false;
        }

        internal void SetToDefaultSpeed()
        {
                DeactivateNitro();
                // Re-enables vehicle input, so leaving Nitro or Stumble also gives control back.
                InputControl.SetVehicleInputsTo(true);
                CarControllerScript.m_Topspeed = InitialMaxSpeed;
                isReachedMaxSpeed = false;
        }

        internal void PauseVehicle()
        {
                InputControl.SetVehicleInputsTo(false);
                isReachedMaxSpeed = false;
                CarUserCont.Stop();
        }

        internal void StartVehicle()
        {
                InputControl.SetVehicleInputsTo(true);
                // Starting and resuming reset the stored current speed to the maximum, while
                // StopVehicle sets it to zero.
                ThisCarData.CurrentSpeed = ThisCarData.MaxSpeed;
                CarUserCont.Resume();
                
        }

        internal void ResumeVehicle()
        {
                // Clears both button flags and reverse input so steering held before the pause
                // does not carry over, and disarms the crash check.
                isReachedMaxSpeed = false;
                CarUserCont.ResumeFromPause();
                gameStateMan.SetGameStateTo(GameStateManager.GameStates.Playing);
                InputControl.SetVehicleInputsTo(true);
                ButtonEvents.leftpressed = false;
                ButtonEvents.rightpressed = false;
                ObstacleControls.Instance.DeactivateReverseInput();
                ThisCarData.CurrentSpeed = ThisCarData.MaxSpeed;
               
        }

        internal void StopVehicle()
        {
                CarUserCont.Stop();
                InputControl.SetVehicleInputsTo(false);
                ThisCarData.CurrentSpeed = 0;
                isReachedMaxSpeed = false;
        }

        internal void RepairVehicle()
        {
                // Centres the car on x = 0 while keeping its height and forward position.
                transform.position = new Vector3(0, transform.position.y, transform.position.z);
                InputControl.SetVehicleInputsTo(true);
                ButtonEvents.leftpressed = false;
                ButtonEvents.rightpressed = false;
                DeactivateNitro();
                PickupControls.Instance.DeactivateAllPickupProperties();
                // The state is Repair while this runs, so this call switches to Default and runs
                // SetToDefaultSpeed.
                SetStateTo(ActionStates.Default, false);
                ThisCarData.CurrentSpeed = ThisCarData.MaxSpeed;
                isReachedMaxSpeed = false;
                CarUserCont.Resume();
                InputControl.ActiveInputValue = 1;
                CarControllerScript.xVelocity = 0;
                anim.Play("animRepairCar");
                InputControls.ButtonInputValue = 0;
                // Puts the car body back to the rotation stored on the user control.
                CarUserCont.bodyT.localRotation = CarUserCont.initialRotation;
        }

        /// Unity Collision Functions

        public void OnCollisionStay(Collision col)
        {
                // Only colliders whose tag contains Border count; all other contacts return at
                // once.
                if (!col.collider.tag.Contains("Border")) return;
                // Runs on every physics step of contact, so the speed loss adds up over the length
                // of the contact.
                CarControllerScript.speed--;
                // Moves the release time half a second ahead on each step, so UpdateSpeed keeps
                // the handbrake on until 0.5 s after contact ends.
                CarUserControl.fric = DateTime.Now.AddSeconds(.5f);
                CarUserControl.handbrake = 30;
                InputControl.ActiveInputValue = 0;
                carControllerScript.xVelocity = 0;
                // Arms the crash check, so scraping the border down below MinSpeed while playing
                // crashes the car even if MaxSpeed was never reached.
                isReachedMaxSpeed = true;
        }

        IEnumerator FadeInFog()
        {
                // Fog starts at 20 and moves in by one per step until it reaches 1, which takes 19
                // steps, each waiting at least 0.005 s.
                RenderSettings.fogStartDistance = 20;
                RenderSettings.fog = true;
                while (RenderSettings.fogStartDistance > 1)
                {
                        yield return new WaitForSeconds(0.005f);
                        RenderSettings.fogStartDistance -= 1;
                }
        }

        IEnumerator FadeOutFog()
        {
                // Pushes the fog out by one per step up to 100 and then turns it off. It starts
                // from the current start distance, so after a full fade-in it takes 99 steps.
                while (RenderSettings.fogStartDistance < 100)
                {
                        yield return new WaitForSeconds(0.01f);
                        RenderSettings.fogStartDistance += 1;
                }
                RenderSettings.fog = false;
        }


        /// Unity Trigger Functions

        void OnTriggerEnter(Collider col)
        {
                if (col.tag.Contains("TrafficOffice"))
                {
                        // Only plays a sound; the car's state and speed are left unchanged.
                        SoundControl.PlayTrafficOfficeSound();
                }
        }

        /// Pickup Control Functions

        public void ActivateRepairShield()
        {
                // Shield state lives on the PickupControls singleton, not on this component.
                PickupControls.Instance.IsShieldActive = true;
        }

        public void DeactivateRepairShield()
        {
                PickupControls.Instance.IsShieldActive = false;
        }



}
