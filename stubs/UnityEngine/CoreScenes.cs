// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement): scene loading by build index.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal int sceneIndex;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        internal void Advance() { progress = Mathf.Min(0.9f, progress + 0.3f); }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads at the end of the current frame, as Unity does.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Host.pendingLoad = new AsyncOperation { sceneIndex = sceneBuildIndex, progress = 0.9f };
        }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            Host.pendingLoad = new AsyncOperation { sceneIndex = sceneBuildIndex };
            return Host.pendingLoad;
        }
    }
}
