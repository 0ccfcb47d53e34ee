using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This is a pool of coin groups. Generate takes a random group out of the list and places it on
/// the road, and Recycle puts it back.
/// </summary>
internal sealed class CoinGenerator : MonoBehaviour
{
    private static CoinGenerator instance;
    #region Properties
    internal static CoinGenerator Instance
    {
        get
        {
            // if there is already a CoinGenerator, return it
            if (instance != null)
                return instance;
            // if there isnt, gets the first CoinGenerator found in the scene
            instance = FindObjectOfType(typeof(CoinGenerator)) as CoinGenerator;
            // returns if coin generator exists
            if (instance != null)
                return instance;
            // else create new CoinGenerator
            var obj = new GameObject("CoinGenerator");
            instance = obj.AddComponent<CoinGenerator>();
            return instance;
        }
    }

    [SerializeField] private List<GameObject> coinPoolList;
    [SerializeField] private ThemeGenerator themeGenScript;
    [SerializeField] private ObstructionSystem obstructionSystemScript;

    internal GameObject SelectedCoin { get; set; }

    internal List<GameObject> CoinPoolList
    {
        get { return coinPoolList; }
        set { coinPoolList = value; }
    }
    internal ThemeGenerator ThemeGenScript
    {
        get { return themeGenScript; }
        set { themeGenScript = value; }
    }
    internal ObstructionSystem ObstructionSystemScript
    {
        get { return obstructionSystemScript; }
        set { obstructionSystemScript = value; }
    }
    #endregion

    #region Calculations
    internal void Generate(Vector3 gridPos)
    {
        // An empty pool means every group is already on the road, so nothing is placed.
        if (CoinPoolList.Count.Equals(0))
            return;

        // The group is picked before the grid check. If placement is refused, the pick stays in
        // SelectedCoin and also remains in the pool.
        SelectRandomCoin();

        ThemeGenScript.CurrentPart.SelectCoinGrid();
        if (!ObstructionSystemScript.CanGenerateCoin)
        {
            return;
        }

        Activate(SelectedCoin, ObstructionSystemScript.SelectedGridPos);
        // This records the placed group's grid footprint on the obstruction system.
        ObstructionSystemScript.SelectedObsGridArea = SelectedCoin.GetComponent<CoinProperties>().GridArea;
    }

    void SelectRandomCoin()
    {
        SelectedCoin = CoinPoolList[UnityEngine.Random.Range(0, CoinPoolList.Count)];
    }
    #endregion

    #region Coin State
    /// <summary>
    /// A state of the coin other than standby and deactivated state
    /// </summary>
    /// <param name="coin"></param>
    /// <param name="gridPos"></param>
    internal void Activate(GameObject coin, Vector3 gridPos)
    {
        coin.transform.position = gridPos;
        
        // Taking the group out of the list means it cannot be picked again while it is on the
        // road.
        CoinPoolList.Remove(coin);
        coin.SetActive(true);
        // Collected coins deactivate themselves, so all children are re-enabled whenever the group
        // is reused.
        for (int i = 0; i < coin.transform.childCount; i++)
        {
            coin.transform.GetChild(i).gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// A state of the coin in which the coin is destroyed or deactivated
    /// </summary>
    /// <param name="coin"></param>
    internal void Recycle(GameObject coin)
    {
        // A group has no Update once it is inactive, so an out-of-view group is only added back
        // once.
        CoinPoolList.Add(coin);
        coin.SetActive(false);
    }
    #endregion
}
