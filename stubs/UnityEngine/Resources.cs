// Stand-in for UnityEngine.Resources (headless .NET build). The game's prefabs are registered by
// path with a builder; art that is not in the project loads as a blank placeholder named after
// its path: a blank Sprite, Texture2D, AudioClip or Material, or a blank GameObject carrying T
// when T is a component type.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
        static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();

        // Registers the builder of the prefab at path; it makes one root object.
        public static void Register(string path, Action build)
        {
            s_builders[path] = build;
            s_loaded.Remove(path);
        }

        public static Object Load(string path)
        {
            return Load(path, path.StartsWith("Material/") ? typeof(Material) : typeof(GameObject));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset;
            if (!s_loaded.TryGetValue(path, out asset) || !asset)
            {
                asset = Make(path, systemTypeInstance);
                s_loaded[path] = asset;
            }
            GameObject go = asset as GameObject;
            if (go != null && systemTypeInstance != typeof(GameObject) && typeof(Object).IsAssignableFrom(systemTypeInstance) && !systemTypeInstance.IsInstanceOfType(asset))
            {
                if (typeof(Component).IsAssignableFrom(systemTypeInstance))
                {
                    return go.GetComponent(systemTypeInstance);
                }
                s_loaded.Remove(path);
                return Load(path, systemTypeInstance);
            }
            return asset;
        }

        static Object Make(string path, Type type)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            Action build;
            if (s_builders.TryGetValue(path, out build))
            {
                List<GameObject> made = Engine.Construct(build);
                return made.Find(g => g.transform.parent == null);
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = null;
                Engine.Construct(() =>
                {
                    go = new GameObject(name);
                    if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
                    {
                        go.AddComponent(type);
                    }
                });
                return go;
            }
            Object placeholder = (Object)Activator.CreateInstance(type, true);
            placeholder.name = name;
            return placeholder;
        }
    }
}
