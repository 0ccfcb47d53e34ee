/*
 * Tracks the player car's level progress during a run and drives the upgrade panel in the car
 * menu. While playing, Update refreshes the progress bar once per real-time second, using the
 * saved progress plus the run's score divided by a per-level target. Each full bar raises the
 * level, up to 15, and level values are saved to PlayerPrefs under keys prefixed with the car
 * name. UpgradeProperties turns each newly gained level into a handling, max speed or nitro
 * upgrade, cycling through the three. In the menu, the coin-paid upgrade methods spend coins,
 * upgrade the focused car's data and redraw its sliders, buttons and cost labels.
 */
using UnityEngine;

sealed internal class PlayerUpgradeControls : MonoBehaviour
{
        /// Variables
        static PlayerUpgradeControls instance;
	/// <summary>
	/// Real-time stamp of the last progress bar refresh, so the one-second interval does not depend
	/// on Time.timeScale.
	/// </summary>
	float progressBarPassedTime;

	[SerializeField] private UILabel carNameLabel;
	[SerializeField] private UILabel nitroCostLabel;
	[SerializeField] private GameObject nitroUpgradeButton;
	[SerializeField] private UISlider nitroSlider;
	[SerializeField] private UILabel maxSpeedCostLabel;
	[SerializeField] private GameObject maxSpeedUpgradeButton;
	[SerializeField] private UISlider maxSpeedSlider;
	[SerializeField] private UILabel handlingCostLabel;
	[SerializeField] private GameObject handlingUpgradeButton;
	[SerializeField] private UISlider handlingSlider;

	[SerializeField] private PlayerCarManager playerCarMan;
	[SerializeField] private ScoreSystem scoreSys;
	[SerializeField] private UIManager uiMan;

        /// Upgrade Variables
        [SerializeField] UILabel[] levelNumLabel;
        [SerializeField] UIProgressBar progressBar;
        /// <summary>
        /// Score needed to fill the bar at the current level. SetTargetLevelScore sets it from the
        /// car's score table, and UpdateProgressBar divides by it.
        /// </summary>
        [SerializeField] int targetLevelScore;
        [SerializeField] GameObject[] metrobusIcons;
        [SerializeField] ParticleSystem starParticle;
        [SerializeField] GameObject progressBarGo;


