using UnityEngine;

/// <summary>
/// Moves its object toward the target's position each frame at a set speed. Without a target it
/// stays put.
/// </summary>
public class TrackTarget : MonoBehaviour {
    public float speed = 5f;
    private GameObject target;

    public void SetTarget (GameObject newTarget) {
        target = newTarget;
    }

    void Update () {
        if (target) {
            transform.position = Vector3.MoveTowards (transform.position, target.transform.position, speed * Time.deltaTime);
        }
    }
}
