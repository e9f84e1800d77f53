using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

/// <summary>
/// Per-board settings, read through the board's entry in BoardCollection.
/// </summary>
public class BoardInfo : MonoBehaviour
{
    /// <summary>
    /// Only boardName is shown in the menu; the scene names below drive loading.
    /// </summary>
    public string boardName;                            // Just for readability in the inspector.
    public Sprite boardImage;                           // The image of the board shown in the main menu.
    public bool boardLocked = true;                     // Set to locked by default.
    public int boardCreditCost = 2;                     // Credit cost of the board if the player wants to unlock it.
    public bool isCurrentlyEquippedBoard;               // Is this the board that's currently equipped?
    public string rollSceneName;                        // Name of this board's roll scene.
    public string singlePlayerScoreSceneName;           // Name of this board's 1 player score scene.
    public string TwoPlayerScoreSceneName;              // Name of this board's 2 player score scene.

    /// <summary>
    /// Each load method passes its scene name to SceneManager.LoadScene, so that scene must be
    /// included in the build.
    /// </summary>
    public void LoadRollDie()
    {
        SceneManager.LoadScene(rollSceneName);
    }

    public void LoadSinglePlayer()
    {
        SceneManager.LoadScene(singlePlayerScoreSceneName);
    }

    public void LoadTwoPlayer()
    {
        SceneManager.LoadScene(TwoPlayerScoreSceneName);
    }
}
