/*
 * Builds the game's content in code. Register makes the dice, boards, side-empties and death-shard
 * assets once and marks each as a prefab, so they never go live. It then registers a scene builder
 * closure for the main menu and three for each board. Each builder creates its objects with Make
 * or Hidden and fills the scripts' public fields the way scene references would be set.
 * FaceDirections is shared by SideEmpties, DeathShards and FaceTurns, so a die's face numbers
 * agree across the roll and score scenes.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// The game's prefab assets and scenes, laid out as the scene files would lay them out, with blank
// placeholders for the art. One builder per kind of scene, registered for each board.
public static class Scenes
{
    // The d20's face directions: face N is FaceDirections[N - 1], opposite faces add up to 21.
    public static readonly Vector3[] FaceDirections = MakeFaceDirections();

    /// <summary>
    /// Every builder captures the same asset arrays and objects, so all boards share one
    /// side-empties and one death-shards prefab.
    /// </summary>
    public static void Register()
    {
        // Only Lava passes emission colours, so it alone gets an EmissionColorCycle. The credit
        // costs are 1, 1 and 2.
        GameObject[] dice = { Die("Classic", 1), Die("Lava", 1, new Color(1f, 0f, 0f), new Color(1f, 0.5f, 0f), new Color(1f, 1f, 0f)), Die("Frost", 2) };
        GameObject[] boards = { Board("Classic"), Board("Neon") };
        GameObject sideEmpties = SideEmpties();
        GameObject deathShards = DeathShards();

        // The builder runs again on every load of the menu, creating fresh objects each time.
        EngineHost.RegisterScene("Main Menu", () => MainMenu(dice, boards));
        // Each board adds three scenes named from its board name, for example "Classic Roll Die",
        // "Classic 1 Player" and "Classic 2 Player". That makes six scenes plus the menu.
        foreach (BoardInfo board in boards.Select(b => b.GetComponent<BoardInfo>()))
        {
            EngineHost.RegisterScene(board.rollSceneName, () => RollDie(sideEmpties));
            EngineHost.RegisterScene(board.singlePlayerScoreSceneName, () => OnePlayer(deathShards));
            EngineHost.RegisterScene(board.TwoPlayerScoreSceneName, () => TwoPlayer(deathShards));
        }
    }

    private static GameObject Die(string name, int creditCost, params Color[] emissionColors)
    {
        GameObject die = new GameObject(name);
        die.AddComponent<DieInfo>().creditCost = creditCost;
        die.AddComponent<Rigidbody>();
        die.AddComponent<RigidBodyScript>();
        die.AddComponent<Collider>();
        // The material is named after the die, so Program's show output can tell the dice apart.
        die.AddComponent<Renderer>().material = new Material { name = name };
        if (emissionColors.Length > 0)
        {
            die.AddComponent<EmissionColorCycle>().colors = emissionColors;
        }
        // MarkPrefab only covers the hierarchy as it stands, so it comes after every component is
        // added. Only copies made by Instantiate ever wake.
        EngineHost.MarkPrefab(die);
        return die;
    }

    private static GameObject Board(string name)
    {
        GameObject board = new GameObject(name);
        BoardInfo info = board.AddComponent<BoardInfo>();
        info.boardName = name;
        info.boardImage = new Sprite { name = name };
        info.rollSceneName = name + " Roll Die";
        info.singlePlayerScoreSceneName = name + " 1 Player";
        info.TwoPlayerScoreSceneName = name + " 2 Player";
        EngineHost.MarkPrefab(board);
        return board;
    }

    // A root with "Side1" to "Side20" at the centres of the faces, each turned to face outward.
    private static GameObject SideEmpties()
    {
        GameObject root = new GameObject("Side Empties");
        for (int i = 0; i < 20; i++)
        {
            // FaceDirections are unit vectors, so each side sits one unit from the centre. Its
            // rotation turns its up axis onto the face's outward direction.
            Make("Side" + (i + 1), root, FaceDirections[i]).transform.rotation = Quaternion.FromToRotation(Vector3.up, FaceDirections[i]);
        }
        EngineHost.MarkPrefab(root);
        return root;
    }

    private static GameObject DeathShards()
    {
        GameObject shards = new GameObject("Death Shards");
        for (int i = 0; i < 4; i++)
        {
            // The four shards sit half a unit out along the first four face directions, each with
            // its own Renderer.
            Make("Shard" + (i + 1), shards, FaceDirections[i] * 0.5f).AddComponent<Renderer>();
        }
        EngineHost.MarkPrefab(shards);
        return shards;
    }

    private static void MainMenu(GameObject[] dice, GameObject[] boards)
    {
        GameObject gameManager = Make("Game Manager", null, Vector3.zero);
        // MainMenuPanels.Start finds this object by the "Game Manager" tag to reach the Purchaser.
        gameManager.tag = "Game Manager";
        gameManager.AddComponent<GameManager>();
        gameManager.AddComponent<DiceCollection>().diceCollection = dice;
        gameManager.AddComponent<BoardCollection>().boards = boards;
        gameManager.AddComponent<Purchaser>();

        GameObject uiPanels = Make("UI Panels", null, Vector3.zero);
        uiPanels.tag = "UI Panels";
        MainMenuPanels panels = uiPanels.AddComponent<MainMenuPanels>();
        panels.saveIcon = Hidden("Save Icon", uiPanels);
        // The save icon and both purchase panels start hidden until the menu or Purchaser turns
        // them on.
        panels.purchaseSuccessPanel = Hidden("Purchase Success Panel", uiPanels);
        panels.purchaseFailPanel = Hidden("Purchase Fail Panel", uiPanels);
        // Parenting the fail text under the fail panel hides it whenever the panel is hidden.
        panels.purchaseFailText = Make("Fail Text", panels.purchaseFailPanel, Vector3.zero).AddComponent<Text>();

        Make("Menu Die", null, new Vector3(0f, 1f, 0f)).AddComponent<MainMenuDie>();

        MainMenuBoard boardMenu = Make("Board Panel", null, Vector3.zero).AddComponent<MainMenuBoard>();
        boardMenu.boardImagePanel = Make("Board Image Panel", boardMenu.gameObject, Vector3.zero);
        boardMenu.currentImage = boardMenu.boardImagePanel.AddComponent<Image>();
        // The board image starts on the first board's sprite.
        boardMenu.currentImage.sprite = boards[0].GetComponent<BoardInfo>().boardImage;

        DebugPanel debug = Make("Debug", null, Vector3.zero).AddComponent<DebugPanel>();
        debug.debugPanel = Make("Debug Panel", debug.gameObject, Vector3.zero);
        debug.debugText = debug.debugPanel.AddComponent<Text>();
        debug.debugText.text = "Debug console";
    }

    private static void RollDie(GameObject sideEmpties)
    {
        RollDieSceneMgr manager = Make("Roll Die Scene Manager", null, Vector3.zero).AddComponent<RollDieSceneMgr>();
        manager.diceSideEmptiesPrefab = sideEmpties;
        manager.instantiatePos = new Vector3(0f, 2f, 0f);

        GameObject cameraTargets = Make("Camera Targets", null, Vector3.zero);
        manager.camTargetParentTransform = cameraTargets;
        manager.copyPosScript = cameraTargets.AddComponent<CopyTargetPos>();
        // Both agent targets are children of Camera Targets, which carries CopyTargetPos, so
        // moving that parent moves both targets together.
        manager.closeAgentTarget = Make("Close Agent Target", cameraTargets, new Vector3(0f, 3f, -3f));
        manager.farAgentTarget = Make("Far Agent Target", cameraTargets, new Vector3(0f, 8f, -8f));

        // The camera gets both TrackTarget and LookAtTarget; each does nothing until it is given a
        // target.
        GameObject mainCamera = Make("Main Camera", null, new Vector3(0f, 5f, -6f));
        manager.trackTargetScript = mainCamera.AddComponent<TrackTarget>();
        manager.lookAtTargetScript = mainCamera.AddComponent<LookAtTarget>();

        manager.rollUIPanel = Make("Roll UI Panel", null, Vector3.zero);
        manager.scoreHighLighter = Make("Score Highlighter", null, Vector3.zero);
        manager.scoreHighLighter.AddComponent<Renderer>();
    }

    private static void OnePlayer(GameObject deathShards)
    {
        ScoreTrack1SceneMgr manager = Make("Score Track Manager", null, Vector3.zero).AddComponent<ScoreTrack1SceneMgr>();
        manager.instantiatePos = new Vector3(0f, 1f, 0f);
        // Each score scene builds its own 20 face turns under the manager instead of using a
        // prefab.
        manager.diceSideEmpties = FaceTurns(manager.gameObject);
        manager.deathPrefab = deathShards;

        GameObject playUI = Make("Play UI", null, Vector3.zero);
        playUI.tag = "Play UI";
        SinglePlayerUI ui = playUI.AddComponent<SinglePlayerUI>();
        ui.scoreTrackMgr = manager;
        ui.scoreText = Make("Score Text", playUI, Vector3.zero).AddComponent<Text>();
        ui.scoreButtonsPanel = Make("Score Buttons Panel", playUI, Vector3.zero);
        ui.menuButton = Make("Menu Button", playUI, Vector3.zero);
        ui.menuPanel = Hidden("Menu Panel", playUI);
        ui.gameOverPanel = Hidden("Game Over Panel", playUI);

        GameObject highlighter = Make("Score Highlighter", null, new Vector3(0f, 2f, 0f));
        // This highlighter is a separate root object carrying its own tag, not a field of the
        // manager.
        highlighter.tag = "1 Player Score HL";
        highlighter.AddComponent<Renderer>();
    }

    private static void TwoPlayer(GameObject deathShards)
    {
        ScoreTrack2ScenMgr manager = Make("Score Track Manager", null, Vector3.zero).AddComponent<ScoreTrack2ScenMgr>();
        // Each die gets its own set of 20 turns, so the manager holds 40 face objects.
        manager.dice1SideEmpties = FaceTurns(manager.gameObject);
        manager.dice2SideEmpties = FaceTurns(manager.gameObject);
        // The two dice sit 1.5 units either side of the centre, with each highlighter one unit
        // above its die.
        manager.p1instantiatePos = new Vector3(-1.5f, 1f, 0f);
        manager.p2instantiatePos = new Vector3(1.5f, 1f, 0f);
        manager.die1DeathPrefab = deathShards;
        manager.die2DeathPrefab = deathShards;
        manager.player1Highlighter = Make("Player 1 Highlighter", null, new Vector3(-1.5f, 2f, 0f));
        manager.player2Highlighter = Make("Player 2 Highlighter", null, new Vector3(1.5f, 2f, 0f));

        GameObject playUI = Make("Play UI", null, Vector3.zero);
        playUI.tag = "Play UI";
        TwoPlayerUI ui = playUI.AddComponent<TwoPlayerUI>();
        ui.scoreTrackMgr = manager;
        ui.player1ScoreText = Make("Player 1 Score Text", playUI, Vector3.zero).AddComponent<Text>();
        ui.player2ScoreText = Make("Player 2 Score Text", playUI, Vector3.zero).AddComponent<Text>();
        ui.scoreButtonsPanel = Make("Score Buttons Panel", playUI, Vector3.zero);
        ui.menuPanel = Hidden("Menu Panel", playUI);
        ui.gameOverPanel = Hidden("Game Over Panel", playUI);
    }

    // 20 empties, the N-th turned so that a die with its rotation shows face N up.
    private static GameObject[] FaceTurns(GameObject parent)
    {
        return Enumerable.Range(0, 20).Select(i =>
        {
            GameObject face = Make("Face" + (i + 1), parent, Vector3.zero);
            // This is the inverse of the side empties' turn: it carries face N's direction onto
            // up. For face 1, (0.577, 0.577, 0.577) becomes (0, 1, 0).
            face.transform.rotation = Quaternion.FromToRotation(FaceDirections[i], Vector3.up);
            return face;
        }).ToArray();
    }

    private static GameObject Make(string name, GameObject parent, Vector3 position)
    {
        GameObject obj = new GameObject(name);
        // Without a parent the object becomes a root.
        obj.transform.SetParent(parent ? parent.transform : null);
        // The position is in world space, so a child is placed at the given world point whatever
        // its parent's position.
        obj.transform.position = position;
        return obj;
    }

    private static GameObject Hidden(string name, GameObject parent)
    {
        GameObject obj = Make(name, parent, Vector3.zero);
        // Deactivating the object also hides every child later made under it.
        obj.SetActive(false);
        return obj;
    }

    // The centres of an icosahedron's faces: (±1,±1,±1), (0,±1/φ,±φ), (±1/φ,±φ,0) and (±φ,0,±1/φ), normalised.
    private static Vector3[] MakeFaceDirections()
    {
        // phi is about 1.618 and inverse about 0.618. Each listed vector has length √3, because
        // phi² + inverse² = 3, so normalising scales every one by the same amount.
        float phi = (1f + MathF.Sqrt(5f)) / 2f, inverse = 1f / phi;
        Vector3[] half =
        {
            new Vector3(1f, 1f, 1f), new Vector3(1f, 1f, -1f), new Vector3(1f, -1f, 1f), new Vector3(1f, -1f, -1f),
            new Vector3(0f, inverse, phi), new Vector3(0f, inverse, -phi), new Vector3(inverse, phi, 0f),
            new Vector3(inverse, -phi, 0f), new Vector3(phi, 0f, inverse), new Vector3(phi, 0f, -inverse)
        };
        // The second half is the first half reversed and negated, so index i and index 19 - i
        // point opposite ways. That pairs face N with face 21 - N: face 1 (1,1,1) with face 20
        // -(1,1,1), and face 10 with face 11.
        return half.Concat(half.Reverse().Select(direction => -direction)).Select(direction => direction.normalized).ToArray();
    }
}
