// Stand-in for UnityEngine.SceneManagement: scenes are build actions registered by name.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
    }

    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> Builds = new Dictionary<string, Action>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        // Stand-in extra: the action that builds the named scene.
        public static void RegisterScene(string name, Action build) => Builds[name] = build;

        // Destroys roots not kept by DontDestroyOnLoad, builds the scene, raises sceneLoaded.
        public static void LoadScene(string sceneName)
        {
            foreach (GameObject go in Engine.Objects.ToArray())
            {
                if (!go.isDestroyed && go.transform.parent is null && !go.keepOnLoad)
                {
                    Engine.DestroyNow(go);
                }
            }
            if (Builds.TryGetValue(sceneName, out Action build))
            {
                build?.Invoke();
            }
            sceneLoaded?.Invoke(new Scene(), LoadSceneMode.Single);
        }
    }
}
