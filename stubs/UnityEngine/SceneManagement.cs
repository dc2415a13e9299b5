// Stand-in for the engine's scene manager (UnityEngine.SceneManagement): scenes are the builders the host registered with Engine.RegisterScene.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name) { this.name = name; }
        public string name { get; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene(Engine.ActiveScene);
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
