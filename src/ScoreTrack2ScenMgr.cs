/*
 * Tracks two players' scores on a pair of display dice and turns each die to the face matching its
 * score. Start spawns both dice from DiceCollection, removes their physics components and loads
 * the starting score. Each score button changes a score and calls SelectDie1TargetRotation or
 * SelectDie2TargetRotation. That method maps the score onto a face marker, stops any running roll
 * and starts a coroutine that turns the die until a highlighter appears. When a score drops to
 * zero, the shared zeroHealthReached flag stops all further rolls for both dice. A death coroutine
 * then turns the die, spawns an effect, hides the die, vibrates and opens the game over panel
 * through TwoPlayerUI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScoreTrack2ScenMgr : MonoBehaviour {
    /// <summary>
    /// Index n-1 holds the marker whose rotation is used for a score with remainder n mod 20, and
    /// index 19 is also used for nonzero multiples of 20. The switch reads indices 0 to 19, so at
    /// least 20 entries are needed. dice2SideEmpties follows the same layout.
    /// </summary>
    public GameObject[] dice1SideEmpties;
    public Vector3 p1instantiatePos = Vector3.zero;
    public Vector3 p1instantiateRot = Vector3.zero;
    public GameObject[] dice2SideEmpties;
    public Vector3 p2instantiatePos = Vector3.zero;
    public Vector3 p2instantiateRot = Vector3.zero;
    /// <summary>
    /// Degrees per second for RotateTowards. For example, 100 at 60 fps is about 1.67 degrees per
    /// frame, so a half turn of 180 degrees takes about 1.8 seconds.
    /// </summary>
    public float rotateSpeed = 100;
    public GameObject die1DeathPrefab;
    public GameObject die2DeathPrefab;
    public GameObject player1Highlighter;
    public GameObject player2Highlighter;
    private Quaternion die1TargetRotation;
    private Quaternion die2TargetRotation;
    /// <summary>
    /// Shared by both players: once either one reaches zero, neither die starts another roll
    /// coroutine.
    /// </summary>
    private bool zeroHealthReached = false;
    private int player1Score = 20;
    private int player2Score = 20;
    private GameObject p1DieInstance;
    private GameObject p2DieInstance;
    private TwoPlayerUI sceneUI;
    /// <summary>
    /// Kept so that a new score change can stop the running turn before starting another, and so
    /// that a death can stop it.
    /// </summary>
    private Coroutine die1RollRoutine;
    private Coroutine die2RollRoutine;

    void Start () {
        GameManager gameScript = GameObject.FindGameObjectWithTag ("Game Manager").GetComponent<GameManager> ();
        sceneUI = GameObject.FindGameObjectWithTag ("Play UI").GetComponent<TwoPlayerUI> ();

        DiceCollection diceColScript = gameScript.GetComponent<DiceCollection> ();
        int d1Index = gameScript.GetDieOneIndex ();
        int d2Index = gameScript.GetDieTwoIndex ();

        Quaternion d1rot = Quaternion.Euler (p1instantiateRot);
        p1DieInstance = Instantiate(diceColScript.diceCollection [d1Index], p1instantiatePos, Quaternion.identity);
        p1DieInstance.transform.rotation = d1rot;
        // Removing these leaves the dice as display-only models that only the coroutines below
        // rotate. Destroy takes effect at the end of the frame.
        Destroy (p1DieInstance.GetComponent<RigidBodyScript> ());
        Destroy (p1DieInstance.GetComponent<Rigidbody> ());
        Destroy (p1DieInstance.GetComponent<Collider> ());

        Quaternion d2rot = Quaternion.Euler (p2instantiateRot);
        p2DieInstance = Instantiate(diceColScript.diceCollection [d2Index], p2instantiatePos, Quaternion.identity);
        p2DieInstance.transform.rotation = d2rot;
        Destroy (p2DieInstance.GetComponent<RigidBodyScript> ());
        Destroy (p2DieInstance.GetComponent<Rigidbody> ());
        Destroy (p2DieInstance.GetComponent<Collider> ());

        // Both players start from the same value, which replaces the field defaults of 20.
        player1Score = gameScript.GetStartingScore ();
        player2Score = gameScript.GetStartingScore ();

        UpdatePlayer1ScoreText ();
        UpdatePlayer2ScoreText ();
        // Sets each die's first target from the starting score and begins turning it there.
        SelectDie1TargetRotation ();
        SelectDie2TargetRotation ();
    }

    public void HideDice () {
        p1DieInstance.SetActive (false);
        p2DieInstance.SetActive (false);
    }

    public void ShowDice () {
        p1DieInstance.SetActive (true);
        p2DieInstance.SetActive (true);
    }

    public void PlayP1ScoreHighlighter () {
        // This is Unity's object truth test, so it is also false once CheckPlayer1Dead has
        // destroyed the highlighter.
        if (player1Highlighter) {
            player1Highlighter.SetActive (true);
        }
    }

    public void PlayP2ScoreHighlighter () {
        if (player2Highlighter) {
            player2Highlighter.SetActive (true);
        }
    }

    public void StopP1ScoreHighlighter () {
        if (player1Highlighter) {
            player1Highlighter.SetActive (false);
        }
    }

    public void StopP2ScoreHighlighter () {
        if (player2Highlighter) {
            player2Highlighter.SetActive (false);
        }
    }

    /// <summary>
    /// There is no upper limit. For example, 21 selects the same marker as 1 because the switch
    /// uses the score mod 20.
    /// </summary>
    public void P1GoUp1 () {
        player1Score++;
        SelectDie1TargetRotation ();
    }

    public void P1GoDown1 () {
        // The death check runs on the raw score, before the clamp. The clamp to 1 then makes
        // SelectDie1TargetRotation aim at marker index 0, which is the rotation that
        // Die1DeathSequence waits for.
        player1Score--;
        CheckPlayer1Dead ();
        if (player1Score < 1) player1Score = 1;
        SelectDie1TargetRotation ();
    }

    public void P2GoUp1 () {
        player2Score++;
        SelectDie2TargetRotation ();
    }

    public void P2GoDown1 () {
        player2Score--;
        CheckPlayer2Dead ();
        if (player2Score < 1) player2Score = 1;
        SelectDie2TargetRotation ();
    }

    public void P1GoUp5 () {
        player1Score += 5;
        SelectDie1TargetRotation ();
    }

    public void P1GoDown5 () {
        player1Score -= 5;
        CheckPlayer1Dead ();
        if (player1Score < 1) player1Score = 1;
        SelectDie1TargetRotation ();
    }

    public void P2GoUp5 () {
        player2Score += 5;
        SelectDie2TargetRotation ();
    }

    public void P2GoDown5 () {
        player2Score -= 5;
        CheckPlayer2Dead ();
        if (player2Score < 1) player2Score = 1;
        SelectDie2TargetRotation ();
    }

    /// <summary>
    /// Runs only at zero or below. It sets the shared flag first, so the SelectDie1TargetRotation
    /// that follows in the caller starts no roll. The death coroutine runs up to its first yield
    /// inside this call, while die1TargetRotation still holds the old target.
    /// </summary>
    void CheckPlayer1Dead () {
        if (player1Score <= 0) {
            zeroHealthReached = true;
            sceneUI.HideScoreButtonsPanel ();
            if (die1RollRoutine != null) StopCoroutine (die1RollRoutine);
            Destroy (player1Highlighter);
            StartCoroutine (Die1DeathSequence ());
        }
    }

    void CheckPlayer2Dead () {
        if (player2Score <= 0) {
            zeroHealthReached = true;
            sceneUI.HideScoreButtonsPanel ();
            if (die2RollRoutine != null) StopCoroutine (die2RollRoutine);
            Destroy (player2Highlighter);
            StartCoroutine (Die2DeathSequence ());
        }
    }

    /// <summary>
    /// Turns die 1 a bounded step each frame toward die1TargetRotation. It ends when the rotations
    /// compare equal, which Unity's Quaternion equality treats as approximately equal.
    /// </summary>
    IEnumerator RollDie1ToTargetRotation () {
        StopP1ScoreHighlighter ();
        while (p1DieInstance.transform.rotation != die1TargetRotation) {
            p1DieInstance.transform.rotation = Quaternion.RotateTowards (p1DieInstance.transform.rotation, die1TargetRotation, rotateSpeed * Time.deltaTime);
            float rotAmount = Quaternion.Angle (p1DieInstance.transform.rotation, die1TargetRotation);
            // Within 5 degrees the die snaps to the target and the highlighter appears, which ends
            // the loop on the next check. The activeSelf test makes sure this happens only once
            // per roll.
            if (player1Highlighter && !player1Highlighter.activeSelf && rotAmount < 5f) {
                PlayP1ScoreHighlighter ();
                p1DieInstance.transform.rotation = die1TargetRotation;
            }
            yield return null;
        }
        // Covers a roll that was already at its target, where the loop body never ran.
        if (player1Highlighter && !player1Highlighter.activeSelf) PlayP1ScoreHighlighter ();
    }

    IEnumerator RollDie2ToTargetRotation () {
        StopP2ScoreHighlighter ();
        while (p2DieInstance.transform.rotation != die2TargetRotation) {
            p2DieInstance.transform.rotation = Quaternion.RotateTowards (p2DieInstance.transform.rotation, die2TargetRotation, rotateSpeed * Time.deltaTime);
            float rotAmount = Quaternion.Angle (p2DieInstance.transform.rotation, die2TargetRotation);
            if (player2Highlighter && !player2Highlighter.activeSelf && rotAmount < 5f) {
                PlayP2ScoreHighlighter ();
                p2DieInstance.transform.rotation = die2TargetRotation;
            }
            yield return null;
        }
        if (player2Highlighter && !player2Highlighter.activeSelf) PlayP2ScoreHighlighter ();
    }

    /// <summary>
    /// Refreshes the score text, stops any turn in progress, picks the target marker and, unless
    /// someone has reached zero, starts a fresh turn.
    /// </summary>
    void SelectDie1TargetRotation () {
        UpdatePlayer1ScoreText ();
        if (die1RollRoutine != null) StopCoroutine (die1RollRoutine);

        // Remainders 1 to 19 pick index remainder-1. For example, 25 gives 5, which is index 4,
        // and 40 gives 0, which is index 19.
        switch (player1Score % 20) {
            case 0:
                // A score of exactly 0 uses marker 0, while 20, 40 and so on use marker 19.
                if (player1Score == 0) die1TargetRotation = dice1SideEmpties [1-1].transform.rotation;
                else die1TargetRotation = dice1SideEmpties [20-1].transform.rotation;
                break;
            case 1:
                die1TargetRotation = dice1SideEmpties [1-1].transform.rotation;
                break;
            case 2:
                die1TargetRotation = dice1SideEmpties [2-1].transform.rotation;
                break;
            case 3:
                die1TargetRotation = dice1SideEmpties [3-1].transform.rotation;
                break;
            case 4:
                die1TargetRotation = dice1SideEmpties [4-1].transform.rotation;
                break;
            case 5:
                die1TargetRotation = dice1SideEmpties [5-1].transform.rotation;
                break;
            case 6:
                die1TargetRotation = dice1SideEmpties [6-1].transform.rotation;
                break;
            case 7:
                die1TargetRotation = dice1SideEmpties [7-1].transform.rotation;
                break;
            case 8:
                die1TargetRotation = dice1SideEmpties [8-1].transform.rotation;
                break;
            case 9:
                die1TargetRotation = dice1SideEmpties [9-1].transform.rotation;
                break;
            case 10:
                die1TargetRotation = dice1SideEmpties [10-1].transform.rotation;
                break;
            case 11:
                die1TargetRotation = dice1SideEmpties [11-1].transform.rotation;
                break;
            case 12:
                die1TargetRotation = dice1SideEmpties [12-1].transform.rotation;
                break;
            case 13:
                die1TargetRotation = dice1SideEmpties [13-1].transform.rotation;
                break;
            case 14:
                die1TargetRotation = dice1SideEmpties [14-1].transform.rotation;
                break;
            case 15:
                die1TargetRotation = dice1SideEmpties [15-1].transform.rotation;
                break;
            case 16:
                die1TargetRotation = dice1SideEmpties [16-1].transform.rotation;
                break;
            case 17:
                die1TargetRotation = dice1SideEmpties [17-1].transform.rotation;
                break;
            case 18:
                die1TargetRotation = dice1SideEmpties [18-1].transform.rotation;
                break;
            case 19:
                die1TargetRotation = dice1SideEmpties [19-1].transform.rotation;
                break;
            case 20:
                die1TargetRotation = dice1SideEmpties [20-1].transform.rotation;
                break;
            // Reached only for a negative remainder, such as -5 % 20, which is -5 in C#. The Down
            // methods clamp to at least 1 before calling this method.
            default:
                die1TargetRotation = dice1SideEmpties [20-1].transform.rotation;
                break;
        }
        // After a death, only the target is updated, for the death coroutine to use.
        if (!zeroHealthReached) die1RollRoutine = StartCoroutine (RollDie1ToTargetRotation ());
    }

    /// <summary>
    /// Same mapping and flow as SelectDie1TargetRotation, applied to player 2's score, markers and
    /// roll coroutine.
    /// </summary>
    void SelectDie2TargetRotation () {
        UpdatePlayer2ScoreText ();
        if (die2RollRoutine != null) StopCoroutine (die2RollRoutine);

        switch (player2Score % 20) {
            case 0:
                if (player2Score == 0) die2TargetRotation = dice2SideEmpties [1-1].transform.rotation;
                else die2TargetRotation = dice2SideEmpties [20-1].transform.rotation;
                break;
            case 1:
                die2TargetRotation = dice2SideEmpties [1-1].transform.rotation;
                break;
            case 2:
                die2TargetRotation = dice2SideEmpties [2-1].transform.rotation;
                break;
            case 3:
                die2TargetRotation = dice2SideEmpties [3-1].transform.rotation;
                break;
            case 4:
                die2TargetRotation = dice2SideEmpties [4-1].transform.rotation;
                break;
            case 5:
                die2TargetRotation = dice2SideEmpties [5-1].transform.rotation;
                break;
            case 6:
                die2TargetRotation = dice2SideEmpties [6-1].transform.rotation;
                break;
            case 7:
                die2TargetRotation = dice2SideEmpties [7-1].transform.rotation;
                break;
            case 8:
                die2TargetRotation = dice2SideEmpties [8-1].transform.rotation;
                break;
            case 9:
                die2TargetRotation = dice2SideEmpties [9-1].transform.rotation;
                break;
            case 10:
                die2TargetRotation = dice2SideEmpties [10-1].transform.rotation;
                break;
            case 11:
                die2TargetRotation = dice2SideEmpties [11-1].transform.rotation;
                break;
            case 12:
                die2TargetRotation = dice2SideEmpties [12-1].transform.rotation;
                break;
            case 13:
                die2TargetRotation = dice2SideEmpties [13-1].transform.rotation;
                break;
            case 14:
                die2TargetRotation = dice2SideEmpties [14-1].transform.rotation;
                break;
            case 15:
                die2TargetRotation = dice2SideEmpties [15-1].transform.rotation;
                break;
            case 16:
                die2TargetRotation = dice2SideEmpties [16-1].transform.rotation;
                break;
            case 17:
                die2TargetRotation = dice2SideEmpties [17-1].transform.rotation;
                break;
            case 18:
                die2TargetRotation = dice2SideEmpties [18-1].transform.rotation;
                break;
            case 19:
                die2TargetRotation = dice2SideEmpties [19-1].transform.rotation;
                break;
            case 20:
                die2TargetRotation = dice2SideEmpties [20-1].transform.rotation;
                break;
            default:
                die2TargetRotation = dice2SideEmpties [20-1].transform.rotation;
                break;
        }
        if (!zeroHealthReached) die2RollRoutine = StartCoroutine (RollDie2ToTargetRotation ());
    }

    /// <summary>
    /// Runs once per death. It keeps turning die 1 toward die1TargetRotation until the die matches
    /// marker 0, then plays the ending.
    /// </summary>
    IEnumerator Die1DeathSequence () {
        //below statement will pause scoreboard activities
        zeroHealthReached = true;
        // The loop ends only because the caller's clamp to 1 has already set die1TargetRotation to
        // marker 0's rotation.
        while (p1DieInstance.transform.rotation != dice1SideEmpties [0].transform.rotation) {
            p1DieInstance.transform.rotation = Quaternion.RotateTowards (p1DieInstance.transform.rotation, die1TargetRotation, rotateSpeed * Time.deltaTime);
            yield return null;
        }
        if (die1DeathPrefab) {
            // The effect is placed under the die, with Y forced to 0, as player 2's is.
            Vector3 pos = new Vector3 (p1DieInstance.transform.position.x, 0f, p1DieInstance.transform.position.z);
            GameObject instance = Instantiate (die1DeathPrefab, pos, Quaternion.identity);
            // Each renderer of the effect gets the die's material, so the effect matches the die's
            // look.
            Renderer[] rends = instance.GetComponentsInChildren<Renderer> ();
            foreach (Renderer rend in rends) {
                rend.material = p1DieInstance.GetComponent<Renderer> ().material;
            }
        }
        p1DieInstance.SetActive (false);
        Handheld.Vibrate ();
        // WaitForSeconds uses scaled time, so the game over panel appears 1.5 game seconds after
        // the die is hidden.
        yield return new WaitForSeconds (1.5f);
        sceneUI.ShowGameOverPanel ();
    }

    /// <summary>
    /// Mirrors Die1DeathSequence for player 2, turning toward marker 0 of dice2SideEmpties.
    /// </summary>
    IEnumerator Die2DeathSequence () {
        if (die2RollRoutine != null) StopCoroutine (die2RollRoutine);
        //below statement will pause scoreboard activities
        zeroHealthReached = true;
        while (p2DieInstance.transform.rotation != dice2SideEmpties [0].transform.rotation) {
            p2DieInstance.transform.rotation = Quaternion.RotateTowards (p2DieInstance.transform.rotation, die2TargetRotation, rotateSpeed * Time.deltaTime);
            yield return null;
        }
        if (die2DeathPrefab) {
            Vector3 pos = new Vector3 (p2DieInstance.transform.position.x, 0f, p2DieInstance.transform.position.z);
            GameObject instance = Instantiate (die2DeathPrefab, pos, Quaternion.identity);
            Renderer[] rends = instance.GetComponentsInChildren<Renderer> ();
            foreach (Renderer rend in rends) {
                rend.material = p2DieInstance.GetComponent<Renderer> ().material;
            }
        }
        p2DieInstance.SetActive (false);
        Handheld.Vibrate ();
        yield return new WaitForSeconds (1.5f);
        sceneUI.ShowGameOverPanel ();
    }

    /// <summary>
    /// Sends the current score to TwoPlayerUI. SelectDie1TargetRotation calls this on every change,
    /// so the text also shows the clamped value.
    /// </summary>
    void UpdatePlayer1ScoreText () {
        sceneUI.UpdatePlayer1ScoreText (player1Score);
    }

    void UpdatePlayer2ScoreText () {
        sceneUI.UpdatePlayer2ScoreText (player2Score);
    }

    /// <summary>
    /// Returns the stored score, which is never below 1 after any Down method has run.
    /// </summary>
    public int GetPlayer1Score () {
        return player1Score;
    }

    public int GetPlayer2Score () {
        return player2Score;
    }
}
