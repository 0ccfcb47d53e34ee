/*
 * Holds one car's settings and saved upgrades as a Unity component. Inspector-set fields back
 * internal properties. Nitro speed, max speed, handling and purchase state are stored in
 * PlayerPrefs under keys built from CarName plus a suffix. OnEnable loads the saved upgrade values
 * over the inspector defaults, and SavePropertiesToPlayerPrefs writes them back. Because every key
 * starts with CarName, two cars with the same name read and write the same saved data.
 */
using System;
using UnityEngine;

public class PlayerCarData : MonoBehaviour 
{
	/// <summary>
	/// CurrentState saves these values to PlayerPrefs as ints, so reordering the members changes
	/// what existing saves mean.
	/// </summary>
	internal enum States 
	{
		Lock,
		Purhased,
		Selected
	}

	private CarControl carControl;

	
	[SerializeField]
	private string carName;
	internal string CarName 
	{
		get 
		{
			return carName;
		}
		set 
		{
			carName = value;
		}
	}

	
	[SerializeField]
	private string marketName;
	internal string MarketName
	{
		get 
		{
			return marketName;
		}
		set 
		{
			marketName = value;
		}
	}

	[SerializeField]
	private int priorityNumber;
	internal int PriorityNumber
	{
		get 
		{
			return priorityNumber;
		}
		set 
		{
			priorityNumber = value;
		}
	}

	
	[SerializeField]
	private GameObject carGo;
	internal GameObject CarGo
	{
		get 
		{
			return carGo;
		}
		set 
		{
			carGo = value;
		}
	}

	
	[SerializeField]
	private GameObject shieldGo;
	internal GameObject ShieldGo
	{
		get 
		{
			return shieldGo;
		}
		set 
		{
			shieldGo = value;
		}
	}

	
	[SerializeField]
	private Collider magnetActiveCollider;
	internal Collider MagnetActiveCollider
	{
		get 
		{
			return magnetActiveCollider;
		}
		set 
		{
			magnetActiveCollider = value;
		}
	}

	[SerializeField]
	private Collider magnetDeactiveCollider;
	internal Collider MagnetDeactiveCollider
	{
		get 
		{
			return magnetDeactiveCollider;
		}
		set 
		{
			magnetDeactiveCollider = value;
		}
	}

	/// <summary>
	/// The getter re-reads PlayerPrefs on every access, falls back to the field when the key is
	/// missing, and caches the result in the field. The setter saves at once. For a car named Red,
	/// the key is "RedCurrentState".
	/// </summary>
	internal PlayerCarData.States CurrentState
	{
		get 
		{
			currentState = (States) PlayerPrefs.GetInt(CarName + "CurrentState", (int) currentState);
			return currentState;
		}
		set 
		{
			currentState = value;
			PlayerPrefs.SetInt(CarName + "CurrentState", (int) currentState);
		}
	}
	[SerializeField]
	private States currentState;

	[SerializeField]
	private float cost;
	internal float Cost
	{
		get 
		{
			return cost;
		}
		set 
		{
			cost = value;
		}
	}

	[SerializeField]
	private int initialRepairCost;
	internal int InitialRepairCost
	{
		get 
		{
			return initialRepairCost;
		}
		set 
		{
			initialRepairCost = value;
		}
	}

	/// <summary>
	/// This is not serialized. SetRepairCost recomputes it from the distance rather than from
	/// InitialRepairCost.
	/// </summary>
	internal int CurrentRepairCost { get; set; }

	[SerializeField]
	private float minSpeed;
	internal float MinSpeed
	{
		get 
		{
			return minSpeed;
		}
		set 
		{
			minSpeed = value;
		}
	}

	
	[SerializeField]
	private float maxSpeed;
	internal float MaxSpeed
	{
		get 
		{
			return maxSpeed;
		}
		set 
		{
			maxSpeed = value;
		}
	}

	
	[SerializeField]
	private float handling;
	internal float Handling
	{
		get 
		{
			return handling;
		}
		set 
		{
			handling = value;
		}
	}

