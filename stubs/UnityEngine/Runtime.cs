// A stand-in for the Unity engine, not the engine: time, logging, assets, layers and attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        // The asset at Resources/<path>.* beside the program, loaded once, else null.
        public static T Load<T>(string path) where T : Object
        {
            if (!loaded.TryGetValue(path, out Object asset))
            {
                string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
                if (!Directory.Exists(folder) || !Directory.EnumerateFiles(folder, Path.GetFileName(path) + ".*").Any()) return null;
                // Any matching file gives a new default T with only its name set, and the file's
                // contents are never read. Unity instead loads the asset's data.
                asset = loaded[path] = Activator.CreateInstance<T>();
                asset.name = Path.GetFileName(path);
            }
            return asset as T;
        }
    }

    public static class LayerMask
    {
        // The name's index in the layer list of ProjectSettings/TagManager.asset beside the program, else -1.
        public static int NameToLayer(string layerName)
        {
            string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "TagManager.asset"));
            List<string> layers = lines.SkipWhile(l => l.Trim() != "layers:").Skip(1)
                .TakeWhile(l => l.TrimStart().StartsWith("-")).Select(l => l.Trim().Substring(1).Trim()).ToList();
            return layers.IndexOf(layerName);
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type[] types;

        public RequireComponent(params Type[] types) { this.types = types; }
    }

    public class CreateAssetMenu : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    public class Header : Attribute
    {
        public Header(string header) { }
    }

    public class SerializeField : Attribute
    {
    }

    public class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshModifier : MonoBehaviour
    {
        public bool overrideArea;
        public int area;
    }
}
