using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Single-player score track: shows the score as a face of a die, rotates the die to the face for
/// each new score, and runs the death sequence at zero.
/// </summary>
public class ScoreTrack1SceneMgr : MonoBehaviour
{
    public Text extraScoreText;
    private GameObject scoreHighlighter;
    /// <summary>
    /// Entry i holds the orientation that shows face i+1; SelectTargetRotation reads entries 0 to
    /// 19, so at least 20 are needed.
    /// </summary>
    public GameObject[] diceSideEmpties;                // List of all the empty GameObjects on the die in this scene

    public Vector3 instantiatePos = Vector3.zero;       // The position the die will instantiate at in this scene
    public Vector3 instantiateRot = Vector3.zero;       // The rotation the die will start at in this scene
    private GameObject dieInstance;                     // The die prefab and value that was chosen from the GameManager
                                                        // for Die One
    private Quaternion targetRotation;                   // The target rotation of the die depending on which value side the
                                                         // player indicated they rolled

    private int currentScore = 20;                      // Keeps track of the players current health

    public float rotateSpeed = 100;                     // The speed at which the die will rotate to its new score side

    public GameObject deathPrefab;                      // The prefab that will be spawned when the player has run out of health.
    private bool zeroHealthReached = false;             // Set to true when the player has run out of health.
    private SinglePlayerUI singlePlayerUI;              // Reference to the SinglePlayerUI object.
    private Coroutine rollCoroutine;                    // The currently running roll coroutine, if any.


    // Start is called before the first frame update
    void Start()
    {
        // Get references.
        GameManager gameManager = GameObject.FindGameObjectWithTag("Game Manager").GetComponent<GameManager>();
        singlePlayerUI = GameObject.FindGameObjectWithTag("Play UI").GetComponent<SinglePlayerUI>();
        scoreHighlighter = GameObject.FindGameObjectWithTag("1 Player Score HL");

        // Create the Die in the first value side
        DiceCollection diceCol = gameManager.GetComponent<DiceCollection>();
        int currentDieIndex = gameManager.GetDieOneIndex();
        Quaternion instantiateRotation = Quaternion.Euler(instantiateRot);
        // Spawned with identity rotation and turned just after, so it starts at instantiateRot.
        dieInstance = Instantiate(diceCol.diceCollection[currentDieIndex], instantiatePos, Quaternion.identity);

        // Set the rotation of that Die and remove its physics components.
        dieInstance.transform.rotation = instantiateRotation;
        Destroy(dieInstance.GetComponent<RigidBodyScript>());
        Destroy(dieInstance.GetComponent<Rigidbody>());
        // Display only: with physics and collider gone, only this script moves the die.
        Destroy(dieInstance.GetComponent<Collider>());

        // Set the current score to the starting score.
        currentScore = gameManager.GetStartingScore();

        // Update player current score sum in the game scene.
        UpdateScoreText();

        // Stop the highlighter on the current score from flashing.
        StopScoreCounterHighlight();

        // Roll the die to the side matching the starting score.
        SelectTargetRotation();
    }

    // Start the flashing of the highlighter on the current score.
    private void StartScoreCounterHighlight()
    {
        scoreHighlighter.SetActive(true);
    }

    // Stop the flashing of the highlighter on the current score.
    private void StopScoreCounterHighlight()
    {
        scoreHighlighter.SetActive(false);
    }

    // Add 5 to the current score.
    public void GoUp5()
    {
        // No upper limit; higher scores wrap onto the faces, so 25 shows face 5.
        currentScore += 5;
        SelectTargetRotation();
    }

    // Add 1 to the current score.
    public void GoUp1()
    {
        currentScore += 1;
        SelectTargetRotation();
    }

    // Subtract 5 from the current score.
    public void GoDown5()
    {
        currentScore -= 5;
        // CheckDead runs before the clamp so a drop to 0 or below still triggers death; the clamp
        // then keeps the stored score at 1 or more.
        CheckDead();

        // Create a minimum score of 1 in case the previous if statement doesn't catch it.
        if (currentScore < 1)
            currentScore = 1;
        SelectTargetRotation();
    }

