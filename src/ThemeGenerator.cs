/*
 * Lays out the road as a chain of pre-placed theme parts. ActivatePart moves a part to a world
 * position, tags its RoadBehaviour with a running road number and the current theme, and activates
 * it. ActivateNextPart places each part right after the previous one along z. When a theme runs
 * out of parts, the theme with the next priority number takes over, wrapping to the first after
 * the last. Each activation also decides whether bridge limits, obstructions or a passenger saver
 * pickup apply to that road. Awake selects theme 1 and lays out five parts.
 */
#region Usings
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
#endregion
internal sealed class ThemeGenerator : MonoBehaviour
{
    private static ThemeGenerator instance;

    [SerializeField]
    private Vector3 initialPosition;
    [SerializeField]
    private ThemeSystem.Themes currentTheme;
    /// <summary>
    /// Index of the next part within the current theme's ThemeParts; it goes back to 0 when the
    /// theme changes.
    /// </summary>
    internal int currentPartNumber = 0;
    [SerializeField]
    private float partDistance;
    /// <summary>
    /// Priority number of the current theme. ActivatePart raises it and SetTheme wraps it back to
    /// 1.
    /// </summary>
    internal int currentThemeNumber = 1;
    private GameObject partToActivate;

    /// <summary>
    /// Running count of activated parts, with its start value set in the inspector. It numbers each
    /// road and drives the bridge and passenger saver timing.
    /// </summary>
    [SerializeField]
    private int generatedRoadNumber;
    [SerializeField]
    private ObstructionSystem obstructionSystemScript;
    [SerializeField]
    private ObstacleGenerator obstacleGen;
    [SerializeField]
    private PassengerSaverGenerator passengerSaverGen;
    [SerializeField]
    private ThemeSystem themeSystemScript;

    internal static ThemeGenerator Instance
    {
        get
        {
            if (ThemeGenerator.instance != null)
            {
                return (ThemeGenerator.instance);
            }
            ThemeGenerator.instance = UnityEngine.Object.FindObjectOfType(typeof(ThemeGenerator)) as ThemeGenerator;
            if (ThemeGenerator.instance != null)
            {
                return (ThemeGenerator.instance);
            }
            ThemeGenerator.instance = new GameObject("ThemeGenerator").AddComponent<ThemeGenerator>();
            return (ThemeGenerator.instance);
        }
    }
    private void Awake()
    {
        InitializeTheme();
    }
    private void InitializeTheme()
    {
        SetTheme(1);
        ActivateParts(5);
    }
    /// <summary>
    /// Themes are chosen by matching PriorityNum, not by array index. A number above the array
    /// length wraps to 1 and resets the counter, so with three themes a request for 4 picks theme
    /// 1. A number within range that no theme carries leaves the current theme as it was.
    /// </summary>
    internal void SetTheme(int themeNum)
    {
        if (themeNum > ThemeSystemScript.ThemeArray.Length)
        {
            SetCurrentTheme(1);
            currentThemeNumber = 1;
        }
        else
        {
            SetCurrentTheme(themeNum);
        }
    }
    private void SetCurrentTheme(int themeNum)
    {
        // If several themes share a priority number, the last match in the array wins.
        foreach (ThemeSystem.Themes item in ThemeSystemScript.ThemeArray)
        {
            if (item.PriorityNum.Equals(themeNum))
            {
                CurrentTheme = item;
            }
        }
    }
    /// <summary>
    /// An index past the current theme's parts moves on to the next theme's first part. Forest
    /// themes then allow four obstruction objects per road, and every other theme allows two.
    /// </summary>
    internal GameObject ActivatePart(int index, Vector3 worldPosition)
    {
        if (index >= CurrentTheme.ThemeParts.Length)
        {
            currentThemeNumber++;
            currentPartNumber = 0;
            index = 0;
            SetTheme(currentThemeNumber);
            if (CurrentTheme.ThemeName.Contains("Forest"))
            {
                ObstructionSystemScript.MaxObjCountPerRoad = 4;
            }
            else
            {
                ObstructionSystemScript.MaxObjCountPerRoad = 2;
            }
        }
        // Parts are reused, not instantiated: the GameObject stored in the theme array is moved
        // and reactivated, so each part can hold only one place at a time.
        partToActivate = CurrentTheme.ThemeParts[index];
        partToActivate.transform.position = worldPosition;
        CurrentPart = partToActivate.GetComponent<RoadBehaviour>();
        CurrentPart.RoadNumber = GeneratedRoadNumber;
        CurrentPart.Theme = CurrentTheme;
        // A recycled part had its RoadBehaviour disabled; enabling it first lets OnEnable reset the
        // grids as the part is activated, before it is filled below.
        CurrentPart.enabled = true;
        partToActivate.SetActive(true);
        // The position and the truncated RoadScale.y length are kept so ActivateNextPart can place
        // the following part.
        lastPartPosition = partToActivate.transform.position;
        lastPartLength = (int)CurrentPart.RoadScale.y;
        GeneratedRoadNumber++;

        // A theme named exactly Bridge turns off further bridge generation. The last part of any
        // theme whose name contains Bridge also stops obstructions and records the road number
        // where the bridge ended.
        if (CurrentTheme.ThemeName == "Bridge")
        {
            ObstacleGen.CanBridgeGenerate = false;
        }
        if ((CurrentTheme.ThemeName.Contains("Bridge")) && (partToActivate.GetComponent<RoadBehaviour>().IsLastPart))
        {
            ObstructionSystemScript.CanGenerateObstruction = false;
            ObstacleGen.BridgeGeneratedRoadNum = GeneratedRoadNumber;
        }
        else
        {
            ObstructionSystemScript.CanGenerateObstruction = true;
            // Obstruction and saver logic runs only from the fifth road on. The counter has
            // already been raised for this part, so it must exceed 4.
            if (GeneratedRoadNumber > 4)
            {
                if (PassengerSaverGen.CanGeneratePassengerSaver())
                {
                    if (!PassengerSaverGen.IsRoadSelected)
                    {
                        // The counter was already raised for this part, so the target is the next
                        // road. If the counter is 7 now, the target is 8, and the pickup appears
                        // when the next part brings the counter to 8, or on the first road after it
                        // that reaches this branch (a bridge theme's last part skips it).
                        SelectedPassengerSaverRoad = GeneratedRoadNumber + 1;
                        PassengerSaverGen.IsRoadSelected = true;
                    }
                    if (GeneratedRoadNumber >= SelectedPassengerSaverRoad)
                    {
                        PassengerSaverGen.GeneratePassengerSaver();
                        // The saver road gets no obstacles, and the selection is cleared so a new
                        // target is picked next time.
                        ObstructionSystemScript.CanGenerateObstacle = false;
                        PassengerSaverGen.IsRoadSelected = false;
                    }
                }
                else
                {
                    // Obstructions are generated only on this branch. While a saver is allowed but
                    // its target road is not yet reached, the road gets no GenerateObstructions
                    // call.
                    ObstructionSystemScript.CanGenerateObstacle = true;
                    ObstructionSystemScript.GenerateObstructions();
                }
            }
        }
        return (partToActivate);
    }
    internal GameObject ActivateFirstPart(Vector3 worldPosition)
    {
        return (ActivatePart(0, worldPosition));
    }
    /// <summary>
    /// Places the first part at initialPosition, then partCount - 1 more behind it. A partCount of
    /// 5 uses part indices 0 through 4, moving into the next theme if the current one has fewer
    /// parts.
    /// </summary>
    internal void ActivateParts(int partCount)
    {
        ActivateFirstPart(this.initialPosition);
        for (int i = 0; i < partCount - 1; i++)
        {
            ActivateNextPart();
        }
    }
    /// <summary>
    /// Needs a part activated before it. The next z is the previous z plus the previous length: a
    /// part at z 100 with RoadScale.y 50 puts the next at z 150, with x and y unchanged.
    /// </summary>
    internal GameObject ActivateNextPart()
    {
        PreviousPart = partToActivate.GetComponent<RoadBehaviour>();
        this.PreviousPart.enabled = true;
        ++currentPartNumber;
        Vector3 nextPartPosition = new Vector3(lastPartPosition.x, lastPartPosition.y, lastPartLength + lastPartPosition.z);
        return (ActivatePart(currentPartNumber, nextPartPosition));
    }