	/// <summary>
	/// Range only limits the inspector slider. The setter accepts any value.
	/// </summary>
	[SerializeField]
	[Range(0.1f, 1f)]
	private float acceleration;
	internal float Acceleration
	{
		get 
		{
			return acceleration;
		}
		set 
		{
			acceleration= value;
		}
	}

	/// <summary>
	/// The field is static, so one nitro flag is shared by every PlayerCarData instance.
	/// </summary>
	[SerializeField]
	private static bool isNitroActive;
	public static bool IsNitroActive
	{
		get 
		{
			return isNitroActive;
		}
		set 
		{
			isNitroActive = value;
		}
	}

	[SerializeField]
	private float nitroSpeed;
	internal float NitroSpeed
	{
		get 
		{
			return nitroSpeed;
		}
		set 
		{
			nitroSpeed = value; 
		}
	}

	[SerializeField]
	[Range(1f, 10f)]
	private float nitroDuration;
	internal float NitroDuration
	{
		get 
		{
			return nitroDuration;
		}
		set 
		{
			nitroDuration = value;
		}
	}

	[SerializeField]
	private bool isSlowdownActive;
	internal bool IsSlowdownActive
	{
		get 
		{
			return isSlowdownActive;
		}
		set 
		{
			isSlowdownActive = value;
		}
	}

	[RangeAttribute(1f, 30f)]
	[SerializeField]
	private float slowdownSpeed;
	internal float SlowdownSpeed
	{
		get 
		{
			return slowdownSpeed;
		}
		set
		{
			slowdownSpeed = value;
		}
	}

	/// <summary>
	/// Returns a constant 2 that cannot be tuned in the inspector, unlike SlowdownSpeed.
	/// </summary>
	internal float SlowdownDuration
	{
		get 
		{
			return 2;
		}
	}

	[SerializeField]
	private float currentSpeed;
	internal float CurrentSpeed
	{
		get 
		{
			return currentSpeed;
		}
		set 
		{
			currentSpeed = value;
		}
	}

	[SerializeField]
	private float xScale;
	internal float XScale
	{
		get 
		{
			return xScale;
		}
		set 
		{
			xScale = value;
		}
	}

	[SerializeField]
	private float zScale;
	internal float ZScale
	{
		get 
		{
			return zScale;
		}
		set 
		{
			zScale = value;
		}
	}

	internal GameObject CrashedObstacle { get; set; }

	/// <summary>
	/// Looks the component up on each access and returns null if the object has none.
	/// </summary>
	internal PlayerMovement ThisPlayerMovement
	{
		get 
		{
			return gameObject.GetComponent<PlayerMovement>();
		}
	}

	/// <summary>
	/// This runs every time the component is enabled, so saved upgrades replace any in-memory
	/// values that were not saved.
	/// </summary>
	void OnEnable()
	{
		GetPropertiesFromPlayerPrefs();
	}

	/// <summary>
	/// Each read passes the current value as the default, so a key that was never saved leaves that
	/// value unchanged.
	/// </summary>
	internal void GetPropertiesFromPlayerPrefs()
	{
		NitroSpeed = PlayerPrefs.GetFloat(CarName + "NitroSpeed", NitroSpeed);
		MaxSpeed = PlayerPrefs.GetFloat(CarName + "MaxSpeed", maxSpeed);
		Handling = PlayerPrefs.GetFloat(CarName + "Handling", handling);
	}

	/// <summary>
	/// This needs UIManager.Instance to exist when called.
	/// </summary>
	internal void SetRepairCost()
	{
		// Integer division truncates, so a distance of 1234 gives a repair cost of 123.
		CurrentRepairCost= UIManager.Instance.CurrentDistance / 10;
	}
	
	/// <summary>
	/// Uses the same three keys that GetPropertiesFromPlayerPrefs reads. Purchase state is not
	/// written here because the CurrentState setter saves it.
	/// </summary>
	internal void SavePropertiesToPlayerPrefs()
	{
		PlayerPrefs.SetFloat(CarName + "NitroSpeed", NitroSpeed);
		PlayerPrefs.SetFloat(CarName + "MaxSpeed", MaxSpeed);
		PlayerPrefs.SetFloat(CarName + "Handling", Handling);

		Debug.Log("Car speed saved");
	}


}