    // Subtract 1 from the current score.
    public void GoDown1()
    {
        currentScore -= 1;
        // Same order as GoDown5: death check first, then the clamp.
        CheckDead();

        // Create a minimum score of 1 in case the previous if statement doesn't catch it.
        if (currentScore < 1)
            currentScore = 1;
        SelectTargetRotation();
    }

    // Determine if the player's health has hit zero.
    private void CheckDead()
    {
        if (currentScore <= 0)
        {
            // Set before SelectTargetRotation runs, so no new roll starts over the death sequence.
            zeroHealthReached = true;
            singlePlayerUI.HideScoreButtonsPanel();
            // Destroyed here, which is why RollToTargetRotation tests scoreHighlighter before
            // using it.
            Destroy(scoreHighlighter);
            StartCoroutine(DeathSequence());
        }
    }

    // Selects the target rotation of the die based on the current score value.
    // The switch statement simply determines which side should be up.
    // After the rotation has been determined, start the roll rotation coroutine.
    private void SelectTargetRotation()
    {
        // Only one roll runs at a time; a new score change restarts it toward the new face.
        if (rollCoroutine != null)
            StopCoroutine(rollCoroutine);

        // Update player current score sum in the game scene.
        UpdateScoreText();

        // Faces repeat every 20: score 23 gives 3 and entry 2; score 40 gives 0 and entry 19.
        switch (currentScore % 20)
        {
            case 0:
                // If the number is divisible by 20 but the currentValue is zero,
                // set targetRotation to Side1 side of the die.
                if (currentScore == 0)
                {
                    targetRotation = diceSideEmpties[0].transform.rotation;
                }
                // Otherwise, set targetRotation to Side20 side of the die.
                else
                {
                    targetRotation = diceSideEmpties[19].transform.rotation;
                }
                break;
            case 1:
                targetRotation = diceSideEmpties[0].transform.rotation;
                break;
            case 2:
                targetRotation = diceSideEmpties[1].transform.rotation;
                break;
            case 3:
                targetRotation = diceSideEmpties[2].transform.rotation;
                break;
            case 4:
                targetRotation = diceSideEmpties[3].transform.rotation;
                break;
            case 5:
                targetRotation = diceSideEmpties[4].transform.rotation;
                break;
            case 6:
                targetRotation = diceSideEmpties[5].transform.rotation;
                break;
            case 7:
                targetRotation = diceSideEmpties[6].transform.rotation;
                break;
            case 8:
                targetRotation = diceSideEmpties[7].transform.rotation;
                break;
            case 9:
                targetRotation = diceSideEmpties[8].transform.rotation;
                break;
            case 10:
                targetRotation = diceSideEmpties[9].transform.rotation;
                break;
            case 11:
                targetRotation = diceSideEmpties[10].transform.rotation;
                break;
            case 12:
                targetRotation = diceSideEmpties[11].transform.rotation;
                break;
            case 13:
                targetRotation = diceSideEmpties[12].transform.rotation;
                break;
            case 14:
                targetRotation = diceSideEmpties[13].transform.rotation;
                break;
            case 15:
                targetRotation = diceSideEmpties[14].transform.rotation;
                break;
            case 16:
                targetRotation = diceSideEmpties[15].transform.rotation;
                break;
            case 17:
                targetRotation = diceSideEmpties[16].transform.rotation;
                break;
            case 18:
                targetRotation = diceSideEmpties[17].transform.rotation;
                break;
            case 19:
                targetRotation = diceSideEmpties[18].transform.rotation;
                break;
            case 20:
                targetRotation = diceSideEmpties[19].transform.rotation;
                break;
            // A negative score gives a negative remainder in C# and lands here; -3 % 20 is -3.
            default:
                targetRotation = diceSideEmpties[19].transform.rotation;
                break;
        }
        if(!zeroHealthReached)
            rollCoroutine = StartCoroutine(RollToTargetRotation());
    }

