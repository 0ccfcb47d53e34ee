/*
 * Holds the setup of one obstacle and reacts to the player hitting it. Each frame the obstacle
 * hands itself back to the generator's pools once the main camera has moved past its far end,
 * though TrafficOffice obstacles are never recycled this way. During play, with no shield active,
 * a trigger entered by the player's collider applies the effect chosen by the obstacle type. Most
 * types crash the car, SlowingDown makes it stumble and Oil reverses the input. The generator
 * reads GridArea and IsWithoutBridgeList when placing the obstacle and writes GridPos.
 */
using UnityEngine;
#pragma warning disable 0168 // variable declared but not used.
#pragma warning disable 0219 // variable assigned but not used.
#pragma warning disable 0414 // private field assigned but not used.

internal sealed class ObstacleProperties : MonoBehaviour
{
	internal enum ObstacleTypes
	{
		Traffic,
		Bridge,
		BrokenCar,
		BusStation,
		SlowingDown,
		RoadBlock,
		Oil,
        TrafficOffice
	}
	
	[SerializeField] private string obstacleName;
	[SerializeField] private ObstacleTypes obstacleType;
	[SerializeField] private int generateAfterRoadNumber;
	[SerializeField] private float length;
	[SerializeField] private Vector2 gridArea;
	/// <summary>
	/// Selects which pool and in-use list the generator moves this object between when placing and
	/// recycling it.
	/// </summary>
	[SerializeField] private bool isWithoutBridgeList;

	[SerializeField] private PlayerCarManager playerCarManagerScript;
	[SerializeField] private ObstacleGenerator obstacleGenScript;
	[SerializeField] private PickupControls pickupControlScript;
	[SerializeField] private ObstacleControls obstacleControlScript;
	[SerializeField] private SoundControls soundControl;

	[SerializeField] private Vector3 gridPos;

	internal string ObstacleName
	{
		get { return obstacleName; }
		set { obstacleName = value; }
	}

	internal ObstacleTypes ObstacleType
	{
		get { return obstacleType; }
		set { obstacleType = value; }
	}

	internal int GenerateAfterRoadNumber
	{
		get { return generateAfterRoadNumber; }
		set { generateAfterRoadNumber = value; }
	}

	internal float Length
	{
		get { return length; }
		set { length = value; }
	}	

	internal Vector2 GridArea
	{
		get { return gridArea; }
		set { gridArea = value; }
	}

	internal bool IsWithoutBridgeList
	{
		get { return isWithoutBridgeList; }
		set { isWithoutBridgeList = value; }
	}

	internal PlayerCarManager PlayerCarManagerScript
	{
		get { return playerCarManagerScript; }
		set { playerCarManagerScript = value; }
	}

	internal ObstacleGenerator ObstacleGenScript
	{
		get { return obstacleGenScript; }
		set { obstacleGenScript = value; }
	}

	internal PickupControls PickupControlScript
	{
		get { return pickupControlScript; }
		set { pickupControlScript = value; }
	}

	internal ObstacleControls ObstacleControlScript
	{
		get { return obstacleControlScript; }
		set { obstacleControlScript = value; }
	}

	internal SoundControls SoundControl
	{
		get { return soundControl; }
		set { soundControl = value; }
	}

	internal Vector3 GridPos
	{
		get { return gridPos; }
		set { gridPos = value; }
	}

	/// <summary>
	/// Recycle deactivates this object, so Unity stops calling Update on it until it is placed
	/// again.
	/// </summary>
	private void Update()
	{
		if (ObstacleType == ObstacleTypes.TrafficOffice)
		{
			return;
		}

		if (!IsOutOfView())
		{
			return;
		}

		ObstacleGenScript.Recycle(gameObject, IsWithoutBridgeList);
	}

    /// <summary>
    /// True once the camera's z is beyond the obstacle's z plus Length: with the obstacle at 100
    /// and Length 15, it turns true once the camera passes 115.
    /// </summary>
    private bool IsOutOfView()
	{
		return Camera.main.transform.position.z > transform.position.z + Length;
	}

