/*
 * Holds a single serialized fade duration, FadeInOutDuration. Instance returns the cached
 * component, or else the first FogControl in the scene, or else one added to a new GameObject.
 */
using UnityEngine;

internal sealed class FogControl : MonoBehaviour
{
	static FogControl instance;

	[SerializeField] private float fadeInOutDuration;
	#region Properties
	internal static FogControl Instance
	{
		get
		{
			if (instance != null)
				return instance;
			instance = FindObjectOfType(typeof(FogControl)) as FogControl;
			if (instance != null)
				return instance;
			var obj = new GameObject("FogControl");
			instance = obj.AddComponent<FogControl>();
			return instance;
		}
	}

	internal float FadeInOutDuration 
	{
		get { return fadeInOutDuration; }
		set { fadeInOutDuration = value; }
	}
	#endregion
}
