/*
 * Picks and places obstacles on the road from two object pools, one that may hold bridges and one
 * without them, and decides when a bridge may appear. Generate first updates the bridge allowance
 * from the road count. It then draws an obstacle and asks the current road part to choose a grid
 * cell. If the obstruction system allows it, Generate places the obstacle at that system's
 * selected position and writes the obstacle's grid area back. Placing moves an object from its
 * pool into the matching in-use list and activates it, and recycling reverses that.
 */
using UnityEngine;
using System.Collections.Generic;
#pragma warning disable 0168 // variable declared but not used.
#pragma warning disable 0219 // variable assigned but not used.
#pragma warning disable 0414 // private field assigned but not used.

internal sealed class ObstacleGenerator : MonoBehaviour
{
	private static ObstacleGenerator instance;

	[SerializeField] private List<GameObject> obstaclePoolList;
	[SerializeField] private List<GameObject> obstaclePoolWithoutBridge;
	
	[SerializeField] private PassengerSaverControls passengerSaverControl;
	[SerializeField] private ThemeGenerator themeGenScript;
	[SerializeField] private ObstructionSystem obstructionSystemScript;

	public List<GameObject> ObstaclesInUse = new List<GameObject>();
	public List<GameObject> ObstacleInUseWithoutBridge = new List<GameObject>();

	/// <summary>
	/// Lazy accessor: returns the cached instance, else the first ObstacleGenerator found in the
	/// scene, else one added to a new GameObject.
	/// </summary>
	internal static ObstacleGenerator Instance
	{
		get
		{
			if (instance != null)
			{
				return instance;
			}

			instance = FindObjectOfType(typeof(ObstacleGenerator)) as ObstacleGenerator;

			if (instance != null)
			{
				return instance;
			}

			GameObject singletonGameObject = new GameObject("ObstacleGenerator");

			instance = singletonGameObject.AddComponent<ObstacleGenerator>();

			return instance;
		}
	}

	internal List<GameObject> ObstaclePoolList
	{
		get { return obstaclePoolList; }
		set { obstaclePoolList = value; }
	}

	internal List<GameObject> ObstaclePoolWithoutBridge
	{
		get { return obstaclePoolWithoutBridge; }
		set { obstaclePoolWithoutBridge = value; }
	}

	internal PassengerSaverControls PassengerSaverControl
	{
		get { return passengerSaverControl; }
		set { passengerSaverControl = value; }
	}

	internal ThemeGenerator ThemeGenScript
	{
		get { return themeGenScript; }
		set { themeGenScript = value; }
	}

	internal ObstructionSystem ObstructionSystemScript
	{
		get { return obstructionSystemScript; }
		set { obstructionSystemScript = value; }
	}

	internal GameObject SelectedObstacle { get; set; }
	internal bool CanBridgeGenerate { get; set; }
	internal bool CanTrafficGenerate { get; set; }
	internal int BridgeGeneratedRoadNum { get; set; }
	internal int TrafficGeneratedRoadNum { get; set; }

	internal void Generate(Vector3 _gridPos)
	{
		// Generation stops here only when both pools are empty; one empty pool alone does not stop
		// it.
		if (ObstaclePoolList.Count.Equals(0))
		{
			if (ObstaclePoolWithoutBridge.Count.Equals(0))
			{
				return;
			}
		}

		// The bridge allowance is raised only here, and never inside a theme named exactly
		// "Bridge", while the passenger saver is active, or when it is already raised. It turns on
		// once more than three roads have passed since the last bridge: with
		// BridgeGeneratedRoadNum 5 it turns on at GeneratedRoadNumber 9, since 8 < 9, but not at
		// 8.
		if (!passengerSaverControl.IsPassengerSaverActive && themeGenScript.CurrentTheme.ThemeName != "Bridge" && !CanBridgeGenerate)
		{
			if ((BridgeGeneratedRoadNum + 3) < ThemeGenScript.GeneratedRoadNumber)
			{
				CanBridgeGenerate = true;
			}
		}

		// The grid choice is made before CanGenerateObstacle is read, so a bridge draw clears the
		// allowance and stamps the road number in SetGridPosition even when nothing is placed
		// afterwards.
		SelectRandomObstacle();
		SetGridPosition();

		if (!ObstructionSystemScript.CanGenerateObstacle)
		{
			return;
		}
		
		ObstacleProperties obsProp = SelectedObstacle.GetComponent<ObstacleProperties>();

		// The obstacle's own IsWithoutBridgeList flag, not the pool it was drawn from, decides
		// which pool and in-use list Activate moves it between.
		obsProp.GridPos = ObstructionSystemScript.SelectedGridPos;

		Activate(SelectedObstacle, ObstructionSystemScript.SelectedGridPos, obsProp.IsWithoutBridgeList);

		ObstructionSystemScript.SelectedObsGridArea = obsProp.GridArea;
	}

