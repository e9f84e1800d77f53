/*
 * Shows or hides a debug panel and clears its text; Start hides the panel, so it stays hidden
 * until ShowDebugPanel is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DebugPanel : MonoBehaviour {

    public Text debugText;
    public GameObject debugPanel;

	public void Start () {
        HideDebug();
	}
	
	public void ShowDebugPanel () {
        debugPanel.SetActive(true);
	}

    public void HideDebug() {
        debugPanel.SetActive(false);
    }

    public void ClearConsole() {
        debugText.text = string.Empty;
    }
}