        /// <summary>
        /// Finds the scene's instance the first time it is read. If there is none, it creates a new
        /// GameObject with this component, whose serialized references are then unset.
        /// </summary>
        internal static PlayerUpgradeControls Instance
        {
                get
                {
                        if (instance == null)
                        {
                                instance = FindObjectOfType(typeof(PlayerUpgradeControls)) as PlayerUpgradeControls;
                                if (instance == null)
                                {
                                        GameObject tempInstance = new GameObject("PlayerUpgradeControls");
                                        instance = tempInstance.AddComponent<PlayerUpgradeControls>();
                                }
                        }
                        return instance;
                }
        }
        internal UILabel CarNameLabel
        {
                get { return carNameLabel; }
                set { carNameLabel = value; }
        }
        internal UILabel NitroCostLabel
        {
                get { return nitroCostLabel; }
                set { nitroCostLabel = value; }
        }
        internal GameObject NitroUpgradeButton
        {
                get { return nitroUpgradeButton; }
                set { nitroUpgradeButton = value; }
        }
        internal UISlider NitroSlider
        {
                get { return nitroSlider; }
                set { nitroSlider = value; }
        }
        internal UILabel MaxSpeedCostLabel
        {
                get { return maxSpeedCostLabel; }
                set { maxSpeedCostLabel = value; }
        }
        internal GameObject MaxSpeedUpgradeButton
        {
                get { return maxSpeedUpgradeButton; }
                set { maxSpeedUpgradeButton = value; }
        }
        internal UISlider MaxSpeedSlider
        {
                get { return maxSpeedSlider; }
                set { maxSpeedSlider = value; }
        }
        internal UILabel HandlingCostLabel
        {
                get { return handlingCostLabel; }
                set { handlingCostLabel = value; }
        }
        internal GameObject HandlingUpgradeButton
        {
                get { return handlingUpgradeButton; }
                set { handlingUpgradeButton = value; }
        }
        internal UISlider HandlingSlider
        {
                get { return handlingSlider; }
                set { handlingSlider = value; }
        }
        internal PlayerCarManager PlayerCarMan
        {
                get { return playerCarMan; }
                set { playerCarMan = value; }
        }
        internal ScoreSystem ScoreSys
        {
                get { return scoreSys; }
                set { scoreSys = value; }
        }
        internal UIManager UiMan
        {
                get { return uiMan; }
                set { uiMan = value; }
        }
        internal UILabel[] LevelNumLabel
        {
                get { return levelNumLabel; }
                set { levelNumLabel = value; }
        }
        internal UIProgressBar ProgressBar
        {
                get { return progressBar; }
                set { progressBar = value; }
        }
        internal int TargetLevelScore
        {
                get { return targetLevelScore; }
                set { targetLevelScore = value; }
        }
        internal GameObject[] MetrobusIcons
        {
                get { return metrobusIcons; }
                set { metrobusIcons = value; }
        }
        internal ParticleSystem StarParticle
        {
                get { return starParticle; }
                set { starParticle = value; }
        }
        internal GameObject ProgressBarGo
        {
                get { return progressBarGo; }
                set { progressBarGo = value; }
        }
        internal int CurrentNitroCost { get; set; }
        internal int CurrentMaxSpeedCost { get; set; }
        internal int CurrentHandlingCost { get; set; }
        internal int NitroUpgradeLevel { get; set; }
        internal int MaxSpeedUpgradeLevel { get; set; }
        internal int HandlingUpgradeLevel { get; set; }
        /// <summary>
        /// LevelNumber runs up to 15; LastUpgradedLevelNum is the level up to which
        /// UpgradeProperties has already applied upgrades.
        /// </summary>
        internal int LevelNumber { get; set; }
        internal float ProgressBarValue { get; set; }
        internal GameObject MetrobusIcon { get; set; }
        internal int LastUpgradedLevelNum { get; set; }
        /// <summary>
        /// Set by level-ups and upgrades and cleared by SetProperties; IsMaxUpgrade stops progress
        /// bar updates once level 15 is reached.
        /// </summary>
        internal bool IsNitroUpgraded { get; set; }
        internal bool IsHandlingUpgraded { get; set; }
        internal bool IsMaxSpeedUpgraded { get; set; }
        internal bool IsUpgrade { get; set; }
        internal bool IsMaxUpgrade { get; set; }
	//Functions

	private void Start()
	{
		this.Initialize();
	}

	private void Update()
	{
		// Progress only advances while playing, at most once per real-time second.
		if (GameStateManager.CurrentGameState == GameStateManager.GameStates.Playing)
		{
			if (IsProgressBarUpdateTime())
			{
				// Restamped before the update, so the next refresh comes a full second after this
				// one.
				this.progressBarPassedTime = Time.realtimeSinceStartup;
				UpdateProgressBar();
			}
		}
	}

	private void Initialize ()
        {
                this.progressBarPassedTime = Time.realtimeSinceStartup;
                SetProperties();
                // A car already at level 15 starts with progress updates switched off.
                IsMaxUpgrade = LevelNumber >= 15 ? true : false;
        }

        internal void SetCosts()
        {
                // Reads the car focused in the selection menu, not the car in play, and sets only
                // the name label.
                PlayerUpgradeData playerUpgradeData = PlayerCarSelection.Instance.OnFocusCar.GetComponent<PlayerUpgradeData>();

                carNameLabel.text = playerUpgradeData.CarName;
        }

        internal void SetProperties()
        {
                // Loads the current car's saved upgrade levels, level number, progress and icon,
                // then resets the run score and the upgrade flags for a new run.
                PlayerUpgradeData playerUpgradeData = PlayerCarMan.CurrentPlayerCar.GetComponent<PlayerUpgradeData>();

		NitroUpgradeLevel = playerUpgradeData.NitroUpgrade.UpgradeLevel;
		MaxSpeedUpgradeLevel = playerUpgradeData.MaxSpeedUpgrade.UpgradeLevel;
		HandlingUpgradeLevel = playerUpgradeData.HandlingUpgrade.UpgradeLevel;
                LevelNumber = playerUpgradeData.LevelNumber;
                ProgressBarValue = playerUpgradeData.ProgressBarValue;
                MetrobusIcon = playerUpgradeData.MetrobusIcon;
                LastUpgradedLevelNum = playerUpgradeData.LastUpgradedLevelNum;

                ProgressBar.value = ProgressBarValue;

                foreach (UILabel levelNumLabelTemp in LevelNumLabel)
                {
                        levelNumLabelTemp.text = LevelNumber.ToString();
                }

                // With the run score at zero, the bar starts at exactly the saved progress value.
                ScoreSys.PlayedTotalScore = 0;
                // Must come after LevelNumber is loaded, because the target is looked up by level.
                SetTargetLevelScore();

                IsNitroUpgraded = false;
                IsHandlingUpgraded = false;
                IsMaxSpeedUpgraded = false;
                IsUpgrade = false;

                RefreshValues();
        }

