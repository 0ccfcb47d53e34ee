/*
 * Keeps the player car objects and, on Awake, shows only the car whose CarName matches the saved
 * "SelectedCar" preference (default "Metrobus1") and hides the rest. It then loads each car's
 * saved state from PlayerPrefs, with Lock as the default.
 */
using UnityEngine;

public class PlayerCarManager : MonoBehaviour {
	private static PlayerCarManager instance;
	
	/// <summary>
	/// Returns the cached instance, else the first one found in the scene, else a new GameObject
	/// carrying a fresh component.
	/// </summary>
	internal static PlayerCarManager Instance {
		get	{
			if(instance != null) {
				return instance;
			} else {
				instance = FindObjectOfType(typeof(PlayerCarManager)) as PlayerCarManager;
				if(instance != null) {
					return instance;
				} else {
					var holder = new GameObject("PlayerCarManager");
					instance = holder.AddComponent<PlayerCarManager>();
					return instance;
				}
			}
		}
	}
	
	[SerializeField]
	private CarMain carMainData;
	[SerializeField]
	private PlayerCarData currentPlayerCar;
	[SerializeField]
	private PlayerCarData[] playerCars;
	
	internal CarMain CarMainData {       
		get {
			return this.carMainData;
		}
		set {                
			this.carMainData = value;
		}
	}
	
	internal PlayerCarData CurrentPlayerCar {
    	get {
        	return this.currentPlayerCar;
		}
		set {
			this.currentPlayerCar = value;
		}
	}
	
	internal PlayerCarData[] PlayerCars {
    	get {
        	return this.playerCars;
		}
		set {
			this.playerCars = value;
		}
	}
	
	#region MonoBehaviour Methods
	void Awake() {				
		InitializeProperties();
		InitializeStates();
	}
	#endregion
	
	#region Initialization Methods
	void InitializeStates() {
		foreach(PlayerCarData p in PlayerCars) {
			// The key is CarName followed by "CurrentState", so a car that was never saved reads
			// as Lock.
			p.CurrentState = (PlayerCarData.States)PlayerPrefs.GetInt(p.CarName + "CurrentState", (int)PlayerCarData.States.Lock);	
		}
		
		
	}
	
	void InitializeProperties() {		
		foreach(PlayerCarData _data in PlayerCars) {
			// If no car name matches, CurrentPlayerCar keeps its serialized value and every car is
			// hidden.
			if(_data.CarName == PlayerPrefs.GetString("SelectedCar", "Metrobus1")) {
				CurrentPlayerCar = _data;				
				CurrentPlayerCar.gameObject.SetActive(true);
			}
			else {
				_data.gameObject.SetActive(false);
			}
		}
	}
	#endregion
}
