// Stand-in for UnityEngine.Resources, TextAsset and AssetBundle. Assets are files under the folder
// Resources/ beside the program: a "<path>.prefab" file is a view (see View), any other file a
// TextAsset. An AssetBundle is a folder whose files are its assets.
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] data;

        internal TextAsset(byte[] bytes) { data = bytes; }

        public byte[] bytes { get { return data; } }

        public string text { get { return Encoding.UTF8.GetString(data); } }
    }

    public static class Resources
    {
        /// <summary>The folder that holds the shipped resources; a host may point it elsewhere.</summary>
        public static string RootPath = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type type)
        {
            return LoadFrom(RootPath, path, type);
        }

        internal static Object LoadFrom(string root, string path, Type type)
        {
            var basePath = Path.Combine(root, path);
            if (type != typeof(TextAsset) && File.Exists(basePath + ".prefab"))
            {
                var prefab = View.LoadPrefab(basePath + ".prefab");
                return type == typeof(GameObject) || type == typeof(Object) ? prefab : prefab.GetComponent(type);
            }
            if (type == typeof(GameObject)) return null;
            var file = File.Exists(basePath) ? basePath : null;
            if (file == null && Directory.Exists(Path.GetDirectoryName(basePath)))
                file = Directory.GetFiles(Path.GetDirectoryName(basePath), Path.GetFileName(basePath) + ".*")
                    .FirstOrDefault(f => !f.EndsWith(".prefab"));
            return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
        }
    }

    public class AssetBundle : Object
    {
        private readonly string folder;

        private AssetBundle(string folder) { this.folder = folder; name = Path.GetFileName(folder); }

        /// <summary>Opens a bundle; here a bundle is a folder of asset files.</summary>
        public static AssetBundle LoadFromFile(string path)
        {
            return Directory.Exists(path) ? new AssetBundle(path) : null;
        }

        public T LoadAsset<T>(string assetName) where T : Object { return Resources.LoadFrom(folder, assetName, typeof(T)) as T; }
    }
}
