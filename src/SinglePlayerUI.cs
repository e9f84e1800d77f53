using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SinglePlayerUI : MonoBehaviour
{
    public ScoreTrack1SceneMgr scoreTrackMgr;           // The scene manager whose die and highlighter the menu hides.
    public Text scoreText;                              // Shows the player's current score.
    public GameObject scoreButtonsPanel;                // The panel with the buttons that move the score.
    public GameObject menuButton;                       // The button that opens the menu panel.
    public GameObject menuPanel;                        // The in-game menu.
    public GameObject gameOverPanel;                    // Shown when the player has run out of health.

    // Shows the passed in score.
    public void UpdateScoreText(int score)
    {
        scoreText.text = score.ToString();
    }

    // Hides the score buttons once the game is over.
    public void HideScoreButtonsPanel()
    {
        scoreButtonsPanel.SetActive(false);
    }

    // Disables the menu button during the death sequence.
    public void DisableMenuButton()
    {
        menuButton.SetActive(false);
    }

    // Shows the Game Over panel.
    public void ShowGameOverPanel()
    {
        gameOverPanel.SetActive(true);
    }

    // Menu button: opens the menu and hides the die and highlighter behind it.
    public void OpenMenu()
    {
        menuPanel.SetActive(true);
        scoreTrackMgr.HideDieAndHighlighter();
    }

    // Closes the menu and shows the die and highlighter again.
    public void CloseMenu()
    {
        menuPanel.SetActive(false);
        scoreTrackMgr.ShowDieAndHighlighter();
    }

    // Main menu button, on the menu and Game Over panels.
    public void MainMenu()
    {
        SceneManager.LoadScene("Main Menu");
    }
}
