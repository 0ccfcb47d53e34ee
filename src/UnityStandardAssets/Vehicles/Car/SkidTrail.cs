using System.Collections;
using UnityEngine;

namespace UnityStandardAssets.Vehicles.Car
{
    public class SkidTrail : MonoBehaviour
    {
        [SerializeField] private float m_PersistTime; // time before the skidmark gameobject is destroyed.


        private IEnumerator Start()
        {
            while (true)
            {
                // remove the skidmark gameobject once its parent is destroyed
                yield return null;

                // Checked every frame; once the grandparent transform is gone, the object is
                // destroyed m_PersistTime seconds later.
                if (transform.parent.parent == null)
                {
                    Destroy(gameObject, m_PersistTime);
                }
            }
        }
    }
}
