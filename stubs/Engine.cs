// Stand-in for Unity's player: the scene's root objects, scene loading, prefab assets, the frame loop
// (Start, Update, coroutines, LateUpdate, FixedUpdate, end of frame, destroys), Instantiate's copy and
// the input that the host feeds in. Not a Unity type: the host and the scene drive Unity's part through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<(Object obj, float time)> destroys = new List<(Object, float)>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static bool loading;

        public static Action<string> Log = Console.WriteLine;
        public static GameObject PointerOver;
        public static IEnumerable<GameObject> Scene => roots.ToArray().SelectMany(Tree);

        public static void Load(Action build)
        {
            loading = true;
            build();
            loading = false;
            foreach (var root in roots.ToArray())
                Awaken(root);
        }

        public static void MakeAsset(GameObject prefab, string resourceName = null)
        {
            prefab.asset = true;
            roots.Remove(prefab);
            if (resourceName != null)
                resources[resourceName] = prefab;
        }

        internal static IEnumerable<GameObject> Tree(GameObject go) =>
            new[] { go }.Concat(go.transform.children.ToArray().SelectMany(c => Tree(c.gameObject)));

        internal static IEnumerable<T> Active<T>() =>
            Scene.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToList();

        internal static void Awaken(GameObject go)
        {
            foreach (var o in Tree(go).Where(o => o.activeInHierarchy).ToList())
                foreach (var c in o.components.ToArray())
                    Awake(c);
        }

        internal static void Awake(Component c)
        {
            if (c is MonoBehaviour m && !m.awoken)
            {
                m.awoken = true;
                Send(m, "Awake");
            }
        }

        static void Send(MonoBehaviour m, string message)
        {
            var key = (m.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
            {
                for (var t = m.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                messages[key] = method;
            }
            if (method != null)
                Guard(() => method.Invoke(m, null));
        }

        public static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null)
                    e = e.InnerException;
                Log($"{e.GetType().Name}: {e.Message}\n{e.StackTrace}");
            }
        }

        internal static GameObject Clone(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var copy = CloneTree(original, map);
            // Only public instance fields are copied, onto components made with their
            // parameterless constructors. Unity's Instantiate copies all serialized fields,
            // including private ones marked SerializeField.
            foreach (var pair in map)
                if (pair.Key is Component source)
                    foreach (var f in source.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                        f.SetValue(pair.Value, Remap(f.GetValue(source), map));
            copy.name = original.name + "(Clone)";
            copy.transform.SetParent(parent, false);
            if (!loading)
                Awaken(copy);
            return copy;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, (Transform)Activator.CreateInstance(source.transform.GetType()))
            {
                layer = source.layer,
                tag = source.tag,
                activeSelfValue = source.activeSelfValue
            };
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var c in source.components.Skip(1))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType());
                cc.gameObject = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (var child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case Events.UnityEventBase e:
                    return e.Clone(o => (Object)Remap(o, map));
                case Array a:
                    var array = (Array)a.Clone();
                    for (int i = 0; i < a.Length; i++)
                        array.SetValue(Remap(a.GetValue(i), map), i);
                    return array;
                case IList list:
                    var copy = (IList)Activator.CreateInstance(list.GetType());
                    foreach (var item in list)
                        copy.Add(Remap(item, map));
                    return copy;
                default:
                    return value;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            co.Step();
            if (co.stack.Count > 0)
                routines.Add(co);
            return co;
        }

        static void Resume(bool endOfFrame)
        {
            foreach (var co in routines.ToArray())
            {
                if (!co.owner || !co.owner.gameObject.activeInHierarchy || co.stack.Count == 0)
                    routines.Remove(co);
                else if (co.waiting is WaitForEndOfFrame == endOfFrame)
                    co.Step();
            }
        }

        static void SendAll(string message, Func<MonoBehaviour, bool> when)
        {
            foreach (var m in Active<MonoBehaviour>())
                if (m && m.enabled && m.gameObject.activeInHierarchy && when(m))
                    Send(m, message);
        }

        public static void Frame()
        {
            SendAll("Start", m => !m.started && (m.started = true));
            SendAll("Update", m => m.started);
            Resume(false);
            SendAll("LateUpdate", m => m.started);
            // FixedUpdate runs here once per frame, after LateUpdate, followed by one Rigidbody2D
            // step of Time.deltaTime. Unity runs FixedUpdate and physics at a fixed timestep, zero
            // or more times per frame, before Update.
            SendAll("FixedUpdate", m => m.started);
            foreach (var body in Active<Rigidbody2D>())
                body.Step(Time.deltaTime);
            Resume(true);
            Time.time += Time.deltaTime;
            for (var due = destroys.FirstOrDefault(d => d.time < Time.time); (object)due.obj != null; due = destroys.FirstOrDefault(d => d.time < Time.time))
            {
                destroys.Remove(due);
                DestroyNow(due.obj);
            }
            Input.EndFrame();
        }

        static void DestroyNow(Object obj)
        {
            if (!obj)
                return;
            var gone = obj is GameObject go ? Tree(go).SelectMany(o => o.components).ToList() : new List<Component> { (Component)obj };
            foreach (var m in gone.OfType<MonoBehaviour>())
                if (m.awoken && m)
                    Send(m, "OnDestroy");
            if (obj is GameObject root)
            {
                root.transform.SetParent(null, false);
                roots.Remove(root);
                foreach (var o in Tree(root))
                    o.destroyed = true;
            }
            else
                ((Component)obj).gameObject.components.Remove((Component)obj);
            foreach (var c in gone)
                c.destroyed = true;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waiting;

        internal void Step()
        {
            waiting = null;
            while (stack.Count > 0)
            {
                var top = stack.Peek();
                bool more = false, failed = true;
                Engine.Guard(() => { more = top.MoveNext(); failed = false; });
                if (failed)
                    stack.Clear();
                else if (!more)
                    stack.Pop();
                if (failed || !more)
                    continue;
                if (top.Current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                waiting = top.Current;
                return;
            }
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }
}
