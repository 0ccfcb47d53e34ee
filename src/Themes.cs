/*
 * Holds the road themes set up in the inspector and gives access to them through a find-or-create
 * singleton. Each theme bundles a name, a priority number, a parent transform and an ordered array
 * of part GameObjects. ThemeGenerator looks themes up by priority number, steps through a theme's
 * parts in array order, and branches on names containing Forest or Bridge. So the names, the
 * numbering and the part order set in the inspector decide the road layout.
 */
#region Usings
using System;
using UnityEngine;
#endregion

internal sealed class ThemeSystem : MonoBehaviour
{
    private static ThemeSystem instance;

    [SerializeField]
    private Themes[] themeArray;
    
    internal static ThemeSystem Instance
    {
        get
        {
            if (ThemeSystem.instance != null)
            {
                return (ThemeSystem.instance);
            }
            ThemeSystem.instance = UnityEngine.Object.FindObjectOfType(typeof(ThemeSystem)) as ThemeSystem;
            if (ThemeSystem.instance != null)
            {
                return (ThemeSystem.instance);
            }
            ThemeSystem.instance = new GameObject("Themes").AddComponent<ThemeSystem>();
            return (ThemeSystem.instance);
        }
    }

    /// <summary>
    /// Marked Serializable so Unity saves and shows the private SerializeField fields in the
    /// inspector; code reaches them through the internal properties.
    /// </summary>
    [Serializable]
    internal sealed class Themes
    {
        [SerializeField]
        private string themeName;
        /// <summary>
        /// ThemeGenerator.SetTheme matches against this value, starts at 1, and wraps once it
        /// passes the array length, so numbers are expected to run from 1 up to the count of
        /// themes.
        /// </summary>
        [SerializeField]
        private int priorityNum;
        [SerializeField]
        private Transform parent;
        /// <summary>
        /// Parts are activated in array order, and each part needs a RoadBehaviour for
        /// ThemeGenerator.ActivatePart.
        /// </summary>
        [SerializeField]
        private GameObject[] themeParts;

        internal string ThemeName
        {
            get
            {
                return (this.themeName);
            }
            set
            {
                this.themeName = value;
            }
        }
        internal int PriorityNum
        {
            get
            {
                return (this.priorityNum);
            }
            set
            {
                this.priorityNum = value;
            }
        }
        internal Transform Parent
        {
            get
            {
                return (this.parent);
            }
            set
            {
                this.parent = value;
            }
        }
        internal GameObject[] ThemeParts
        {
            get
            {
                return (this.themeParts);
            }
            set
            {
                this.themeParts = value;
            }
        }
    }
    internal Themes[] ThemeArray
    {
        get
        {
            return (themeArray);
        }
        set
        {
            themeArray = value;
        }
    }


}
