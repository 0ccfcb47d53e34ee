using UnityEngine;

/*
 * Attach this script to an empty gameobject
 * Detects system language and sets game language
 *
 * Game-wise singleton
*/

internal sealed class LocalizationManager : MonoBehaviour
{
    private static LocalizationManager instance;

    #region Properties
    internal static LocalizationManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(LocalizationManager)) as LocalizationManager;

                if (instance == null)
                {
                    GameObject go = new GameObject("LocalizationManager");
                    instance = go.AddComponent<LocalizationManager>();
                }
            }

            return instance;
        }
    }
    #endregion

    #region Initialization

    private void Awake()
    {
        SetLanguage();
    }

    /// <summary>
    /// Set game language with host system's language
    /// </summary>
    private void SetLanguage()
    {
        // Only English and Turkish are mapped; any other system language leaves
        // Localization.language as it was.
        if (Application.systemLanguage == SystemLanguage.English)
        {
            Localization.language = "English";
        }
        else if (Application.systemLanguage == SystemLanguage.Turkish)
        {
            // The name must match a language name in the localization data exactly, including the
            // Turkish characters.
            Localization.language = "Türkçe";
        }
    }
    #endregion
}
