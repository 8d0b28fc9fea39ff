// Stand-in for the Unity engine: assets (TextAsset, Sprite, Texture, AudioClip) and Resources, read from the Resources folder beside the assembly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset(byte[] data) { this.data = data; }
        public byte[] bytes { get { return data; } }
        public string text { get { return Encoding.UTF8.GetString(data); } }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>Takes the size from PNG data; false for anything else.</summary>
        public bool LoadImage(byte[] data)
        {
            // Only the size is read from PNG data, and no pixels. Unity's LoadImage also decodes
            // JPG data and fills the texture.
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
            height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            return true;
        }
    }

    public class Sprite : Object
    {
        public readonly Vector2 size;
        public Sprite(string name, Vector2 size) { objName = name; this.size = size; }
        /// <summary>
        /// These bounds are in pixels. Unity divides the size by the sprite's pixels per unit.
        /// </summary>
        public Bounds bounds { get { return new Bounds(Vector3.zero, size); } }
    }

    public class AudioClip : Object
    {
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        /// <summary>The host's part: an object (such as a scene's prefab) served under a Resources path.</summary>
        public static void Register(string path, Object obj) { registered[path] = obj; }

        internal static void Clear() { registered.Clear(); cache.Clear(); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type type)
        {
            Object found;
            if (registered.TryGetValue(path, out found) && type.IsInstanceOfType(found)) return found;
            string key = path + "|" + type.Name;
            if (cache.TryGetValue(key, out found)) return found;
            string dir = Path.GetDirectoryName(Path.Combine(Root, path));
            if (!Directory.Exists(dir)) return null;
            foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
            {
                if (Path.GetFileNameWithoutExtension(file) != Path.GetFileName(path)) continue;
                found = FromFile(file, type);
                if (found != null) { found.objName = Path.GetFileName(path); cache[key] = found; return found; }
            }
            return null;
        }

        static Object FromFile(string file, Type type)
        {
            byte[] data = File.ReadAllBytes(file);
            string ext = Path.GetExtension(file).ToLowerInvariant();
            Object asset;
            if (ext == ".png")
            {
                var texture = new Texture2D(0, 0);
                texture.LoadImage(data);
                asset = typeof(Texture).IsAssignableFrom(type) ? (Object)texture : new Sprite(null, new Vector2(texture.width, texture.height));
            }
            else if (ext == ".wav" || ext == ".ogg" || ext == ".mp3")
            {
                asset = new AudioClip();
            }
            else
            {
                asset = new TextAsset(data);
            }
            return type.IsInstanceOfType(asset) ? asset : null;
        }
    }
}
