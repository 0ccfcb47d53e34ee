/*
 * Tracks the coins of the current run and the saved coin total, and keeps the NGUI labels showing
 * them. AddToCurrentCoin scales each gain by CoinCostMultiplier and refreshes the run labels.
 * SetTotalCoinCount moves the run's coins into the total saved in PlayerPrefs. SpendCoin and
 * IsEnoughCoin work on that saved total. Awake fills the total-coin labels for whichever scene
 * GameStateManager reports.
 */
using UnityEngine;

internal sealed class CoinSystem : MonoBehaviour
{
	static CoinSystem instance;

	/// <summary>
	/// Scales every gain in AddToCurrentCoin; for example, 3 triples each coin's Cost.
	/// </summary>
	internal int CoinCostMultiplier = 1;

	[SerializeField] private int currentCoinCount;
	/// <summary>
	/// Grows together with currentCoinCount, but SetTotalCoinCount does not clear it, so the run
	/// labels keep showing the run's full count.
	/// </summary>
	[SerializeField] private int currentCoinCountGo;
	[SerializeField] private int totalCoinCount;
	[SerializeField] private UILabel[] currentCoinLabels;
	[SerializeField] private UILabel[] inGameTotalCoinLabels;
	[SerializeField] private UILabel[] menuTotalCoinLabels;
	[SerializeField] private UILabel repairCarCoinLabel;

	[SerializeField] private PlayerCarManager playerCarMan;
	[SerializeField] private SoundControls soundControl;

	#region Properties
	internal static CoinSystem Instance
	{
		get
		{
			if (instance != null)
				return instance;
			instance = FindObjectOfType(typeof(CoinSystem)) as CoinSystem;
			if (instance != null)
				return instance;
			var obj = new GameObject("CoinSystem");
			instance = obj.AddComponent<CoinSystem>();
			return instance;
		}
	}
	internal int CurrentCoinCount 
	{
		get { return currentCoinCount; }
		set { currentCoinCount = value; }
	}
	internal int CurrentCoinCountGo
	{
		get {return currentCoinCountGo;}
		set {currentCoinCountGo = value;}
	}
	internal int TotalCoinCount {
		// Each get reads PlayerPrefs key "TotalCoin", defaulting to 0, and each set writes it. The
		// serialized field only mirrors the last value read or written.
		get { totalCoinCount = PlayerPrefs.GetInt("TotalCoin", 0); return totalCoinCount;}
		set {PlayerPrefs.SetInt("TotalCoin", value); totalCoinCount = value; }
	}
	internal UILabel[] CurrentCoinLabels
	{
		get { return currentCoinLabels; }
		set { currentCoinLabels = value; }
	}
	internal UILabel[] InGameTotalCoinLabels
	{
		get { return inGameTotalCoinLabels; }
		set { inGameTotalCoinLabels = value; }
	}
	internal UILabel[] MenuTotalCoinLabels
	{
		get { return menuTotalCoinLabels; }
		set { menuTotalCoinLabels = value; }
	}
	internal UILabel RepairCarCoinLabel
	{
		get { return repairCarCoinLabel; }
		set { repairCarCoinLabel = value; }
	}
	internal PlayerCarManager PlayerCarMan
	{
		get { return playerCarMan; }
		set { playerCarMan = value; }
	}
	internal SoundControls SoundControl
	{
		get { return soundControl; }
		set { soundControl = value; }
	}
	#endregion

	#region Unity Methods
	void Awake()
	{
		InitializeLabels();
	}
	#endregion

	#region Initialize
	void InitializeLabels()
	{
		// Any scene other than MainMenu or Game refreshes no labels.
		switch(GameStateManager.Instance.CurrentScene)
		{
			case(GameStateManager.SceneStates.MainMenu):
				RefreshMenuTotalCoinLabels();
				break;
			case(GameStateManager.SceneStates.Game):
				RefreshInGameTotalCoinLabels();
				break;
		}
	}
	#endregion

	#region Labels
	internal void RefreshCurrentCoinLabels()
	{
		foreach(UILabel label in CurrentCoinLabels)
		{
			label.text = CurrentCoinCountGo.ToString();
		}
	}
	internal void RefreshMenuTotalCoinLabels()
	{
		foreach(UILabel label in MenuTotalCoinLabels)
		{
			label.text = TotalCoinCount.ToString();
		}
	}
	internal void RefreshInGameTotalCoinLabels()
	{
		foreach(UILabel label in InGameTotalCoinLabels)
		{
			label.text = TotalCoinCount.ToString();
		}
	}
	internal void RefreshRepairCarCoinLabel()
	{
		RepairCarCoinLabel.text = PlayerCarMan.CurrentPlayerCar.CurrentRepairCost.ToString();
	}
	#endregion

	#region Transaction
	internal void AddToCurrentCoin(int value)
	{
		// With value 2 and multiplier 3, both counters rise by 6.
		CurrentCoinCount += (value * CoinCostMultiplier);
		CurrentCoinCountGo += (value * CoinCostMultiplier);
		RefreshCurrentCoinLabels();
	}
	internal void SpendCoin(int value)
	{
		// Saves the reduced balance straight to PlayerPrefs through the setter. IsEnoughCoin is
		// the separate affordability test.
		TotalCoinCount -= value;
	}
	internal void SetTotalCoinCount()
	{
		// With a total of 100 and 25 run coins, 125 is saved and the run count returns to 0.
		TotalCoinCount += CurrentCoinCount;
		CurrentCoinCount = 0;
	}
	/// <summary>
	/// Plays the not-enough-coin sound only when the check fails and sound effects are on. For
	/// example, a total of 50 against a value of 60 returns false and plays the sound.
	/// </summary>
	internal bool IsEnoughCoin(int value)
	{
		if (TotalCoinCount >= value)
		{
			return true;
		}
		else 
		{
			if (SoundControls.IsSoundFxOn) 
			{
				SoundControl.NotEnoughCoinSound.Play ();
			}
			return false;
		}
	}
	#endregion
}