    /// <summary>
    /// Recycling only deactivates the part. It is moved and reactivated when its index comes up
    /// again.
    /// </summary>
    internal void Recycle(GameObject part, ThemeSystem.Themes themeOfPart)
    {
        part.SetActive(false);
    }

    /// <summary>
    /// A coroutine, so it must be run with StartCoroutine. WaitForSeconds uses scaled time, so the
    /// delay does not pass while timeScale is 0.
    /// </summary>
    internal IEnumerator RecycleDelayed(GameObject part, ThemeSystem.Themes themeOfPart, float delay)
    {
        yield return (new WaitForSeconds(delay));
        Recycle(part, themeOfPart);
    }

    internal Vector3 InitialPosition
    {
        get
        {
            return (this.initialPosition);
        }
        set
        {
            this.initialPosition = value;
        }
    }
    internal ThemeSystem.Themes CurrentTheme
    {
        get
        {
            return (this.currentTheme);
        }
        set
        {
            this.currentTheme = value;
        }
    }
    internal float PartDistance
    {
        get
        {
            return (this.partDistance);
        }
        set
        {
            this.partDistance = value;
        }
    }
    internal int GeneratedRoadNumber
    {
        get
        {
            return (this.generatedRoadNumber);
        }
        set
        {
            this.generatedRoadNumber = value;
        }
    }
    internal ObstructionSystem ObstructionSystemScript
    {
        get
        {
            return (this.obstructionSystemScript);
        }
        set
        {
            this.obstructionSystemScript = value;
        }
    }
    internal ObstacleGenerator ObstacleGen
    {
        get
        {
            return (this.obstacleGen);
        }
        set
        {
            this.obstacleGen = value;
        }
    }
    internal PassengerSaverGenerator PassengerSaverGen
    {
        get
        {
            return (this.passengerSaverGen);
        }
        set
        {
            this.passengerSaverGen = value;
        }
    }

    internal ThemeSystem ThemeSystemScript
    {
        get
        {
            return (themeSystemScript);
        }
        set
        {
            themeSystemScript = value;
        }
    }


    internal RoadBehaviour PreviousPart
    {
        get;
        set;
    }
    internal RoadBehaviour CurrentPart
    {
        get;
        set;
    }
    /// <summary>
    /// Position and length of the last activated part, written by ActivatePart and read by
    /// ActivateNextPart.
    /// </summary>
    internal Vector3 lastPartPosition;
    internal int lastPartLength;
    internal int SelectedPassengerSaverRoad
    {
        get;
        set;
    }
    public static DateTime SaverGenerate = DateTime.Now;
}