        internal void RefreshValues()
        {
                foreach (UILabel levelNumLabelTemp in LevelNumLabel)
                {
                        levelNumLabelTemp.text = LevelNumber.ToString();
                }

                ProgressBar.value = ProgressBarValue;
                // All icons are hidden first and the car's own icon is shown afterwards, so it
                // ends up visible even when it is one of the array's entries.
                foreach (GameObject metrobusIconTemp in MetrobusIcons)
                {
                        NGUITools.SetActive(metrobusIconTemp, false);
                }
                NGUITools.SetActive(MetrobusIcon, true);
        }

	private bool IsProgressBarUpdateTime ()
	{
		// True once more than a full second of real time has passed since the last stamp.
		return this.progressBarPassedTime + 1.00f < Time.realtimeSinceStartup;
	}

	internal void UpdateProgressBar ()
        {
                // At the cap, the bar object is hidden and nothing else is done.
                if (IsMaxUpgrade)
                {
                        NGUITools.SetActive(progressBarGo, false);
                        return;
                }
                if (LevelNumber <= 15)
                {
                        // Progress is the saved fraction plus the run score divided by the target,
                        // computed in float so the division does not truncate. For example, saved
                        // 0.4, score 300 and target 500 give 0.4 + 0.6 = 1.0, which enters the
                        // level-up branch.
                        ProgressBar.value = ProgressBarValue + (float)ScoreSys.PlayedTotalScore / TargetLevelScore;
                        if (ProgressBar.value >= 1)
                        {
                                // Below level 15 the level rises by one; at 15 a full bar only
                                // hides the bar and sets the cap flag.
                                if (LevelNumber < 15)
                                {
                                        LevelNumber++;
                                        foreach (UILabel levelNumLabelTemp in LevelNumLabel)
                                        {
                                                levelNumLabelTemp.text = LevelNumber.ToString();
                                        }
                                        // After a level-up the saved progress and run score are
                                        // cleared, so the next level starts from zero against the
                                        // new target; the cleared progress is saved with the level.
                                        ProgressBar.value = 0;
                                        ProgressBarValue = 0;
                                        PlayerPrefs.SetFloat(PlayerCarMan.CurrentPlayerCar.CarName + "ProgressBarValue", 0);
                                        SetTargetLevelScore();
                                        ScoreSys.PlayedTotalScore = 0;
                                        // Records the distance at this level-up on the score
                                        // system, next to the reset run score.
                                        ScoreSys.UpgradedLastDistance = UiMan.CurrentDistance;
                                        StarParticle.Play();
                                        IsUpgrade = true;

                                        // Reaching 15 through this level-up sets the cap at once,
                                        // so later calls return at the top.
                                        if (LevelNumber >= 15)
                                        {
                                                NGUITools.SetActive(progressBarGo, false);
                                                IsMaxUpgrade = true;
                                        }
                                }
                                else
                                {
                                        NGUITools.SetActive(progressBarGo, false);
                                        IsMaxUpgrade = true;
                                }
                        }
                }
        }

        void SetTargetLevelScore()
        {
                PlayerUpgradeData upgradeData = PlayerCarMan.CurrentPlayerCar.GetComponent<PlayerUpgradeData>();
                // Level 0 leaves the target unchanged. Levels 1 to 14 index the score table
                // directly, so level 3 reads entry 3; level 15 and above read entry 0. The table
                // therefore needs at least 15 entries for level 14 to be read.
                if(LevelNumber > 0)
                {
                        if (LevelNumber < 15)
                        {
                                TargetLevelScore = upgradeData.UpgradeScoreValues[LevelNumber].score;
                        }
                        else { TargetLevelScore = upgradeData.UpgradeScoreValues[0].score; }
                }
                // The level is saved on every call, including at level 0.
                PlayerPrefs.SetInt(PlayerCarMan.CurrentPlayerCar.CarName + "LevelNum", LevelNumber);
        }

