using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The two-player score scene's UI: both scores, the score buttons, the in-game menu that hides the
/// dice behind it, and the Game Over panel.
/// </summary>
public class TwoPlayerUI : MonoBehaviour {
    public ScoreTrack2ScenMgr scoreTrackMgr;
    public Text player1ScoreText;
    public Text player2ScoreText;
    public GameObject scoreButtonsPanel;
    public GameObject menuPanel;
    public GameObject gameOverPanel;

    public void UpdatePlayer1ScoreText (int score) {
        player1ScoreText.text = score.ToString ();
    }

    public void UpdatePlayer2ScoreText (int score) {
        player2ScoreText.text = score.ToString ();
    }

    public void HideScoreButtonsPanel () {
        scoreButtonsPanel.SetActive (false);
    }

    public void ShowGameOverPanel () {
        gameOverPanel.SetActive (true);
    }

    public void OpenMenu () {
        menuPanel.SetActive (true);
        scoreTrackMgr.HideDice ();
    }

    public void CloseMenu () {
        menuPanel.SetActive (false);
        scoreTrackMgr.ShowDice ();
    }

    // Main menu button, on the menu and Game Over panels.
    public void MainMenu () {
        SceneManager.LoadScene ("Main Menu");
    }
}
