using UnityEngine;

/*
 * Reduce currentValue by one in every 
 * countdownRange seconds.
 * When the countdown runs out, switch to
 * upgrade or game over state.
 */
internal sealed class RepairCarTimer : MonoBehaviour
{
    private float passedTime;
    private int currentValue;

    [SerializeField] private int countdownValue;

    [SerializeField] private float countdownRange;

    [SerializeField] private UILabel countdownLabel;
    [SerializeField] private UIPlaySound countdownBeep;

    #region Properties

    internal int CountdownValue
    {
        get { return countdownValue; }
        set { countdownValue = value; }
    }

    internal float CountdownRange
    {
        get { return countdownRange; }
        set { countdownRange = value; }
    }

    internal UILabel CountdownLabel
    {
        get { return countdownLabel; }
        set { countdownLabel = value; }
    }

    internal UIPlaySound CountdownBeep
    {
        get { return countdownBeep; }
        set { countdownBeep = value; }
    }

    #endregion

    /// <summary>
    /// Runs on every enable, so each time the timer is shown it restarts from CountdownValue.
    /// </summary>
    private void OnEnable()
    {
        Initialize();
    }

    private void Initialize()
    {
        passedTime = Time.time;
        currentValue = CountdownValue;
        CountdownLabel.text = currentValue.ToString();
    }

    /// <summary>
    /// Refresh countdown in every frame
    /// </summary>
    private void Update()
    {
        if (!IsRefreshTime()) return;
        UpdateCountdown();
    }

    /// <summary>
    /// Update countdown value 
    /// </summary>
    private void UpdateCountdown()
    {
        // Restarts the interval from this frame rather than adding CountdownRange, so frame lag
        // adds up over the countdown.
        passedTime = Time.time;
        currentValue--;

        // Example: CountdownValue 3 shows 3, 2, 1, 0, and the state changes on the fourth tick,
        // about four CountdownRange intervals after enable.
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

            // Beeps only on visible ticks and only when sound effects are on.
            if (SoundControls.IsSoundFxOn)
            {
                CountdownBeep.Play();
            }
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
        // Strict comparison: a tick fires on the first frame after the full range has passed.
        return this.passedTime + CountdownRange < Time.time;
    }
}
