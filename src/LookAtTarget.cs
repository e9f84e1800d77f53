using UnityEngine;

/// <summary>
/// Turns its object to look at the target each frame.
/// </summary>
public class LookAtTarget : MonoBehaviour {
    private Transform target;

    public void SetTarget (Transform newTarget) {
        target = newTarget;
    }

    void Update () {
        if (target) {
            transform.LookAt (target);
        }
    }
}
