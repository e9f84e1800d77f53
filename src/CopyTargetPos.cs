using UnityEngine;

/// <summary>
/// Sets its object's position to the target's each frame.
/// </summary>
public class CopyTargetPos : MonoBehaviour {
    private Transform target;

    public void SetTarget (Transform newTarget) {
        target = newTarget;
    }

    void Update () {
        if (target) {
            transform.position = target.position;
        }
    }
}
