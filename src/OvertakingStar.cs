/*
 * Destroys its own GameObject about one second after being enabled. Real time since startup is
 * used, so it expires even while timeScale is 0.
 */
#region Usings
using UnityEngine;
#endregion
internal sealed class OvertakingStar : MonoBehaviour
{
    internal float PassedTime
    {
        get;
        set;
    }

    private void OnEnable()
    {
        Initialize();
    }
    private void Initialize()
    {
        this.PassedTime = Time.realtimeSinceStartup;
    }

    private void Update()
    {
        UpdateLifetime();
    }

    private void UpdateLifetime()
    {
        if((this.PassedTime + 1) < Time.realtimeSinceStartup)
        {
            Destroy(this.gameObject);
        }
    }
}
