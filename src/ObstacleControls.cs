/*
 * Times a reversed-steering effect. ActivateReverseInput sets InputControls.InputReverseValue to
 * -1, starts the oil sound and mirrors and tints the two arrow buttons, and Update undoes it all
 * once ReverseInputDuration seconds have passed. DeactivateReverseInput is also called directly,
 * as GameStateManager.RepairCar does, to end the effect early. The state lives in IsReverseInput
 * and LastReverseInputActiveTime, and a second activation while active is ignored, so the timer is
 * not extended.
 */
using UnityEngine;

sealed class ObstacleControls : MonoBehaviour
{
    private static ObstacleControls instance;

    /// <summary>
    /// Seconds of scaled time (Time.time), so the countdown stands still while timeScale is 0
    /// during a pause.
    /// </summary>
    [SerializeField]
    private float reverseInputDuration;
    [SerializeField]
    private bool isReverseInput;
    [SerializeField]
    private InputControls inputControlScript;
    [SerializeField]
    private SoundControls soundControl;
    [SerializeField]
    private Transform arrowLeft;
    [SerializeField]
    private TweenScale arrowLeftTween;
    [SerializeField]
    private UIButton buttonArrowLeft;
    [SerializeField]
    private Transform arrowRight;
    [SerializeField]
    private TweenScale arrowRightTween;
    [SerializeField]
    private UIButton buttonArrowRight;

    /// <summary>
    /// Returns the cached component, otherwise the first one found, otherwise a fresh one on a new
    /// GameObject.
    /// </summary>
    internal static ObstacleControls Instance
    {
        get
        {
            if (instance != null)
                return instance;

            instance = FindObjectOfType(typeof(ObstacleControls)) as ObstacleControls;

            if (instance != null)
                return instance;

            GameObject go = new GameObject("ObstacleControls");
            instance = go.AddComponent<ObstacleControls>();
            return instance;
        }
    }

    internal float ReverseInputDuration
    {
        get { return reverseInputDuration; }
        set { reverseInputDuration = value; }
    }
    internal bool IsReverseInput
    {
        get { return isReverseInput; }
        set { isReverseInput = value; }
    }
    internal InputControls InputControlScript
    {
        get { return inputControlScript; }
        set { inputControlScript = value; }
    }
    internal SoundControls SoundControl
    {
        get { return soundControl; }
        set { soundControl = value; }
    }
    internal Transform ArrowLeft
    {
        get { return arrowLeft; }
        set { arrowLeft = value; }
    }
    internal TweenScale ArrowLeftTween
    {
        get { return arrowLeftTween; }
        set { arrowLeftTween = value; }
    }
    internal UIButton ButtonArrowLeft
    {
        get { return buttonArrowLeft; }
        set { buttonArrowLeft = value; }
    }
    internal Transform ArrowRight
    {
        get { return arrowRight; }
        set { arrowRight = value; }
    }
    internal TweenScale ArrowRightTween
    {
        get { return arrowRightTween; }
        set { arrowRightTween = value; }
    }
    internal UIButton ButtonArrowRight
    {
        get { return buttonArrowRight; }
        set { buttonArrowRight = value; }
    }

    internal float LastReverseInputActiveTime { get; set; }

    private void Update()
    {
        UpdateReverseInputActivation();
    }

    /// <summary>
    /// Checked every frame; nothing happens until the effect is on and its time has run out.
    /// </summary>
    private void UpdateReverseInputActivation()
    {
        if (!IsReverseInput)
            return;
        if (!IsReverseInputTimeIsUp())
            return;

        DeactivateReverseInput();
    }
    /// <summary>
    /// Strict comparison: with a duration of 5 started at 12, the effect ends on the first frame
    /// after Time.time 17.
    /// </summary>
    private bool IsReverseInputTimeIsUp()
    {
        return LastReverseInputActiveTime + ReverseInputDuration < Time.time;
    }

    /// <summary>
    /// Ignored while already on, so repeated hits neither restart the timer nor the sound.
    /// </summary>
    internal void ActivateReverseInput()
    {
        if (IsReverseInput)
            return;

        LastReverseInputActiveTime = Time.time;
        IsReverseInput = true;
        InputControlScript.InputReverseValue = -1;
        SoundControl.PlayOilEffectSound();
        ReverseButtonGraphicsTo(true);
    }
    /// <summary>
    /// Has no guard, so a call while inactive just reapplies the normal values and stops the oil
    /// sound.
    /// </summary>
    internal void DeactivateReverseInput()
    {
        IsReverseInput = false;
        InputControlScript.InputReverseValue = 1;
        SoundControl.OilEffect.Stop();
        ReverseButtonGraphicsTo(false);
    }

    /// <summary>
    /// Reversed mirrors both arrows with an x scale of -1, tints the buttons red and enables the
    /// scale tweens; normal disables the tweens first, then restores white tints and unit scale.
    /// UpdateColor(true) applies the new colors at once instead of fading.
    /// </summary>
    private void ReverseButtonGraphicsTo(bool isReverseActive)
    {
        if (isReverseActive)
        {
            ArrowLeft.localScale = new Vector3(-1f, 1f, 1f);
            ArrowRight.localScale = new Vector3(-1f, 1f, 1f);
            ButtonArrowLeft.defaultColor = new Color(255, 0, 0, 0.5f);
            ButtonArrowLeft.hover = new Color(255, 0, 0, 0.5f);
            ButtonArrowLeft.pressed = Color.red;
            ButtonArrowLeft.disabledColor = Color.red;
            ButtonArrowRight.defaultColor = new Color(255, 0, 0, 0.5f);
            ButtonArrowRight.hover = new Color(255, 0, 0, 0.5f);
            ButtonArrowRight.pressed = Color.red;
            ButtonArrowRight.disabledColor = Color.red;
            ButtonArrowLeft.UpdateColor(true);
            ButtonArrowRight.UpdateColor(true);
            ArrowLeftTween.enabled = true;
            ArrowRightTween.enabled = true;
        }
        else
        {
            ArrowLeftTween.enabled = false;
            ArrowRightTween.enabled = false;
            ButtonArrowLeft.defaultColor = new Color(255, 255, 255, 0.4f);
            ButtonArrowLeft.hover = new Color(255, 255, 255, 0.4f);
            ButtonArrowLeft.pressed = Color.white;
            ButtonArrowLeft.disabledColor = Color.white;
            ButtonArrowRight.defaultColor = new Color(255, 255, 255, 0.4f);
            ButtonArrowRight.hover = new Color(255, 255, 255, 0.4f);
            ButtonArrowRight.pressed = Color.white;
            ButtonArrowRight.disabledColor = Color.white;
            ButtonArrowLeft.UpdateColor(true);
            ButtonArrowRight.UpdateColor(true);
            ArrowLeft.localScale = Vector3.one;
            ArrowRight.localScale = Vector3.one;
        }
    }
}
