/*
 * Spawns the die chosen in the Game Manager, throws it when the UI asks, and reads its result when
 * it settles. The die prefab comes from DiceCollection at the index given by GameManager. A prefab
 * of face markers is attached to the die so that the markers turn with it. Once the rigidbody is
 * still and a second has passed, the highest marker is taken as the result. The camera aim, the
 * score highlighter and the roll panel are then moved or shown for that result. Time is sped up
 * while the die is moving.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RollDieSceneMgr : MonoBehaviour {
    public GameObject diceSideEmptiesPrefab;
    public GameObject camTargetParentTransform;
    public GameObject rollUIPanel;
    public GameObject closeAgentTarget;
    public GameObject farAgentTarget;
    public TrackTarget trackTargetScript;
    public LookAtTarget lookAtTargetScript;
    public CopyTargetPos copyPosScript;
    public GameObject scoreHighLighter;
    public Vector3 instantiatePos = Vector3.zero;
    public Vector3 instantiateRot = Vector3.zero;
    /// <summary>
    /// Filled from GetComponentsInChildren, so element 0 is the root transform of the marker prefab
    /// itself, followed by its children.
    /// </summary>
    private Transform[] diceSideEmpties;
    private RigidBodyScript rbScript;
    private bool tossedDie = false;

    private Rigidbody rb;
    private float tossTime;
    private GameObject dieInstance;

    void Start () {
        GameManager gameScript = GameObject.FindGameObjectWithTag ("Game Manager").GetComponent<GameManager> ();
        DiceCollection diceColScript = gameScript.GetComponent<DiceCollection> ();
        int dieIndex = gameScript.GetDieOneIndex ();

        Quaternion instantRot = Quaternion.Euler (instantiateRot);
        dieInstance = Instantiate(diceColScript.diceCollection [dieIndex], instantiatePos, Quaternion.identity);
        // The markers are created at the die's identity rotation and parented before the die is
        // turned by instantiateRot, so they keep the same offsets from the die's faces whatever
        // start rotation is set.
        GameObject instanceEmpties = Instantiate(diceSideEmptiesPrefab, dieInstance.transform.position, dieInstance.transform.rotation);
        diceSideEmpties = instanceEmpties.GetComponentsInChildren<Transform> ();
        instanceEmpties.transform.SetParent (dieInstance.transform);
        dieInstance.transform.rotation = instantRot;

        rbScript = dieInstance.GetComponent<RigidBodyScript> ();
        rb = dieInstance.GetComponent<Rigidbody> ();

        copyPosScript.SetTarget (dieInstance.transform);
        lookAtTargetScript.SetTarget (dieInstance.transform);

        scoreHighLighter.SetActive (false);
    }

    void Update () {
        if (tossedDie) {
            // The die only counts as settled when the velocity is exactly zero. Time.time is
            // scaled time, so at the 2.5 time scale the one-second wait lasts about 0.4 real
            // seconds.
            if (rb.velocity == Vector3.zero) {
                if (Time.time > (tossTime + 1f)) {
                    Time.timeScale = 1;
                    tossedDie = false;
                    DetermineTopSideOfDie ();
                }
            }
        }

        if (Input.GetKeyDown (KeyCode.Escape)) {
            // timeScale stays in effect across scene loads, so it is set back to 1 before leaving.
            Time.timeScale = 1;
            SceneManager.LoadScene ("Main Menu");
        }
    }

    public void TossDie () {
        trackTargetScript.SetTarget (farAgentTarget);
        scoreHighLighter.SetActive (false);
        rbScript.RandomToss ();
        tossedDie = true;
        tossTime = Time.time;
        rollUIPanel.SetActive (false);
        // Undone in Update once the result is read, or when Escape is pressed.
        Time.timeScale = 2.5f;
    }

    public void MainMenuPressed () {
        SceneManager.LoadScene ("Main Menu");
    }

    void DetermineTopSideOfDie () {
        int topSideIndex = 0;
        // The search starts from y = 0, so markers below that height are never chosen. If none is
        // above it, index 0 (the root of the marker prefab) is used.
        float dieSideY = 0f;
        trackTargetScript.SetTarget (closeAgentTarget);
        for (int i = 0; i < diceSideEmpties.Length; i++) {
            if (diceSideEmpties [i].position.y > dieSideY) {
                dieSideY = diceSideEmpties [i].position.y;
                topSideIndex = i;
            }
        }
        SetCameraNavTargetRotation (topSideIndex);
        scoreHighLighter.transform.position = diceSideEmpties [topSideIndex].transform.position;
        scoreHighLighter.transform.rotation = diceSideEmpties [topSideIndex].transform.rotation;
        scoreHighLighter.SetActive (true);
        rollUIPanel.SetActive (true);
    }

    void SetCameraNavTargetRotation (int dieSide) {
        camTargetParentTransform.transform.rotation = diceSideEmpties [dieSide].rotation;
    }
}
