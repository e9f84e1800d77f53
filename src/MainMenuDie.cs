using UnityEngine;
using UnityEngine.Purchasing;


/// <summary>
/// Shows a spinning preview of a die in the menu, built from a DiceCollection prefab with its
/// physics removed.
/// </summary>
public class MainMenuDie : MonoBehaviour
{
    private GameManager gameManager;        // Reference to the GameManager.
    DiceCollection diceCol;                 // Reference to the Dice Collection.
    private GameObject currentDieInstance;  // Reference to the currently selected Die in the options menu.
    private int currentDieIndex;            // The index number of the current Die in the Dice Collection array.
    private Vector3 diePos = Vector3.zero;  // Position of the Die Instance in the menu.
    private Quaternion dieRot = Quaternion.identity;    // Rotation of the Die Instance in menu.



    private void Start()
    {
        gameManager = GameObject.FindGameObjectWithTag("Game Manager").GetComponent<GameManager>();
        diceCol = GameObject.FindGameObjectWithTag("Game Manager").GetComponent<DiceCollection>();
        currentDieIndex = gameManager.GetDieOneIndex();
        // The preview spawns where this object sits in the scene.
        diePos = gameObject.transform.position;
        SetMainMenueDieToPlayer1Die();
    }

    // This method takes the index number of Die One
    // from the GameManager and uses it to instantiate
    // the Die One at that index.
    public void SetMainMenueDieToPlayer1Die()
    {
        Destroy(currentDieInstance);
        currentDieIndex = gameManager.GetDieOneIndex();
        currentDieInstance = Instantiate(diceCol.diceCollection[currentDieIndex], diePos, dieRot);
        // Physics is removed so only RotateObject moves the preview.
        Destroy(currentDieInstance.GetComponent<RigidBodyScript>());
        Destroy(currentDieInstance.GetComponent<Rigidbody>());
        currentDieInstance.AddComponent<RotateObject>();
        currentDieInstance.GetComponent<RotateObject>().randomRotations = true;
        currentDieInstance.GetComponent<RotateObject>().speedBuffer = 0.5f;
    }

    public void SetMenuDieToMenuDieIndex()
    {
        // Keeps the old die's rotation so swapping dice does not snap the preview back.
        dieRot = currentDieInstance.transform.rotation;
        Destroy(currentDieInstance);
        currentDieIndex = gameManager.GetMenuDieIndex();
        currentDieInstance = Instantiate(diceCol.diceCollection[currentDieIndex], diePos, dieRot);
        Destroy(currentDieInstance.GetComponent<RigidBodyScript>());
        Destroy(currentDieInstance.GetComponent<Rigidbody>());
        currentDieInstance.AddComponent<RotateObject>();
        currentDieInstance.GetComponent<RotateObject>().randomRotations = true;
        currentDieInstance.GetComponent<RotateObject>().speedBuffer = 0.5f;
    }

    // This method removes " (Clone)" from the currentDieInstance name
    // and returns the result. Used to display better die names in
    // the main menu.
    public string CurrentDieName()
    {
        string finalName = string.Empty;
        for (int i = 0; i < currentDieInstance.name.Length - 7; i++)
        {
            finalName += currentDieInstance.name[i];
        }
        return finalName;
    }

    // Gets the current Die Instances locked value
    // and returns it.
    public bool DieLocked()
    {
        return currentDieInstance.GetComponent<DieInfo>().dieLocked;
    }

    // Sets the locked value of the current Die Instance to false.
    public void UnlockCurrentDieInstance()
    {
        // Changes only this instance; the save reads the flag in DiceCollection, which
        // GameManager.UnlockCurrentMenuDie sets.
        currentDieInstance.GetComponent<DieInfo>().dieLocked = false;
    }

    // Sets the active state of the current Die Instance.
    public void SetMenuDieActive(bool newVal)
    {
        currentDieInstance.SetActive(newVal);
    }

    // Returns the credit cost of the current Die Instance.
    public int GetCurrentDieCost()
    {
        return currentDieInstance.GetComponent<DieInfo>().creditCost;
    }
}