        internal void UpgradeProperties()
        {
                // Applies one upgrade for each level gained since the last time, chosen by level
                // index modulo 3: indexes 0, 3, 6, 9 and 12 upgrade handling, 1, 4, 7, 10 and 13
                // max speed, and 2, 5, 8, 11 and 14 nitro. For example, with LastUpgradedLevelNum
                // 2 and LevelNumber 5 the loop runs i = 2, 3, 4 and upgrades nitro, handling, then
                // max speed.
                if (LastUpgradedLevelNum < LevelNumber)
                {
                        // The loop range is fixed when it starts, so setting LastUpgradedLevelNum
                        // inside a case does not cut it short. Indexes above 14 match no case and
                        // apply nothing.
                        for (int i = LastUpgradedLevelNum; i < LevelNumber; i++)
                        {
                                switch (i)
                                {
                                        case 0:
                                        case 3:
                                        case 6:
                                        case 9:
                                        case 12:
                                                PlayerCarMan.CurrentPlayerCar.GetComponent<PlayerUpgradeData>().UpgradeHandling();
                                                IsHandlingUpgraded = true;
                                                IsUpgrade = true;

                                                LastUpgradedLevelNum = LevelNumber;
                                                // Saved after each applied upgrade under the
                                                // car-name key, so the next call starts from the
                                                // current level.
                                                PlayerPrefs.SetInt(PlayerCarMan.CurrentPlayerCar.CarName + "LastUpgradedLevelNum", LastUpgradedLevelNum);

                                                break;
                                        case 1:
                                        case 4:
                                        case 7:
                                        case 10:
                                        case 13:
                                                PlayerCarMan.CurrentPlayerCar.GetComponent<PlayerUpgradeData>().UpgradeMaxSpeed();
                                                IsMaxSpeedUpgraded = true;
                                                IsUpgrade = true;

                                                LastUpgradedLevelNum = LevelNumber;
                                                PlayerPrefs.SetInt(PlayerCarMan.CurrentPlayerCar.CarName + "LastUpgradedLevelNum", LastUpgradedLevelNum);

                                                break;
                                        case 2:
                                        case 5:
                                        case 8:
                                        case 11:
                                        case 14:
                                                PlayerCarMan.CurrentPlayerCar.GetComponent<PlayerUpgradeData>().UpgradeNitro();
                                                IsNitroUpgraded = true;
                                                IsUpgrade = true;

                                                LastUpgradedLevelNum = LevelNumber;
                                                PlayerPrefs.SetInt(PlayerCarMan.CurrentPlayerCar.CarName + "LastUpgradedLevelNum", LastUpgradedLevelNum);

                                                break;
                                }
                        }
                }
                // The level and the bar's current value are saved even when no upgrade was due.
                PlayerPrefs.SetInt(PlayerCarMan.CurrentPlayerCar.CarName + "LevelNum", LevelNumber);
                PlayerPrefs.SetFloat(PlayerCarMan.CurrentPlayerCar.CarName + "ProgressBarValue", progressBar.value);
        }

        internal void SetUpgradeProperties()
        {
                // Reads the focused car's levels again, so after an upgrade the panel shows the
                // new values.
                PlayerUpgradeData playerUpgradeData = PlayerCarSelection.Instance.OnFocusCar.GetComponent<PlayerUpgradeData>();

		NitroUpgradeLevel = playerUpgradeData.NitroUpgrade.UpgradeLevel;
		MaxSpeedUpgradeLevel = playerUpgradeData.MaxSpeedUpgrade.UpgradeLevel;
		HandlingUpgradeLevel = playerUpgradeData.HandlingUpgrade.UpgradeLevel;

		RefreshNitroProperties();
		RefreshMaxSpeedProperties();
		RefreshHandlingProperties();
	}