	#region Triggers
	/// <summary>
	/// Checks run in order: the game must be Playing, no shield may be active, and the other
	/// collider must be tagged Player. Any failed check ignores the contact.
	/// </summary>
	public void OnTriggerEnter(Collider col)
	{
		if (GameStateManager.CurrentGameState != GameStateManager.GameStates.Playing)
		{
			return;
		}

		if (PickupControlScript.IsShieldActive)
		{
			return;
		}

		if (!col.tag.Equals("Player"))
		{
			return;
		}

		ActivateObstacleProperties();
	}
	#endregion

	/// <summary>
	/// Each crash type puts the car into the Crash state, plays the crash sound and turns off all
	/// active pickups. Every crash type except TrafficOffice also records this object as the
	/// crashed obstacle.
	/// </summary>
	private void ActivateObstacleProperties()
	{
		switch (ObstacleType)
		{
			case ObstacleTypes.Traffic:
				PlayerCarManagerScript.CurrentPlayerCar.ThisPlayerMovement.SetStateTo(PlayerMovement.ActionStates.Crash, false);
				// A traffic car is also stopped, so its own movement no longer carries it forward.
				GetComponent<TrafficBehaviour>().CanMove = false;
				PlayerCarManagerScript.CurrentPlayerCar.CrashedObstacle = gameObject;
				SoundControl.PlayObstacleCrash();
				PickupControlScript.DeactivateAllPickupProperties();
				break;

			case ObstacleTypes.Bridge:
				PlayerCarManagerScript.CurrentPlayerCar.ThisPlayerMovement.SetStateTo(PlayerMovement.ActionStates.Crash, false);
				PlayerCarManagerScript.CurrentPlayerCar.CrashedObstacle = gameObject;
				SoundControl.PlayObstacleCrash();
				PickupControlScript.DeactivateAllPickupProperties();
				break;

			case ObstacleTypes.BrokenCar:
				PlayerCarManagerScript.CurrentPlayerCar.ThisPlayerMovement.SetStateTo(PlayerMovement.ActionStates.Crash, false);
				PlayerCarManagerScript.CurrentPlayerCar.CrashedObstacle = gameObject;
				SoundControl.PlayObstacleCrash();
				PickupControlScript.DeactivateAllPickupProperties();
				break;

			case ObstacleTypes.BusStation:
				PlayerCarManagerScript.CurrentPlayerCar.ThisPlayerMovement.SetStateTo(PlayerMovement.ActionStates.Crash, false);
				PlayerCarManagerScript.CurrentPlayerCar.CrashedObstacle = gameObject;
				SoundControl.PlayObstacleCrash();
				PickupControlScript.DeactivateAllPickupProperties();
				break;

			// Slowdown leaves pickups and the crashed obstacle untouched and only makes the car
			// stumble with its own sound.
			case ObstacleTypes.SlowingDown:
				PlayerCarManagerScript.CurrentPlayerCar.ThisPlayerMovement.SetStateTo(PlayerMovement.ActionStates.Stumble, false);
				SoundControl.PlayObstacleSlowdown();
				break;

			case ObstacleTypes.RoadBlock:
				PlayerCarManagerScript.CurrentPlayerCar.ThisPlayerMovement.SetStateTo(PlayerMovement.ActionStates.Crash, false);
				PlayerCarManagerScript.CurrentPlayerCar.CrashedObstacle = gameObject;
				SoundControl.PlayObstacleCrash();
				PickupControlScript.DeactivateAllPickupProperties();
				break;

			// Oil has no crash, sound or pickup effect here; it only reverses the input.
			case ObstacleTypes.Oil:
				ObstacleControlScript.ActivateReverseInput();
				break;

			case ObstacleTypes.TrafficOffice:
				PlayerCarManagerScript.CurrentPlayerCar.ThisPlayerMovement.SetStateTo(PlayerMovement.ActionStates.Crash, false);
				SoundControl.PlayObstacleCrash();
				PickupControlScript.DeactivateAllPickupProperties();
				break;
		}
	}
}
