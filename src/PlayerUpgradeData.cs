/*
 * Keeps one car's three upgrade tracks (nitro, max speed, handling) and its saved progress values.
 * Awake loads the levels and progress from PlayerPrefs. Each key is the sibling PlayerCarData's
 * CarName plus a fixed suffix. Each Upgrade method adds the next step value to the matching
 * PlayerCarData stat, raises the level, and saves both. The saved level and the saved stat must
 * therefore stay in step.
 */
using UnityEngine;

/*
 * Holds information about selected player's upgrade values
 * When game started loads values from PlayerPrefs
 *   Called at 'Awake()'
 *   
 * Usage Example:
 * int currentNitroUpgradeLvl = playerUpgradeData.NitroUpgrade.UpgradeLevel;
 * playerUpgradeData.UpgradeNitro();
 */
internal sealed class PlayerUpgradeData : MonoBehaviour
{
    /// <summary>
    /// Serialized here but not used for the PlayerPrefs keys, which come from
    /// PlayerCarData.CarName.
    /// </summary>
    [SerializeField] private string carName;

    /// <summary>
    /// Each track holds up to five step increments, and its UpgradeLevel chooses which step is
    /// applied next.
    /// </summary>
    [SerializeField] private UpgradeData nitroUpgrade;
    [SerializeField] private UpgradeData maxSpeedUpgrade;
    [SerializeField] private UpgradeData handlingUpgrade;

    // How much progress bar filled (0: empty, 1: full)
    [Range(0f, 1f), SerializeField]
    private float progressBarValue;
    [SerializeField] private GameObject metrobusIcon;

    [SerializeField] private int levelNumber;
    [SerializeField] private PlayerCarManager playerCarMan;

    /// <summary>
    /// Pairs of a level number and a score, set in the inspector.
    /// </summary>
    [SerializeField] private UpgradeScoreValue[] upgradeScoreValues;

    internal string CarName
    {
        get { return carName; }
        set { carName = value; }
    }

    internal float ProgressBarValue
    {
        get { return progressBarValue; }
        set { progressBarValue = value; }
    }

    internal GameObject MetrobusIcon
    {
        get { return metrobusIcon; }
        set { metrobusIcon = value; }
    }

    internal int LevelNumber
    {
        get { return levelNumber; }
        set { levelNumber = value; }
    }

    internal UpgradeData NitroUpgrade
    {
        get { return nitroUpgrade; }
        set { nitroUpgrade = value; }
    }

    internal UpgradeData MaxSpeedUpgrade
    {
        get { return maxSpeedUpgrade; }
        set { maxSpeedUpgrade = value; }
    }

    internal UpgradeData HandlingUpgrade
    {
        get { return handlingUpgrade; }
        set { handlingUpgrade = value; }
    }

    internal PlayerCarManager PlayerCarMan
    {
        get { return playerCarMan; }
        set { playerCarMan = value; }
    }

    internal UpgradeScoreValue[] UpgradeScoreValues
    {
        get { return this.upgradeScoreValues; }
        set
        {
            this.upgradeScoreValues = value;
        }
    }

    /// <summary>
    /// Loaded from the CarName + "PlayedTotalScore" key, which ScoreSystem.SetPlayedTotalScore also
    /// writes.
    /// </summary>
    internal int PlayedTotalScore { get; set; }
    internal int LastUpgradedLevelNum { get; set; }

    [System.Serializable]
    internal sealed class UpgradeData
    {
        [SerializeField, Range(0f, 1f)]
        internal float MenuSliderValue;
        /// <summary>
        /// Range caps the inspector at 5, the same limit the Upgrade methods check, so valid levels
        /// index UpgradeValues from 0 to 4.
        /// </summary>
        [SerializeField, Range(0, 5)]
        internal int UpgradeLevel;

        /// <summary>
        /// Range applies to each element in the inspector. The array needs at least five entries,
        /// or the last upgrades index past its end.
        /// </summary>
        [SerializeField, Range(0f, 15f)]
        internal float[] UpgradeValues = new float[5];
    }


    [System.Serializable]
    public struct UpgradeScoreValue
    {
        public int levelNum;
        public int score;
    }

    /// <summary>
    /// Runs before other scripts' Start, so upgrade levels are loaded by the time they are read
    /// there.
    /// </summary>
    private void Awake()
    {
        InitializeUpgradeLevel();

    }

