using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

/// <summary>
/// Persistent singleton that holds credits, chosen dice, the equipped board and every lock flag,
/// and writes them to playerInfo.dat under Application.persistentDataPath.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager instance = null;      // Static instance of our GameManager so other GameObjects can access it.
    /// <summary>
    /// Replaced by LoadFromFile during Awake.
    /// </summary>
    private int credits = 5;                        // The amount of credits the player has to spend.
    private DiceCollection diceCollection;          // A reference to the DiceCollection component.
    private BoardCollection boardCollection;        // A reference to the BoardCollection component.
    private int dieOneIndex;                        // The index number for Die One.
    private int dieTwoIndex;                        // The index number for Die Two.
    private int mainMenuDieIndex;                   // The index number for the Main Menu Die.
    /// <summary>
    /// Not saved; each run starts at 20 until SetStartingScore is called.
    /// </summary>
    private int startingScore = 20;                 // The starting health amount for both players and the 1 player score track.
    private int equippedBoardIndex;                 //  The index number of the score board the players has equipped.




    private void Awake()
    {
        // Check if the instance of the GameManager has already been set.
        // If it hasn't, set it to this instance.
        if (instance == null)
            instance = this;
        // Else, if the instance of this instance of the GameManager does not match the instance that's saved,
        // destroy this instance.
        else if (instance != this)
            Destroy(gameObject);

        // The instance of the GameManager should never be destroyed when loading a new scene and therefore should persist.
        DontDestroyOnLoad(gameObject);

        // Get components.
        diceCollection = GetComponent<DiceCollection>();
        boardCollection = GetComponent<BoardCollection>();
        // Must run after both collections are fetched, because loading writes lock flags into
        // their entries.
        LoadFromFile();

        // If the equippedBoardIndex is out of whack with the bool that tells us if a board is equipped.
        // Loop though all boards and make sure that the equippedBoardIndex AND ONLY THE equippedBoardIndex
        // bool is set to true.
        for (int i = 0; i < boardCollection.boards.Length; i++)
        {
            // Clears every equipped flag except the saved index, so only one board reads as
            // equipped.
            if (boardCollection.boards[i].GetComponent<BoardInfo>().isCurrentlyEquippedBoard && i != equippedBoardIndex)
            {
                boardCollection.boards[i].GetComponent<BoardInfo>().isCurrentlyEquippedBoard = false;
            }
        }

        // Check to see if the equipped equippedBoardIndex has its equipped bool set to true. If it doesn't then
        // set it to true.
        if (!boardCollection.boards[equippedBoardIndex].GetComponent<BoardInfo>().isCurrentlyEquippedBoard)
        {
            boardCollection.boards[equippedBoardIndex].GetComponent<BoardInfo>().isCurrentlyEquippedBoard = true;
        }

        // Check to make sure the first board isn't locked. Should never happen, but just to be safe.
        if (boardCollection.boards[0].GetComponent<BoardInfo>().boardLocked)
        {
            boardCollection.boards[0].GetComponent<BoardInfo>().boardLocked = false;
        }
    }  

    private void Update()
    {

    }

    // Gets the index number for Die One and returns it.
    public int GetDieOneIndex()
    {
        return dieOneIndex;
    }

    // Gets the index number for Die Two and returns it.
    public int GetDieTwoIndex()
    {
        return dieTwoIndex;
    }

    // Sets the index number for Die One to the passed in value.
    public void SetDieOneIndex(int newIndex)
    {
        dieOneIndex = newIndex;
    }

    // Sets the index number for Die Two to the passed in value.
    public void SetDieTwoIndex(int newIndex)
    {
        dieTwoIndex = newIndex;
    }

    // Sets the index number of Die One to be the index number of the current Main Menu Die.
    public void SetDieOneToMainMenuDie()
    {
        dieOneIndex = mainMenuDieIndex;
    }

    // Sets the index number of Die Two to be the index number of the current Main Menu Die.
    public void SetDieTwoToMainMenuDie()
    {
        dieTwoIndex = mainMenuDieIndex;
    }

    // Increments the Menu Die index number.
    public void IncrementMenuDieIndex()
    {
        // Wraps at the end; with 4 dice, index 3 goes to 0.
        mainMenuDieIndex++;

        // If this index number equals the number of total dice available, reset to zero
        // to prevent going out of bounds.
        if (mainMenuDieIndex == diceCollection.diceCollection.Length)
        {
            mainMenuDieIndex = 0;
        }
    }

    // Decrements the Menu Die index number.
    public void DecrementMenuDieIndex()
    {
        mainMenuDieIndex--;

        // If this index number drops below zero, wrap around to the last die
        // to prevent going out of bounds.
        if (mainMenuDieIndex == -1)
        {
            // With 4 dice, index 0 goes back to 3.
            mainMenuDieIndex = diceCollection.diceCollection.Length - 1;
        }
    }

    // Gets the current index number of the Main Menu Die and returns it.
    public int GetMenuDieIndex()
    {
        return mainMenuDieIndex;
    }

    // Reset the Menu Die index to zero.
    public void ResetMenuDieIndex()
    {
        mainMenuDieIndex = 0;
    }

    // Gets the Main Menu Die at the current index number and sets its
    // locked value to false.
    public void UnlockCurrentMenuDie()
    {
        // Changes the DieInfo held in DiceCollection; it reaches disk only when Save runs.
        diceCollection.diceCollection[mainMenuDieIndex].GetComponent<DieInfo>().dieLocked = false;
    }

    public void SetStartingScore(int startNum)
    {
        startingScore = startNum;
    }

    public int GetStartingScore()
    {
        return startingScore;
    }

    // Adds the passed in amount to the player's credit sum.
    // This method is used when either awarding the player credits
    // or the player buys credits with real money.
    public void AddCredits(int amountToAdd)
    {
        // Does not save; callers call Save afterwards, as Purchaser does.
        credits += amountToAdd;
    }

    // Removes the passed in amount from the player's credit sum.
    // This method is used when the player spends credits to purchase
    // an unlockable.
    public void RemoveCredits(int amountToRemove)
    {
        // No balance check, so callers must confirm credits cover the cost before removing them.
        credits -= amountToRemove;
    }

    // Gets the current credit amount of the player and returns it.
    public int CurrentCreditAmount()
    {
        return credits;
    }

    // Sets the index number of the score board the player has currently equipped. Also saves.
    public void SetCurrentEquippedBoardIndex(int newIndexNum)
    {
        equippedBoardIndex = newIndexNum;
        // Saved at once so the equipped board is kept across restarts.
        Save();
    }

    // Gets the current index number of the score board the player has currently equipped and returns it.
    public int GetCurrentEquippedBoardIndex()
    {
        return equippedBoardIndex;
    }

    // Loads the player's progress from the save file, or sets up a new one.
    private void LoadFromFile()
    {
        // First, check to see if a save file exists. If not, that means that it is the player's
        // first time playing. We must create a save file, and set all Die but Die One and
        // set all scoreboards but the standard scoreboard to locked.
        if (File.Exists(Application.persistentDataPath + "/playerInfo.dat"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            // The binder limits deserialization to SaveFile and List<bool>; any other type in the
            // file throws SerializationException.
            bf.Binder = new SaveFileBinder();
            FileStream file = File.Open(Application.persistentDataPath + "/playerInfo.dat", FileMode.Open);

            // Extract the values from the save file and set their corresponding variables
            // in the GameManager. Also get the list of locked Dice and set them. Do the
            // same to boards as well.
            SaveFile data;
            try
            {
                // The finally closes the file even when deserialization throws; the exception then
                // leaves Awake.
                data = (SaveFile)bf.Deserialize(file);
            }
            finally
            {
                file.Close();
            }

            credits = data.save_credits;
            dieOneIndex = data.save_dieOneIndex;
            dieTwoIndex = data.save_dieTwoIndex;
            mainMenuDieIndex = data.save_mainMenuDieIndex;
            equippedBoardIndex = data.save_equippedBoardIndex;
            List<bool> diceLocked = data.RetrieveDiceCollection();
            // Loops over the saved count, not the collection, so dice added after the last save
            // keep their inspector lock value.
            for (int i = 0; i < diceLocked.Count; i++)
            {
                diceCollection.diceCollection[i].GetComponent<DieInfo>().dieLocked = diceLocked[i];
            }
            List<bool> boardLocked = data.RetrieveBoardCollection();
            // Same rule as the dice: boards added after the last save keep their inspector value.
            for (int i = 0; i < boardLocked.Count; i++)
            {
                boardCollection.boards[i].GetComponent<BoardInfo>().boardLocked = boardLocked[i];
            }

            // If a save file does not exist, do our first time set up.
        } else
        {
            // Default values.
            credits = 5;
            // First-run defaults: die 0 for both players and board 0 equipped.
            dieOneIndex = 0;
            dieTwoIndex = 0;
            mainMenuDieIndex = 0;
            equippedBoardIndex = 0;

            // Lock all Die and boards but the initial classic Die and scoreboard.
            for (int i = 1; i < diceCollection.diceCollection.Length; i++)
            {
                diceCollection.diceCollection[i].GetComponent<DieInfo>().dieLocked = true;
            }
            for (int i = 1; i < boardCollection.boards.Length; i++)
            {
                boardCollection.boards[i].GetComponent<BoardInfo>().boardLocked = true;
            }

            // Unlock and equip the classic die and board.
            diceCollection.diceCollection[0].GetComponent<DieInfo>().dieLocked = false;
            boardCollection.boards[0].GetComponent<BoardInfo>().isCurrentlyEquippedBoard = true;
            boardCollection.boards[0].GetComponent<BoardInfo>().boardLocked = false;

            // Writes the file now so the next start takes the load branch.
            Save();
        }
    }

    // Writes all unlocked stuff and player info to a save file.
    public void Save()
    {
        // Write save file stuff.
        BinaryFormatter bf = new BinaryFormatter();
        // FileMode.Create replaces an existing save file in full.
        FileStream file = File.Open(Application.persistentDataPath + "/playerInfo.dat", FileMode.Create);

        // A new SaveFile each time, because SaveDiceCollection and SaveBoardCollection append to
        // their lists.
        SaveFile data = new SaveFile();
        data.save_credits = credits;
        data.save_dieOneIndex = dieOneIndex;
        data.save_dieTwoIndex = dieTwoIndex;
        data.save_mainMenuDieIndex = mainMenuDieIndex;
        data.save_equippedBoardIndex = equippedBoardIndex;
        data.SaveDiceCollection(diceCollection.diceCollection);
        data.SaveBoardCollection(boardCollection.boards);

        try
        {
            bf.Serialize(file, data);
        }
        finally
        {
            file.Close();
        }

        // Flash the save icon if we're in the main menu.
        GameObject uiPanels = GameObject.FindGameObjectWithTag("UI Panels");
        // When no object carries the tag, the icon flash is skipped.
        MainMenuPanels mainMenuPanels = uiPanels ? uiPanels.GetComponent<MainMenuPanels>() : null;
        if (mainMenuPanels)
        {
            mainMenuPanels.FlashSaveIcon();
        }
    }
}

