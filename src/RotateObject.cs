using UnityEngine;

public class RotateObject : MonoBehaviour
{
    public bool randomRotations;                            // Pick random spin speeds per axis instead of rotationSpeed.
    public float speedBuffer = 1f;                          // Scales the spin speeds.
    public Vector3 rotationSpeed = new Vector3(0, 45, 0);   // Degrees per second around each axis.
    public float maxRandomSpeed = 90f;                      // The fastest random spin speed.

    // Start is called before the first frame update. The fields are read here rather than in Awake,
    // since the script that adds this component sets them right after AddComponent.
    private void Start()
    {
        if (randomRotations)
        {
            rotationSpeed = new Vector3(Random.Range(-maxRandomSpeed, maxRandomSpeed),
                Random.Range(-maxRandomSpeed, maxRandomSpeed), Random.Range(-maxRandomSpeed, maxRandomSpeed));
        }
        rotationSpeed *= speedBuffer;
    }

    // Update is called once per frame.
    private void Update()
    {
        transform.Rotate(rotationSpeed * Time.deltaTime);
    }
}
