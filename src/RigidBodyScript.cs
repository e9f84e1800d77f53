using UnityEngine;

/// <summary>
/// Sits on every die prefab and throws the die: a random upward impulse and a random spin on its
/// Rigidbody.
/// </summary>
public class RigidBodyScript : MonoBehaviour {
    public float minUpForce = 4f;
    public float maxUpForce = 6f;
    public float maxSideForce = 1f;
    public float maxSpin = 15f;

    public void RandomToss () {
        Rigidbody rb = GetComponent<Rigidbody> ();
        rb.AddForce (new Vector3 (Random.Range (-maxSideForce, maxSideForce), Random.Range (minUpForce, maxUpForce), Random.Range (-maxSideForce, maxSideForce)));
        rb.AddTorque (new Vector3 (Random.Range (-maxSpin, maxSpin), Random.Range (-maxSpin, maxSpin), Random.Range (-maxSpin, maxSpin)));
    }
}
