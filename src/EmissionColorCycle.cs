using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Blends the emission colour through colors in a loop, moving one step every changeColorTime
/// seconds.
/// </summary>
public class EmissionColorCycle : MonoBehaviour
{
    public Color[] colors;              // A list of colors the gameObject will use for its cycle.
    private int currentIndex;           // The index of the current step of the cycle.
    private int nextIndex;              // The index of the next step in the cycle.
    public float changeColorTime = 1f;  // How long in seconds it takes a cycle step to change.
    public float emissiveAmount = 1f;   // How bright the emissive effect will be.
    private float timer;                // Used to determine when to start the next step of the cycle.
    private Renderer rend;              // The gameObject's Renderer component.

    void Start()
    {
        // If the user has not assigned at least two colors in the inspector, print an error message in the log.
        if (colors == null || colors.Length < 2)
        {
            Debug.Log("Need to setup colors array in inspector");
        }
        
        rend = GetComponent<Renderer>();                // Get a reference to the gameObject's Renderer.
        // The emission keyword must be on, or setting _EmissionColor has no visible effect.
        rend.material.EnableKeyword("_EMISSION");       // Enable Emission on the gameObject's Material.

        // Wraps with modulo; with 3 colors, index 2 is followed by 0.
        nextIndex = (currentIndex + 1) % colors.Length; // Set the initial value of nextIndex.
    }

    void Update()
    {
        // Prepare for the next step in the color cycle.
        timer += Time.deltaTime;
        // timer resets to 0 instead of subtracting changeColorTime, so any time past the step
        // length is dropped.
        if (timer > changeColorTime)
        {
            // If the cycle has reached the final color, return to the first color. Otherwise, move on to the next color.
            currentIndex = (currentIndex + 1) % colors.Length;

            // If the cycle has reached the final step of the color loop, return to the first step. Otherwise, increment the next
            // color in the list the gameObject will reach when the current step is completed.
            nextIndex = (currentIndex + 1) % colors.Length;

            // Reset the Timer to prepare for the next step in the cycle.
            timer = 0;
        }

        // Lerp the gameObject between its current color and the color of the next step of the cycle.
        Color lerpedColor = Color.Lerp(colors[currentIndex], colors[nextIndex], timer / changeColorTime) * 
            Mathf.LinearToGammaSpace(emissiveAmount);
        // Reading rend.material gives this renderer its own material instance, so other objects
        // sharing the material keep their colour.
        rend.material.SetColor("_EmissionColor", lerpedColor);
    }
}
