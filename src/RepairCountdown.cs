/*
 * Shows a countdown in a label, lowering it by one each time more than CountdownRange seconds
 * pass. When it goes below zero, it switches the game to the Upgrade or GameOver state. Example:
 * CountdownValue 3 and range 1 show 3, 2, 1 and 0 about one second apart, then the state switches
 * about a second after 0. Enabling the component restarts the count.
 */
using UnityEngine;

internal sealed class RepairCountdown : MonoBehaviour
{
    private float passedTime;
    private int currentValue;

    [SerializeField] private int countdownValue;

    [SerializeField] private float countdownRange;

    [SerializeField] private UILabel countdownLabel;

    #region Properties

    internal int CountdownValue
    {
        get { return this.countdownValue; }
        set { this.countdownValue = value; }
    }

    internal float CountdownRange
    {
        get { return this.countdownRange; }
        set { this.countdownRange = value; }
    }

    internal UILabel CountdownLabel
    {
        get { return this.countdownLabel; }
        set { this.countdownLabel = value; }
    }
    #endregion

    #region Initialization
    private void OnEnable()
    {
        Initialize();
    }

    private void Initialize()
    {
        // The clock restarts from the frame of enabling, so the first tick comes one full range
        // later.
        passedTime = Time.time;
        currentValue = CountdownValue;
        CountdownLabel.text = currentValue.ToString();
    }

    /// <summary>
    /// Update countdown in every frame
    /// </summary>
    private void Update()
    {
        if (!IsRefreshTime()) return;
        UpdateCountdown();
    }
    #endregion

    /// <summary>
    /// Update countdown value 
    /// </summary>
    private void UpdateCountdown()
    {
        // The reference resets to the current frame's time, so any lateness of a frame adds to the
        // following intervals.
        passedTime = Time.time;
        currentValue--;

        if (currentValue < 0)
        {
            if(PlayerUpgradeControls.Instance.IsUpgrade)
            {
                GameStateManager.Instance.SetGameStateTo(GameStateManager.GameStates.Upgrade);
            }
            else
            {
                GameStateManager.Instance.SetGameStateTo(GameStateManager.GameStates.GameOver);
            }
        }
        else
        {
            CountdownLabel.text = currentValue.ToString();
        }
    }

    /// <summary>
    /// Determines whether it is time to perform countdown logic or not.
    /// </summary>
    /// <returns>
    /// Whether it is time to perform countdown logic or not.
    /// </returns>
    private bool IsRefreshTime()
    {
        // The strict comparison fires on the first frame after the range has fully elapsed.
        return passedTime + CountdownRange < Time.time;
    }
}
