using UnityEngine;

/*
 * Game-wise Singleton script to compute coin score, total score and highscore
 * Usage example:
 *  ScoreSystem.Instance.CalculateTotalScore()
 */
internal sealed class ScoreSystem : MonoBehaviour
{
    private static ScoreSystem instance;

    [SerializeField] private int coinScore;
    [SerializeField] private int totalScore;

    #region Labels
    [SerializeField] private UILabel[] coinScoreLabels; //UI Item Label
    [SerializeField] private UILabel[] savedPassengerLabels;
    [SerializeField] private UILabel[] totalScoreLabels; //UI Summary Label
    [SerializeField] private UILabel[] highscoreLabels; //UI Menu Label
    #endregion

    [SerializeField] private PassengerSaverControls psControl;
    [SerializeField] private UIManager uiMan;

    #region Properties
    /// <summary>
    /// Returns the ScoreSystem found in the scene, or adds one on a new GameObject if none exists.
    /// </summary>
    internal static ScoreSystem Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(ScoreSystem)) as ScoreSystem;

                if (instance == null)
                {
                    GameObject go = new GameObject("ScoreSystem");
                    instance = go.AddComponent<ScoreSystem>();
                }
            }

            return instance;
        }
    }

    internal int CoinScore
    {
        get { return coinScore; }
        set { coinScore = value; }
    }

    internal int TotalScore
    {
        get { return totalScore; }
        set { totalScore = value; }
    }

    internal int Highscore
    {
        // Read from PlayerPrefs on every access and shared by all cars; nothing is cached in
        // memory.
        get { return PlayerPrefs.GetInt("Highscore", 0); }
        set { PlayerPrefs.SetInt("Highscore", value); }
    }

    #region Labels

    internal UILabel[] CoinScoreLabels
    {
        get { return coinScoreLabels; }
        set { coinScoreLabels = value; }
    }

    internal UILabel[] SavedPassengerLabels
    {
        get { return savedPassengerLabels; }
        set { savedPassengerLabels = value; }
    }

    internal UILabel[] TotalScoreLabels
    {
        get { return totalScoreLabels; }
        set { totalScoreLabels = value; }
    }

    internal UILabel[] HighscoreLabels
    {
        get { return highscoreLabels; }
        set { highscoreLabels = value; }
    }
    #endregion

    internal PassengerSaverControls PsControl
    {
        get { return psControl; }
        set { psControl = value; }
    }

    internal UIManager UiMan
    {
        get { return uiMan; }
        set { uiMan = value; }
    }

    internal int PlayedTotalScore { get; set; }
    internal int UpgradedLastDistance { get; set; }
    #endregion

    private void Awake()
    {
        ResetLabels();
    }

    private void Update()
    {
        //Update total score every moment
        if (GameStateManager.CurrentGameState != GameStateManager.GameStates.Playing) return;
        // Recomputed only while Playing; otherwise TotalScore keeps its last value unless a caller
        // recomputes it.
        CalculateTotalScore();
    }

    /// <summary>
    /// Set score variables to default value and refresh labels
    /// </summary>
    internal void ResetLabels()
    {
        // Coin and total scores reset; the highscore stays in PlayerPrefs and is only redisplayed.
        CoinScore = 0;
        TotalScore = 0;

        RefreshCurrentScoreLabels();
        RefreshTotalScoreLabels();
        RefreshHighscoreLabels();
    }

    #region Refresh Labels

    //Showing current score in Upgrade Gui
    internal void RefreshCurrentScoreLabels()
    {
        foreach (UILabel label in CoinScoreLabels)
        {
            label.text = CoinScore.ToString();
        }
    }

    //Showing current saved passengers in Upgrade Gui
    internal void RefreshSavedPassengerLabels()
    {
        foreach (UILabel label in SavedPassengerLabels)
        {
            label.text = PsControl.TotalSavedPassengerCount.ToString();
        }
    }

    internal void RefreshTotalScoreLabels()
    {
        foreach (UILabel totalScoreLabel in TotalScoreLabels)
        {
            totalScoreLabel.text = TotalScore.ToString();
        }
    }

    internal void RefreshHighscoreLabels()
    {
        foreach (UILabel highscoreLabel in HighscoreLabels)
        {
            highscoreLabel.text = Highscore.ToString();
        }
    }
    #endregion

    /// <summary>
    /// Add value to coin score
    /// </summary>
    /// <param name="score"></param>
    internal void AddToCoinScore(int score)
    {
        this.CoinScore += score;
    }

    /// <summary>
    /// Computes the total score from saved passengers and distance,
    /// and the score played since the last upgrade.
    /// </summary>
    internal void CalculateTotalScore()
    {
        // Integer division raises the multiplier once every 10 passengers. Example: 25 passengers
        // and distance 400 give (2 + 1) * 20 = 60.
        TotalScore = (int)((PsControl.TotalSavedPassengerCount / 10 + 1) * Mathf.Sqrt(UiMan.CurrentDistance));
        // With no upgrade distance recorded, the played score counts from the start of the run.
        if (UpgradedLastDistance <= 0)
        {
            PlayedTotalScore = (int)((PsControl.TotalSavedPassengerCount / 10 + 1) * Mathf.Sqrt(UiMan.CurrentDistance));
        }
        else
        {
            // Only distance since the last upgrade counts. Example: 25 passengers, distance 400
            // and UpgradedLastDistance 300 give 3 * 10 = 30.
            PlayedTotalScore = (int)((PsControl.TotalSavedPassengerCount / 10 + 1) * Mathf.Sqrt(UiMan.CurrentDistance - UpgradedLastDistance));
        }
    }

    internal void SetPlayedTotalScore(string carName, int playedTotalScore)
    {
        // Saves the given score plus the current TotalScore, under the same key PlayerUpgradeData
        // loads.
        playedTotalScore += TotalScore;
        PlayerPrefs.SetInt(carName + "PlayedTotalScore", playedTotalScore);
    }

    #region Highscore

    /// <summary>
    /// Check for highscore and refresh labels
    /// </summary>
    internal void CalculateHighscore()
    {
        // Only a strictly higher total is written; a tie leaves the saved value untouched.
        if (IsHighscore()) Highscore = TotalScore;
        RefreshHighscoreLabels();
    }

    /// <summary>
    /// Check whether total score is higher than highscore or not.
    /// </summary>
    /// <returns>
    /// Higher or not
    /// </returns>
    private bool IsHighscore()
    {
        return this.TotalScore > Highscore;
    }
    #endregion
}
