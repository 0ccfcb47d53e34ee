/*
 * Keeps the device screen from dimming or sleeping: Awake sets Screen.sleepTimeout to NeverSleep.
 * Instance returns the cached component, or else the first one found in the scene, or else one
 * added to a new GameObject.
 */
using UnityEngine;

internal sealed class DeviceSettings : MonoBehaviour
{
	static DeviceSettings instance;
	#region Properties
	internal static DeviceSettings Instance
	{
		get
		{
			if (instance != null)
				return instance;
			instance = FindObjectOfType(typeof(DeviceSettings)) as DeviceSettings;
			if (instance != null)
				return instance;
			var obj = new GameObject("DeviceSettings");
			instance = obj.AddComponent<DeviceSettings>();
			return instance;
		}
	}
	#endregion

	#region Unity Methods
	void Awake() 
	{
		DisableScreenTimeOut();
	}
	#endregion
	
	#region UI
	void DisableScreenTimeOut()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
	#endregion
}
