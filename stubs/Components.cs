// Stand-in for the Unity engine, not Unity itself: the plain components that the scripts switch on
// and off, and Resources. Nothing is drawn or animated.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;

        public void SetTrigger(string name) { }
        public void SetFloat(string name, float value) { }
    }

    public class Camera : Behaviour
    {
        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main => Engine.Live().OfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.CompareTag("MainCamera"));
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    public class MeshRenderer : Behaviour { }

    public class TextAsset : Object
    {
        public string text { get; }

        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>The scene's own asset under path; an object tree leaves the scene, as a prefab is no part of it.</summary>
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject prefab)
                foreach (GameObject go in Engine.objects.Where(go => go.transform.root == prefab.transform).ToList())
                    Engine.objects.Remove(go);
            assets[path] = asset;
        }

        /// <summary>A registered asset, else a TextAsset read from a file under Resources/ beside the program, else null.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (assets.TryGetValue(path, out Object asset))
                return asset as T ?? (asset as GameObject)?.GetComponent<T>();
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder, path + ".*").FirstOrDefault() : null;
            return file != null && typeof(T).IsAssignableFrom(typeof(TextAsset)) ? new TextAsset(File.ReadAllText(file)) as T : null;
        }
    }
}
