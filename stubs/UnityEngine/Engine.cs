// Not Unity API: the stand-in engine's own core, driven by the start (Host). It keeps the scene's
// objects, runs the frame loop with the life cycle calls (Awake, OnEnable, Start, FixedUpdate and
// the rigidbodies' step unless time stands still, Update, coroutines, Invoke, LateUpdate, OnGUI,
// end of frame, Destroy), loads scenes from the
// scene table, builds scenes and prefabs (filling what Unity's serializer would: blank
// placeholders for unset references, empty arrays, new [Serializable] objects) and copies objects
// for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly List<string> sceneOrder = new List<string>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        private static readonly List<Component> built = new List<Component>();
        private static readonly HashSet<Component> noPlaceholders = new HashSet<Component>();
        private static int building;
        internal static bool creatingAsset;
        internal static string pendingLevel;

        /// <summary>Set by Application.Quit: the start ends its loop.</summary>
        public static bool QuitRequested { get; set; }

        /// <summary>How deep placeholders nest inside placeholders.</summary>
        public const int PlaceholderDepth = 3;

        // ---- scene table -------------------------------------------------------------------

        /// <summary>Registers a scene: the build creates its objects (inside Build).</summary>
        public static void RegisterScene(string name, Action build)
        {
            if (!scenes.ContainsKey(name)) sceneOrder.Add(name);
            scenes[name] = build;
        }

        public static bool HasScene(string name) { return name != null && scenes.ContainsKey(name); }

        internal static void RequestLevel(string name)
        {
            if (!HasScene(name))
            {
                Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            pendingLevel = name;
        }

        /// <summary>Loads the scene at once: what isn't DontDestroyOnLoad goes, the scene is built,
        /// then every script gets OnLevelWasLoaded.</summary>
        public static void LoadLevelNow(string name)
        {
            pendingLevel = null;
            // Unity changes the level after the frame that asked for it, and scripts made in that
            // frame have had their Start by then (a menu's survival object keeps itself there).
            foreach (var b in Application.loadedLevelName.Length > 0 ? Running() : Enumerable.Empty<MonoBehaviour>())
                if (!b.started && !b.isDestroyed && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Call(b, "Start", null);
                }
            foreach (var go in SceneObjects().Where(g => g.transform.parent == null && !g.dontDestroy).ToList())
                DestroyNow(go);
            destroyQueue.RemoveAll(e => e.Key.isDestroyed);
            Application.loadedLevelName = name;
            Application.loadedLevel = sceneOrder.IndexOf(name);
            Time.levelLoadTime = Time.time;
            Build(scenes[name]);
            foreach (var go in SceneObjects().Where(g => g.activeInHierarchy).ToList())
                Send(go, "OnLevelWasLoaded", Application.loadedLevel);
        }

        // ---- building scenes and prefabs -----------------------------------------------------

        /// <summary>Runs the build with the life cycle held back; then fills what nothing set and
        /// sends Awake and OnEnable to the new scripts, as a scene load does.</summary>
        public static void Build(Action build)
        {
            building++;
            try { build(); }
            finally { building--; }
            if (building == 0) FinishBuild();
        }

        /// <summary>A prefab: an object outside the scene that Instantiate copies.</summary>
        public static GameObject CreateAsset(string name)
        {
            bool was = creatingAsset;
            creatingAsset = true;
            try
            {
                GameObject go = null;
                Build(() => go = new GameObject(name));
                return go;
            }
            finally { creatingAsset = was; }
        }

        /// <summary>Creates an asset within the action (a prefab and its parts).</summary>
        public static void AsAsset(Action action)
        {
            bool was = creatingAsset;
            creatingAsset = true;
            try { action(); } finally { creatingAsset = was; }
        }

        private static void FinishBuild()
        {
            building++;
            try
            {
                for (int i = 0; i < built.Count; i++)
                {
                    var c = built[i];
                    if (c.isDestroyed || noPlaceholders.Contains(c)) continue;
                    var chain = c.gameObject.placeholderChain ?? new List<Type>();
                    FillSerialized(c, c.gameObject, chain, 0);
                }
            }
            finally { building--; }
            var toWake = built.ToList();
            built.Clear();
            noPlaceholders.Clear();
            foreach (var c in toWake)
            {
                var b = c as MonoBehaviour;
                if (b != null && !b.isDestroyed && !b.gameObject.isAsset) Refresh(b);
            }
        }

        private static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            var seen = new HashSet<string>();
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f) && seen.Add(f.Name)) yield return f;
        }

        private static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && t != typeof(string) && t.IsDefined(typeof(SerializableAttribute), false)
                   && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                   && (t.Namespace == null || !t.Namespace.StartsWith("System"))
                   && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        private static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetElementType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }

        /// <summary>What Unity's serializer leaves in a field that the scene did not set.</summary>
        private static void FillSerialized(object target, GameObject owner, List<Type> chain, int depth)
        {
            if (depth > 8) return;
            foreach (var f in SerializedFields(target.GetType()))
            {
                var type = f.FieldType;
                var value = f.GetValue(target);
                if (type == typeof(string))
                {
                    if (value == null) f.SetValue(target, "");
                }
                else if (ElementType(type) != null)
                {
                    var elem = ElementType(type);
                    if (value == null)
                    {
                        value = type.IsArray ? (object)Array.CreateInstance(elem, 0) : Activator.CreateInstance(type);
                        f.SetValue(target, value);
                    }
                    if (IsSerializableClass(elem) && !chain.Contains(elem))
                        foreach (var item in (IList)value)
                            if (item != null) FillSerialized(item, owner, With(chain, elem), depth + 1);
                }
                else if (typeof(Object).IsAssignableFrom(type))
                {
                    // An unset reference in a game script's field gets a blank placeholder object
                    // or asset, so the script finds something there; Unity leaves such a field
                    // null.
                    if (value as Object == null && !chain.Contains(type) && chain.Count < PlaceholderDepth && IsGameField(f))
                    {
                        var placeholder = Placeholder(f.Name, type, owner, With(chain, type), !(target is Component));
                        if (placeholder != null) f.SetValue(target, placeholder);
                    }
                }
                else if (IsSerializableClass(type) && !chain.Contains(type))
                {
                    if (value == null)
                    {
                        value = Activator.CreateInstance(type, true);
                        f.SetValue(target, value);
                    }
                    FillSerialized(value, owner, With(chain, type), depth + 1);
                }
            }
        }

        /// <summary>Placeholders stand in for the game's scene data, so only fields that the game's
        /// own scripts declare get them; the stand-ins' fields left unset stay unset.</summary>
        private static bool IsGameField(FieldInfo f)
        {
            var assembly = f.DeclaringType.Assembly;
            return assembly != typeof(Engine).Assembly && assembly.GetName().Name != "Plugins";
        }

        private static List<Type> With(List<Type> chain, Type t) { var l = new List<Type>(chain); l.Add(t); return l; }

        /// <summary>A blank placeholder for an unset reference: a new child object named after the
        /// field with that component on it (a prefab, outside the scene, when the field names one or
        /// belongs to a plain data class), or a blank asset of that type.</summary>
        private static Object Placeholder(string fieldName, Type type, GameObject owner, List<Type> chain, bool inData)
        {
            if (type.IsAbstract && type != typeof(Object)) return null;
            if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
            {
                if (type == typeof(Object)) return null;
                if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
                var asset = (Object)Activator.CreateInstance(type, true);
                asset.name = fieldName;
                return asset;
            }
            bool asAsset = owner.isAsset || inData || fieldName.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
            GameObject child = null;
            bool was = creatingAsset;
            creatingAsset = asAsset;
            try
            {
                child = new GameObject(fieldName);
                child.placeholderChain = chain;
                if (!asAsset || owner.isAsset) child.transform.SetParent(owner.transform, false);
                if (type == typeof(GameObject)) return child;
                if (type == typeof(Transform)) return child.transform;
                return child.AddComponent(type);
            }
            finally { creatingAsset = was; }
        }

        // ---- objects ---------------------------------------------------------------------------

        internal static void Register(GameObject go)
        {
            if (!go.isAsset) objects.Add(go);
        }

        /// <summary>The live objects of the scene (not prefabs), in the order they were made.</summary>
        public static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.isDestroyed).ToList(); }

        internal static void ComponentAdded(Component c)
        {
            foreach (RequireComponent req in c.GetType().GetCustomAttributes(typeof(RequireComponent), true))
                if (req.m_Type0 != null && c.gameObject.GetComponent(req.m_Type0) == null) c.gameObject.AddComponent(req.m_Type0);
            if (building > 0) { built.Add(c); return; }
            var b = c as MonoBehaviour;
            if (b != null && !c.gameObject.isAsset) Refresh(b);
        }

        internal static void ActivationChanged(GameObject go)
        {
            if (go.isAsset || building > 0) return;
            foreach (var b in go.Descendants(true).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList())
                Refresh(b);
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            var b = behaviour as MonoBehaviour;
            if (b != null && !b.isDestroyed && !b.gameObject.isAsset && building == 0 && !built.Contains(b)) Refresh(b);
        }

        /// <summary>Sends Awake, OnEnable or OnDisable as the object's state now asks.</summary>
        private static void Refresh(MonoBehaviour b)
        {
            if (b.isDestroyed) return;
            bool active = b.gameObject.activeInHierarchy;
            if (active && !b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake", null);
            }
            bool shouldBeEnabled = b.gameObject.activeInHierarchy && b.enabledFlag && !b.isDestroyed;
            if (shouldBeEnabled && !b.enableCalled)
            {
                b.enableCalled = true;
                Call(b, "OnEnable", null);
            }
            else if (!shouldBeEnabled && b.enableCalled)
            {
                b.enableCalled = false;
                Call(b, "OnDisable", null);
            }
            if (!b.gameObject.activeInHierarchy) b.StopAllCoroutines();
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.isDestroyed) return;
            var go = obj as GameObject;
            var component = obj as Component;
            if (go != null)
            {
                var all = go.Descendants(true).ToList();
                foreach (var b in all.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList()) Retire(b);
                foreach (var g in all)
                {
                    foreach (var c in g.components) c.isDestroyed = true;
                    g.isDestroyed = true;
                }
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                objects.RemoveAll(g => g.isDestroyed);
            }
            else if (component is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + component.name + "'.");
            }
            else if (component != null)
            {
                var b = component as MonoBehaviour;
                if (b != null) Retire(b);
                component.isDestroyed = true;
                component.gameObject.components.Remove(component);
            }
            else obj.isDestroyed = true;
        }

        private static void Retire(MonoBehaviour b)
        {
            b.StopAllCoroutines();
            b.CancelInvoke();
            if (b.gameObject.isAsset) return;
            if (b.enableCalled) { b.enableCalled = false; Call(b, "OnDisable", null); }
            if (b.awoken) Call(b, "OnDestroy", null);
        }

        /// <summary>Instantiate: a copy of the object and its children with their components and
        /// the components' serialized values; references inside the copied objects point to the copies.</summary>
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            var sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null)
            {
                // An asset that is neither a GameObject nor a component is copied field by field,
                // so its arrays, lists and class fields stay shared with the original; Unity's
                // Instantiate copies them through serialization.
                var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject rootCopy = null;
            building++;
            bool was = creatingAsset;
            creatingAsset = false;
            try
            {
                rootCopy = CopyObjects(sourceGo, null, map);
                rootCopy.name = sourceGo.name + "(Clone)";
                rootCopy.transform.localPosition = position ?? sourceGo.transform.position;
                rootCopy.transform.localRotation = rotation ?? sourceGo.transform.rotation;
                foreach (var pair in map.ToList())
                {
                    var from = pair.Key as Component;
                    if (from == null || from is Transform) continue;
                    foreach (var f in SerializedFields(from.GetType()))
                        f.SetValue(pair.Value, CopyValue(f.GetValue(from), map));
                    noPlaceholders.Add((Component)pair.Value);
                }
            }
            finally { creatingAsset = was; building--; }
            if (building == 0) FinishBuild();
            return (Object)map[original];
        }

        private static GameObject CopyObjects(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeSelfFlag = source.activeSelfFlag;
            if (parent != null) copy.transform.SetParent(parent, false);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (var c in source.components.Where(c => !(c is Transform) && !c.isDestroyed).ToList())
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.attachedTo = copy;
                copy.components.Add(cc);
                built.Add(cc);
                var bc = c as Behaviour;
                if (bc != null) ((Behaviour)cc).enabledFlag = bc.enabledFlag;
                map[c] = cc;
            }
            foreach (var child in source.transform.children.ToList())
                CopyObjects(child.gameObject, copy.transform, map);
            return copy;
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            object mapped;
            if (map.TryGetValue(value, out mapped)) return mapped;
            var type = value.GetType();
            if (value is Object || type.IsValueType || value is string) return value;
            if (type.IsArray)
            {
                var source = (Array)value;
                var array = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++) array.SetValue(CopyValue(source.GetValue(i), map), i);
                return array;
            }
            if (value is IList && type.IsGenericType)
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) list.Add(CopyValue(item, map));
                return list;
            }
            if (IsSerializableClass(type))
            {
                var copy = Activator.CreateInstance(type, true);
                map[value] = copy;
                foreach (var f in SerializedFields(type)) f.SetValue(copy, CopyValue(f.GetValue(value), map));
                return copy;
            }
            return value;
        }

        // ---- messages --------------------------------------------------------------------------

        private static MethodInfo FindMethod(Type type, string name, int args)
        {
            var key = type.FullName + ":" + name + ":" + args;
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
            {
                var found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethod).ToList();
                m = found.FirstOrDefault(x => x.GetParameters().Length == args) ?? found.FirstOrDefault();
            }
            methods[key] = m;
            return m;
        }

        /// <summary>Calls the script's method by name, as Unity's messages do; an exception is
        /// logged and the frame goes on.</summary>
        internal static object Call(MonoBehaviour b, string name, object value)
        {
            var m = FindMethod(b.GetType(), name, value == null ? 0 : 1);
            if (m == null) return null;
            return Invoke(b, m, value);
        }

        private static readonly HashSet<string> CoroutineMessages = new HashSet<string>
        {
            "Start", "OnTriggerEnter", "OnTriggerExit", "OnCollisionEnter", "OnCollisionExit", "OnLevelWasLoaded"
        };

        private static object Invoke(MonoBehaviour b, MethodInfo m, object value)
        {
            try
            {
                var ps = m.GetParameters();
                object[] args = ps.Length == 0 ? null : new[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
                var result = m.Invoke(b, args);
                var routine = result as IEnumerator;
                if (routine != null && CoroutineMessages.Contains(m.Name) && b.gameObject.activeInHierarchy)
                    return b.StartCoroutine(routine);
                return result;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        /// <summary>SendMessage: the method on every script of the object; true when one had it.</summary>
        internal static bool Send(GameObject go, string name, object value)
        {
            if (go.isDestroyed || !go.activeInHierarchy) return false;
            bool received = false;
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (b.isDestroyed) continue;
                var m = FindMethod(b.GetType(), name, value == null ? 0 : 1);
                if (m == null) continue;
                received = true;
                Invoke(b, m, value);
            }
            return received;
        }

        /// <summary>A physics contact between two objects that the start reports: each gets
        /// OnTriggerEnter with the other's collider.</summary>
        public static void Trigger(GameObject a, GameObject b)
        {
            // Each object gets the message whatever colliders and rigidbodies it has; Unity sends
            // OnTriggerEnter only when one collider is a trigger and one of the two objects has a
            // rigidbody.
            Send(a, "OnTriggerEnter", ColliderOf(b));
            Send(b, "OnTriggerEnter", ColliderOf(a));
        }

        /// <summary>A collision between two objects: each gets OnCollisionEnter with the other.</summary>
        public static void Collide(GameObject a, GameObject b)
        {
            // Both objects always get the message here; Unity sends OnCollisionEnter only when
            // neither collider is a trigger and one of the two objects has a non-kinematic
            // rigidbody.
            Send(a, "OnCollisionEnter", new Collision(ColliderOf(b)));
            Send(b, "OnCollisionEnter", new Collision(ColliderOf(a)));
        }

        private static Collider ColliderOf(GameObject go)
        {
            // An object with no collider gets a new BoxCollider added, so the message has a
            // collider to pass; in Unity an object without a collider takes part in no contact.
            return go.GetComponent<Collider>() ?? go.GetComponentInChildren<Collider>() ?? go.AddComponent<BoxCollider>();
        }

        // ---- frames ----------------------------------------------------------------------------

        private static IEnumerable<MonoBehaviour> Running()
        {
            return SceneObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>().ToList())
                .Where(b => !b.isDestroyed && b.enabledFlag && b.awoken)
                .ToList();
        }

        private static void Each(string method)
        {
            foreach (var b in Running())
                if (b.started && !b.isDestroyed && b.isActiveAndEnabled) Call(b, method, null);
        }

        /// <summary>Called at the start of each frame: the stand-ins of outside services (the network)
        /// hand over what arrived since the last frame.</summary>
        public static event Action FrameStarting;

        /// <summary>One frame of Time.deltaTime.</summary>
        public static void Frame()
        {
            if (pendingLevel != null) LoadLevelNow(pendingLevel);
            if (FrameStarting != null) FrameStarting();
            foreach (var b in Running())
                if (!b.started && !b.isDestroyed && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Call(b, "Start", null);
                }
            // FixedUpdate and the rigidbody step run exactly once per frame while time moves, and
            // not at all while timeScale is 0; Unity runs them once per elapsed fixed time step,
            // which can be zero, one or several times in a frame.
            if (Time.timeScale > 0f)
            {
                Each("FixedUpdate");
                foreach (var body in Object.FindObjectsOfType<Rigidbody>()) body.Step();
            }
            Each("Update");
            RunCoroutines(false);
            RunInvocations();
            Each("LateUpdate");
            // OnGUI runs once per frame here, and a second time for a repaint only when BeginFrame
            // reports a press; Unity calls OnGUI at least twice each frame, for layout and
            // repaint, and again for each input event.
            bool pressed = GUI.BeginFrame();
            Each("OnGUI");
            if (pressed)
            {
                GUI.Repaint();
                Each("OnGUI");
            }
            GUI.EndFrame();
            RunCoroutines(true);
            foreach (var entry in destroyQueue.Where(e => e.Value <= Time.time + 1e-4f).ToList())
            {
                destroyQueue.Remove(entry);
                DestroyNow(entry.Key);
            }
            Input.EndFrame();
            Time.Advance();
            if (pendingLevel != null) LoadLevelNow(pendingLevel);
        }

        /// <summary>Frames for that many seconds of game time (real frames when the game is paused).</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / Time.Step - 1e-3);
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        /// <summary>Clears the whole engine: objects, scenes, time, input, quit (tests start clean).</summary>
        public static void Reset()
        {
            foreach (var go in objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
            objects.Clear();
            destroyQueue.Clear();
            scenes.Clear();
            sceneOrder.Clear();
            built.Clear();
            noPlaceholders.Clear();
            building = 0;
            pendingLevel = null;
            FrameStarting = null;
            QuitRequested = false;
            Application.loadedLevelName = "";
            Time.Reset();
            Input.Reset();
            GUI.Reset();
            Random.seed = 0;
            Debug.ErrorCount = 0;
        }

        // ---- coroutines and Invoke -------------------------------------------------------------

        internal static void Step(Coroutine co)
        {
            co.lastStepFrame = Time.frameCount;
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop(co);
                    return;
                }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Stop(co); return; }
                    continue;
                }
                var current = top.Current;
                var nested = current as IEnumerator;
                if (nested != null) { co.stack.Push(nested); continue; }
                co.waitingOn = current;
                var wait = current as WaitForSeconds;
                if (wait != null) co.resumeAt = Time.time + wait.seconds;
                return;
            }
        }

        internal static void Stop(Coroutine co)
        {
            co.done = true;
            co.owner.coroutines.Remove(co);
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            var all = SceneObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>())
                .SelectMany(b => b.coroutines).ToList();
            foreach (var co in all)
            {
                if (co.done || co.owner.isDestroyed || !co.owner.gameObject.activeInHierarchy) continue;
                bool isEnd = co.waitingOn is WaitForEndOfFrame;
                if (isEnd != endOfFrame) continue;
                if (!isEnd && co.lastStepFrame >= Time.frameCount) continue;
                var wait = co.waitingOn as WaitForSeconds;
                if (wait != null && Time.time + 1e-4f < co.resumeAt) continue;
                var other = co.waitingOn as Coroutine;
                if (other != null && !other.done) continue;
                Step(co);
            }
        }

        private static void RunInvocations()
        {
            foreach (var b in SceneObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
                foreach (var inv in b.invocations.ToList())
                {
                    if (b.isDestroyed || inv.at > Time.time + 1e-4f) continue;
                    b.invocations.Remove(inv);
                    Call(b, inv.methodName, null);
                }
        }
    }
}
