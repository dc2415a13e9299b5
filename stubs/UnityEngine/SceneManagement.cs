// Stand-in for the engine's scene manager (UnityEngine.SceneManagement): scenes are the builders the host registered with Engine.RegisterScene.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name, int handle) { this.name = name; this.handle = handle; }
        public string name { get; }
        public int handle { get; }
        public bool isLoaded => handle != 0;
        public bool IsValid() => handle != 0;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene(Engine.ActiveScene, Engine.SceneHandle);
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
        // Progress reaches 0.9 on the next frame; the switch (destroying the roots not kept by
        // DontDestroyOnLoad and running the builder) happens on a later frame once allowSceneActivation is true.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!Engine.HasScene(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            var op = new AsyncOperation { scene = sceneName };
            Engine.pendingLoad = op;
            return op;
        }
    }
}
