// Stand-in for the engine's UnityEngine.SceneManagement: loading the scenes the host registered by name.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly string sceneName;

        internal Scene(string name)
        {
            sceneName = name;
        }

        public string name => sceneName ?? "";
    }

    public static class SceneManager
    {
        // At the end of the frame: the scene objects not kept by DontDestroyOnLoad go, then the scene is built.
        public static void LoadScene(string sceneName)
        {
            EngineCore.pendingScene = sceneName;
        }

        public static Scene GetActiveScene() => new Scene(EngineCore.activeScene);
    }
}
