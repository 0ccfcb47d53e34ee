/*
 * Handles one coin inside a coin group: it sets the coin's value, restores its place in the group,
 * optionally pulls it toward the player car, and collects it. Awake sets Cost from MultiplierType,
 * and OnEnable records or restores the local position. OnTriggerEnter either collects the coin at
 * once or starts the magnet pull, which Update applies. Collection adds Cost to CoinSystem, hides
 * this coin object and asks the group's CoinProperties to play the sound.
 */
using UnityEngine;

internal sealed class CoinController : MonoBehaviour
{
	[SerializeField] private MultiplierTypes multiplierType;
	[SerializeField] private int point;
	[SerializeField] private bool isLastCoin;

	[SerializeField] private PlayerCarManager playerCarManagerScript;
	[SerializeField] private PickupControls pickupControlScript;
	[SerializeField] private CoinSystem coinSystemScript;
	[SerializeField] private CoinProperties coinProperty;

	/// <summary>
	/// Public field, set once by the first OnEnable, so later enables take the restore branch.
	/// </summary>
	internal bool IsPositionInitialized;

	#region Properties
	internal enum MultiplierTypes{
		Normal,
		Double
	};
	internal MultiplierTypes MultiplierType 
	{
		get { return multiplierType; }
		set { multiplierType = value; }
	}
	internal int Point
	{
		get { return point; }
		set { point = value; }
	}
	internal bool IsLastCoin
	{
		get { return isLastCoin; }
		set { isLastCoin = value; }
	}
	internal Transform Parent { get; set; }
	internal int Cost { get; set; }
	internal bool IsMagnetTriggered { get; set; }
	internal Vector3 Position { get; set; }
	internal PlayerCarManager PlayerCarManagerScript 
	{
		get { return playerCarManagerScript; }
		set { playerCarManagerScript = value; }
	}
	internal PickupControls PickupControlScript 
	{
		get { return pickupControlScript; }
		set { pickupControlScript = value; }
	}
	internal CoinSystem CoinSystemScript 
	{
		get { return coinSystemScript; }
		set { coinSystemScript = value; }
	}
	internal CoinProperties CoinProperty
	{
		get { return coinProperty; }
		set { coinProperty = value; }
	}
	#endregion

	#region Unity Methods
	void OnEnable()
	{
		InitializePos();
	}
	void Awake()
	{
		Initialize();
	}
	void Update()
	{
		UpdatePosition();	
	}
	#endregion

	#region Initialize
	/// <summary>
	/// Runs once per instance from Awake, so a Double coin doubles Point only once (5 becomes 10)
	/// and gets Cost 2. A Normal coin keeps Point and gets Cost 1.
	/// </summary>
	void Initialize()
	{
		Parent = transform.parent;
		if(MultiplierType == MultiplierTypes.Double)
		{
			Point += Point;
			Cost = 2;
		}
		else
		{
			Cost = 1;
		}
	}
	void InitializePos()
	{
		// Awake runs before the first OnEnable. The first enable records the position in the group,
		// and every later enable puts the coin back at that place wherever the group now stands.
		if(IsPositionInitialized)
		{
			transform.localPosition = Position;
		}
		else
		{
			Position = transform.localPosition;
			IsPositionInitialized = true;
		}
	}
	#endregion

	void UpdatePosition()
	{
		if(!IsMagnetTriggered)
			return;
		// Moves toward the car's x and z but keeps the coin's own height. The step per frame is
		// deltaTime times half the car's CurrentSpeed: at speed 40 and deltaTime 0.02 the coin
		// moves 0.4 units.
		transform.position = Vector3.MoveTowards(transform.position, new Vector3(PlayerCarManagerScript.CurrentPlayerCar.transform.position.x,
		                                                                         transform.position.y, PlayerCarManagerScript.CurrentPlayerCar.transform.position.z),	Time.deltaTime * (PlayerCarManagerScript.CurrentPlayerCar.CurrentSpeed/2));
	}
	/// <summary>
	/// Any tag containing "PlayerMagnet" is handled here. With the magnet active, the coin only
	/// starts being pulled. Without it, that collider collects the coin at once. A "Player" tag
	/// collects only a coin that is already being pulled.
	/// </summary>
	public void OnTriggerEnter(Collider col)
	{
		if(col.tag.Contains("PlayerMagnet"))
		{
			if(PickupControlScript.IsMagnetActive)
			{
				IsMagnetTriggered = true;
			}
			else
			{
				IsMagnetTriggered = false;
				InteractWithPlayer();
			}
		}
		else if(col.tag.Equals("Player"))
		{
			if(IsMagnetTriggered)
			{
				InteractWithPlayer();
				IsMagnetTriggered = false;
			}
		}
	}
	/// <summary>
	/// Passes Cost rather than Point, and CoinSystem then multiplies it by CoinCostMultiplier.
	/// </summary>
	void InteractWithPlayer()
	{
		// adjust score and sound
		CoinSystemScript.AddToCurrentCoin(Cost);
		gameObject.SetActive(false);

		CoinProperty.PlayCollectSound();
	}
}
