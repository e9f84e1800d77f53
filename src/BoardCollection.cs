using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

/// <summary>
/// Array order is the board index stored by GameManager and the save file; index 0 is the starter
/// board.
/// </summary>
public class BoardCollection : MonoBehaviour
{
    public GameObject[] boards;                // The GameObject prefabs of the different boards in the game.
}
