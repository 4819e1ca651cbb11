// Stand-in for the Unity engine (UnityEngine): Resources, reading the project's Resources/ folder (.png → Sprite, .mat → Material, .prefab → empty asset GameObject).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>Loads assets by path (without extension) under Host.projectRoot/Resources; each file gives one cached asset.</summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Object> s_Registered = new Dictionary<string, Object>();

        private static string Root { get { return Path.Combine(Host.projectRoot ?? ".", "Resources"); } }

        /// <summary>Host hook: makes Load(path) return this asset (e.g. a prefab built in code) instead of the file's.</summary>
        public static void SetAsset(string path, Object asset)
        {
            s_Registered[Normalize(path)] = asset;
        }

        public static Object Load(string path) { return Load<Object>(path); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            foreach (Object asset in AssetsAt(path))
                if (systemTypeInstance.IsInstanceOfType(asset)) return asset;
            return null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        /// <summary>Every asset of type T in the folder (subfolders included), sorted by path; or the file's asset itself.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var result = new List<T>();
            string dir = Path.Combine(Root, Normalize(path));
            if (Directory.Exists(dir))
            {
                var files = new List<string>(Directory.GetFiles(dir, "*", SearchOption.AllDirectories));
                for (int i = 0; i < files.Count; i++) files[i] = Path.GetRelativePath(Root, files[i]).Replace('\\', '/');
                files.Sort(StringComparer.Ordinal);
                foreach (string file in files)
                {
                    T asset = AssetOfFile(file) as T;
                    if (asset != null) result.Add(asset);
                }
            }
            else
            {
                foreach (Object asset in AssetsAt(path))
                    if (asset is T) result.Add((T)asset);
            }
            return result.ToArray();
        }

        private static string Normalize(string path)
        {
            return path.Replace('\\', '/').Trim('/');
        }

        // The assets of every file whose path without extension is the given one.
        private static List<Object> AssetsAt(string path)
        {
            var result = new List<Object>();
            string key = Normalize(path);
            Object registered;
            if (s_Registered.TryGetValue(key, out registered) && registered != null) result.Add(registered);
            string full = Path.Combine(Root, key);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return result;
            string[] files = Directory.GetFiles(dir, Path.GetFileName(full) + ".*");
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
            {
                if (Path.GetFileNameWithoutExtension(file) != Path.GetFileName(full)) continue;
                Object asset = AssetOfFile(Path.GetRelativePath(Root, file).Replace('\\', '/'));
                if (asset != null) result.Add(asset);
            }
            return result;
        }

        // One asset per file (path relative to Resources/), made on first use and cached.
        private static Object AssetOfFile(string file)
        {
            Object asset;
            if (s_Cache.TryGetValue(file, out asset) && asset != null) return asset;
            string name = Path.GetFileNameWithoutExtension(file);
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".png":
                    asset = new Sprite { name = name, texture = new Texture2D(1, 1) { name = name } };
                    break;
                case ".mat":
                    asset = new Material(Shader.Find("Sprites/Default")) { name = name };
                    break;
                case ".prefab":
                    asset = Host.Asset(name);
                    break;
                default:
                    return null;
            }
            s_Cache[file] = asset;
            return asset;
        }
    }
}