// Restricts reading the save file to the types it is expected to hold.
public class SaveFileBinder : SerializationBinder
{
    /// <summary>
    /// Matches on type name only; assemblyName is never checked.
    /// </summary>
    public override Type BindToType(string assemblyName, string typeName)
    {
        if (typeName == typeof(SaveFile).FullName)
        {
            return typeof(SaveFile);
        }
        // The prefix accepts a List<bool> name whatever assembly details follow the comma.
        if (typeName != null && typeName.StartsWith("System.Collections.Generic.List`1[[System.Boolean,", StringComparison.Ordinal))
        {
            return typeof(List<bool>);
        }
        throw new SerializationException("Unexpected type in save file: " + typeName);
    }
}

[Serializable]
public class SaveFile
{
    /// <summary>
    /// BinaryFormatter stores private fields, so these lists are saved even though they are
    /// private.
    /// </summary>
    private List<bool> diceLockList = new List<bool>();         // A list of bools that determines whether the corresponding
                                                                // index die has been locked

    private List<bool> boardLockList = new List<bool>();        // A list of bools that determines whether the corresponding
                                                                // index board has been locked    

    public int save_credits = 3;                                // The amount of credits the player has.
    public int save_dieOneIndex;                                // The index of Die One.
    public int save_dieTwoIndex;                                // The index of Die Two.
    public int save_mainMenuDieIndex;                           // The index of the Main Menu Die.
    public int save_equippedBoardIndex;                          // The index of the currently equipped scoreboard.

    
    // Save all current die locked variables.
    public void SaveDiceCollection(GameObject[] diceCollection)
    {
        // Entry i in the list belongs to index i of the array passed in.
        for (int i = 0; i < diceCollection.Length; i++)
        {
            diceLockList.Add(diceCollection[i].GetComponent<DieInfo>().dieLocked);
        }
    }

    // Retrieve the value diceLockList and returns it.
    public List<bool> RetrieveDiceCollection()
    {
        return diceLockList;
    }

    // Save all current board locked variables.
    public void SaveBoardCollection(GameObject[] saveBoardCollection)
    {
        for (int i = 0; i < saveBoardCollection.Length; i++)
        {
            boardLockList.Add(saveBoardCollection[i].GetComponent<BoardInfo>().boardLocked);
        }
    }

    // Retrieve the value of boardLockList and returns it.
    public List<bool> RetrieveBoardCollection()
    {
        return boardLockList;
    }
}
