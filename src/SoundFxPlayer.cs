/*
 * Provides a scene-wide SoundFxPlayer through a lazy static Instance and has no other behaviour.
 */
using UnityEngine;

sealed class SoundFxPlayer : MonoBehaviour {
    #region Private Variables

    static SoundFxPlayer instance;

    #endregion

    #region Public Variables

    /// <summary>
    /// Creates a new GameObject only when the scene contains no SoundFxPlayer.
    /// </summary>
    internal static SoundFxPlayer Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType(typeof(SoundFxPlayer)) as SoundFxPlayer;

                if (instance == null) {
                    GameObject ob = new GameObject("SoundFxPlayer");
                    instance = ob.AddComponent<SoundFxPlayer>();
                }
            }
            return instance;
        }
    }

    #endregion

}
