/*
 * Spins its object steadily around its local negative z axis at SpinSpeed degrees per second.
 */
using UnityEngine;

sealed class SpinObject : MonoBehaviour {
    #region Private Variables

    [SerializeField]
    private float spinSpeed;

    #endregion

    #region Public Variables

    internal float SpinSpeed {
        get {
            return spinSpeed;
        }
        set {
            spinSpeed = value;
        }
    }

    #endregion

    #region MonoBehaviour Methods

    private void Update() {
        UpdateRotation();
    }

    #endregion

    #region Private Methods
    private void UpdateRotation() {
        // Scaling by deltaTime makes the speed independent of frame rate; SpinSpeed 90 gives a
        // quarter turn each second.
        transform.Rotate(Vector3.back * Time.deltaTime * SpinSpeed);
    }
    #endregion
}