    // Rolls the die to face the new target rotation. Highlight the flashing
    // score counter when the rotation is complete and the player counter
    // numbers have been flashed on screen.
    IEnumerator RollToTargetRotation()
    {
        StopScoreCounterHighlight();
        // Unity's quaternion comparison allows a tiny tolerance, and the snap below ends the loop
        // once within 5 degrees.
        while(dieInstance.transform.rotation != targetRotation)
        {
            dieInstance.transform.rotation = Quaternion.RotateTowards(
                dieInstance.transform.rotation, targetRotation, rotateSpeed * Time.deltaTime);
            float rotationDifference = Quaternion.Angle(dieInstance.transform.rotation, targetRotation);
            // Within 5 degrees the die snaps to the target and the highlighter starts once.
            if(scoreHighlighter && !scoreHighlighter.activeSelf && rotationDifference < 5f)
            {
                StartScoreCounterHighlight();
                dieInstance.transform.rotation = targetRotation;
            }
            yield return null;
        }
        // Start the Highlight afterwards to account for the rare occurance that the rotational
        // speed is too quick to catch up with the condition that is supposted to eventually
        // start the Highlighter.
        if(scoreHighlighter && !scoreHighlighter.activeSelf)
            StartScoreCounterHighlight();
    }

    // This coroutine is started when the player has reached zero health.
    // It roles the die to the zero value and once that is reached, kick off
    // screen animation effects and show the game over panel.
    private IEnumerator DeathSequence()
    {
        // Disable the Menu button during the death sequence.
        singlePlayerUI.DisableMenuButton();

        // Stop Die rolling coroutine to avoid errors and also because it's not needed now.
        if (rollCoroutine != null)
            StopCoroutine(rollCoroutine);


        // The player has reached zero health, so stop the highlighter from flashing
        // and roll the die back to the first side before ending the game.
        StopScoreCounterHighlight();
        zeroHealthReached = true;
        while (dieInstance.transform.rotation != diceSideEmpties[0].transform.rotation)
        {
            dieInstance.transform.rotation = Quaternion.RotateTowards(dieInstance.transform.rotation,
                targetRotation, rotateSpeed * Time.deltaTime);
            yield return null;
        }
        if (deathPrefab)
        {
            // The effect is placed under the die, with Y forced to 0.
            Vector3 pos = new Vector3(dieInstance.transform.position.x, 0f, dieInstance.transform.position.z);
            GameObject newPrefab = Instantiate(deathPrefab, pos, Quaternion.identity);
            Renderer[] newPrefabRenderer = newPrefab.GetComponentsInChildren<Renderer>();
            foreach (Renderer r in newPrefabRenderer)
            {
                // Each renderer gets the die's material so the effect matches the die.
                r.material = dieInstance.GetComponent<Renderer>().material;
            }
        }
        // Handheld.Vibrate only has an effect on handheld devices.
        Handheld.Vibrate();
        dieInstance.SetActive(false);
        // The Game Over panel appears 1.5 seconds after the die is hidden.
        yield return new WaitForSeconds(1.5f);

        // Show the Game Over panel.
        singlePlayerUI.ShowGameOverPanel();
    }

    // Updates the UI score text with the current score.
    private void UpdateScoreText()
    {
        singlePlayerUI.UpdateScoreText(currentScore);
    }

    // Hides the score counter highlighter and the Die.
    // Used by the SinglePlayerUI class to hide them en masse.
    public void HideDieAndHighlighter()
    {
        dieInstance.SetActive(false);
        scoreHighlighter.SetActive(false);
    }

    // Shows the score counter highlighter and the Die.
    // Used by the SinglePlayerUI class to display them en masse.
    public void ShowDieAndHighlighter()
    {
        dieInstance.SetActive(true);
        scoreHighlighter.SetActive(true);
    }

    // Returns the value of currentScore.
    public int GetCurrentScore()
    {
        return currentScore;
    }
}