	/// <summary>
	/// A bridge is centred on the road, clears the allowance and records the current road number as
	/// the last bridge road; any other obstacle asks the road part for an obstacle grid cell.
	/// </summary>
	private void SetGridPosition()
	{
		ObstacleProperties obsProp = SelectedObstacle.GetComponent<ObstacleProperties>();

		if (obsProp.ObstacleType == ObstacleProperties.ObstacleTypes.Bridge)
		{
			themeGenScript.CurrentPart.SelectMiddleOfRoad();

			CanBridgeGenerate = false;
			BridgeGeneratedRoadNum = themeGenScript.GeneratedRoadNumber;
		}
		else
		{
            themeGenScript.CurrentPart.SelectObstacleGrid();
		}
	}

	/// <summary>
	/// Any theme whose name contains "Bridge" draws only from the pool without bridges. A bridge
	/// drawn while bridges are not allowed is replaced by a single redraw from the pool without
	/// bridges; any other draw is kept.
	/// </summary>
	private void SelectRandomObstacle()
	{
		if (themeGenScript.CurrentTheme.ThemeName.Contains("Bridge"))
		{
			// Random.Range with ints excludes the upper bound, so indices run from 0 to Count - 1.
			SelectedObstacle = obstaclePoolWithoutBridge[Random.Range(0, obstaclePoolWithoutBridge.Count)];
		}
		else
		{
			SelectedObstacle = obstaclePoolList[Random.Range(0, obstaclePoolList.Count)];
		}
		
		ObstacleProperties obsProp = SelectedObstacle.GetComponent<ObstacleProperties>();

		if (obsProp.ObstacleType == ObstacleProperties.ObstacleTypes.Bridge)
		{
			if (!CanBridgeGenerate)
			{
				if (themeGenScript.CurrentTheme.ThemeName.Contains("Bridge"))
				{
					SelectedObstacle = obstaclePoolWithoutBridge[Random.Range(0, obstaclePoolWithoutBridge.Count)];
					CanBridgeGenerate = false;
				    BridgeGeneratedRoadNum = themeGenScript.GeneratedRoadNumber;
				}
				else
				{
					SelectedObstacle = obstaclePoolWithoutBridge[Random.Range(0, obstaclePoolWithoutBridge.Count)];
				}
			}
			else
			{
				// Even when bridges are allowed, an object whose name contains
				// ObstacleBrokenBridge is swapped for a draw from the pool without bridges while
				// the theme's PriorityNum is 1 or lower. In that case the allowance is still
				// cleared and the road number stamped.
				if (SelectedObstacle.name.Contains("ObstacleBrokenBridge") && themeGenScript.CurrentTheme.PriorityNum <= 1)
				{
					SelectedObstacle = obstaclePoolWithoutBridge[Random.Range(0, obstaclePoolWithoutBridge.Count)];
				}

				BridgeGeneratedRoadNum = themeGenScript.GeneratedRoadNumber;
				CanBridgeGenerate = false;
			}
		}
		
		obsProp = SelectedObstacle.GetComponent<ObstacleProperties>();
	}

	#region ObjectPooling

	/// <summary>
	/// Position is set before SetActive(true), so the object is enabled already at its new cell.
	/// List.Remove takes out only the first matching entry and does nothing if the object is not in
	/// that pool.
	/// </summary>
	internal void Activate(GameObject _obstacle, Vector3 _gridPos, bool _isInWithoutBridgeList)
	{
		_obstacle.transform.position = _gridPos;
		
		if (_isInWithoutBridgeList)
		{
			ObstacleInUseWithoutBridge.Add(_obstacle);
			obstaclePoolWithoutBridge.Remove(_obstacle);
		}
		else
		{
			ObstaclesInUse.Add(_obstacle);
			obstaclePoolList.Remove(_obstacle);
		}

		_obstacle.SetActive(true);
	}

	/// <summary>
	/// Inverse of Activate: the flag passed here must be the one used when the object was placed,
	/// or the object lands in the other pool.
	/// </summary>
	internal void Recycle(GameObject _obstacle, bool _isInWithoutBridgeList)
	{
		if (_isInWithoutBridgeList)
		{
			ObstacleInUseWithoutBridge.Remove(_obstacle);
			obstaclePoolWithoutBridge.Add(_obstacle);
		}
		else
		{
			ObstaclesInUse.Remove(_obstacle);
			obstaclePoolList.Add(_obstacle);
		}
		
		_obstacle.SetActive(false);
	}

	/// <summary>
	/// Both in-use lists are cleared only after their loops, because changing a List while a
	/// foreach walks it throws InvalidOperationException.
	/// </summary>
	internal void RecycleAllObstacles()
	{
		foreach (GameObject t in ObstaclesInUse)
		{
			obstaclePoolList.Add(t);
			t.SetActive(false);
		}

		foreach (GameObject t in ObstacleInUseWithoutBridge)
		{
			obstaclePoolWithoutBridge.Add(t);
			t.SetActive(false);
		}

		ObstaclesInUse.Clear();
		ObstacleInUseWithoutBridge.Clear();
	}

    #endregion
}
