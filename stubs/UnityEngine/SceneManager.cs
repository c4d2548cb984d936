// Stand-in for the Unity engine: not Unity. Scenes are built by builders the host registers under their names.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string pending;
        static Scene active;

        // Host: the builder makes the scene's objects, as the scene file would.
        public static void AddScene(string sceneName, Action builder)
        {
            builders[sceneName] = builder;
        }

        public static Scene GetActiveScene()
        {
            return active;
        }

        // The scene is loaded at the end of the frame.
        public static void LoadScene(string sceneName)
        {
            if (!builders.ContainsKey(sceneName))
            {
                throw new ArgumentException("Scene '" + sceneName + "' has no builder");
            }
            pending = sceneName;
        }

        internal static void LoadPending()
        {
            if (pending == null)
            {
                return;
            }
            active = new Scene { name = pending };
            pending = null;
            foreach (GameObject go in GameObject.scene.Where(g => g.transform.parent == null && !g.kept).ToList())
            {
                Object.Destroy(go);
            }
            builders[active.name]();
        }
    }
}
