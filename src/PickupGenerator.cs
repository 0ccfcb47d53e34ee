/*
 * Spawns pickups from a pool in which each pickup unlocks at a road number. Generate picks a
 * random unlocked pickup and has the current theme part select a pickup grid. If the obstruction
 * system allows it, Generate places the pickup on the selected grid, takes it out of the pool and
 * enables it. It then passes the pickup's grid area to the obstruction system. Recycle puts a
 * pickup back and disables it, and PickupProperties calls it when a pickup is collected or left
 * behind.
 */
using System.Collections.Generic;
using UnityEngine;

sealed internal class PickupGenerator : MonoBehaviour
{
    #region UNITY VARIABLES

    [SerializeField]
    private List<GameObject> pickupPoolList;

    [SerializeField]
    private ThemeGenerator themeGen;

    [SerializeField]
    private ObstructionSystem obstructionSystemScript;
    #endregion

    #region SCRIPT VARIABLES

    private static PickupGenerator instance;

    internal static PickupGenerator Instance
    {
        get
        {
            if (instance != null)
                return instance;

            instance = FindObjectOfType(typeof(PickupGenerator)) as PickupGenerator;

            if (instance != null)
                return instance;

            var go = new GameObject("PickupGenerator");
            instance = go.AddComponent<PickupGenerator>();
            return instance;
        }
    }

    internal List<GameObject> PickupPoolList
    {
        get { return pickupPoolList; }
        set { pickupPoolList = value; }
    }

    internal ThemeGenerator ThemeGen
    {
        get { return themeGen; }
        set { themeGen = value; }
    }

    internal ObstructionSystem ObstructionSystemScript
    {
        get { return obstructionSystemScript; }
        set { obstructionSystemScript = value; }
    }

    internal GameObject SelectedPickup { get; set; }
    #endregion

    #region UNITY METHODS

    internal void Generate(Vector3 gridPos)
    {
        // With an empty pool, or none unlocked for this road, nothing is generated and no grid is
        // selected.
        if (!PickupPoolList.Exists(p => p.GetComponent<PickupProperties>().GenerateAfterRoadNumber <= ThemeGen.GeneratedRoadNumber)) return;

        SelectRandomPickup();
        ThemeGen.CurrentPart.SelectPickupGrid();

        // When the obstruction system refuses, the chosen pickup stays in the pool and inactive,
        // and the next call rolls again.
        if (!ObstructionSystemScript.CanGeneratePickup) return;

        Activate(SelectedPickup, ObstructionSystemScript.SelectedGridPos);
        // Set after placement so the obstruction system knows how much grid the new pickup takes
        // up.
        ObstructionSystemScript.SelectedObsGridArea 
            = SelectedPickup.GetComponent<PickupProperties>().GridArea;
    }

    private void SelectRandomPickup()
    {
        // The int overload excludes Count, so any index from 0 to Count - 1 can be chosen.
        SelectedPickup = PickupPoolList[Random.Range(0, PickupPoolList.Count)];

        // Re-rolls until the pickup's unlock road has been reached. Generate has checked that at
        // least one pooled pickup qualifies, so this loop ends.
        while (SelectedPickup.GetComponent<PickupProperties>().GenerateAfterRoadNumber
            > ThemeGen.GeneratedRoadNumber)
        {
            SelectedPickup = PickupPoolList[Random.Range(0, PickupPoolList.Count)];
        }
    }

    internal void Activate(GameObject pickup, Vector3 gridPos)
    {
        pickup.transform.position = gridPos;
        // Taking the pickup out while it is in use stops it from being chosen again until Recycle
        // adds it back.
        PickupPoolList.Remove(pickup);
        pickup.SetActive(true);
    }

    internal void Recycle(GameObject pickup)
    {
        // Adds the pickup back at the end of the pool and disables it, which also stops its
        // PickupProperties.Update from running.
        PickupPoolList.Add(pickup);
        pickup.SetActive(false);
    }
    #endregion
}
