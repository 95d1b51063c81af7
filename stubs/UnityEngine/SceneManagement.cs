// Stand-in for UnityEngine.SceneManagement (headless .NET build). Engine scenes are not written:
// the host registers, in build order, what each scene makes; a load destroys the current
// scene's objects (not DontDestroyOnLoad ones) and builds the next one at the end of the frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public enum LoadSceneMode
    {
        Single = 0
    }

    public static class SceneManager
    {
        static readonly List<KeyValuePair<string, Action>> s_build = new List<KeyValuePair<string, Action>>();
        static readonly List<KeyValuePair<int, AsyncOperation>> s_pending = new List<KeyValuePair<int, AsyncOperation>>();
        static readonly List<string> s_unlisted = new List<string>();
        static Scene s_active;

        // Host: each scene loaded, by name, in order.
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        // Host: adds a scene to the build list; build makes its objects (null for an empty scene).
        public static void AddToBuild(string name, Action build)
        {
            s_build.Add(new KeyValuePair<string, Action>(name, build));
        }

        public static Scene GetActiveScene()
        {
            return s_active;
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Queue(sceneBuildIndex);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return Queue(IndexOf(sceneName));
        }

        // A scene that the host did not register loads empty; it has no build index.
        static int IndexOf(string sceneName)
        {
            int i = s_build.FindIndex(p => p.Key == sceneName);
            if (i >= 0)
            {
                return i;
            }
            if (!s_unlisted.Contains(sceneName))
            {
                s_unlisted.Add(sceneName);
            }
            return -1 - s_unlisted.IndexOf(sceneName);
        }

        static AsyncOperation Queue(int index)
        {
            if (index >= s_build.Count)
            {
                throw new ArgumentException("Scene with build index " + index + " couldn't be loaded because it is not in the build settings");
            }
            AsyncOperation op = new AsyncOperation();
            s_pending.Add(new KeyValuePair<int, AsyncOperation>(index, op));
            return op;
        }

        internal static void ProcessLoads()
        {
            while (s_pending.Count > 0)
            {
                KeyValuePair<int, AsyncOperation> next = s_pending[0];
                s_pending.RemoveAt(0);
                Load(next.Key);
                next.Value.isDone = true;
            }
        }

        static void Load(int index)
        {
            foreach (GameObject root in Engine.s_roots.ToArray())
            {
                if (!root.m_dontDestroy)
                {
                    root.DestroyNow();
                }
            }
            string name = index >= 0 ? s_build[index].Key : s_unlisted[-1 - index];
            s_active = new Scene { name = name, buildIndex = index >= 0 ? index : -1 };
            if (index >= 0 && s_build[index].Value != null)
            {
                Engine.Build(s_build[index].Value);
            }
            sceneLoaded?.Invoke(s_active, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            s_build.Clear();
            s_unlisted.Clear();
            s_pending.Clear();
            s_active = new Scene { name = "", buildIndex = -1 };
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}