    /// <summary>
    /// Load values from PlayerPrefs
    /// </summary>
    private void InitializeUpgradeLevel()
    {
        //Loads saved player's upgrades
        NitroUpgrade.UpgradeLevel =
            PlayerPrefs.GetInt(
                GetComponent<PlayerCarData>().CarName + "NitroUpgradeLevel", 0);
        // Default 0 means a car with no saved key starts with no upgrades on that track.
        MaxSpeedUpgrade.UpgradeLevel =
            PlayerPrefs.GetInt(
                GetComponent<PlayerCarData>().CarName + "MaxSpeedUpgradeLevel", 0);
        HandlingUpgrade.UpgradeLevel =
            PlayerPrefs.GetInt(
                GetComponent<PlayerCarData>().CarName + "HandlingUpgradeLevel", 0);
        PlayedTotalScore = PlayerPrefs.GetInt(
            GetComponent<PlayerCarData>().CarName + "PlayedTotalScore", 0);
        LastUpgradedLevelNum = PlayerPrefs.GetInt(
            GetComponent<PlayerCarData>().CarName + "LastUpgradedLevelNum", 0);
        // The key suffix is "LevelNum", not the property name, so other code reading it must use
        // the same string.
        LevelNumber = PlayerPrefs.GetInt(
           GetComponent<PlayerCarData>().CarName + "LevelNum", 0);
        // The inspector Range does not apply here, so a saved value outside 0 to 1 is loaded as it
        // is.
        ProgressBarValue = PlayerPrefs.GetFloat(
            GetComponent<PlayerCarData>().CarName + "ProgressBarValue", 0f);
    }

    #region Upgrade functions

    /// <summary>
    /// Example: at level 2, UpgradeValues[2] is added to NitroSpeed, the level becomes 3, and both
    /// values are saved. At level 5 the call does nothing.
    /// </summary>
    internal void UpgradeNitro()
    {
        if (NitroUpgrade.UpgradeLevel < 5)
        {
            //Increase nitro speed

            GetComponent<PlayerCarData>().NitroSpeed += NitroUpgrade.UpgradeValues[NitroUpgrade.UpgradeLevel];
            // The increment must come after the value is read, or the step at index 0 would be
            // skipped.
            NitroUpgrade.UpgradeLevel++;
            PlayerPrefs.SetInt(
                GetComponent<PlayerCarData>().CarName + "NitroUpgradeLevel", NitroUpgrade.UpgradeLevel);
            PlayerPrefs.SetFloat(
                GetComponent<PlayerCarData>().CarName + "NitroSpeed",
                GetComponent<PlayerCarData>().NitroSpeed);
        }
    }

    internal void UpgradeMaxSpeed()
    {
        if (MaxSpeedUpgrade.UpgradeLevel < 5)
        {
            // Same pattern as nitro: add the current level's step, then increment the level, then
            // save both.
            GetComponent<PlayerCarData>().MaxSpeed += MaxSpeedUpgrade.UpgradeValues[MaxSpeedUpgrade.UpgradeLevel];
            MaxSpeedUpgrade.UpgradeLevel++;
            PlayerPrefs.SetInt(
                GetComponent<PlayerCarData>().CarName + "MaxSpeedUpgradeLevel", MaxSpeedUpgrade.UpgradeLevel);
            PlayerPrefs.SetFloat(
                GetComponent<PlayerCarData>().CarName + "MaxSpeed",
                GetComponent<PlayerCarData>().MaxSpeed);
        }
    }

    internal void UpgradeHandling()
    {
        if (HandlingUpgrade.UpgradeLevel < 5)
        {
            // Same pattern as the other tracks.
            GetComponent<PlayerCarData>().Handling += HandlingUpgrade.UpgradeValues[handlingUpgrade.UpgradeLevel];
            HandlingUpgrade.UpgradeLevel++;
            PlayerPrefs.SetInt(
                GetComponent<PlayerCarData>().CarName + "HandlingUpgradeLevel", HandlingUpgrade.UpgradeLevel);
            PlayerPrefs.SetFloat(
                GetComponent<PlayerCarData>().CarName + "Handling",
                GetComponent<PlayerCarData>().Handling);
        }
    }

    #endregion
}
