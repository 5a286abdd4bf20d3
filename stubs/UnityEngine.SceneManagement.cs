// A plain stand-in for Unity's scene loading (UnityEngine.SceneManagement): scenes are not written here,
// the host builds a scene's objects when sceneLoaded is raised.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static event System.Action<Scene, LoadSceneMode> sceneLoaded;

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            var operation = new AsyncOperation();
            // Single mode unloads nothing here, unlike Unity.
            operation.loaded = () => sceneLoaded?.Invoke(new Scene { buildIndex = sceneBuildIndex }, mode);
            PlayerLoop.loads.Add(operation);
            return operation;
        }
    }
}
