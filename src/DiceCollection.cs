using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

/// <summary>
/// Array order is the die index stored by GameManager and the save file; index 0 is the starter
/// die.
/// </summary>
public class DiceCollection : MonoBehaviour
{
    public GameObject[] diceCollection;             // The GameObjects of the Die prefabs in the game.
}
