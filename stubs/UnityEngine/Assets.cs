/*
 * Stand-in for Unity's assets and data services (not the real engine): PlayerPrefs kept in a file
 * (GAME_PREFS_FILE), Resources read from the Resources folder beside the build, textures decoded
 * with StbImageSharp, sprites, clips and JsonUtility with Unity's field rules.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;

        static string FilePath
        {
            get { return Environment.GetEnvironmentVariable("GAME_PREFS_FILE") ?? Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json"); }
        }

        internal static void Reload()
        {
            values = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                : new Dictionary<string, JsonElement>();
        }

        static Dictionary<string, JsonElement> Values { get { if (values == null) Reload(); return values; } }

        static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            // Every set rewrites the whole file at once, whereas Unity writes PlayerPrefs on Save
            // or on quit.
            Save();
        }

        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class AudioClip : Object { }

    public static class Resources
    {
        public static Object Load(string path)
        {
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            var file = Directory.Exists(dir)
                ? Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path))
                : null;
            if (file == null) return null;
            switch (Path.GetExtension(file))
            {
                case ".wav": case ".ogg": case ".mp3": return new AudioClip { name = Path.GetFileName(path) };
                // Any file that is not audio loads as a TextAsset here, images included, whereas
                // Unity would give such files their own asset types.
                default: return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
            }
        }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }

    public enum TextureFormat { RGBA32, ARGB32, RGB24 }
    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public TextureWrapMode wrapMode;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }

        /// <summary>Decodes a PNG or JPEG and takes its size.</summary>
        public bool LoadImage(byte[] data)
        {
            try
            {
                // Only the size is kept and the decoded pixels are dropped, whereas Unity loads
                // the pixels into the texture.
                var image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                width = image.Width;
                height = image.Height;
                return true;
            }
            catch (Exception) { return false; }
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The pivot is ignored in this stub.
            return new Sprite { texture = texture, rect = rect, name = texture.name };
        }
    }

    public static class JsonUtility
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            // Unlike Unity, fields of a class type are included without checking that the class is
            // marked [Serializable].
            return type.GetFields(Fields).Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)));
        }

        public static string ToJson(object obj) { return Write(obj, obj.GetType()).ToJsonString(); }

        static JsonNode Write(object value, Type type)
        {
            if (value == null) return null;
            if (type.IsEnum) return JsonValue.Create(Convert.ToInt32(value));
            if (type.IsPrimitive || type == typeof(string)) return JsonSerializer.SerializeToNode(value, type);
            if (value is IList list)
            {
                var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var array = new JsonArray();
                foreach (var e in list) array.Add(Write(e, element));
                return array;
            }
            var node = new JsonObject();
            foreach (var f in SerializedFields(type)) node[f.Name] = Write(f.GetValue(value), f.FieldType);
            return node;
        }

        /// <summary>Empty or null text gives null (the type's default).</summary>
        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default(T);
            return (T)Read(JsonNode.Parse(json), typeof(T));
        }

        static object Read(JsonNode node, Type type)
        {
            if (node == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsEnum) return Enum.ToObject(type, node.GetValue<int>());
            if (type == typeof(string)) return node.GetValue<string>();
            if (type.IsPrimitive) return node.Deserialize(type);
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = node.AsArray().Select(n => Read(n, element)).ToList();
                var array = Array.CreateInstance(element, items.Count);
                for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                return type.IsArray ? array : Activator.CreateInstance(type, array);
            }
            object obj = Activator.CreateInstance(type, true);
            var jsonObject = node.AsObject();
            foreach (var f in SerializedFields(type))
                if (jsonObject.TryGetPropertyValue(f.Name, out var value)) f.SetValue(obj, Read(value, f.FieldType));
            return obj;
        }
    }
}
