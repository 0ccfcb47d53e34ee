/*
 * Runs a start or resume countdown on screen, timed in real seconds. Each enable resets timeScale,
 * the black background tween, the start time and the displayed value. Update lowers the value once
 * every CountdownRange seconds. When the value drops below zero, the car is resumed if the game
 * was paused, or started otherwise, and the game state is set to Playing.
 */
using UnityEngine;

internal sealed class Countdown : MonoBehaviour
{
	[SerializeField] private int countdownValue;
	[SerializeField] private float countdownRange;
	[SerializeField] private UILabel countdownLabel;
	[SerializeField] private TweenAlpha blackBG;

	[SerializeField] private PlayerCarManager playerCarManagerScript;
	[SerializeField] private GameStateManager gameStateManScript;

	float passedTime;
	#region Properties
	internal int CountdownValue 
	{
		get { return countdownValue; }
		set { countdownValue = value; }
	}
	internal float CountdownRange 
	{
		get { return countdownRange; }
		set { countdownRange = value; }
	}
	internal int CurrentValue { get; set; }
	internal UILabel CountdownLabel 
	{
		get { return countdownLabel; }
		set { countdownLabel = value; }
	}
	internal TweenAlpha BlackBG 
	{
		get { return blackBG; }
		set { blackBG = value; }
	}
	internal PlayerCarManager PlayerCarManagerScript 
	{
		get { return playerCarManagerScript; }
		set { playerCarManagerScript = value; }
	}
	internal GameStateManager GameStateManScript 
	{
		get { return gameStateManScript; }
		set { gameStateManScript = value; }
	}
	#endregion

	#region Unity Methods
	void OnEnable()
	{
		Initialize();
	}
	#endregion

	void Initialize()
	{
		// The countdown uses realtimeSinceStartup, so it keeps ticking whatever timeScale is.
		// Setting timeScale to 1 here undoes a pause before the car runs again.
		Time.timeScale = 1f;
		BlackBG.ResetToBeginning();
		passedTime = Time.realtimeSinceStartup;
		CurrentValue = CountdownValue;
		CountdownLabel.text = CurrentValue.ToString();
	}
	void Update()
	{
		if(!IsRefreshTime())
			return;
		UpdateCountdown();
	}
	/// <summary>
	/// With CountdownValue 3 and CountdownRange 1, the label shows 3, then 2, 1 and 0 at one-second
	/// steps, and at the fourth step the value is -1 and the car starts.
	/// </summary>
	void UpdateCountdown()
	{
		passedTime = Time.realtimeSinceStartup;
		CurrentValue--;
		if(CurrentValue == 1)
		{
			CountdownLabel.text = CurrentValue.ToString();
		}
		else if(CurrentValue < 0)
		{
			// A paused game resumes the vehicle rather than starting it from scratch.
			if(GameStateManager.CurrentGameState == GameStateManager.GameStates.Pause)
			{
				PlayerCarManagerScript.CurrentPlayerCar.ThisPlayerMovement.ResumeVehicle();
			}
			else
			{
				PlayerCarManagerScript.CurrentPlayerCar.ThisPlayerMovement.StartVehicle();
			}
			GameStateManScript.SetGameStateTo(GameStateManager.GameStates.Playing);
		}
		else 
		{
			CountdownLabel.text = CurrentValue.ToString();
		}
	}
	#region Time Calculations
	bool IsRefreshTime()
	{
		// A tick is due once more than CountdownRange seconds have passed since the last tick or
		// since enable.
		return passedTime + CountdownRange < Time.realtimeSinceStartup;
	}
	#endregion
}
