using UnityEngine;
using UnityEngine.SocialPlatforms;    // for SocialPlatform
using UnityEngine.SocialPlatforms.GameCenter;

/*
 * This script should be attached to empty gameobject
 * Used to manage game center functions.
 * 
 * Usage Example:
 * GameCenterManager.Instance.ShowLeaderboard()
 * 
 * Game-wide Singleton
 */
internal sealed class GameCenterManager : MonoBehaviour
{
    private static GameCenterManager instance;

    [SerializeField] private string scoreLeaderboardId;

    #region Properties
    /// <summary>
    /// Returns the manager found in the scene, or adds one on a new GameObject if none exists; the
    /// result is cached in the static field.
    /// </summary>
    internal static GameCenterManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(GameCenterManager)) as GameCenterManager;

                if (instance == null)
                {
                    GameObject go = new GameObject("GameCenterManager");
                    instance = go.AddComponent<GameCenterManager>();
                }
            }

            return instance;
        }
    }

    internal string ScoreLeaderboardId
    {
        get { return scoreLeaderboardId; }
        set { scoreLeaderboardId = value; }
    }

    #endregion

    /// <summary>
    /// Called when the instance is being loaded (even if script is inactive).
    /// </summary>
    private void Awake()
    {
        // Kept across scene loads so the cached Instance keeps pointing at a live object.
        DontDestroyOnLoad(gameObject);
        GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
        // Authentication finishes asynchronously; ProcessAuthentication receives the result later.
        Social.localUser.Authenticate(ProcessAuthentication);
    }

    /// <summary>
    /// Check success to authenticate the user's Game Center player.
    /// </summary>
    /// <param name="success"> Determine to the load is successful or not. </param>
    private void ProcessAuthentication(bool success)
    {
        // Achievements are requested only after a successful sign-in; a failure is only logged.
        if (success)
        {
            Debug.Log("Authenticated, checking achievements");

            // Request loaded achievements, and register a callback for processing them
            Social.LoadAchievements(ProcessLoadedAchievements);
        }
        else
            Debug.Log("Failed to authenticate");
    }

    /// <summary>
    /// Process loaded user achievements.
    /// Check whether achievements found or not.
    /// </summary>
    /// <param name="achievements"> Loaded achievements </param>
    private void ProcessLoadedAchievements(IAchievement[] achievements)
    {
        // An empty array is logged as an error; nothing else is done with the result.
        if (achievements.Length == 0)
            Debug.Log("Error : No achievements found");
        else
            Debug.Log("Got " + achievements.Length + "achievements");
    }

    /// <summary>
    /// Show platform's leaderboard screen.
    /// </summary>
    public void ShowLeaderboard()
    {
        GameCenterPlatform.ShowLeaderboardUI(ScoreLeaderboardId,
            UnityEngine.SocialPlatforms.TimeScope.AllTime);
    }
}
