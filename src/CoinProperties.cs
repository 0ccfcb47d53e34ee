/*
 * Controls a coin group as a whole: it recycles the group once the camera has passed it and plays
 * the collect sound with a rising pitch. OnEnable resets the group counter and the pitch. Update
 * hands the group back to CoinGenerator's pool when it is out of view. Each CoinController calls
 * PlayCollectSound when one of the group's coins is taken.
 */
using UnityEngine;

internal sealed class CoinProperties : MonoBehaviour
{
	/// <summary>
	/// Counts the sounds played in this group since the last enable. It only grows when sound
	/// effects are on.
	/// </summary>
	int collectedCoinInGroup;
	[SerializeField] private int bonusScoreCount;
	[SerializeField] private int generateAfterRoadNumber;
	[SerializeField] private Vector2 gridArea;
	[SerializeField] private float length;
	[SerializeField] private CoinGenerator coinGenScript;
	[SerializeField] private SoundControls soundControl;

	#region Properties
	internal int BonusScoreCount 
	{
		get { return bonusScoreCount; }
		set { bonusScoreCount = value; }
	}
	internal int GenerateAfterRoadNumber 
	{
		get { return generateAfterRoadNumber; }
		set { generateAfterRoadNumber = value; }
	}
	internal Vector2 GridArea 
	{
		get { return gridArea; }
		set { gridArea = value; }
	}
	internal float Length 
	{
		get { return length; }
		set { length = value; }
	}
	internal CoinGenerator CoinGenScript 
	{
		get { return coinGenScript; }
		set { coinGenScript = value; }
	}
	internal SoundControls SoundControl
	{
		get { return soundControl; }
		set { soundControl = value; }
	}
	#endregion

	#region Unity Methods
	void OnEnable()
	{
		// Resetting the shared CollectCoin pitch here makes each new group start its rising tone
		// from 1 again.
		collectedCoinInGroup = 0;
		SoundControl.CollectCoin.pitch = 1;
	}
	void Update()
	{
		if(!IsOutOfView())
			return;
		CoinGenScript.Recycle(gameObject);
	}
	#endregion

	#region Calculations
	bool IsOutOfView()
	{
		// The group is out of view once the camera's z is past the group's z plus Length. For
		// example, with Length 12 and the group at z 100, the camera must pass z 112.
		return (Camera.main.transform.position.z > transform.position.z + Length);
	}
	#endregion

	#region Sound
	internal void PlayCollectSound()
	{
		if(SoundControls.IsSoundFxOn)
		{
			collectedCoinInGroup++;
			// The pitch rises before Play, so the first coin sounds at 1.2, the next at 1.4, and
			// so on.
			SoundControl.CollectCoin.pitch +=  0.2f;
			SoundControl.CollectCoin.Play();
		}
	}
	#endregion
}
