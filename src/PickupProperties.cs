/*
 * Holds one pickup's data (its type, unlock road and grid area) and its life on the road. While
 * active, it checks each frame whether the main camera has passed it and returns it to the pool if
 * so. When a player collider enters it, it applies the effect for its type and then returns itself
 * to the pool.
 */
using UnityEngine;

sealed internal class PickupProperties : MonoBehaviour
{
    #region UNITY VARIABLES

    [SerializeField]
    private PickupTypes pickupType;
    
    /// <summary>
    /// The pickup can be generated only once the theme's GeneratedRoadNumber is at least this
    /// value.
    /// </summary>
    [SerializeField]
    private int generateAfterRoadNumber;

    /// <summary>
    /// Passed to the obstruction system as the grid area the pickup occupies.
    /// </summary>
    [SerializeField]
    private Vector2 gridArea;

    [SerializeField]
    private PickupGenerator pickupGenScript;

    [SerializeField]
    private PickupControls pickupControlScript;
    
    [SerializeField]
    private PlayerCarManager playerCarManagerScript;
    #endregion

    #region SCRIPT VARIABLES

    internal enum PickupTypes
    {
        Nitro, Shield, Magnet, DoubleCoin
    }

    internal PickupTypes PickupType
    {
        get { return pickupType; }
        set { pickupType = value; }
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

    internal PickupGenerator PickupGenScript
    {
        get { return pickupGenScript; }
        set { pickupGenScript = value; }
    }

    internal PickupControls PickupControlScript
    {
        get { return pickupControlScript; }
        set { pickupControlScript = value; }
    }

    internal PlayerCarManager PlayerCarManagerScript
    {
        get { return playerCarManagerScript; }
        set { playerCarManagerScript = value; }
    }
    #endregion

    void Update()
    {
        if (!IsOutOfView()) return;

        PickupGenScript.Recycle(gameObject);
    }

    private bool IsOutOfView()
    {
        // Uses half of the y scale as the depth margin. A pickup at z 50 with a y scale of 4 is
        // recycled once the camera's z is above 52.
        return Camera.main.transform.position.z > transform.position.z
            + transform.localScale.y / 2.0f;
    }

    public void OnTriggerEnter(Collider col)
    {
        if (!col.tag.Equals("Player")) return;

        ActivatePickupProperties();
    }

    private void ActivatePickupProperties()
    {
        // Nitro goes straight to the car's movement and leaves the timed effects alone. Shield,
        // magnet and double coin go through PickupControls, which cancels any other timed effect
        // first.
        switch (PickupType)
        {
            case PickupTypes.Nitro: 
                PlayerCarManagerScript.CurrentPlayerCar.ThisPlayerMovement.ActivateNitro();
                break;
            case PickupTypes.Shield: 
                PickupControlScript.ActivateShield();
                break;
            case PickupTypes.Magnet: 
                PickupControlScript.ActivateMagnet();
                break;
            case PickupTypes.DoubleCoin: 
                PickupControlScript.ActivateDoubleCoin();
                break;
        }

        // The pickup is recycled whatever its type, including values that no case matches.
        PickupGenScript.Recycle(gameObject);
    }
}
