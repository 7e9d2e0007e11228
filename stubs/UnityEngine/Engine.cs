// Stand-in for the Unity engine: the engine itself (scene table, frames, lifecycle calls, coroutines, destruction,
// copies, blank placeholders). The host (play/, tests) drives it through the public members of Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Scene name -> the component types its root object holds, added in this order.</summary>
        public static readonly Dictionary<string, Type[]> Scenes = new Dictionary<string, Type[]>();
        /// <summary>Folder that Resources.Load reads.</summary>
        public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        /// <summary>What the host's prefabs hold beyond a blank object (path -> builder of its children and components).</summary>
        public static readonly Dictionary<string, Action<GameObject>> Prefabs = new Dictionary<string, Action<GameObject>>();
        /// <summary>What a scene holds beyond its root's components (scene name -> builder of its objects).</summary>
        public static readonly Dictionary<string, Action<GameObject>> SceneContents = new Dictionary<string, Action<GameObject>>();
        /// <summary>Values a scene or prefab gives a component's serialized fields (type -> setter), set before the blank placeholders.</summary>
        public static readonly Dictionary<Type, Action<Component>> Serialized = new Dictionary<Type, Action<Component>>();
        /// <summary>Exceptions thrown by game code that the engine called (logged, and the game goes on, as in Unity).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>The live root objects of the scene, in order.</summary>
        public static IReadOnlyList<GameObject> Roots => roots.ToArray();

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static int assetMode, frame;
        internal static double time;
        internal static float FrameStep => 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);
        const int FillDepth = 2;
        static int building;
        static string pendingScene;
        static AsyncOperation pendingOp;
        static readonly List<Object> doomed = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Loads the first scene (no OnLevelWasLoaded).</summary>
        public static void Boot(string firstScene) => LoadScene(firstScene, true);

        /// <summary>Runs one frame: pending Starts, Update, coroutine steps, LateUpdate, queued destruction, queued scene load; then time advances.</summary>
        public static void Frame()
        {
            foreach (var b in Behaviours().Where(b => !b.started))
                if (b.live && !b.started) { b.started = true; Call(b, "Start"); }
            foreach (var b in Behaviours()) if (b.live && b.started) Call(b, "Update");
            foreach (var c in coroutines.ToArray())
                if (!c.done && c.resumeFrame <= frame && time >= c.until - 1e-6 && !(c.waitFor is Coroutine w && !w.done) && !(c.waitFor is AsyncOperation op && !op.isDone))
                    Step(c);
            foreach (var b in Behaviours()) if (b.live && b.started) Call(b, "LateUpdate");
            foreach (var o in doomed.ToArray()) DestroyNow(o);
            doomed.Clear();
            if (pendingScene != null)
            {
                string name = pendingScene;
                var op = pendingOp;
                pendingScene = null;
                pendingOp = null;
                LoadScene(name, false);
                if (op != null) op.isDone = true;
            }
            frame++;
            time += FrameStep;
        }

        /// <summary>Runs frames for that much game time.</summary>
        public static void Run(float seconds)
        {
            double end = time + seconds;
            while (time < end - 1e-6) Frame();
        }

        /// <summary>Destroys everything and clears the engine's state (time, frame, queues, caches, Application, Social); the scene table and ResourcesPath stay.</summary>
        public static void Reset()
        {
            foreach (var r in roots.ToArray()) DestroyNow(r);
            roots.Clear(); doomed.Clear(); coroutines.Clear(); prefabs.Clear(); Errors.Clear();
            pendingScene = null; pendingOp = null; assetMode = building = frame = 0; time = 0;
            Application.targetFrameRate = 0;
            Application.loadedLevelName = null;
            Social.Reset();
        }

        internal static void QueueScene(string name, AsyncOperation op) { pendingScene = name; pendingOp = op; }

        static void LoadScene(string name, bool first)
        {
            if (!Scenes.TryGetValue(name, out var types)) { Debug.LogError("Scene '" + name + "' is not in the scene table"); return; }
            foreach (var r in roots.ToArray()) if (!r.kept) DestroyNow(r);
            building++;
            var root = new GameObject(name);
            try
            {
                foreach (var t in types) Add(root, t, 0);
                if (SceneContents.TryGetValue(name, out var build)) build(root);
            }
            finally { building--; }
            Application.loadedLevelName = name;
            Refresh(root);
            if (first) return;
            int level = Scenes.Keys.ToList().IndexOf(name);
            foreach (var b in Behaviours()) if (b.live) Call(b, "OnLevelWasLoaded", level);
        }

        // ---- objects and components

        internal static IEnumerable<GameObject> Tree(GameObject g, bool all)
        {
            if (!all && !g.activeSelf) yield break;
            yield return g;
            foreach (var t in g.transform.children.ToArray())
                foreach (var d in Tree(t.gameObject, all)) yield return d;
        }

        internal static IEnumerable<GameObject> Live() => roots.ToArray().SelectMany(r => Tree(r, true));

        static List<Behaviour> Behaviours() => roots.ToArray().SelectMany(r => Tree(r, false)).SelectMany(g => g.components.OfType<Behaviour>()).ToList();

        internal static Object FindObject(Type type) => Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);

        internal static GameObject NewChild(Transform parent, string name)
        {
            if (parent.gameObject.asset) assetMode++;
            try
            {
                var g = new GameObject(name);
                g.transform.Attach(parent, -1);
                return g;
            }
            finally { if (parent.gameObject.asset) assetMode--; }
        }

        // Adds a component; depth >= 0: it stands for a serialized one, its empty fields get placeholders.
        internal static Component Add(GameObject g, Type type, int depth)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return null;
            if (typeof(Transform).IsAssignableFrom(type)) return g.transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = g;
            g.components.Add(c);
            if (depth >= 0) Fill(c, depth);
            Refresh(g);
            return c;
        }

        // Gives the empty serialized fields what loading a scene or prefab would: strings "", empty lists and arrays,
        // a blank child object named after the field for a GameObject or component (its own fields filled in turn, to FillDepth).
        static void Fill(Component c, int depth, bool scene = true)
        {
            if (scene && Serialized.TryGetValue(c.GetType(), out var set)) set(c);
            if (depth > FillDepth) return;
            for (var type = c.GetType(); type.Assembly != typeof(Engine).Assembly; type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type t = f.FieldType;
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.GetValue(c) != null) continue;
                    if (t == typeof(string)) f.SetValue(c, "");
                    else if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(t));
                    else if (t == typeof(GameObject)) f.SetValue(c, Placeholder(c, f.Name));
                    else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) f.SetValue(c, Add(Placeholder(c, f.Name), t, depth + 1));
                }
        }

        // A field named as a prefab stands for an asset that the code copies: a blank one, not in the scene;
        // any other field stands for a part of the object: a blank child.
        static GameObject Placeholder(Component c, string field)
        {
            if (field.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) < 0) return NewChild(c.transform, field);
            assetMode++;
            try { return new GameObject(field); } finally { assetMode--; }
        }

        // A blank prefab per path (not in the scene); for a component type, that component on it.
        internal static Object Prefab(string path, Type type)
        {
            if (!prefabs.TryGetValue(path, out var g))
            {
                assetMode++;
                try
                {
                    prefabs[path] = g = new GameObject(path.TrimEnd('/').Split('/').Last());
                    if (Prefabs.TryGetValue(path, out var build)) build(g);
                }
                finally { assetMode--; }
            }
            if (!typeof(Component).IsAssignableFrom(type)) return g;
            return g.components.FirstOrDefault(type.IsInstanceOfType) ?? Add(g, type, 0);
        }

        // Runs Awake, OnEnable and OnDisable where the active and enabled states of the object's tree call for them.
        internal static void Refresh(GameObject g)
        {
            if (building > 0) return;
            foreach (var o in Tree(g, true).ToList())
                foreach (var b in o.components.OfType<Behaviour>().ToList())
                {
                    if (b.destroyed) continue;
                    if (!b.awoken && o.activeInHierarchy) { b.awoken = true; Call(b, "Awake"); }
                    bool on = o.activeInHierarchy && b.enabled && !b.destroyed;
                    if (on && !b.live) { b.live = true; Call(b, "OnEnable"); }
                    else if (!on && b.live)
                    {
                        b.live = false;
                        Call(b, "OnDisable");
                        if (!o.activeInHierarchy && b is MonoBehaviour m) StopCoroutines(m);
                    }
                }
        }

        internal static void Keep(Object target)
        {
            var t = (target as GameObject)?.transform ?? (target as Component)?.transform;
            while (t.parent != null) t = t.parent;
            t.gameObject.kept = true;
        }

        internal static void QueueDestroy(Object o) { if (o != null && !doomed.Contains(o)) doomed.Add(o); }

        internal static void DestroyNow(Object o)
        {
            if (o == null) return;
            if (o is Transform) o = ((Transform)o).gameObject;
            if (o is GameObject g)
            {
                var all = Tree(g, true).ToList();
                var t = g.transform;
                if (t.parent != null) t.parent.children.Remove(t); else roots.Remove(g);
                foreach (var c in all.SelectMany(x => x.components).ToList()) Kill(c);
                foreach (var x in all) x.destroyed = true;
            }
            else if (o is Component c) { Kill(c); c.owner.components.Remove(c); }
            else o.destroyed = true;
        }

        static void Kill(Component c)
        {
            if (c is Behaviour b)
            {
                if (b.live) { b.live = false; Call(b, "OnDisable"); }
                if (b.awoken) Call(b, "OnDestroy");
                if (b is MonoBehaviour m) StopCoroutines(m);
            }
            c.destroyed = true;
        }

        // ---- Instantiate

        internal static Object Clone(Object original, Transform parent)
        {
            var source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) { var asset = original.Copy(); asset.name = original.name + "(Clone)"; return asset; }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy;
            building++;
            try
            {
                copy = CopyTree(source, map);
                copy.name = source.name + "(Clone)";
                foreach (var pair in map.ToList()) if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
                foreach (var c in map.Values.OfType<Component>().ToList()) Fill(c, FillDepth, false);
                if (parent != null) copy.transform.Attach(parent, -1);
            }
            finally { building--; }
            Refresh(copy);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            var g = new GameObject(source.name) { activeFlag = source.activeSelf };
            map[source] = g;
            map[source.transform] = g.transform;
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.owner = g;
                g.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in source.transform.children) CopyTree(child.gameObject, map).transform.Attach(g.transform, -1);
            return g;
        }

        // Copies field values; references into the copied tree point at the copies; lists and arrays are copied;
        // listeners (delegates, UnityEvents) are not: the copy keeps the fresh ones its constructor made, plus, as a
        // prefab's wiring is kept in Unity, the UnityEvent listeners of a prefab asset.
        static void CopyFields(Component source, Component copy, Dictionary<object, object> map)
        {
            for (var type = source.GetType(); type != typeof(Object); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(source);
                    if (v is Events.UnityEventBase e && source.gameObject.asset && f.GetValue(copy) is Events.UnityEventBase own) own.CopyListeners(e, map);
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || v is Delegate || v is Events.UnityEventBase) continue;
                    if (v != null && map.TryGetValue(v, out var mapped)) v = mapped;
                    else if (v is IList list && (v is Array || v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>)))
                    {
                        var items = list.Cast<object>().Select(x => x != null && map.TryGetValue(x, out var m) ? m : x).ToList();
                        IList fresh = v is Array ? Array.CreateInstance(v.GetType().GetElementType(), items.Count) : (IList)Activator.CreateInstance(v.GetType());
                        for (int i = 0; i < items.Count; i++) if (v is Array) fresh[i] = items[i]; else fresh.Add(items[i]);
                        v = fresh;
                    }
                    f.SetValue(copy, v);
                }
        }

        // ---- messages and coroutines

        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && (x.GetParameters().Length == 0 || name == "OnLevelWasLoaded" && x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType == typeof(int)));
            return methods[(type, name)] = m;
        }

        // Calls a message method (any visibility) if the component has it; an IEnumerator it returns runs as a coroutine.
        static void Call(Component c, string name, int arg = 0)
        {
            var m = Method(c.GetType(), name);
            if (m == null) return;
            try
            {
                var result = m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 1 ? new object[] { arg } : null, null);
                if (result is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
            }
            catch (Exception e) { Report(e); }
        }

        static void Report(Exception e)
        {
            Errors.Add(e);
            Debug.LogError(e);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!"); return null; }
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var c in coroutines.Where(c => c.owner == (object)owner).ToList()) { c.done = true; coroutines.Remove(c); }
        }

        // Runs the coroutine to its next yield (into nested IEnumerators) and notes what it waits for.
        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                if (c.stack.Count == 0) { c.done = true; coroutines.Remove(c); return; }
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); c.done = true; coroutines.Remove(c); return; }
                if (!more) { c.stack.Pop(); continue; }
                if (top.Current is IEnumerator inner) { c.stack.Push(inner); continue; }
                c.waitFor = top.Current;
                c.resumeFrame = frame + 1;
                c.until = top.Current is WaitForSeconds w ? time + w.seconds : 0;
                return;
            }
        }
    }
}
