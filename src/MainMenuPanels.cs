using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuPanels : MonoBehaviour
{
    public GameObject saveIcon;                     // Icon shown for a moment each time the game saves.
    public float saveIconTime = 1f;                 // How long in seconds the save icon stays up.
    public GameObject purchaseSuccessPanel;         // Panel shown when a credit purchase went through.
    public GameObject purchaseFailPanel;            // Panel shown when a credit purchase failed.
    public Text purchaseFailText;                   // The fail panel's text, which tells the cause.

    // Start is called before the first frame update.
    private void Start()
    {
        // The Purchaser sits on the persistent Game Manager, so hand it this menu's panels on every load.
        GameObject.FindGameObjectWithTag("Game Manager").GetComponent<Purchaser>().AssignMenuPanel(this);
    }

    // Shows the save icon and hides it again a moment later.
    public void FlashSaveIcon()
    {
        StartCoroutine(ShowSaveIcon());
    }

    private IEnumerator ShowSaveIcon()
    {
        saveIcon.SetActive(true);
        yield return new WaitForSeconds(saveIconTime);
        saveIcon.SetActive(false);
    }

    // Shows the panel that tells the player the purchase went through.
    public void EnablePurchaseSuccessPanel()
    {
        purchaseSuccessPanel.SetActive(true);
    }

    // Shows the panel that tells the player why the purchase failed.
    public void EnablePurchaseFailPanel(string cause)
    {
        purchaseFailText.text = cause;
        purchaseFailPanel.SetActive(true);
    }

    // Play button: loads the equipped board's roll scene.
    public void PlayRollDie()
    {
        EquippedBoard().LoadRollDie();
    }

    // Play button: loads the equipped board's 1 player score scene.
    public void PlaySinglePlayer()
    {
        EquippedBoard().LoadSinglePlayer();
    }

    // Play button: loads the equipped board's 2 player score scene.
    public void PlayTwoPlayer()
    {
        EquippedBoard().LoadTwoPlayer();
    }

    // Gets the BoardInfo of the board the player has equipped.
    private BoardInfo EquippedBoard()
    {
        GameObject gameManager = GameObject.FindGameObjectWithTag("Game Manager");
        int boardIndex = gameManager.GetComponent<GameManager>().GetCurrentEquippedBoardIndex();
        return gameManager.GetComponent<BoardCollection>().boards[boardIndex].GetComponent<BoardInfo>();
    }
}
