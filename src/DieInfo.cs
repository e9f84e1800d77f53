using UnityEngine;

/// <summary>
/// GameManager overwrites dieLocked at startup from the save file or the new-game defaults.
/// </summary>
public class DieInfo : MonoBehaviour
{
    public bool dieLocked;                  // Is this Die locked in the main menu?
    public bool dieIsSequential = true;     // Should this die be displayed sequentially or randomly.
    public int creditCost = 1;              // How much it costs to unlock this die.
}
