// Stand-in for the Unity engine (UnityEngine.SceneManagement): loading a scene, which the host then builds.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    /// <summary>A loaded scene, known by its name.</summary>
    public struct Scene
    {
        /// <summary>The scene's name.</summary>
        public string name { get; internal set; }

        /// <summary>The scene's index in the build list; -1 when loaded by name.</summary>
        public int buildIndex { get; internal set; }
    }

    /// <summary>How a scene is loaded.</summary>
    public enum LoadSceneMode
    {
        /// <summary>Replaces the current scene.</summary>
        Single = 0,

        /// <summary>Adds to the current scene.</summary>
        Additive = 1,
    }

    /// <summary>Loads scenes: the objects of the old scene go, then sceneLoaded lets the host build the new one.</summary>
    public static class SceneManager
    {
        private static Scene _active = new Scene { name = string.Empty, buildIndex = -1 };

        /// <summary>Raised after a scene loads; the host builds the scene's objects here.</summary>
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>The current scene.</summary>
        public static Scene GetActiveScene() => _active;

        /// <summary>At the end of the frame, as in Unity: destroys every root object not kept by DontDestroyOnLoad, then
        /// raises sceneLoaded.</summary>
        public static void LoadScene(string sceneName) => Load(new Scene { name = sceneName, buildIndex = -1 });

        /// <summary>Loads the scene of that build index (named by the number).</summary>
        public static void LoadScene(int sceneBuildIndex) => Load(new Scene { name = sceneBuildIndex.ToString(), buildIndex = sceneBuildIndex });

        private static Scene? _pending;

        private static void Load(Scene scene) => _pending = scene;

        /// <summary>Loads the scene asked for during the frame, if any; the Host calls it at the end of the frame.</summary>
        internal static void LoadPending()
        {
            if (_pending == null) return;
            Scene scene = _pending.Value;
            _pending = null;
            Debug.Log("LoadScene: " + scene.name);
            foreach (Transform root in Host.Roots.ToArray())
                if (!root.gameObject.keepOnLoad) Host.DestroyNow(root.gameObject);
            _active = scene;
            sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
        }

        internal static void ResetScenes()
        {
            _active = new Scene { name = string.Empty, buildIndex = -1 };
            _pending = null;
            sceneLoaded = null;
        }
    }
}
