// Stand-in for the Unity engine: the player loop (messages, coroutines, Invoke, frames and game time),
// the serialization a loaded scene gives to components, Instantiate and Destroy. Engine is the host's
// side of it: the host resets it, runs frames and presses keys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal object wait;
        internal int yieldFrame, endFrame;
        internal double resumeAt;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }
    }

    internal sealed class Invocation
    {
        internal MonoBehaviour owner;
        internal MethodInfo method;
        internal double due;
        internal float repeat;
    }

    public static class Engine
    {
        /// <summary>
        /// Game time moves a fixed 1/60 second each frame, however much real time passes. Unity's
        /// Time.deltaTime follows the real length of each frame.
        /// </summary>
        const float FrameTime = 1f / 60f;
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        static readonly List<GameObject> destroyQueue = new List<GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool inFrame, endPhase;
        internal static int frameCount;
        internal static double time;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysHeld = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> nextDown = new HashSet<KeyCode>(), nextHeld = new HashSet<KeyCode>();

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Root objects in creation order.</summary>
        public static IEnumerable<GameObject> Roots { get { return gameObjects.Where(g => g.transform.parent == null).ToList(); } }

        /// <summary>Forgets every object and starts a new game with its data in the given folder.</summary>
        public static void Reset(string persistentDataPath)
        {
            foreach (GameObject g in gameObjects) g.destroyed = true;
            foreach (Component c in components) c.destroyed = true;
            gameObjects.Clear(); components.Clear(); coroutines.Clear(); invokes.Clear();
            startQueue.Clear(); destroyQueue.Clear(); keysDown.Clear(); keysHeld.Clear(); nextDown.Clear(); nextHeld.Clear();
            UI.Selectable.created.Clear();
            EventSystems.EventSystem.current = null;
            frameCount = 0; time = 0; QuitRequested = false; Screen.fullScreen = false;
            Application.persistentDataPath = persistentDataPath;
            PlayerPrefs.Load(persistentDataPath + "/PlayerPrefs.json");
        }

        /// <summary>The key is down during the next frame, the held keys held with it.</summary>
        public static void PressKey(KeyCode key, params KeyCode[] held)
        {
            nextDown.Add(key);
            nextHeld.Add(key);
            nextHeld.UnionWith(held);
        }

        /// <summary>A coroutine, a one-time Invoke, a Start or a Destroy still waits.</summary>
        static bool Pending
        {
            get
            {
                return coroutines.Count > 0 || invokes.Any(i => i.repeat < 0) || destroyQueue.Count > 0
                    || startQueue.Any(b => b.gameObject.activeInHierarchy);
            }
        }

        /// <summary>Runs one frame, then more until nothing is pending or maxFrames have run.</summary>
        public static int RunUntilIdle(int maxFrames = 7200)
        {
            int frames = 0;
            do { Frame(); frames++; } while (Pending && frames < maxFrames && !QuitRequested);
            return frames;
        }

        public static void Frame()
        {
            inFrame = true;
            frameCount++;
            time += FrameTime;
            keysDown.Clear(); keysDown.UnionWith(nextDown); nextDown.Clear();
            keysHeld.Clear(); keysHeld.UnionWith(nextHeld); nextHeld.Clear();

            foreach (MonoBehaviour b in startQueue.ToList())
            {
                if (!Object.Alive(b)) { startQueue.Remove(b); continue; }
                if (!b.gameObject.activeInHierarchy) continue;
                startQueue.Remove(b);
                b.started = true;
                if (Call(b, "Start") is IEnumerator routine) b.StartCoroutine(routine);
            }
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
            {
                if (b.started && Object.Alive(b) && b.gameObject.activeInHierarchy) Call(b, "Update");
            }
            foreach (Invocation i in invokes.ToList())
            {
                if (!Object.Alive(i.owner)) { invokes.Remove(i); continue; }
                if (time + 1e-9 < i.due) continue;
                if (i.repeat < 0) invokes.Remove(i); else i.due += i.repeat;
                Run(() => i.method.Invoke(i.owner, null));
            }
            foreach (Coroutine c in coroutines.ToList())
            {
                if (!c.done && Ready(c)) Step(c);
            }
            endPhase = true;
            foreach (Coroutine c in coroutines.ToList())
            {
                if (!c.done && c.wait is WaitForEndOfFrame && c.endFrame <= frameCount) Step(c);
            }
            endPhase = false;
            foreach (GameObject g in destroyQueue.ToList()) DestroyNow(g);
            destroyQueue.Clear();
            inFrame = false;
        }

        static bool Ready(Coroutine c)
        {
            switch (c.wait)
            {
                case WaitForEndOfFrame _: return false;
                case Coroutine inner: return frameCount > c.yieldFrame && inner.done;
                case WaitForSeconds _: return frameCount > c.yieldFrame && time + 1e-9 >= c.resumeAt;
                case CustomYieldInstruction custom: return frameCount > c.yieldFrame && !custom.keepWaiting;
                default: return frameCount > c.yieldFrame;
            }
        }

        internal static void Step(Coroutine c)
        {
            bool more = false;
            Run(() => more = c.routine.MoveNext());
            if (c.done) return;
            if (!more) { Finish(c); return; }
            object current = c.routine.Current;
            c.yieldFrame = frameCount;
            if (current is IEnumerator nested) current = c.owner.StartCoroutine(nested);
            c.wait = current;
            if (current is WaitForSeconds seconds) c.resumeAt = time + seconds.seconds;
            if (current is WaitForEndOfFrame) c.endFrame = inFrame && !endPhase ? frameCount : frameCount + 1;
        }

        internal static void Finish(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == (object)owner).ToList()) Finish(c);
        }

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float delay, float repeat)
        {
            MethodInfo method = Method(owner.GetType(), methodName);
            if (method == null) { Debug.Log("Trying to Invoke method: " + owner.GetType().Name + "." + methodName + " couldn't be called."); return; }
            invokes.Add(new Invocation { owner = owner, method = method, due = time + delay, repeat = repeat });
        }

        static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo found))
            {
                for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[(type, name)] = found;
            }
            return found;
        }

        static object Call(MonoBehaviour b, string message)
        {
            MethodInfo method = Method(b.GetType(), message);
            object result = null;
            if (method != null) Run(() => result = method.Invoke(b, null));
            return result;
        }

        /// <summary>Runs a piece of script; an exception is printed and the frame goes on, as Unity does.</summary>
        internal static void Run(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Debug.LogException(e);
            }
        }

        internal static void Attach(GameObject g, Component c)
        {
            c.owner = g;
            g.components.Add(c);
            components.Add(c);
        }

        internal static void Enable(MonoBehaviour b)
        {
            if (!b.gameObject.activeInHierarchy || b.destroyed) return;
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (!b.onEnabled && b.gameObject.activeInHierarchy && !b.destroyed)
            {
                b.onEnabled = true;
                Call(b, "OnEnable");
                if (!b.started && !startQueue.Contains(b)) startQueue.Add(b);
            }
        }

        static void Disable(MonoBehaviour b)
        {
            if (!b.onEnabled) return;
            b.onEnabled = false;
            StopCoroutines(b);
            Call(b, "OnDisable");
        }

        internal static void ActiveChanged(GameObject g, bool was)
        {
            bool now = g.activeInHierarchy;
            if (!was && now) Activate(g);
            else if (was && !now) Deactivate(g);
        }

        static void Activate(GameObject g)
        {
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
            {
                if (g.activeInHierarchy) Enable(b);
            }
            foreach (Transform child in g.transform.children.ToList())
            {
                if (child.gameObject.activeInHierarchy) Activate(child.gameObject);
            }
        }

        static void Deactivate(GameObject g)
        {
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList()) Disable(b);
            foreach (Transform child in g.transform.children.ToList())
            {
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
            }
        }

        internal static void Destroy(Object obj, bool now)
        {
            if (!Object.Alive(obj)) return;
            if (obj is Texture || obj is Sprite)
            {
                obj.destroyed = true; // its memory is freed
                return;
            }
            GameObject g = obj as GameObject;
            if (g == null)
            {
                Component c = (Component)obj;
                // A component is removed at once, even when Destroy rather than DestroyImmediate
                // asked for it. Unity waits until after the current Update loop. No OnDestroy
                // message is sent here, unlike Unity.
                if (c is MonoBehaviour b) Disable(b);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                components.Remove(c);
                return;
            }
            if (now) DestroyNow(g);
            else if (!destroyQueue.Contains(g)) destroyQueue.Add(g);
        }

        static void DestroyNow(GameObject g)
        {
            if (g.destroyed) return;
            // Scripts on a destroyed object get only OnDisable, never OnDestroy as Unity would
            // send.
            if (g.activeInHierarchy) Deactivate(g);
            if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
            g.transform.parentTransform = null;
            MarkDestroyed(g);
        }

        static void MarkDestroyed(GameObject g)
        {
            g.destroyed = true;
            gameObjects.Remove(g);
            foreach (Component c in g.components) { c.destroyed = true; components.Remove(c); }
            foreach (Transform child in g.transform.children) MarkDestroyed(child.gameObject);
        }

        // ---- serialization ----

        internal static bool IsSerialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute))
                && (f.IsPublic || f.IsDefined(typeof(SerializeField)));
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType) chain.Insert(0, t);
            return chain.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(IsSerialized);
        }

        static bool IsSerializableClass(Type t)
        {
#pragma warning disable SYSLIB0050
            return t.IsClass && !t.IsAbstract && (t.Attributes & TypeAttributes.Serializable) != 0 && t.Assembly != typeof(object).Assembly
                && !typeof(Object).IsAssignableFrom(t)
                && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        /// <summary>
        /// Gives every null serialized field what Unity's serializer and a fully wired scene would give:
        /// "" for strings, new lists and [Serializable] objects, and for references to objects a blank child
        /// named after the field carrying that component (owner null: data only, as JsonUtility does).
        /// </summary>
        internal static void Fill(object target, GameObject owner, int depth = 0)
        {
            if (depth > 8) return;
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (f.GetValue(target) != null) continue;
                Type t = f.FieldType;
                object value = null;
                if (t == typeof(string)) value = "";
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(t);
                else if (t == typeof(Sprite)) value = new Sprite { name = f.Name };
                else if (owner != null && (t == typeof(GameObject) || (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)))
                {
                    GameObject child = new GameObject(f.Name);
                    child.transform.SetParent(owner.transform);
                    value = t == typeof(GameObject) ? child : (object)child.AddComponent(t);
                }
                else if (IsSerializableClass(t))
                {
                    value = Activator.CreateInstance(t, true);
                    Fill(value, owner, depth + 1);
                }
                if (value != null) f.SetValue(target, value);
            }
        }

        /// <summary>Instantiate: copies the object with its children and the serialized fields of their components.</summary>
        internal static GameObject Copy(GameObject source, Transform parent)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = Clone(source, map, source.name + "(Clone)");
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
            {
                if (pair.Key is Component from) CopyFields(from, pair.Value, map);
            }
            copy.transform.SetParent(parent);
            copy.activeFlag = source.activeFlag;
            ActiveChanged(copy, false);
            return copy;
        }

        static GameObject Clone(GameObject source, Dictionary<Object, Object> map, string name)
        {
            GameObject copy = new GameObject(name);
            copy.activeFlag = false;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Skip(1))
            {
                Component made = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(copy, made);
                map[c] = made;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = Clone(child.gameObject, map, child.name);
                childCopy.transform.SetParent(copy.transform);
                childCopy.activeFlag = child.gameObject.activeFlag;
            }
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType) return value;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array array)
            {
                Array made = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) made.SetValue(CopyValue(array.GetValue(i), map), i);
                return made;
            }
            Type t = value.GetType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList made = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) made.Add(CopyValue(item, map));
                return made;
            }
            if (!IsSerializableClass(t)) return value;
            object copy = Activator.CreateInstance(t, true);
            CopyFields(value, copy, map);
            return copy;
        }
    }
}
