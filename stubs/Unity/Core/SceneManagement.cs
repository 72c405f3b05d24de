// Stand-in for Unity's SceneManager: a scene is built by the host's builder registered under its
// name; a load happens at the end of the frame (Runtime). No additive scenes, no build settings.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly string sceneName;
        internal Scene(string name) { sceneName = name; }
        public string name { get { return sceneName ?? ""; } }
        public bool isLoaded { get { return !string.IsNullOrEmpty(sceneName); } }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene(Runtime.activeScene); }
        public static void LoadScene(string sceneName) { Runtime.pendingScene = sceneName; }
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            Runtime.pendingScene = sceneName;
            Runtime.pendingSceneOperation = op;
            return op;
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get { return isDone ? 1f : 0f; } }
    }

    /// <summary>Stand-in for Unity's Time: the host steps frames of a fixed length.</summary>
    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = Runtime.Step;
        public static float time { get { return (float)Runtime.time; } }
        public static float unscaledTime { get { return (float)Runtime.unscaledTime; } }
        public static int frameCount { get; internal set; }
    }
}
