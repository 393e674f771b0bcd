// Stand-in for the engine's scene manager: a load (by name or build index, in the order the host
// registered the scene builders) happens at the end of the frame, or at once outside a frame.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static Scene active = new Scene { name = "", buildIndex = -1 };

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName) => LoadScene(IndexOf(sceneName));

        public static void LoadScene(int sceneBuildIndex) => Queue(sceneBuildIndex);

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            bool done = false;
            var op = new AsyncOperation { doneTest = () => done };
            Queue(IndexOf(sceneName), () => done = true);
            return op;
        }

        static int IndexOf(string sceneName)
        {
            int index = Engine.scenes.FindIndex(s => s.Key == sceneName);
            // Throws here, where the engine only logs this error and loads nothing (its
            // LoadSceneAsync then returns null).
            if (index < 0) throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
            return index;
        }

        static void Queue(int index, Action then = null)
        {
            if (index < 0 || index >= Engine.scenes.Count) throw new ArgumentException("Scene with build index " + index + " couldn't be loaded");
            Action load = () => { Engine.LoadScene(index); then?.Invoke(); };
            if (Engine.inFrame) Engine.pendingSceneLoad = load;
            else load();
        }

        internal static void SetActive(string sceneName, int index) => active = new Scene { name = sceneName, buildIndex = index };

        internal static void RaiseLoaded() => sceneLoaded?.Invoke(active, LoadSceneMode.Single);

        internal static void Reset()
        {
            active = new Scene { name = "", buildIndex = -1 };
            sceneLoaded = null;
        }
    }
}
