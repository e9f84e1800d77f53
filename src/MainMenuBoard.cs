using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

/// <summary>
/// Browses boards in the main menu; currentBoardIndex is only the board being viewed, separate from
/// the equipped index in GameManager.
/// </summary>
public class MainMenuBoard : MonoBehaviour
{
    private GameManager gameManager;                // Reference to the GameManager.
    public GameObject boardImagePanel;              // Panel UI that displays the current board's image.
    public Image currentImage;                      // This board's image.
    private int currentBoardIndex;                  // The index number of the current board.
    private int numberOfBoards;                     // The number of boards in the game.
    private BoardInfo currentBoardInfo;             // The BoardInfo component of the current board.



    // Start is called before the first frame update.
    public void Start()
    {
        //Get a reference to the GameManager.
        gameManager = GameObject.FindGameObjectWithTag("Game Manager").GetComponent<GameManager>();
        // Set the total number of boards based how many boards are in the game.
        numberOfBoards = gameManager.GetComponent<BoardCollection>().boards.Length;
        // Update the BoardInfo related variables based on the index number of the current board.
        UpdateCurrentBoardInfo();
    }

    // Brings the player back to the first board in the game and updates all related variables based on that board's info.
    public void ShowFirstBoard()
    {
        currentBoardIndex = 0;
        UpdateCurrentBoardInfo();
        currentImage.sprite = currentBoardInfo.boardImage;
    }

    // Brings the player to the next boards in the game and updates all related variables based on that board's info.
    public void ShowNextBoard()
    {
        // Wraps; with 3 boards, index 2 goes to 0.
        if (currentBoardIndex == numberOfBoards - 1)
        {
            currentBoardIndex = 0;
        }
        else
        {
            currentBoardIndex++;
        }
        UpdateCurrentBoardInfo();
        currentImage.sprite = currentBoardInfo.boardImage;
    }

    // Brings the player back to the previous board in the game and updates all related variables based on that board's info.
    public void ShowPreviousBoard()
    {
        if (currentBoardIndex == 0)
        {
            // With 3 boards, index 0 goes to 2.
            currentBoardIndex = numberOfBoards - 1;
        }
        else
        {
            currentBoardIndex--;
        }
        UpdateCurrentBoardInfo();
        currentImage.sprite = currentBoardInfo.boardImage;
    }

    // Gets the name of the current board from the BoardInfo component and returns it.
    public string GetCurrentBoardName()
    {
        return currentBoardInfo.boardName;
    }

    // Gets the lock state of the current board from the BoardInfo component and returns it.
    public bool CurrentBoardIsLocked()
    {
        return currentBoardInfo.boardLocked;
    }

    // Gets the cost of the current board from the BoardInfo component and returns it.
    public int GetCurrentBoardCost()
    {
        return currentBoardInfo.boardCreditCost;
    }

    // Gets the index number of the current board and returns it.
    public int GetCurrentBoardIndex()
    {
        return currentBoardIndex;
    }

    // Uses the index number of the current board to equip that board.
    public void EquipCurrentBoard()
    {
        // The old flag is cleared before the new one is set, so when both indices match the flag
        // still ends true.
        int previousBoardIndex = gameManager.GetCurrentEquippedBoardIndex();
        gameManager.GetComponent<BoardCollection>().boards[previousBoardIndex].GetComponent<BoardInfo>().isCurrentlyEquippedBoard = false;
        gameManager.GetComponent<BoardCollection>().boards[currentBoardIndex].GetComponent<BoardInfo>().isCurrentlyEquippedBoard = true;
        // This also saves, storing the new equipped index.
        gameManager.SetCurrentEquippedBoardIndex(currentBoardIndex);
    }

    // Gets the equipped state of the current board from the BoardInfo component and returns it.
    public bool CurrentlyDisplayedBoardIsEquipped()
    {
        return currentBoardInfo.isCurrentlyEquippedBoard;
    }

    // Updates all BoardInfo related variables based on the current board's info.
    private void UpdateCurrentBoardInfo()
    {
        // Called after every index change so the getters read the board now shown.
        currentBoardInfo = gameManager.GetComponent<BoardCollection>().boards[currentBoardIndex].GetComponent<BoardInfo>();
    }

    // Disables the board image.
    public void DisableBoardImage()
    {
        boardImagePanel.SetActive(false);
    }

    // Enables the board image.
    public void EnableBoardImage()
    {
        boardImagePanel.SetActive(true);
    }

    // Set the current board's locked value to false.
    public void UnlockCurrentBoard()
    {
        // Not saved here; the change persists only when GameManager.Save runs.
        gameManager.GetComponent<BoardCollection>().boards[currentBoardIndex].GetComponent<BoardInfo>().boardLocked = false;
    }
}
