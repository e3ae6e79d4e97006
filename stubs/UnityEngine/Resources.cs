// Part of the plain stand-in for Unity (not Unity's code): Resources and the asset types read
// from files.
//
// Layout: a prefab the host registered under the path (Runtime.RegisterPrefab), else a file
// under the folder "Resources" beside the running program (AppContext.BaseDirectory), matched by
// its path without the extension:
//   .txt .csv .json .xml .bytes .html .htm .yaml  -> TextAsset (text, read as UTF-8)
//   .wav                                          -> AudioClip (length from the WAV header)
//   .png .jpg .jpeg                               -> Sprite (only the name)
//   .mixer                                        -> AudioMixer (see AudioMixer for the format)
// anything else, or nothing found: null. Each file is loaded once; later loads answer the same object.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.Audio;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        // For a component type, a prefab answers that component of its root.
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (Runtime.Prefabs.TryGetValue(path, out GameObject prefab) && prefab)
            {
                if (typeof(Component).IsAssignableFrom(systemTypeInstance)) return prefab.GetComponent(systemTypeInstance);
                return systemTypeInstance.IsInstanceOfType(prefab) ? prefab : null;
            }
            Object asset = LoadFile(path);
            return asset is not null && systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        static Object LoadFile(string path)
        {
            if (s_loaded.TryGetValue(path, out Object cached)) return cached;
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full), stem = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            foreach (string file in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal))
            {
                if (Path.GetFileNameWithoutExtension(file) != stem) continue;
                Object asset = Read(file, stem);
                if (asset is null) continue;
                asset.name = stem;
                return s_loaded[path] = asset;
            }
            return null;
        }

        static Object Read(string file, string stem)
        {
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".txt": case ".csv": case ".json": case ".xml": case ".bytes": case ".html": case ".htm": case ".yaml":
                    return new TextAsset(File.ReadAllText(file));
                case ".wav":
                    return new AudioClip(WavLength(file));
                case ".png": case ".jpg": case ".jpeg":
                    return new Sprite();
                case ".mixer":
                    return AudioMixer.Parse(File.ReadAllLines(file));
                default:
                    return null;
            }
        }

        // Seconds of sound: the "data" chunk's size over the byte rate of the "fmt " chunk.
        static float WavLength(string file)
        {
            byte[] b = File.ReadAllBytes(file);
            if (b.Length < 12 || System.Text.Encoding.ASCII.GetString(b, 0, 4) != "RIFF") return 0f;
            int byteRate = 0, dataSize = 0;
            for (int pos = 12; pos + 8 <= b.Length;)
            {
                string id = System.Text.Encoding.ASCII.GetString(b, pos, 4);
                int size = BitConverter.ToInt32(b, pos + 4);
                if (size < 0) break;
                if (id == "fmt " && pos + 16 <= b.Length) byteRate = BitConverter.ToInt32(b, pos + 16);
                if (id == "data") dataSize = size;
                pos += 8 + size + (size & 1);
            }
            return byteRate > 0 ? (float)dataSize / byteRate : 0f;
        }
    }

    public class TextAsset : Object
    {
        internal TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public class Sprite : Object
    {
        internal Sprite() { }
    }
}
