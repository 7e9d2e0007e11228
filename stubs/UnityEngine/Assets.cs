// Stand-in for the Unity engine: assets (Sprite, Font, Texture2D, TextAsset) and Resources (files under Engine.ResourcesPath, blank prefabs).
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Font : Object { }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        // Takes the picture's size from a PNG or JPEG file's header.
        public bool LoadImage(byte[] data)
        {
            if (data.Length > 24 && data[0] == 0x89 && data[1] == 'P')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                return true;
            }
            for (int i = 2; data.Length > 4 && data[0] == 0xFF && data[1] == 0xD8 && i + 9 < data.Length; i += 2 + ((data[i + 2] << 8) | data[i + 3]))
            {
                if (data[i] != 0xFF) return false;
                if (data[i + 1] >= 0xC0 && data[i + 1] <= 0xC3)
                {
                    height = (data[i + 5] << 8) | data[i + 6];
                    width = (data[i + 7] << 8) | data[i + 8];
                    return true;
                }
            }
            return false;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>
        /// The pivot is ignored here, unlike Unity, which stores it on the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, name = texture.name };

        internal static Sprite FromFile(string file)
        {
            if (file == null) return null;
            var texture = new Texture2D(2, 2) { name = Path.GetFileNameWithoutExtension(file) };
            texture.LoadImage(File.ReadAllBytes(file));
            return Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }
    }

    public static class Resources
    {
        static readonly string[] images = { ".png", ".jpg", ".jpeg" };

        static string File(string path, params string[] extensions) =>
            extensions.Select(e => Path.Combine(Engine.ResourcesPath, path + e)).FirstOrDefault(System.IO.File.Exists);

        public static Object Load(string path) => Load<GameObject>(path);

        public static T Load<T>(string path) where T : Object
        {
            Type type = typeof(T);
            if (type == typeof(TextAsset))
            {
                // Only .json and .txt files are read, while Unity also loads text assets such as
                // .bytes and .xml.
                string file = File(path, ".json", ".txt");
                return file == null ? null : (T)(Object)new TextAsset { name = Path.GetFileName(path), text = System.IO.File.ReadAllText(file) };
            }
            if (type == typeof(Sprite)) return (T)(Object)Sprite.FromFile(File(path, images));
            // A path with no asset still gives a blank object here, for prefabs and for other
            // types, where Unity returns null.
            if (type == typeof(GameObject) || type == typeof(Object) || typeof(Component).IsAssignableFrom(type)) return (T)Engine.Prefab(path, type);
            var asset = (T)Activator.CreateInstance(type, true);
            asset.name = Path.GetFileName(path);
            return asset;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Engine.ResourcesPath, path);
            // Only sprites load; any other type gives an empty array, unlike Unity.
            if (typeof(T) != typeof(Sprite) || !Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).Where(f => images.Contains(Path.GetExtension(f).ToLowerInvariant())).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => (T)(Object)Sprite.FromFile(f)).ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };
    }
}
