/*
 * Measures frame rate over fixed intervals and shows it on a set of UI labels. Each Update takes
 * the frame time off a countdown and adds that frame's rate to a running sum. When the countdown
 * reaches zero, the sum is averaged over the frames counted, the counters reset, and every label
 * gets text such as "59.87 Fps". The Instance getter returns the cached component, finds one in
 * the scene, or creates a GameObject that carries it.
 */
#region Usings
using System;
using UnityEngine;
#endregion
internal sealed class FpsMeter : MonoBehaviour
{
    private static FpsMeter instance;

    private float accum = 0; // FPS accumulated over the interval
    private int frames = 0; // Frames drawn over the interval
    private float timeLeft; // Left time for current interval
    private float fps;
    private string fpsText;

    [SerializeField]
    private float updateInterval;
    [SerializeField]
    private UILabel[] fpsLabels;

    internal static FpsMeter Instance
    {
        get
        {
            if (FpsMeter.instance != null)
            {
                return (FpsMeter.instance);
            }
            FpsMeter.instance = UnityEngine.Object.FindObjectOfType(typeof(FpsMeter)) as FpsMeter;
            if (FpsMeter.instance != null)
            {
                return (FpsMeter.instance);
            }
            FpsMeter.instance = new GameObject("FpsMeter").AddComponent<FpsMeter>();
            return (FpsMeter.instance);
        }
    }
    internal float UpdateInterval
    {
        get
        {
            return (this.updateInterval);
        }
        set
        {
            this.updateInterval = value;
        }
    }
    internal UILabel[] FpsLabels
    {
        get
        {
            return (this.fpsLabels);
        }
        set
        {
            this.fpsLabels = value;
        }
    }

    private void Start()
    {
        Initialize();
    }
    private void Initialize()
    {
        this.timeLeft = this.UpdateInterval;
    }
    private void Update()
    {
        UpdateFps();
    }
    private void UpdateFps()
    {
        this.timeLeft -= Time.deltaTime; // Update interval
        // Adds timeScale / deltaTime, one frame's rate: at timeScale 1 and a 0.02 s frame this
        // adds 50.
        this.accum += (Time.timeScale / Time.deltaTime);
        ++this.frames;
        if (IsUpdateTime())
        {
            CalculateFps();
            RefreshLabel();
        }
    }
    private bool IsUpdateTime()
    {
        return (this.timeLeft <= 0.0f);
    }
    private void CalculateFps()
    {
        // This is the mean of the per-frame rates, not frames over elapsed time. Frames of 0.02 s
        // and 0.04 s give (50 + 25) / 2 = 37.5, where 2 / 0.06 would give 33.3.
        this.fps = this.accum / this.frames; // Rate  = frames / time
        // The countdown restarts from the full interval, and any overshoot below zero is dropped.
        this.timeLeft = this.updateInterval;
        this.accum = 0.0f;
        this.frames = 0;
    }
    /// <summary>
    /// Two decimals are written to every label, so FpsLabels must be assigned; a foreach over a
    /// null array throws.
    /// </summary>
    private void RefreshLabel()
    {
        this.fpsText = String.Format("{0:F2} Fps", this.fps);

        foreach (UILabel item in FpsLabels)
        {
            item.text = this.fpsText;
        }
    }
    
}
