// Stand-in for UnityEngine's platform services: Debug (to the console), Application (NTTR_DATA as persistentDataPath,
// Quit ends the host), Screen/Display/Cursor state, PlayerPrefs (a dictionary kept in a file), Resources (reads the
// Resources folder beside the program), JsonUtility (Unity's field rules, handing on to Newtonsoft.Json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Where the log goes; the start prints it, tests may read it.</summary>
        public static Action<string> Output = Console.Error.WriteLine;

        public static void Log(object message) => Output($"{message}");
        public static void LogWarning(object message) => Output($"Warning: {message}");
        public static void LogError(object message) => Output($"Error: {message}");
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => Output($"Exception: {exception}");
    }

    public static class Application
    {
        public static string persistentDataPath => Environment.GetEnvironmentVariable("NTTR_DATA") is string d && d.Length > 0
            ? d
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "NoTimeToRelax");

        public static int targetFrameRate { get; set; } = -1;

        public static event Action quitting;

        internal static bool HasQuit;

        public static void Quit()
        {
            foreach (var go in GameObject.All.ToList())
                foreach (var c in go.Components.ToList())
                    Messages.Send(c, "OnApplicationQuit");
            HasQuit = true;
            quitting?.Invoke();
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        public static Resolution currentResolution => new Resolution { width = width, height = height };

        public static void SetResolution(int w, int h, bool full, int preferredRefreshRate = 0)
        {
            width = w;
            height = h;
            fullScreen = full;
        }
    }

    public class Display
    {
        public static Display main { get; } = new Display();
        public int systemWidth => 1920;
        public int systemHeight => 1080;
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, object> _prefs;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, object> Prefs => _prefs ??= File.Exists(FilePath)
            ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath))
            : new Dictionary<string, object>();

        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out var v) ? Convert.ToInt32(v) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Prefs.TryGetValue(key, out var v) ? Convert.ToSingle(v) : defaultValue;

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);

        private static void Set(string key, object value)
        {
            Prefs[key] = value;
            Save();
        }

        private static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Prefs));
        }

        /// <summary>Forgets what was read, so the file is read again (a restart of the game).</summary>
        public static void Reload() => _prefs = null;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = type.Name;
            Messages.Send(so, "Awake");
            Messages.Send(so, "OnEnable");
            return so;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) => this.text = text;

        public string text { get; }
    }

    public class Sprite : Object
    {
    }

    public static class Resources
    {
        /// <summary>The folder Resources.Load reads: the game's Resources, copied beside the program.</summary>
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>The data assets loaded so far, as the project's assets that the inspector could select: the
        /// console's call finds one by name.</summary>
        internal static readonly List<ScriptableObject> Assets = new List<ScriptableObject>();

        public static T Load<T>(string path) where T : Object
        {
            var file = Directory.Exists(Path.GetDirectoryName(Path.Combine(Root, path)))
                ? Directory.GetFiles(Path.GetDirectoryName(Path.Combine(Root, path)), Path.GetFileName(path) + ".*").FirstOrDefault()
                : null;
            return file == null ? null : (T)FromFile(file, typeof(T));
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var folder = Path.Combine(Root, path);
            return Directory.Exists(folder)
                ? Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal).Select(f => (T)FromFile(f, typeof(T))).ToArray()
                : new T[0];
        }

        private static Object FromFile(string file, Type type)
        {
            var text = File.ReadAllText(file);
            Object asset;
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                asset = ScriptableObject.CreateInstance(type);
                Assets.Add((ScriptableObject)asset);
                if (asset is Sirenix.OdinInspector.SerializedScriptableObject)
                    JsonUtility.FromOdinJsonOverwrite(text, asset);
                else
                    JsonUtility.FromJsonOverwrite(text, asset);
            }
            else
                asset = new TextAsset(text);
            asset.name = Path.GetFileNameWithoutExtension(file);
            return asset;
        }
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings _settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj, _settings);

        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, _settings);

        public static void FromJsonOverwrite(string json, object objectToOverwrite) =>
            JsonConvert.PopulateObject(json, objectToOverwrite, _settings);

        private static readonly JsonSerializerSettings _odinSettings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(true),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            TypeNameHandling = TypeNameHandling.Auto,
            SerializationBinder = new TypeByFullName()
        };

        /// <summary>Odin's rules, for a SerializedScriptableObject's asset: dictionaries and nested assets too, "$type"
        /// (a type's full name) for a subclass where the field names its base, "$id"/"$ref" for an object shared in the file.</summary>
        internal static void FromOdinJsonOverwrite(string json, object objectToOverwrite) =>
            JsonConvert.PopulateObject(json, objectToOverwrite, _odinSettings);

        private class TypeByFullName : DefaultSerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName) =>
                AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).FirstOrDefault(t => t != null)
                ?? base.BindToType(assemblyName, typeName);
        }

        /// <summary>Unity's rules: public and [SerializeField] fields, no properties, no engine object references.</summary>
        private class UnityContractResolver : DefaultContractResolver
        {
            private readonly bool _odin;

            public UnityContractResolver(bool odin = false) => _odin = odin;

            /// <summary>Odin's nested assets carry their asset's name, as each was an asset file of its own.</summary>
            protected override List<MemberInfo> GetSerializableMembers(Type objectType) =>
                Cloner.SerializedFields(objectType).Reverse()
                    .Where(f => _odin || !typeof(Object).IsAssignableFrom(f.FieldType) && !IsDictionary(f.FieldType))
                    .Cast<MemberInfo>()
                    .Concat(_odin && typeof(ScriptableObject).IsAssignableFrom(objectType)
                        ? new[] { typeof(Object).GetProperty("name") } : new MemberInfo[0])
                    .ToList();

            /// <summary>Like Unity, builds an object whose class has no parameterless constructor without running one.</summary>
            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var contract = base.CreateObjectContract(objectType);
                if (!objectType.IsValueType && !objectType.IsAbstract && objectType.GetConstructor(
                        BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                    contract.DefaultCreator = () => System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(objectType);
                return contract;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }

            private static bool IsDictionary(Type type) =>
                type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>);
        }
    }
}
