// Stand-in for the Unity engine's static services (Time, Input, LayerMask, PlayerPrefs, scene loading,
// yield instructions). Host sets the clock, the keys, the layer names and the scenes.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        /// Game time: scaled, so it stands still while timeScale is 0.
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Host.keysDown.Contains(key); }
    }

    public struct LayerMask
    {
        public static string LayerToName(int layer) { return Host.layers[layer] ?? ""; }
        public static int NameToLayer(string layerName) { return System.Array.IndexOf(Host.layers, layerName); }
    }

    /// Kept in memory; Save writes them to the file at FilePath, read back on first use after a start.
    public static class PlayerPrefs
    {
        public static string FilePath = System.Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "game.playerprefs.json";

        static Dictionary<string, string> data;

        static Dictionary<string, string> Data
        {
            get
            {
                if (data == null)
                    data = File.Exists(FilePath) && new FileInfo(FilePath).Length > 0 ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
                return data;
            }
        }

        internal static void Unload() { data = null; }

        public static void SetString(string key, string value) { Data[key] = value; }
        public static string GetString(string key, string defaultValue = "") { return Data.TryGetValue(key, out string v) ? v : defaultValue; }
        public static bool HasKey(string key) { return Data.ContainsKey(key); }
        public static void DeleteAll() { Data.Clear(); }
        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Data)); }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal bool done;
    }

    /// A scene load in progress: progress climbs over a few frames, then the scene changes.
    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }

    public static class Application
    {
        public static int loadedLevel { get { return Host.sceneOrder.IndexOf(Host.activeScene); } }
        public static void LoadLevel(int index) { SceneManagement.SceneManager.LoadScene(Host.sceneOrder[index]); }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// The scene changes at the end of the frame.
        public static void LoadScene(string sceneName) { Host.pendingScene = sceneName; }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation { sceneName = sceneName };
            Host.loads.Add(op);
            return op;
        }
    }
}
