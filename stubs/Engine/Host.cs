// Stand-in for the Unity engine: the player loop (lifecycle, coroutines, frames), driven by a host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> assets = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<KeyValuePair<Animator, string>> animationEvents = new List<KeyValuePair<Animator, string>>();
        internal static HashSet<KeyCode> keysPressed = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static readonly List<Exception> Errors = new List<Exception>();
        public static string CurrentScene = "";

        /// <summary>
        /// Each frame runs Start, Update, coroutines, queued animation events and then OnGUI, once
        /// each; unlike Unity there is no FixedUpdate or LateUpdate pass, and OnGUI is called once
        /// per frame instead of once per GUI event.
        /// </summary>
        public static void Step(float dt)
        {
            Time.frameCount++;
            Time.deltaTime = Time.unscaledDeltaTime = dt;
            Time.time += dt;
            Time.unscaledTime += dt;
            Time.realtimeSinceStartup += dt;
            keysDown = keysPressed;
            keysPressed = new HashSet<KeyCode>();

            MonoBehaviour[] all = Behaviours();
            foreach (MonoBehaviour mb in all)
            {
                if (!Runs(mb) || mb.started) continue;
                mb.started = true;
                if (Call(mb, "Start") is IEnumerator routine) mb.StartCoroutine(routine);
            }
            foreach (MonoBehaviour mb in all) if (Runs(mb) && mb.started) Call(mb, "Update");

            foreach (Coroutine co in coroutines.ToArray())
            {
                try { if (!co.done && Due(co)) Advance(co); }
                catch (Exception e) { co.done = true; Report(e); }
            }
            coroutines.RemoveAll(co => co.done);

            var events = animationEvents.ToArray();
            animationEvents.Clear();
            foreach (var e in events) if (e.Key) e.Key.gameObject.SendMessage(e.Value);

            foreach (MonoBehaviour mb in Behaviours()) if (Runs(mb)) Call(mb, "OnGUI");
            keysDown.Clear();
        }

        public static void Run(float seconds, float dt = 0.02f)
        {
            for (float t = 0; t < seconds - dt / 2; t += dt) Step(dt);
        }

        public static bool RunUntil(Func<bool> cond, float maxSeconds, float dt = 0.02f)
        {
            for (float t = 0; !cond(); t += dt)
            {
                if (t >= maxSeconds - dt / 2) return false;
                Step(dt);
            }
            return true;
        }

        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) Destroy(go);
            foreach (GameObject go in assets.ToArray()) Destroy(go);
            objects.Clear();
            assets.Clear();
            coroutines.Clear();
            scenes.Clear();
            Errors.Clear();
            keysPressed.Clear();
            keysDown.Clear();
            animationEvents.Clear();
            CurrentScene = "";
            Time.time = Time.unscaledTime = Time.realtimeSinceStartup = Time.deltaTime = Time.unscaledDeltaTime = 0;
            Time.frameCount = 0;
        }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        public static GameObject NewPrefab(string name)
        {
            var go = new GameObject(name, false);
            assets.Add(go);
            return go;
        }

        public static void Set(object target, string fieldName, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(fieldName, Any);
                if (f != null) { f.SetValue(target, value); return; }
            }
            throw new MissingFieldException(target.GetType().Name, fieldName);
        }

        public static void SetAnimationEvent(Animator animator, string state, string method)
        {
            animator.eventStates.Add(state);
            animator.eventMethods.Add(method);
        }

        public static void PressKey(KeyCode key) { keysPressed.Add(key); }

        // ---- engine internals ----

        static MonoBehaviour[] Behaviours()
        {
            return objects.ToArray().SelectMany(go => go.comps.OfType<MonoBehaviour>()).ToArray();
        }

        static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.Live; }

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Errors.Add(e);
            Debug.LogError(e);
        }

        static MethodInfo Find(Type type, string name, bool withArg)
        {
            var key = (type, name + (withArg ? "/1" : "/0"));
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(Any).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == (withArg ? 1 : 0));
            return methods[key] = found;
        }

        internal static object Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = Find(mb.GetType(), name, false);
            if (m == null) return null;
            try { return m.Invoke(mb, null); }
            catch (Exception e) { Report(e); return null; }
        }

        internal static bool Message(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = (value != null ? Find(mb.GetType(), name, true) : null) ?? Find(mb.GetType(), name, false) ?? Find(mb.GetType(), name, true);
            if (m == null) return false;
            try { m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { value }); }
            catch (Exception e) { Report(e); }
            return true;
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb.enabled && !mb.onEnabled && !mb.destroyed && mb.gameObject.Live) { mb.onEnabled = true; Call(mb, "OnEnable"); }
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.onEnabled) return;
            mb.onEnabled = false;
            Call(mb, "OnDisable");
        }

        internal static List<GameObject> Tree(GameObject root)
        {
            var list = new List<GameObject> { root };
            for (int i = 0; i < list.Count; i++) list.AddRange(list[i].transform.kids.Select(k => k.gameObject));
            return list;
        }

        internal static void ActiveChanged(GameObject root, bool was)
        {
            bool now = root.activeInHierarchy;
            if (!root.inScene || root.destroyed || was == now) return;
            foreach (GameObject go in Tree(root).Where(g => g.activeSelf || g == root))
            {
                if (go.activeInHierarchy != now) continue;
                foreach (MonoBehaviour mb in go.comps.OfType<MonoBehaviour>().ToArray())
                {
                    if (now) Wake(mb);
                    else { Disable(mb); mb.StopAllCoroutines(); }
                }
            }
        }

        internal static void MakeAsset(GameObject root)
        {
            foreach (GameObject go in Tree(root)) { go.inScene = false; objects.Remove(go); assets.Add(go); }
        }

        internal static void AddToScene(GameObject root)
        {
            List<GameObject> tree = Tree(root);
            foreach (GameObject go in tree) { go.inScene = true; objects.Add(go); }
            foreach (GameObject go in tree)
                if (go.Live) foreach (MonoBehaviour mb in go.comps.OfType<MonoBehaviour>().ToArray()) Wake(mb);
        }

        /// <summary>
        /// Both Destroy and DestroyImmediate come here and take effect at once, unlike Unity, which
        /// delays Object.Destroy until after the current Update loop.
        /// </summary>
        internal static void Destroy(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject root)
            {
                List<GameObject> tree = Tree(root);
                foreach (GameObject go in tree.Where(g => g.Live).ToArray())
                    foreach (MonoBehaviour mb in go.comps.OfType<MonoBehaviour>().ToArray()) Disable(mb);
                foreach (GameObject go in tree)
                    foreach (MonoBehaviour mb in go.comps.OfType<MonoBehaviour>().ToArray()) if (mb.awoken) { mb.awoken = false; Call(mb, "OnDestroy"); }
                foreach (GameObject go in tree)
                {
                    foreach (Component c in go.comps) { c.destroyed = true; if (c is MonoBehaviour mb) mb.StopAllCoroutines(); }
                    go.destroyed = true;
                    objects.Remove(go);
                    assets.Remove(go);
                }
                Transform p = root.transform.parentT;
                if (p != null) p.kids.Remove(root.transform);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb)
                {
                    if (c.gameObject.Live) Disable(mb);
                    mb.StopAllCoroutines();
                    if (mb.awoken) { mb.awoken = false; Call(mb, "OnDestroy"); }
                }
                c.destroyed = true;
                c.gameObject.comps.Remove(c);
            }
            else obj.destroyed = true;
        }

        static bool Due(Coroutine co)
        {
            if (co.frame >= Time.frameCount && !(co.wait is WaitUntil || co.wait is Coroutine)) return false;
            switch (co.wait)
            {
                case WaitForSeconds _: return Time.time >= co.until - 1e-5f;
                case WaitForSecondsRealtime _: return Time.unscaledTime >= co.until - 1e-5f;
                case WaitUntil w: return w.predicate();
                case Coroutine c: return c.done;
                default: return true;
            }
        }

        internal static void Advance(Coroutine co)
        {
            try
            {
                while (!co.done)
                {
                    if (!co.routine.MoveNext()) { co.done = true; return; }
                    if (co.done) return;
                    object y = co.routine.Current;
                    if (y is IEnumerator nested) y = co.owner.StartCoroutine(nested);
                    co.wait = y;
                    co.frame = Time.frameCount;
                    if (y is WaitForSeconds w) co.until = Time.time + w.seconds;
                    if (y is WaitForSecondsRealtime r) co.until = Time.unscaledTime + r.waitTime;
                    if (y is WaitUntil u ? !u.predicate() : !(y is Coroutine c && c.done)) return;
                }
            }
            catch (Exception e) { co.done = true; Report(e); }
        }
    }
}
