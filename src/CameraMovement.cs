/*
 * Keeps the camera at a fixed offset from a target, then tracks only the target's depth. Start
 * places the camera once, using all three axes of Distance: x is subtracted, y is added and z is
 * subtracted. LateUpdate then copies only the target's z each frame, so x and y keep their
 * starting values.
 */
using UnityEngine;

internal sealed class CameraMovement : MonoBehaviour
{
	static CameraMovement instance;
	[SerializeField] private Transform targetToFollow;			
	[SerializeField] private Vector3 distance;			
	#region Properties
	internal static CameraMovement Instance
	{
		get
		{
			if (instance != null)
				return instance;
			// Instance returns the cached component, or else the first CameraMovement in the
			// scene, or else one added to a new GameObject.
			instance = FindObjectOfType(typeof(CameraMovement)) as CameraMovement;
			if (instance != null)
				return instance;
			var obj = new GameObject("CameraMovement");
			instance = obj.AddComponent<CameraMovement>();
			return instance;
		}
	}
	internal Transform TargetToFollow
	{
		get { return targetToFollow; }
		set { targetToFollow = value; }
	}
	internal Vector3 Distance
	{
		get { return distance; }
		set { distance = value; }
	}
	#endregion


	#region Unity Methods

	void Start() 
	{
		Initialize();
	}
	void LateUpdate()
	{
		UpdatePosition();
	}
	#endregion


	#region Initialize
	void Initialize()
	{
		// For example, a target at (2, 0, 10) with Distance (1, 5, 8) puts the camera at (1, 5,
		// 2).
		transform.position = new Vector3(TargetToFollow.position.x - Distance.x, TargetToFollow.position.y + Distance.y, TargetToFollow.position.z - Distance.z);
	}
	void UpdatePosition()
	{
		// Continuing that example, if the target moves to z 30, the camera goes to z 22 and stays
		// at x 1, y 5. Running in LateUpdate reads the target after the frame's other Update calls
		// have moved it.
		transform.position = new Vector3(transform.position.x, transform.position.y, TargetToFollow.position.z - Distance.z);
	}

	#endregion
}
