// Stand-in for the Unity player loop: not Unity. The host drives it: it registers levels, assets
// and resources, steps frames (Start, Update, coroutines, tweens, LateUpdate, OnGUI, end of frame,
// destroys) and sends pause and quit. Messages are found by reflection, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        static List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        static Dictionary<string, Action> levels = new Dictionary<string, Action>();
        internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static Dictionary<string, Dictionary<string, Object>> bundles = new Dictionary<string, Dictionary<string, Object>>();
        static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static int loading;

        /// <summary>GameObjects made while this is set are assets (prefabs): outside the scene.</summary>
        public static bool BuildingAssets;
        /// <summary>
        /// Each Step advances time by exactly this much, however long it really took, unlike
        /// Unity's real-time clock.
        /// </summary>
        public const float FrameTime = 1f / 30f;
        internal static float time;
        internal static int frame;
        public static bool QuitRequested { get; internal set; }

        public static void Reset()
        {
            Quit();
            objects.Clear(); coroutines.Clear(); pendingDestroys.Clear(); levels.Clear();
            resources.Clear(); bundles.Clear(); DG.Tweening.TweenManager.Clear();
            time = 0; frame = 0; QuitRequested = false; BuildingAssets = false; loading = 0;
            Input.pressed.Clear(); GUI.Reset(); PlayerPrefs.cache = null; WWW.cache.Clear();
        }

        public static void RegisterLevel(string name, Action build) { levels[name] = build; }
        public static void RegisterResource(string path, Object asset) { resources[path] = asset; }
        public static void RegisterBundleAsset(string bundle, string assetName, Object asset)
        {
            if (!bundles.ContainsKey(bundle)) bundles[bundle] = new Dictionary<string, Object>();
            bundles[bundle][assetName] = asset;
        }

        /// <summary>
        /// The level loads at once, inside the caller's frame, unlike Unity, where a non-async load
        /// completes at the next frame.
        /// </summary>
        internal static bool LoadLevel(string name, bool additive)
        {
            if (!levels.TryGetValue(name, out Action build))
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded");
                return false;
            }
            if (!additive)
                foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.keepOnLoad).ToArray())
                    DestroyNow(go, true);
            int first = objects.Count;
            loading++;
            try { build(); }
            finally { loading--; }
            foreach (GameObject go in objects.Skip(first).Where(g => g.transform.parent == null).ToArray())
                Enable(go);
            return true;
        }

        internal static void Register(GameObject go) { if (!go.isAsset) objects.Add(go); }

        internal static void MakeSceneObject(GameObject go)
        {
            go.isAsset = false;
            objects.Add(go);
            foreach (Transform t in go.transform.children) MakeSceneObject(t.gameObject);
        }

        internal static Type FindType(string typeName)
        {
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).FirstOrDefault(t => t != null);
        }

        internal static Component AddComponent(GameObject go, Type type, bool lifecycle)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (go.GetComponent(r.m_Type0) == null) AddComponent(go, r.m_Type0, lifecycle);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = go;
            if (c is MonoBehaviour) FillSerialized(c);
            go.components.Add(c);
            if (lifecycle && loading == 0 && go.activeInHierarchy) Wake(c);
            return c;
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsNotSerialized)
                        yield return f;
        }

        /// <summary>
        /// Only null string, array and List fields are filled here. A null field of a
        /// [Serializable] class type stays null, unlike Unity, which creates an instance for it.
        /// </summary>
        static void FillSerialized(Component c)
        {
            foreach (FieldInfo f in SerializedFields(c.GetType()))
            {
                if (f.GetValue(c) != null) continue;
                Type ft = f.FieldType;
                if (ft == typeof(string)) f.SetValue(c, string.Empty);
                else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
            }
        }

        static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake", null, false);
            }
            if (c is Behaviour b && b.enabled && !c.enabledCalled && !c.destroyed && c.go.activeInHierarchy)
            {
                c.enabledCalled = true;
                Call(c, "OnEnable", null, false);
            }
        }

        /// <summary>Awake and OnEnable for an object and its children, parents first.</summary>
        static void Enable(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray()) if (!c.destroyed && go.activeInHierarchy) Wake(c);
            foreach (Transform t in go.transform.children.ToArray()) Enable(t.gameObject);
        }

        static void Disable(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c.enabledCalled) { c.enabledCalled = false; Call(c, "OnDisable", null, false); }
                foreach (Coroutine co in coroutines) if (co.owner == c) co.stopped = true;
            }
        }

        internal static void ChangeActivity(GameObject go, Action change)
        {
            var before = new List<KeyValuePair<GameObject, bool>>();
            Walk(go, g => before.Add(new KeyValuePair<GameObject, bool>(g, g.activeInHierarchy)));
            change();
            if (loading > 0) return;
            foreach (var p in before)
                if (p.Value && !p.Key.activeInHierarchy) Disable(p.Key);
            if (!before[0].Value) Enable(go);
        }

        static void Walk(GameObject go, Action<GameObject> action)
        {
            action(go);
            foreach (Transform t in go.transform.children.ToArray()) Walk(t.gameObject, action);
        }

        internal static MethodInfo Method(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            if (methods.TryGetValue(key, out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1)
                    .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return methods[key] = m;
        }

        internal static object Invoke(Component c, string name, object value)
        {
            MethodInfo m = Method(c.GetType(), name);
            if (m == null) return null;
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { Convert(value, ps[0].ParameterType) };
            try { return m.Invoke(c, args); }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " (" + c.GetType().Name + "." + name + ")\n" + e.InnerException.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// A message value of another type is converted here: enums are parsed by name, a comma
        /// string is split into string[], and other values go through ChangeType. Unity does not
        /// convert a message argument to the parameter's type.
        /// </summary>
        static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            if (type.IsEnum) return Enum.Parse(type, value.ToString());
            if (type == typeof(string[])) return value.ToString().Split(',');
            return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>Calls a message if the component has it; an IEnumerator Start runs as a coroutine.</summary>
        internal static bool Call(Component c, string name, object value, bool anyReturn)
        {
            if (Method(c.GetType(), name) == null) return false;
            object r = Invoke(c, name, value);
            if (r is IEnumerator e && c is MonoBehaviour mb && (name == "Start" || anyReturn)) StartCoroutine(mb, e, null);
            return true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var c = new Coroutine { owner = owner, routine = routine, methodName = name };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            c.lastFrame = frame;
            bool more;
            c.running = true;
            try { more = c.routine.MoveNext(); }
            catch (Exception e)
            {
                Debug.LogError(e.GetType().Name + ": " + e.Message + " (coroutine of " + c.owner.GetType().Name + ")\n" + e.StackTrace);
                more = false;
            }
            c.running = false;
            if (!more || c.stopped) { c.done = true; return; }
            c.wait = c.routine.Current;
            if (c.wait is WaitForSeconds w) c.resumeAt = time + w.seconds;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.running) continue;
                if (c.stopped || c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                bool ready;
                // A yielded value other than those checked here resumes on the next frame,
                // including a nested IEnumerator, a WWW or an AsyncOperation. Unity waits for each
                // of these to finish.
                if (c.wait is WaitForEndOfFrame) ready = endOfFrame;
                else if (endOfFrame) ready = false;
                else if (c.wait is WaitForSeconds) ready = time >= c.resumeAt - 0.0001f;
                else if (c.wait is Coroutine other) ready = other.done;
                else ready = c.lastFrame < frame;
                if (ready) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb && mb.enabled && mb.awoken && !mb.destroyed && go.activeInHierarchy) yield return mb;
            }
        }

        public static void Step()
        {
            frame++;
            foreach (MonoBehaviour mb in Behaviours())
                if (!mb.started) { mb.started = true; Call(mb, "Start", null, false); }
            foreach (MonoBehaviour mb in Behaviours()) if (mb.started) Call(mb, "Update", null, false);
            RunCoroutines(false);
            DG.Tweening.TweenManager.Update(FrameTime);
            foreach (MonoBehaviour mb in Behaviours()) if (mb.started) Call(mb, "LateUpdate", null, false);
            GUI.BeginFrame();
            // OnGUI runs once per frame, unlike Unity, which calls it for layout and repaint and
            // once more per input event.
            foreach (MonoBehaviour mb in Behaviours()) if (mb.started) Call(mb, "OnGUI", null, false);
            GUI.EndFrame();
            RunCoroutines(true);
            foreach (var p in pendingDestroys.ToArray())
            {
                if (p.Value > time + 0.0001f) continue;
                pendingDestroys.Remove(p);
                DestroyNow(p.Key, true);
            }
            Input.pressed.Clear();
            time += FrameTime;
        }

        /// <summary>Runs frames for that much game time (at least one frame).</summary>
        public static void Run(float seconds)
        {
            float end = time + seconds;
            do Step(); while (time < end - 0.0001f && !QuitRequested);
        }

        /// <summary>A message to every awoken script, active or not.</summary>
        static void Broadcast(string message, object value)
        {
            foreach (GameObject go in objects.ToArray())
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour && c.awoken && !c.destroyed) Call(c, message, value, false);
        }

        public static void Pause(bool paused) { Broadcast("OnApplicationPause", paused); }

        /// <summary>OnApplicationQuit to every script, then every object is destroyed.</summary>
        public static void Quit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            Broadcast("OnApplicationQuit", null);
            foreach (GameObject go in objects.Where(g => g.transform.parent == null).ToArray()) DestroyNow(go, true);
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (obj == null) return;
            pendingDestroys.Add(new KeyValuePair<Object, float>(obj, time + delay));
        }

        static void DestroyNow(Object obj, bool messages)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                if (go.isAsset) return;
                if (messages) Walk(go, Disable);
                Walk(go, g =>
                {
                    foreach (Component c in g.components.ToArray())
                        if (messages && c.awoken && !(c is Transform)) Call(c, "OnDestroy", null, false);
                });
                Walk(go, g =>
                {
                    foreach (Component c in g.components) c.destroyed = true;
                    g.destroyed = true;
                    objects.Remove(g);
                });
                go.transform.parentT?.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                if (c.enabledCalled && messages) { c.enabledCalled = false; Call(c, "OnDisable", null, false); }
                if (c.awoken && messages) Call(c, "OnDestroy", null, false);
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        /// <summary>The active objects, each root followed by its children.</summary>
        public static List<GameObject> ActiveObjects()
        {
            var list = new List<GameObject>();
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && g.activeInHierarchy).ToArray())
                Walk(go, g => { if (g.activeInHierarchy) list.Add(g); });
            return list;
        }

        internal static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in objects)
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        /// <summary>Instantiate: a deep copy whose references into the copied hierarchy point at the copies.</summary>
        internal static Object Clone(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            bool assets = BuildingAssets;
            BuildingAssets = true;
            GameObject root;
            try { root = CopyTree(source, map); }
            finally { BuildingAssets = assets; }
            foreach (var p in map)
            {
                if (p.Key is Component from && !(from is Transform))
                {
                    bool engine = from.GetType().Assembly == typeof(Engine).Assembly;
                    CopyFields(from, p.Value, from.GetType(), engine ? typeof(Component) : typeof(MonoBehaviour), map, engine);
                    if (from is Behaviour b) ((Behaviour)p.Value).enabled = b.enabled;
                }
            }
            root.name = source.name + "(Clone)";
            if (!assets) MakeSceneObject(root);
            if (loading == 0) Enable(root);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, activeFlag = source.activeFlag };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
                if (!(c is Transform) && !c.destroyed) map[c] = AddComponent(copy, c.GetType(), false);
            foreach (Transform t in source.transform.children)
            {
                GameObject child = CopyTree(t.gameObject, map);
                child.transform.parentT = copy.transform;
                copy.transform.children.Add(child.transform);
            }
            return copy;
        }

        static void CopyFields(object from, object to, Type type, Type stop, Dictionary<Object, Object> map, bool all)
        {
            for (Type t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!all && !f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                    f.SetValue(to, MapValue(f.GetValue(from), map));
                }
        }

        /// <summary>
        /// Delegates and values of non-serializable classes are passed to the copy as the same
        /// reference. Unity does not serialize them, so its copy keeps the field's own initial
        /// value.
        /// </summary>
        static object MapValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType || v is Delegate) return v;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(MapValue(a.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object x in list) copy.Add(MapValue(x, map));
                return copy;
            }
            if (v.GetType().IsSerializable)
            {
                object copy = Activator.CreateInstance(v.GetType(), true);
                CopyFields(v, copy, v.GetType(), typeof(object), map, true);
                return copy;
            }
            return v;
        }
    }
}
