/*
 * Drives one traffic car forward and scores an overtake when the player passes it. On enable the
 * car is reset to standing with a random forward speed. In each physics step it starts once the
 * camera is close enough, and it moves only while the game is playing. Each frame a two-step check
 * looks for the player alongside and then clearly ahead. An obstacle trigger ahead of the car
 * halts it.
 */
using UnityEngine;
#pragma warning disable 0168 // variable declared but not used.
#pragma warning disable 0219 // variable assigned but not used.
#pragma warning disable 0414 // private field assigned but not used.

internal sealed class TrafficBehaviour : MonoBehaviour
{
    [SerializeField] private Vector2 speedInterval;
	[SerializeField] private Vector3 currentSpeed;
    
    internal Vector2 SpeedInterval
    {
        get { return speedInterval; }
        set { speedInterval = value; }
    }

	internal Vector3 CurrentSpeed
	{
		get { return currentSpeed; }
		set { currentSpeed = value; }
	}

    internal bool CanMove { get; set; }
    internal bool IsTriggered { get; set; }
	
	internal PlayerCarManager PlayerCarMan { get; set; }
	internal PlayerCarData CurrentPlayerData { get; set; }
	internal bool IsOvertaking { get; set; }
	internal bool IsOvertaked { get; set; }

	private void OnEnable()
    {
        Initialize();
    }

	/// <summary>
	/// Awake caches the manager and its current car once; the overtake check reads CurrentPlayerCar
	/// from the manager each frame instead.
	/// </summary>
	private void Awake()
	{
		PlayerCarMan = PlayerCarManager.Instance;
		CurrentPlayerData = PlayerCarMan.CurrentPlayerCar;
	}

    private void Update()
	{
		UpdateOvertaking();
	}

    private void FixedUpdate()
    {
        UpdateMovement();
    }

    private void Initialize()
    {
        CanMove = false;
        IsTriggered = false;
        IsOvertaked = false;
        IsOvertaking = false;
        // Random.Range with floats includes both ends, so the z speed lies from SpeedInterval.x to
        // SpeedInterval.y.
        CurrentSpeed = new Vector3(0, 0, Random.Range(SpeedInterval.x, SpeedInterval.y));
	}

    private void UpdateMovement()
    {
        if (!CanMove && !IsTriggered)
        {
            // The car starts once it is less than 52 units ahead of the camera in z. A car halted
            // by an obstacle trigger skips this until OnEnable resets IsTriggered.
            if (Camera.main.transform.position.z + 52.0f > transform.position.z)
            {
                CanMove = true;
            }
        }

        if (CanMove && GameStateManager.CurrentGameState == GameStateManager.GameStates.Playing)
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the car moves
            // CurrentSpeed units per second.
            GetComponent<Rigidbody>().MovePosition(GetComponent<Rigidbody>().position + CurrentSpeed * Time.deltaTime);
        }
    }

	/// <summary>
	/// Step one sets IsOvertaking when the player is less than 4 units away in z and between 1.5
	/// and 2.75 units to the side. Step two scores once the player's z exceeds the car's by more
	/// than 3 with the same side gap. Example: car at z 50, player at z 52 and 2 units aside starts
	/// step one; at z 54, 52 &gt; 51 scores. IsOvertaked then ends all checks.
	/// </summary>
	private void UpdateOvertaking()
	{
		if (IsOvertaked)
		{
			return;
		}

		if (IsOvertaking)
		{
			if (PlayerCarMan.CurrentPlayerCar.transform.position.z - 2.0f > transform.position.z + 1.0f)
			{
				if (Mathf.Abs(PlayerCarMan.CurrentPlayerCar.transform.position.x - transform.position.x) < 2.75f)
				{
					if (Mathf.Abs(PlayerCarMan.CurrentPlayerCar.transform.position.x - transform.position.x) > 1.5f)
					{
						UIManager.Instance.OpenOvertakingStar();
						IsOvertaking = false;
						IsOvertaked = true;
					}
				}
			}
		}
		else
		{
			if (PlayerCarMan.CurrentPlayerCar.transform.position.z + 2.0f > transform.position.z - 2.0f)
			{
				if (PlayerCarMan.CurrentPlayerCar.transform.position.z - 2.0f < transform.position.z + 2.0f)
				{
					if (Mathf.Abs(PlayerCarMan.CurrentPlayerCar.transform.position.x - transform.position.x) < 2.75f)
					{
						if (Mathf.Abs(PlayerCarMan.CurrentPlayerCar.transform.position.x - transform.position.x) > 1.5f)
						{
							IsOvertaking = true;
						}
					}
				}
			}
		}
	}

	#region Triggers And Collisions
	/// <summary>
	/// Only obstacles ahead in z halt the car, and IsTriggered keeps UpdateMovement from starting
	/// it again.
	/// </summary>
	public void OnTriggerEnter(Collider col)
    {
        if (!col.tag.Contains("Obstacle"))
        {
            return;
        }

        if (col.transform.position.z > transform.position.z)
        {
            CanMove = false;
            IsTriggered = true;
        }
    }
    #endregion
}
