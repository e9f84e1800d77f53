// Stand-in for the Unity engine's services: time, input, logging, the data folder, the device's
// vibration and scene loading. The host drives them through EngineHost.
using System;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;

        // Seconds of the last frame, scaled by timeScale.
        public static float deltaTime { get; internal set; }

        // Scaled seconds since the game started.
        public static float time { get; internal set; }
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public static class Input
    {
        internal static KeyCode? keyDown;

        public static bool GetKeyDown(KeyCode key)
        {
            return keyDown == key;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get { return EngineHost.DataPath; }
        }
    }

    // There is no device here: each vibration is counted and logged.
    public static class Handheld
    {
        public static void Vibrate()
        {
            EngineHost.Vibrations++;
            Debug.Log("Handheld.Vibrate");
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Loads at the end of the frame.
        public static void LoadScene(string sceneName)
        {
            EngineHost.RequestScene(sceneName);
        }
    }
}
