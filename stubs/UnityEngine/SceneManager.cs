// Stand-in for the Unity engine (UnityEngine.SceneManagement): loading a scene, which the host then builds.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    /// <summary>A loaded scene, known by its name.</summary>
    public struct Scene
    {
        /// <summary>The scene's name.</summary>
        public string name { get; internal set; }
    }

    /// <summary>How a scene is loaded.</summary>
    public enum LoadSceneMode
    {
        /// <summary>Replaces the current scene.</summary>
        Single = 0
    }

    /// <summary>Loads scenes: the objects of the old scene go, then sceneLoaded lets the host build the new one.</summary>
    public static class SceneManager
    {
        /// <summary>Raised after a scene loads; the host builds the scene's objects here.</summary>
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>At the end of the frame, as in Unity: destroys every root object not kept by DontDestroyOnLoad, then
        /// raises sceneLoaded.</summary>
        public static void LoadScene(string sceneName) => _pending = new Scene { name = sceneName };

        private static Scene? _pending;

        /// <summary>Loads the scene asked for during the frame, if any; the Host calls it at the end of the frame.</summary>
        internal static void LoadPending()
        {
            if (_pending == null) return;
            Scene scene = _pending.Value;
            _pending = null;
            Debug.Log("LoadScene: " + scene.name);
            foreach (Transform root in Host.Roots.ToArray())
                if (!root.gameObject.keepOnLoad) Host.DestroyNow(root.gameObject);
            sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
        }

        internal static void ResetScenes()
        {
            _pending = null;
            sceneLoaded = null;
        }
    }
}
