/*
 * Decides, slot by slot, whether each place on a new road gets an obstacle, a pickup or coins, and
 * hands it to the matching generator. GenerateObstructions runs MaxObjCountPerRoad slots. Each
 * slot picks a type from a running obstacle count and two thresholds, then calls that generator's
 * Generate. The count grows only on obstacle slots, and the coin and pickup flags let each appear
 * at most once per qualifying count. The obstacle generator reads SelectedGridPos and
 * CanGenerateObstacle from here and writes SelectedObsGridArea back.
 */
using UnityEngine;
#pragma warning disable 0168 // variable declared but not used.
#pragma warning disable 0219 // variable assigned but not used.
#pragma warning disable 0414 // private field assigned but not used.

internal sealed class ObstructionSystem : MonoBehaviour
{
    private static ObstructionSystem instance;
	
	[SerializeField] private ObstructionTypes currentObstructionType;
	[SerializeField] private Vector3 selectedGridPos;
	[SerializeField] private int maxObjCountPerRoad;
	[SerializeField] private float objCountIncreaseRate;
	[SerializeField] private ObstructionTypes lastGeneratedObsType;
	[SerializeField] private int coinThresholdObstacleCount;
	[SerializeField] private int pickupThresholdObstacleCount;

	[SerializeField] private ObstacleGenerator obstacleGenScript;
	[SerializeField] private PickupGenerator pickupGenScript;
	[SerializeField] private CoinGenerator coinGenScript;

	private bool canGenerateCoin;
	private bool canGeneratePickup;
	private bool canGenerateObstacle;
	/// <summary>
	/// Starts true; the other three generation flags start false.
	/// </summary>
	private bool canGenerateObstruction = true;

	internal static ObstructionSystem Instance
	{
		get
		{
			if (instance != null)
			{
				return instance;
			}

			instance = FindObjectOfType(typeof(ObstructionSystem)) as ObstructionSystem;

			if (instance != null)
			{
				return instance;
			}

			GameObject singletonGameObject = new GameObject("ObstructionSystem");

			instance = singletonGameObject.AddComponent<ObstructionSystem>();

			return instance;
		}
	}

	internal ObstructionTypes CurrentObstructionType
	{
		get { return currentObstructionType; }
		set { currentObstructionType = value; }
	}

	internal Vector3 SelectedGridPos
	{
		get { return selectedGridPos; }
		set { selectedGridPos = value; }
	}

	internal Vector2 SelectedObsGridArea { get; set; }

	internal int MaxObjCountPerRoad
	{
		get { return maxObjCountPerRoad; }
		set { maxObjCountPerRoad = value; }
	}

	internal float ObjCountIncreaseRate
	{
		get { return objCountIncreaseRate; }
		set { objCountIncreaseRate = value; }
	}

	internal ObstructionTypes LastGeneratedObsType
	{
		get { return lastGeneratedObsType; }
		set { lastGeneratedObsType = value; }
	}

	internal int CoinThresholdObstacleCount
	{
		get { return coinThresholdObstacleCount; }
		set { coinThresholdObstacleCount = value; }
	}

	internal int PickupThresholdObstacleCount
	{
		get { return pickupThresholdObstacleCount; }
		set { pickupThresholdObstacleCount = value; }
	}

	internal int GeneratedObstacleCount { get; set; }
	internal bool IsPickupGenerated { get; set; }
	internal bool IsCoinGenerated { get; set; }

	internal ObstacleGenerator ObstacleGenScript
	{
		get { return obstacleGenScript; }
		set { obstacleGenScript = value; }
	}

	internal PickupGenerator PickupGenScript
	{
		get { return pickupGenScript; }
		set { pickupGenScript = value; }
	}

	internal CoinGenerator CoinGenScript
	{
		get { return coinGenScript; }
		set { coinGenScript = value; }
	}

	internal bool CanGenerateCoin
	{
		get { return canGenerateCoin; }
		set { canGenerateCoin = value; }
	}

	internal bool CanGeneratePickup
	{
		get { return canGeneratePickup; }
		set { canGeneratePickup = value; }
	}

	internal bool CanGenerateObstacle
	{
		get { return canGenerateObstacle; }
		set { canGenerateObstacle = value; }
	}

	internal bool CanGenerateObstruction
	{
		get { return canGenerateObstruction; }
		set { canGenerateObstruction = value; }
	}

	/// <summary>
	/// selectedGridPos is passed as it stands when each slot is dispatched; with MaxObjCountPerRoad
	/// 0 or less nothing is generated.
	/// </summary>
	internal void GenerateObstructions()
	{
		for (int i = 0; i < MaxObjCountPerRoad; i++)
		{
			SelectObstructionType();

			switch (CurrentObstructionType)
			{
				case ObstructionTypes.Obstacle:
					obstacleGenScript.Generate(selectedGridPos);
					break;

				case ObstructionTypes.Pickup:
					pickupGenScript.Generate(selectedGridPos);
					break;

				case ObstructionTypes.Coin:
					coinGenScript.Generate(selectedGridPos);
					break;
			}
		}
	}

	/// <summary>
	/// Both thresholds act as divisors and must be non-zero. Coins win over a pickup at the same
	/// count. Example with thresholds 5 and 10 at count 10: the first call gives coins, the next a
	/// pickup, and the next an obstacle that raises the count to 11 and clears both flags. At count
	/// 0 the &gt;= checks force an obstacle.
	/// </summary>
	private void SelectObstructionType()
	{
		if ((GeneratedObstacleCount % CoinThresholdObstacleCount == 0) && (GeneratedObstacleCount >= CoinThresholdObstacleCount) && !IsCoinGenerated)
		{
			CurrentObstructionType = ObstructionTypes.Coin;
			// LastGeneratedObsType is set only for coins and pickups, so it holds the last
			// non-obstacle type.
			LastGeneratedObsType = CurrentObstructionType;
			IsCoinGenerated = true;
		}
		else if ((GeneratedObstacleCount % PickupThresholdObstacleCount == 0) && (GeneratedObstacleCount >= PickupThresholdObstacleCount) && !IsPickupGenerated)
		{
			CurrentObstructionType = ObstructionTypes.Pickup;
			LastGeneratedObsType = CurrentObstructionType;
			IsPickupGenerated = true;
		}
		else
		{
			CurrentObstructionType = ObstructionTypes.Obstacle;
			GeneratedObstacleCount++;
			
			IsCoinGenerated = false;
			IsPickupGenerated = false;
		}
	}

	/// <summary>
	/// Plain data record for one grid cell, with no behaviour of its own.
	/// </summary>
	internal class GridProperties
	{
		internal bool IsFilled { get; set; }
		internal float RowPos { get; set; }
		internal float ColumnPos { get; set; }
		internal int ColumnNumber { get; set; }
		internal int RowNumber { get; set; }
		internal int RoadNumber { get; set; }
		internal int ArrayNumber { get; set; }
	}

	/// <summary>
	/// SelectObstructionType never picks None.
	/// </summary>
	internal enum ObstructionTypes
	{
		None,
		Obstacle,
		Pickup,
		Coin
	}
}