	internal void RefreshNitroProperties()
	{
		// Level 5 or above counts as fully upgraded: the button and cost label are hidden and the
		// slider is full. Below that the slider fills a fifth per level, so level 3 shows 0.6.
		if (this.NitroUpgradeLevel >= 5)
		{
			SetNitroUpgradeProperties(false);
			this.nitroSlider.value = 1.00f;
		}
		else
		{
			SetNitroUpgradeProperties(true);
			nitroCostLabel.text = this.CurrentNitroCost.ToString();
			nitroSlider.value = this.NitroUpgradeLevel * 0.20F;
		}
	}

	internal void RefreshMaxSpeedProperties()
	{
		// Uses the same five-level scale as nitro.
		if (this.MaxSpeedUpgradeLevel >= 5)
		{
			SetMaxSpeedUpgradeProperties(false);
			this.maxSpeedSlider.value = 1.00f;
		}
		else
		{
			SetMaxSpeedUpgradeProperties(true);
			maxSpeedCostLabel.text = this.CurrentMaxSpeedCost.ToString();
			maxSpeedSlider.value = this.MaxSpeedUpgradeLevel * 0.20F;
		}
	}

	internal void RefreshHandlingProperties()
	{
		// Uses the same five-level scale as nitro.
		if (this.HandlingUpgradeLevel >= 5)
		{
			SetHandlingUpgradeProperties(false);
			this.handlingSlider.value = 1.00f;
		}
		else
		{
			SetHandlingUpgradeProperties(true);
			handlingCostLabel.text = this.CurrentHandlingCost.ToString();
			handlingSlider.value = this.HandlingUpgradeLevel * 0.20F;
		}
	}

	internal void UpgradeNitro ()
        {
                // Without enough coins nothing is spent or upgraded, and only a log line is
                // written.
                if(CoinSystem.Instance.IsEnoughCoin(this.CurrentNitroCost))
                {
                        // Coins are spent and the menu coin labels refreshed before the car's data
                        // is upgraded; the panel is then redrawn from the focused car.
                        CoinSystem.Instance.SpendCoin(this.CurrentNitroCost);
                        CoinSystem.Instance.RefreshMenuTotalCoinLabels();

                        PlayerCarSelection.Instance.OnFocusCar.GetComponent<PlayerUpgradeData>().UpgradeNitro();

                        SetUpgradeProperties();
                }
                else { Debug.Log("Not enough coin for nitro upgrade"); }
	}

	internal void UpgradeMaxSpeed ()
	{
                if (CoinSystem.Instance.IsEnoughCoin(this.CurrentMaxSpeedCost))
                {
                        CoinSystem.Instance.SpendCoin(this.CurrentMaxSpeedCost);
                        CoinSystem.Instance.RefreshMenuTotalCoinLabels();

                        PlayerCarSelection.Instance.OnFocusCar.GetComponent<PlayerUpgradeData>().UpgradeMaxSpeed();

                        SetUpgradeProperties();
                }
                else { Debug.Log("Not enough coin for max speed upgrade"); }
	}

	internal void UpgradeHandling ()
        {
                if (CoinSystem.Instance.IsEnoughCoin(this.CurrentHandlingCost))
                {
                        CoinSystem.Instance.SpendCoin(this.CurrentHandlingCost);
                        CoinSystem.Instance.RefreshMenuTotalCoinLabels();

                        PlayerCarSelection.Instance.OnFocusCar.GetComponent<PlayerUpgradeData>().UpgradeHandling();

                        SetUpgradeProperties();
                }
                else { Debug.Log("Not enough coin for handling upgrade"); }
        }

        /// <summary>
        /// The button and its cost label are shown or hidden together.
        /// </summary>
        internal void SetNitroUpgradeProperties (bool isActive)
	{
		NGUITools.SetActive(nitroUpgradeButton, isActive);
		NGUITools.SetActive(nitroCostLabel.gameObject, isActive);
	}

	internal void SetMaxSpeedUpgradeProperties (bool isActive)
	{
		NGUITools.SetActive(maxSpeedUpgradeButton, isActive);
		NGUITools.SetActive(maxSpeedCostLabel.gameObject, isActive);
	}

	internal void SetHandlingUpgradeProperties (bool isActive)
	{
		NGUITools.SetActive(handlingUpgradeButton, isActive);
		NGUITools.SetActive(handlingCostLabel.gameObject, isActive);
	}
}
