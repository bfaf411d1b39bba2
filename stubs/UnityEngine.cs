// Stand-in for the Unity engine's core (UnityEngine): objects, components, behaviours, the hierarchy,
// coroutines, Invoke and the player's frame loop. Not the engine: only what the game scripts call, plus the
// few members that a host needs to build a scene and run frames (AddComponent, SetParent, Engine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aMissing = a is null || a.destroyed;
            bool bMissing = b is null || b.destroyed;
            if (aMissing || bMissing)
            {
                return aMissing && bMissing;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !(o is null) && !o.destroyed;
        }

        // Equals and GetHashCode stay by reference; C# asks for them beside the operators.
        public override bool Equals(object other)
        {
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            // This stub casts to GameObject, so passing a Component throws InvalidCastException,
            // unlike Unity, which destroys just that component.
            Engine.destroys.Add(new KeyValuePair<GameObject, double>((GameObject)obj, Engine.clock + t));
        }

        public static void DestroyObject(Object obj)
        {
            Destroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.keep = true;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            // Only a GameObject can be copied here, while Unity also instantiates from a component
            // by copying its object.
            GameObject copy = ((GameObject)(Object)original).Copy(copies);
            copy.name = original.name + "(Clone)";
            // The clone is always active here, whereas Unity's clone keeps the original's active
            // state.
            copy.active = true;
            foreach (Object o in copies.Values)
            {
                (o as Component)?.PointAtCopies(copies);
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Engine.Activate(copy);
            return (T)(Object)copy;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.ActiveObjects().SelectMany(go => go.components).OfType<T>().ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        /// <summary>
        /// A plain field that accepts any string, unlike Unity, which throws when the tag is not
        /// defined.
        /// </summary>
        public string tag = "Untagged";
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool inScene = true;
        internal bool keep;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.roots.Add(this);
        }

        public Transform transform { get; private set; }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                return active && !destroyed && (transform.parent is null ? inScene : transform.parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            active = value;
            if (was && !value)
            {
                // Deactivating stops coroutines as in Unity, but no OnDisable is sent, unlike
                // Unity.
                Engine.StopRoutines(r => r.owner && r.owner.transform.IsChildOf(transform));
            }
            Engine.Activate(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.owner = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour && !Engine.loading && activeInHierarchy)
            {
                Engine.Wake(behaviour);
            }
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>() where T : Component
        {
            return components.OfType<T>().ToArray();
        }

        public static GameObject Find(string name)
        {
            // Only an exact name matches, whereas Unity also accepts a path with slashes such as
            // "Canvas/Play".
            return Engine.ActiveObjects().FirstOrDefault(go => go.name == name);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.ActiveObjects().Where(go => go.tag == tag).ToArray();
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        internal GameObject Copy(Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(name) { tag = tag, active = active };
            copies[this] = copy;
            copies[transform] = copy.transform;
            copy.transform.position = transform.position;
            copy.transform.rotation = transform.rotation;
            foreach (Component component in components.Where(c => !(c is Transform)))
            {
                Component clone = component.Clone(copy);
                copy.components.Add(clone);
                copies[component] = clone;
            }
            foreach (Transform child in transform)
            {
                child.gameObject.Copy(copies).transform.SetParent(copy.transform);
            }
            return copy;
        }

        internal void MarkDestroyed()
        {
            destroyed = true;
            foreach (Component component in components)
            {
                component.destroyed = true;
            }
            foreach (Transform child in transform)
            {
                child.gameObject.MarkDestroyed();
            }
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner.transform; }
        }

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public T GetComponent<T>() where T : Component
        {
            return owner.GetComponent<T>();
        }

        internal virtual Component Clone(GameObject newOwner)
        {
            // MemberwiseClone copies every field, private ones too, and shares lists and arrays
            // with the original, while Unity's Instantiate copies only serialized fields and gives
            // serialized arrays copies of their own.
            Component copy = (Component)MemberwiseClone();
            copy.owner = newOwner;
            return copy;
        }

        // References to objects inside the copied hierarchy are pointed at their copies, as in Unity.
        internal void PointAtCopies(Dictionary<Object, Object> copies)
        {
            for (Type type = GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.GetValue(this) is Object value && copies.TryGetValue(value, out Object copy))
                    {
                        field.SetValue(this, copy);
                    }
                }
            }
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting this plain field sends no OnEnable or OnDisable, unlike Unity's enabled
        /// property.
        /// </summary>
        public bool enabled = true;
    }

    public sealed class Coroutine
    {
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
        internal bool awoken;
        internal bool started;

        internal bool Running
        {
            get { return enabled && gameObject.activeInHierarchy; }
        }

        /// <summary>
        /// The returned Coroutine holds nothing, so a coroutine that yields it resumes one frame
        /// later rather than, as in Unity, when the started coroutine ends.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Engine.Routine started = new Engine.Routine { owner = this, routine = routine };
            Engine.routines.Add(started);
            Engine.Advance(started);
            return new Coroutine();
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Engine.StopRoutines(r => r.routine == routine);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.Timer { owner = this, method = methodName, at = Engine.clock + time });
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }

        internal override Component Clone(GameObject newOwner)
        {
            MonoBehaviour copy = (MonoBehaviour)base.Clone(newOwner);
            copy.awoken = false;
            copy.started = false;
            return copy;
        }

        // Calls a message method (Awake, Start, Update, OnTriggerEnter, an Invoke target...) by name, public or
        // private; an exception is logged and the frame goes on, as in Unity.
        internal void Send(string message, params object[] args)
        {
            string key = GetType().FullName + "." + message + "/" + args.Length;
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                method = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                messages[key] = method;
            }
            try
            {
                method?.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }

    public class Transform : Component, IEnumerable
    {
        readonly List<Transform> children = new List<Transform>();
        Vector3 worldPosition;
        public Quaternion rotation = Quaternion.identity;

        public Transform parent { get; private set; }

        // Children move with their parent; there is no scale, and a parent's rotation does not turn them.
        public Vector3 position
        {
            get { return worldPosition; }
            set
            {
                Vector3 delta = value - worldPosition;
                worldPosition = value;
                foreach (Transform child in children)
                {
                    child.position += delta;
                }
            }
        }

        public void SetParent(Transform newParent)
        {
            if (parent is null)
            {
                Engine.roots.Remove(gameObject);
            }
            else
            {
                parent.children.Remove(this);
            }
            parent = newParent;
            if (parent is null)
            {
                Engine.roots.Add(gameObject);
            }
            else
            {
                parent.children.Add(this);
            }
        }

        public bool IsChildOf(Transform ancestor)
        {
            for (Transform t = this; !(t is null); t = t.parent)
            {
                if (ReferenceEquals(t, ancestor))
                {
                    return true;
                }
            }
            return false;
        }

        public void Translate(Vector3 translation)
        {
            position += rotation * translation;
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position);
        }

        public void LookAt(Vector3 worldPosition)
        {
            rotation = Quaternion.LookRotation(worldPosition - position);
        }

        public Vector3 TransformVector(Vector3 vector)
        {
            return rotation * vector;
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    /// <summary>
    /// The player's side, for the host: it runs frames, keeps the scene's roots, timers and deferred destroys,
    /// and keeps what the game logs where a test can read it.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;
        public static readonly List<string> Log = new List<string>();
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<Timer> invokes = new List<Timer>();
        internal static readonly List<KeyValuePair<GameObject, double>> destroys = new List<KeyValuePair<GameObject, double>>();
        internal static bool loading;
        // Game time; a timer is due when the clock reaches it, give or take a rounding error.
        internal static double clock;
        static int frame;

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public bool done;
            public int frame;
            public double resumeAt;
        }

        internal class Timer
        {
            public MonoBehaviour owner;
            public string method;
            public double at;
        }

        /// <summary>
        /// One frame: Start, Update, coroutines and Invoke timers, LateUpdate, physics and navigation,
        /// deferred destroys, then a pending scene load.
        /// </summary>
        public static void Step()
        {
            frame++;
            float dt = FrameTime * Time.timeScale;
            clock += dt;
            Input.NextFrame();
            MonoBehaviour[] behaviours = Object.FindObjectsOfType<MonoBehaviour>();
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started && b.Running))
            {
                b.started = true;
                b.Send("Start");
            }
            foreach (MonoBehaviour b in behaviours.Where(b => b.started && b.Running))
            {
                b.Send("Update");
            }
            foreach (Routine r in routines.ToList())
            {
                if (!r.owner)
                {
                    routines.Remove(r);
                }
                else if (!r.done && frame > r.frame && clock + 1e-4 >= r.resumeAt)
                {
                    Advance(r);
                }
            }
            foreach (Timer t in invokes.Where(t => clock + 1e-4 >= t.at).ToList())
            {
                invokes.Remove(t);
                if (t.owner)
                {
                    t.owner.Send(t.method);
                }
            }
            foreach (MonoBehaviour b in behaviours.Where(b => b.started && b.Running))
            {
                b.Send("LateUpdate");
            }
            if (dt > 0f)
            {
                Physics.Step(dt);
                foreach (AI.NavMeshAgent agent in Object.FindObjectsOfType<AI.NavMeshAgent>())
                {
                    agent.Move(dt);
                }
            }
            foreach (KeyValuePair<GameObject, double> d in destroys.Where(d => d.Value <= clock + 1e-4).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.Key);
            }
            SceneManagement.SceneManager.LoadPending();
        }

        /// <summary>Runs frames for that much game time.</summary>
        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--)
            {
                Step();
            }
        }

        /// <summary>
        /// Keeps an object out of the scene as a prefab: Find never returns it and it gets no frames.
        /// </summary>
        public static GameObject Prefab(GameObject go)
        {
            roots.Remove(go);
            go.inScene = false;
            return go;
        }

        /// <summary>A fresh start: no objects, timers, input or pending load; time runs; nothing logged.</summary>
        public static void Reset()
        {
            foreach (GameObject root in roots.ToList())
            {
                DestroyNow(root);
            }
            routines.Clear();
            invokes.Clear();
            destroys.Clear();
            Log.Clear();
            Time.timeScale = 1f;
            Input.Clear();
            CnControls.CnInputManager.SetAxis("Horizontal", 0f);
            CnControls.CnInputManager.SetAxis("Vertical", 0f);
            AndroidJavaObject.answerPaid = false;
            SceneManagement.SceneManager.Reset();
        }

        internal static void Write(string line)
        {
            Console.WriteLine(line);
            Log.Add(line);
        }

        internal static List<GameObject> ActiveObjects()
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject root in roots)
            {
                Collect(root, found);
            }
            return found;
        }

        static void Collect(GameObject go, List<GameObject> found)
        {
            if (go.active)
            {
                found.Add(go);
                foreach (Transform child in go.transform)
                {
                    Collect(child.gameObject, found);
                }
            }
        }

        internal static void Advance(Routine r)
        {
            bool more;
            try
            {
                more = r.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more || r.done)
            {
                r.done = true;
                routines.Remove(r);
                return;
            }
            r.frame = frame;
            r.resumeAt = r.routine.Current is WaitForSeconds wait ? clock + wait.seconds : clock;
        }

        internal static void Wake(MonoBehaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                behaviour.Send("Awake");
            }
            if (behaviour.enabled)
            {
                behaviour.Send("OnEnable");
            }
        }

        // Awake (the first time) and OnEnable for an object that has become active in the hierarchy, and its
        // active children.
        internal static void Activate(GameObject go)
        {
            if (loading || !go.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
            {
                Wake(behaviour);
            }
            foreach (Transform child in go.transform)
            {
                Activate(child.gameObject);
            }
        }

        internal static void StopRoutines(Func<Routine, bool> which)
        {
            foreach (Routine r in routines.Where(which).ToList())
            {
                r.done = true;
                routines.Remove(r);
            }
        }

        internal static void DestroyNow(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            go.transform.SetParent(null);
            roots.Remove(go);
            go.MarkDestroyed();
        }

        internal static void Load(Action build)
        {
            foreach (GameObject root in roots.Where(r => !r.keep).ToList())
            {
                DestroyNow(root);
            }
            List<GameObject> kept = roots.ToList();
            loading = true;
            try
            {
                build();
            }
            finally
            {
                loading = false;
            }
            foreach (GameObject root in roots.Except(kept).ToList())
            {
                Activate(root);
            }
        }
    }
}
