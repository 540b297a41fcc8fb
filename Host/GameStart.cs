// The start: does Unity's part and no more. It registers the scene table from data/game.json,
// builds the prefabs and the first scene (the GameManager object with its components filled from
// data/, kept across scenes, and the splash), runs frames and carries out the typed commands
// (README.md).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host
{
    public static class GameStart
    {
        private static JObject data;
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        private static readonly Dictionary<string, GameObject> building = new Dictionary<string, GameObject>();
        private static readonly Assembly game = typeof(GameManager).Assembly;

        /// <summary>The first scene is data/'s, or the one named on the command line (the test scene
        /// of a developer build, say).</summary>
        public static void Main(string[] args)
        {
            Boot(args.Length > 0 ? d => d["FirstScene"] = args[0] : (Action<JObject>)null);
            string line;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                var output = Execute(line);
                if (output.Length > 0) Console.WriteLine(output);
                if (line.Trim() == "quit") break;
            }
        }

        /// <summary>Starts the game from data/game.json: scene table, prefabs, the GameManager and
        /// the first scene, then one frame.</summary>
        public static void Boot() { Boot(null); }

        /// <summary>Starts the game; a test may change the values of data/ first (another build's
        /// deploy type, say).</summary>
        public static void Boot(Action<JObject> adjust)
        {
            Engine.Reset();
            prefabs.Clear();
            data = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "game.json")));
            if (adjust != null) adjust(data);
            BuildPrefabs((JObject)data["Prefabs"]);
            foreach (var scene in ((JObject)data["Scenes"]).Properties())
            {
                var objects = (JObject)scene.Value;
                Engine.RegisterScene(scene.Name, () => BuildScene(objects));
            }
            Engine.Build(() =>
            {
                var manager = (JObject)data["GameManager"];
                var go = new GameObject("GameManager", manager.Properties().Select(p => GameType(p.Name)).ToArray());
                foreach (var p in manager.Properties())
                    Fill(go.GetComponent(GameType(p.Name)), (JObject)p.Value);
                Object.DontDestroyOnLoad(go);
            });
            Engine.LoadLevelNow((string)data["FirstScene"]);
            Engine.Frame();
        }

        /// <summary>The scene's objects, named as in data/ (or by "@name"): each with its class (the name, or
        /// "@class"; "Transform" is a plain object) and the classes of "@with", under "@parent", inactive when "@active" is false,
        /// with its "@tag" and "@layer"; then the Inspector values.</summary>
        private static void BuildScene(JObject scene)
        {
            building.Clear();
            foreach (var p in scene.Properties())
            {
                var spec = (JObject)p.Value;
                var go = new GameObject((string)spec["@name"] ?? p.Name, Classes(p.Name, spec).Where(t => t != typeof(Transform)).ToArray());
                building[p.Name] = go;
                var parent = (string)spec["@parent"];
                if (parent != null) go.transform.parent = building[parent].transform;
                var position = spec["@position"];
                if (position != null) go.transform.position = new Vector3((float)position[0], (float)position[1], (float)position[2]);
                go.tag = (string)spec["@tag"] ?? go.tag;
                go.layer = (int?)spec["@layer"] ?? 0;
                if ((bool?)spec["@active"] == false) go.SetActive(false);
            }
            foreach (var p in scene.Properties())
            {
                var spec = (JObject)p.Value;
                var go = building[p.Name];
                var values = new JObject(spec.Properties().Where(v => !v.Name.StartsWith("@")));
                if (values.Count > 0) Fill(go.GetComponent(MainClass(p.Name, spec)), values);
                foreach (var with in spec["@with"] is JObject w ? w.Properties() : Enumerable.Empty<JProperty>())
                    foreach (var c in go.GetComponents<Component>().Where(GameType(with.Name).IsInstanceOfType).Zip(Each(with)))
                        Fill(c.First, c.Second);
            }
            building.Clear();
        }

        private static Type MainClass(string name, JObject spec) { return GameType((string)spec["@class"] ?? name); }

        private static IEnumerable<Type> Classes(string name, JObject spec)
        {
            yield return MainClass(name, spec);
            if (spec["@with"] is JObject with)
                foreach (var p in with.Properties())
                    foreach (var values in Each(p)) yield return GameType(p.Name);
        }

        /// <summary>The values of a class of "@with": a list gives the object that many components of the class.</summary>
        private static IEnumerable<JObject> Each(JProperty with) { return with.Value is JArray list ? list.Cast<JObject>() : new[] { (JObject)with.Value }; }

        /// <summary>All prefabs are made before any is filled, so that they can refer to each other.</summary>
        private static void BuildPrefabs(JObject all)
        {
            Engine.AsAsset(() => Engine.Build(() =>
            {
                foreach (var prefab in all.Properties())
                    prefabs[prefab.Name] = new GameObject(prefab.Name, prefab.Value["Components"].Select(t => GameType((string)t)).ToArray());
                foreach (var prefab in all.Properties())
                    if (prefab.Value["Values"] is JObject values)
                        foreach (var p in values.Properties())
                            Fill(prefabs[prefab.Name].GetComponent(GameType(p.Name)), (JObject)p.Value);
            }));
        }

        private static Type GameType(string name)
        {
            return game.GetType(name) ?? typeof(UICamera).Assembly.GetType(name) ?? typeof(Object).Assembly.GetType("UnityEngine." + name)
                   ?? throw new InvalidOperationException("No component class " + name);
        }

        /// <summary>Fills the Inspector values onto the object the way Unity fills serialized fields.</summary>
        private static void Fill(object target, JObject values)
        {
            JsonSerializer.Create(Settings).Populate(values.CreateReader(), target);
        }

        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            Converters = { new ReferenceConverter() },
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            TypeNameHandling = TypeNameHandling.Auto
        };

        /// <summary>Unity's serialized fields: public ones and [SerializeField] ones, no properties.</summary>
        private sealed class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                for (var t = objectType; t != null && t != typeof(object); t = t.BaseType)
                    members.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))));
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }
        }

        /// <summary>A reference to an object is its name: an object of the scene being built, else
        /// an active object of that name, else a prefab; for an asset that is no object (AudioClip, Texture), a blank one of that name.</summary>
        private sealed class ReferenceConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) { return typeof(Object).IsAssignableFrom(objectType); }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                var name = (string)reader.Value;
                if (name == null) return null;
                if (!typeof(Component).IsAssignableFrom(objectType) && objectType != typeof(GameObject))
                {
                    var asset = (Object)Activator.CreateInstance(objectType);
                    asset.name = name;
                    return asset;
                }
                GameObject go;
                if (!building.TryGetValue(name, out go)) go = GameObject.Find(name);
                GameObject prefab;
                if (go == null && prefabs.TryGetValue(name, out prefab)) go = prefab;
                if (go == null) throw new InvalidOperationException("No object or prefab named " + name);
                if (objectType == typeof(GameObject)) return go;
                return go.GetComponent(objectType) ?? throw new InvalidOperationException(name + " has no " + objectType.Name);
            }

            public override bool CanWrite { get { return false; } }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { throw new NotSupportedException(); }
        }

        /// <summary>Carries out one typed command and returns what it prints.</summary>
        public static string Execute(string line)
        {
            var parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return "";
            var rest = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "wait":
                    Engine.Run(Number(rest));
                    return "";
                case "click":
                    return WithObject(rest, go => UICamera.Click(go));
                case "key":
                    KeyCode key;
                    if (!Enum.TryParse(rest, true, out key)) return "no key " + rest;
                    Input.PressKey(key);
                    UICamera.Key(key);
                    Engine.Frame();
                    return "";
                case "gui":
                    // A trailing number that is no part of a drawn button's text picks the Nth button.
                    var nth = System.Text.RegularExpressions.Regex.Match(rest, @"^(.+) (\d+)$");
                    if (nth.Success && !GUI.Drawn.Contains("[" + rest + "]")) GUI.Press(nth.Groups[1].Value, int.Parse(nth.Groups[2].Value));
                    else GUI.Press(rest, 1);
                    Engine.Frame();
                    return "";
                case "scrollbar":
                    var bar = rest.Split(' ');
                    GUI.Scroll(int.Parse(bar[0]), Number(bar[1]));
                    Engine.Frame();
                    return "";
                case "type":
                    var typed = rest.Split(new[] { ' ' }, 2);
                    return WithObject(typed[0], go => go.GetComponent<UIInput>().text = typed.Length > 1 ? typed[1] : "");
                case "slide":
                    var slid = rest.Split(' ');
                    return WithObject(slid[0], go => go.GetComponent<UISlider>().sliderValue = Number(slid[1]));
                case "trigger":
                case "collide":
                    var pair = rest.Split(' ');
                    var a = Lookup(pair[0]);
                    var b = pair.Length > 1 ? Lookup(pair[1]) : null;
                    if (a == null || b == null) return "no object " + (a == null ? pair[0] : pair.Length > 1 ? pair[1] : "");
                    if (parts[0] == "trigger") Engine.Trigger(a, b); else Engine.Collide(a, b);
                    Engine.Frame();
                    return "";
                case "hold":
                case "release":
                    var pressed = parts[0] == "hold";
                    if (Lookup(rest) != null) return WithObject(rest, go => UICamera.Press(go, pressed));
                    if (!Enum.TryParse(rest, true, out key)) return "no object or key " + rest;
                    Input.HoldKey(key, pressed);
                    Engine.Frame();
                    return "";
                case "drag":
                    var move = rest.Split(' ');
                    return WithObject(move[0], go => UICamera.Drag(go, new Vector2(Number(move[1]), Number(move[2]))));
                case "tilt":
                    var tilt = rest.Split(' ').Select(Number).ToArray();
                    Input.acceleration = new Vector3(tilt[0], tilt[1], tilt[2]);
                    Engine.Frame();
                    return "";
                case "show":
                    return Show();
                case "quit":
                    Engine.QuitRequested = true;
                    return "";
                default:
                    return "unknown command " + parts[0];
            }
        }

        private static float Number(string text) { return float.Parse(text, System.Globalization.CultureInfo.InvariantCulture); }

        private static string WithObject(string path, Action<GameObject> action)
        {
            var go = Lookup(path);
            if (go == null) return "no object " + path;
            action(go);
            Engine.Frame();
            return "";
        }

        /// <summary>An active object by name, or by a path whose last names end its chain of parents.</summary>
        public static GameObject Lookup(string path)
        {
            var names = path.Trim('/').Split('/');
            foreach (var go in Engine.SceneObjects().Where(g => g.activeInHierarchy && g.name == names[names.Length - 1]))
            {
                var t = go.transform.parent;
                int i = names.Length - 2;
                for (; i >= 0 && t != null; t = t.parent)
                    if (t.gameObject.name == names[i]) i--;
                if (i < 0) return go;
            }
            return null;
        }

        /// <summary>The screen as text: the scene's active objects, with each active label's text,
        /// then what the last OnGUI pass drew.</summary>
        public static string Show()
        {
            var sb = new StringBuilder();
            sb.AppendLine("scene " + Application.loadedLevelName);
            foreach (var root in Engine.SceneObjects().Where(g => g.transform.parent == null && g.activeSelf))
                ShowObject(root, 0, sb);
            foreach (var text in GUI.Drawn) sb.AppendLine("gui " + text);
            return sb.ToString().TrimEnd();
        }

        private static void ShowObject(GameObject go, int depth, StringBuilder sb)
        {
            sb.Append(new string(' ', depth * 2)).Append(go.name);
            var label = go.GetComponent<UILabel>();
            if (label != null && label.enabled && !string.IsNullOrEmpty(label.text)) sb.Append(": \"").Append(label.text).Append('"');
            sb.AppendLine();
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf) ShowObject(child.gameObject, depth + 1, sb);
        }
    }
}
