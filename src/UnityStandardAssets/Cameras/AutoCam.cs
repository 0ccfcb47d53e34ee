using UnityEngine;

namespace UnityStandardAssets.Cameras
{
    /// <summary>
    /// The camera rig. It follows its target, closing m_MoveSpeed times the step of the gap each
    /// physics step; the camera itself is a child of the rig.
    /// </summary>
    public class AutoCam : MonoBehaviour
    {
        public Transform[] targetMetrobus; // one per bus, by priority number
        public float moveSpeedThreshold;
        public float m_MoveSpeed = 3f;

        [SerializeField] private Transform m_Target;

        public void SetTarget(Transform newTransform)
        {
            m_Target = newTransform;
        }

        private void FixedUpdate()
        {
            transform.position = Vector3.Lerp(transform.position, m_Target.position, Time.deltaTime * m_MoveSpeed);
        }
    }
}
