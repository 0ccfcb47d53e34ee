/*
 * Ends the intro after a set time. Enabling the component stamps the current game time, and each
 * frame it checks whether the duration has passed; if so, it asks the assigned GameStateManager to
 * switch to StartGame. The manager comes from the inspector or the GameStateMan property and is
 * not looked up here. The Instance getter finds or creates the component.
 */
#region Usings
using System;
using UnityEngine;
#endregion
internal sealed class IntroController : MonoBehaviour
{
    private static IntroController instance;
    private float passedTime;

    [SerializeField]
    private float duration;
    [SerializeField]
    private GameStateManager gameStateMan;
    
    internal static IntroController Instance
    {
        get
        {
            if (IntroController.instance != null)
            {
                return (IntroController.instance);
            }
            IntroController.instance = UnityEngine.Object.FindObjectOfType(typeof(IntroController)) as IntroController;
            if (IntroController.instance != null)
            {
                return (IntroController.instance);
            }
            IntroController.instance = new GameObject("IntroController").AddComponent<IntroController>();
            return (IntroController.instance);
        }
    }    
    internal float Duration
    {
        get
        {
            return (duration);
        }
        set
        {
            duration = value;
        }
    }    
    internal GameStateManager GameStateMan
    {
        get
        {
            return (gameStateMan);
        }
        set
        {
            gameStateMan = value;
        }
    }

    /// <summary>
    /// The time is stamped on every enable, so re-enabling the intro restarts its timer.
    /// </summary>
    private void OnEnable()
    {
        this.passedTime = Time.time;
    }

    private void Update()
    {
        UpdateDuration();
    }

    private void UpdateDuration()
    {
        // Scaled Time.time is used, so a timeScale of 0 holds the intro. With a duration of 3 and
        // an enable at 10 s, the switch fires on the first frame after 13 s. It fires again each
        // frame after that while this component stays enabled.
        if((this.passedTime + this.Duration) < Time.time)
        {
            this.GameStateMan.SetGameStateTo(GameStateManager.GameStates.StartGame);
        }
    }
}
