using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in and GameManager.instance are static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as example/ does, in a temporary data folder, and finds what a player would see.
static class Game
{
    public static string DataFolder;

    // A first start: no save file yet.
    public static void StartNew()
    {
        DataFolder = Path.Combine(Path.GetTempPath(), "dice-tests-" + Guid.NewGuid());
        Restart();
    }

    // The app starts again on the same data folder, with a fresh engine, GameManager and store.
    public static void Restart()
    {
        EngineHost.Reset();
        EngineHost.DataPath = DataFolder;
        GameManager.instance = null;
        typeof(Purchaser).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        UnityEngine.Random.InitState(1);
        Scenes.Register();
        Program.Open("Main Menu");
    }

    public static T Find<T>() where T : Component
    {
        return (T)Program.FindActive(typeof(T));
    }

    public static GameObject Named(string name)
    {
        return EngineHost.Objects.FirstOrDefault(o => o.name == name);
    }

    public static DieInfo[] Dice
    {
        get { return GameManager.instance.GetComponent<DiceCollection>().diceCollection.Select(d => d.GetComponent<DieInfo>()).ToArray(); }
    }

    public static BoardInfo[] Boards
    {
        get { return GameManager.instance.GetComponent<BoardCollection>().boards.Select(b => b.GetComponent<BoardInfo>()).ToArray(); }
    }

    // True when the die's rotation turns face N to point up.
    public static bool ShowsFace(GameObject die, int face)
    {
        return (die.transform.rotation * Scenes.FaceDirections[face - 1] - Vector3.up).magnitude < 0.01f;
    }

    // The die turns to face 1, shatters under itself with one vibration and hides; the Game Over panel follows 1.5 s later.
    public static void AssertDieShattersThenGameOver(GameObject die, GameObject gameOverPanel)
    {
        PlayUntil(() => !die.activeSelf);
        Assert.True(ShowsFace(die, 1));
        Vector3 shards = Named("Death Shards(Clone)").transform.position;
        Assert.Equal((die.transform.position.x, 0f, die.transform.position.z), (shards.x, shards.y, shards.z));
        Assert.Equal(1, EngineHost.Vibrations);
        EngineHost.Play(1.4f);
        Assert.False(gameOverPanel.activeSelf);
        EngineHost.Play(0.2f);
        Assert.True(gameOverPanel.activeSelf);
    }

    // Plays frames until the condition holds, for at most a minute of game time.
    public static void PlayUntil(Func<bool> condition)
    {
        for (int frame = 0; frame < 3000 && !condition(); frame++)
        {
            EngineHost.PlayFrame();
        }
    }
}
