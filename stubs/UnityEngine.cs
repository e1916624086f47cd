// Stand-in for the Unity engine (UnityEngine): not Unity. The objects, components, maths, frame
// loop and plain physics that the scripts in src/ and the example call, with Unity's rules for
// lifecycle messages and destroyed objects, and nothing drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine
{
    public class HideInInspector : Attribute { }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z) { }
        internal N.Vector3 n => new N.Vector3(x, y, z);
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 down => new Vector3(0, -1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 right => new Vector3(1, 0, 0);
        public float sqrMagnitude => x * x + y * y + z * z;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.n + b.n);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.n - b.n);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.n);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.n * f);
        public static Vector3 operator /(Vector3 a, float f) => new Vector3(a.n / f);
        public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
    }

    public struct Quaternion
    {
        internal N.Quaternion q;
        internal Quaternion(N.Quaternion q) { this.q = q; }
        public static Quaternion identity => new Quaternion(N.Quaternion.Identity);
        public static Quaternion AngleAxis(float angle, Vector3 axis) => new Quaternion(N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis.n), angle * MathF.PI / 180));
        // Unity's order: z about forward, then x about right, then y about up.
        public static Quaternion Euler(Vector3 e) => AngleAxis(e.y, Vector3.up) * AngleAxis(e.x, Vector3.right) * AngleAxis(e.z, Vector3.forward);
        public static Quaternion LookRotation(Vector3 f) => Euler(new Vector3(Deg(MathF.Asin(-f.y / MathF.Sqrt(f.sqrMagnitude))), Deg(MathF.Atan2(f.x, f.z)), 0));
        public static Quaternion Inverse(Quaternion a) => new Quaternion(N.Quaternion.Inverse(a.q));
        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.q * b.q);
        public static Vector3 operator *(Quaternion a, Vector3 v) => new Vector3(N.Vector3.Transform(v.n, a.q));
        public Vector3 eulerAngles
        {
            get
            {
                Vector3 f = this * Vector3.forward, r = this * Vector3.right, u = this * Vector3.up;
                return new Vector3(Deg(MathF.Asin(Math.Clamp(-f.y, -1, 1))), Deg(MathF.Atan2(f.x, f.z)), Deg(MathF.Atan2(r.y, u.y)));
            }
        }
        /// <summary>
        /// Angles are rounded to three decimals and wrapped into 0 to 360; Unity does not round
        /// them.
        /// </summary>
        static float Deg(float rad) => (MathF.Round(rad * 180 / MathF.PI, 3) + 360) % 360;
    }

    public struct Color
    {
        public float r, g, b;
        public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; }
        public static Color red => new Color(1, 0, 0);
        public static Color blue => new Color(0, 0, 1);
        public static Color yellow => new Color(1, 0.92f, 0.016f);
    }

    public static class Random
    {
        static readonly System.Random r = new System.Random();
        public static int Range(int min, int max) => r.Next(min, max);
        /// <summary>
        /// The float range excludes max here; Unity's float Random.Range can return max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)r.NextDouble() * (max - min);
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 and writable here; Unity measures deltaTime each frame and it cannot be
        /// set.
        /// </summary>
        public static float deltaTime = 0.02f;
        public static float time;
    }

    public class WaitForSeconds { internal float seconds; public WaitForSeconds(float s) { seconds = s; } }
    public class WaitUntil { internal Func<bool> done; public WaitUntil(Func<bool> d) { done = d; } }

    public class Object
    {
        public string name;
        internal bool destroyed;
        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Destruction is immediate and sends no OnDisable or OnDestroy; Unity destroys at the end
        /// of the frame and sends both.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (o is GameObject go) go.Remove();
            else if (o is Component c && c) { c.gameObject.components.Remove(c); c.destroyed = true; }
        }

        /// <summary>Clones the hierarchy and its components; fields that point into the original
        /// hierarchy point into the clone. The clone comes out active (the prefabs here are
        /// inactive objects that stand for assets outside the scene).</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var go = ((GameObject)(Object)original).Copy(map);
            foreach (var c in map.Values.OfType<Component>().Where(c => !(c is Transform))) Remap(c, map);
            go.name = original.name + "(Clone)";
            go.activeSelf = false;
            go.transform.position = position;
            go.transform.rotation = rotation;
            go.SetActive(true);
            return (T)(Object)go;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var v = f.GetValue(c);
                    if (v is Object o && map.TryGetValue(o, out var copy)) f.SetValue(c, copy);
                    else if (v is Object[] a)
                    {
                        var r = (Object[])a.Clone();
                        for (int i = 0; i < r.Length; i++) if (r[i] is Object e && map.TryGetValue(e, out var x)) r[i] = x;
                        f.SetValue(c, r);
                    }
                    else if (v is Events.UnityEvent e) f.SetValue(c, e.Remapped(map));
                    else if (v is IList && !(v is Array)) f.SetValue(c, Activator.CreateInstance(v.GetType(), v));
                }
        }

        public static T FindObjectOfType<T>() where T : Object => Engine.Live<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        public Transform transform { get; private set; }
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            all.Add(this);
            Attach(new Transform());
        }

        void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is Transform t) transform = t;
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool was = activeInHierarchy;
            // Deactivating sends nothing here; Unity sends OnDisable to the enabled behaviours
            // that go inactive.
            activeSelf = value;
            if (!was && activeInHierarchy) Wake();
        }

        void Wake()
        {
            foreach (var b in components.OfType<MonoBehaviour>().ToList()) b.Wake();
            foreach (Transform child in transform) if (child.gameObject.activeSelf) child.gameObject.Wake();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            if (c is Transform t)
            {
                // A RectTransform takes the place of the Transform, as in Unity.
                var old = transform;
                t.localPosition = old.localPosition; t.localRotation = old.localRotation; t.localScale = old.localScale;
                t.children = old.children;
                foreach (var ch in t.children) ch.parentT = t;
                t.parentT = old.parentT;
                if (old.parentT != null) old.parentT.children[old.parentT.children.IndexOf(old)] = t;
                components.Remove(old);
            }
            Attach(c);
            if (c is MonoBehaviour b && activeInHierarchy) b.Wake();
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>The first object of that name in the scene, active ones first (the host looks
        /// objects up by name with it).</summary>
        public static GameObject Find(string name) =>
            all.Where(g => g.name == name && !Resources.Holds(g.transform)).OrderBy(g => !g.activeInHierarchy).FirstOrDefault();

        internal void Remove()
        {
            if (destroyed) return;
            foreach (Transform child in transform) child.gameObject.Remove();
            transform.SetParent(null);
            destroyed = true;
            foreach (var c in components) c.destroyed = true;
            all.Remove(this);
        }

        internal GameObject Copy(Dictionary<Object, Object> map)
        {
            var go = new GameObject(name) { tag = tag };
            if (transform is RectTransform) go.AddComponent<RectTransform>();
            map[this] = go;
            map[transform] = go.transform;
            go.transform.localPosition = transform.localPosition;
            go.transform.localRotation = transform.localRotation;
            go.transform.localScale = transform.localScale;
            foreach (var c in components.Where(c => !(c is Transform)))
            {
                var copy = c.Clone();
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in transform) child.gameObject.Copy(map).transform.SetParent(go.transform);
            go.activeSelf = activeSelf;
            return go;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        internal Component Clone() => (Component)MemberwiseClone();
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parentT; set => SetParent(value); }

        /// <summary>Keeps the world position and rotation, as Unity's SetParent(parent) does.</summary>
        public void SetParent(Transform p)
        {
            // World scale is not kept; Unity's SetParent also adjusts localScale to keep it.
            Vector3 pos = position;
            Quaternion rot = rotation;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            position = pos;
            rotation = rot;
        }

        public Vector3 position
        {
            // Parent scale is ignored here; Unity's position includes it.
            get => parentT == null ? localPosition : parentT.position + parentT.rotation * localPosition;
            set => localPosition = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * (value - parentT.position);
        }
        public Quaternion rotation
        {
            get => parentT == null ? localRotation : parentT.rotation * localRotation;
            set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 TransformDirection(float x, float y, float z) => rotation * new Vector3(x, y, z);

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position);
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Direct children only, by exact name; Unity's Transform.Find also takes a path such as
        /// a/b.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.gameObject.name == n);
        public void SetAsFirstSibling() { parentT.children.Remove(this); parentT.children.Insert(0, this); }
        public bool IsChildOf(Transform t) => this == t || (parentT != null && parentT.IsChildOf(t));
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform { }

    public class Behaviour : Component
    {
        bool on = true;
        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                // Disabling sends no OnDisable here, unlike Unity.
                on = value;
                if (value && this is MonoBehaviour b && gameObject.activeInHierarchy) b.Wake();
            }
        }
    }

    /// <summary>Lifecycle messages, coroutines and invokes. Messages are found by name, private
    /// ones too, as Unity does.</summary>
    public class MonoBehaviour : Behaviour
    {
        bool awoken, started;
        List<(IEnumerator it, object wait, float until)> coroutines = new List<(IEnumerator, object, float)>();
        List<(string name, float next, float rate)> invokes = new List<(string, float, float)>();

        internal void Wake()
        {
            if (!awoken) { awoken = true; Engine.Send(this, "Awake"); }
            if (enabled && !destroyed) Engine.Send(this, "OnEnable");
        }

        public void StartCoroutine(string methodName)
        {
            var m = Engine.Method(GetType(), methodName) ?? throw new MissingMethodException(GetType().Name, methodName);
            Step((IEnumerator)Engine.Call(this, m));
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            invokes.Add((methodName, Time.time + time, repeatRate));

        void Step(IEnumerator it)
        {
            if (!it.MoveNext()) return;
            object w = it.Current;
            coroutines.Add((it, w, Time.time + (w is WaitForSeconds s ? s.seconds : 0)));
        }

        internal void Begin()
        {
            if (!started && enabled) { started = true; Engine.Send(this, "Start"); }
        }

        internal void Tick()
        {
            // A coroutine that yields null goes on in the next frame, one that waits for seconds in
            // the first frame at or after that time.
            float half = Time.deltaTime / 2;
            var due = coroutines.Where(c => c.wait is WaitUntil u ? u.done() : c.wait == null ? Time.time > c.until + half : Time.time >= c.until - half).ToList();
            // A coroutine whose object is inactive when it comes due is dropped then; Unity stops
            // coroutines as soon as the object is deactivated, so one shown again before it is due
            // would not resume there.
            foreach (var c in due) { coroutines.Remove(c); if (!destroyed && gameObject.activeInHierarchy) Step(c.it); }
            for (int i = 0; i < invokes.Count; i++)
                if (Time.time >= invokes[i].next - half)
                {
                    invokes[i] = (invokes[i].name, invokes[i].next + invokes[i].rate, invokes[i].rate);
                    Engine.Send(this, invokes[i].name);
                }
        }
    }

    /// <summary>The host's side of the engine: runs frames and sends messages.</summary>
    public static class Engine
    {
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Method(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out var m)) return m;
            for (var s = t; m == null && s != null; s = s.BaseType)
                m = s.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
            return methods[(t, name)] = m;
        }

        /// <summary>
        /// Exceptions are not caught: one thrown by any message ends Engine.Run and the host
        /// command; Unity logs it and goes on with other scripts and frames.
        /// </summary>
        internal static object Call(object target, MethodInfo m, params object[] args) =>
            m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : args, null);

        /// <summary>Calls the method of that name, with the arguments if it takes any.</summary>
        public static void Send(object target, string name, params object[] args)
        {
            var m = Method(target.GetType(), name);
            if (m != null) Call(target, m, args);
        }

        /// <summary>The components of that type on active objects.</summary>
        public static List<T> Live<T>() => GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToList();

        internal static List<MonoBehaviour> Behaviours(bool enabledOnly = true) => Live<MonoBehaviour>().Where(b => b.enabled || !enabledOnly).ToList();

        /// <summary>Sends the message to every active behaviour.</summary>
        public static void Broadcast(string name, params object[] args)
        {
            foreach (var b in Behaviours()) if (b) Send(b, name, args);
        }

        static void Each(string name, List<MonoBehaviour> bs)
        {
            foreach (var b in bs) if (b && b.enabled && b.gameObject.activeInHierarchy) Send(b, name);
        }

        static double clock;

        /// <summary>Runs frames of Time.deltaTime for that many seconds (at least one frame).</summary>
        public static void Run(float seconds)
        {
            // FixedUpdate runs exactly once per frame here; Unity runs it at its own fixed rate,
            // zero or more times a frame.
            for (int i = 0; i < Math.Max(1, (int)Math.Round(seconds / Time.deltaTime)); i++)
            {
                clock += Time.deltaTime;
                Time.time = (float)clock;
                foreach (var b in Behaviours()) b.Begin();
                Physics.Step();
                // Runs after the physics step here; in Unity, FixedUpdate comes before its physics
                // update.
                Each("FixedUpdate", Behaviours());
                Each("Update", Behaviours());
                foreach (var b in Behaviours(false)) if (b) b.Tick();
                Each("LateUpdate", Behaviours());
            }
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public bool isTrigger;
        internal float top => transform.position.y + size.y / 2;

        internal bool Contains(Vector3 p, bool height)
        {
            // Size is not multiplied by the object's scale, unlike Unity's colliders.
            Vector3 d = p - transform.position;
            return Math.Abs(d.x) <= size.x / 2 && Math.Abs(d.z) <= size.z / 2 && (!height || Math.Abs(d.y) <= size.y / 2);
        }
    }

    public class Collision
    {
        public Collider collider;
    }

    /// <summary>Plain physics: bodies stand on the tops of solid boxes under them and fall where
    /// there is none; boxes are axis-aligned and centred on their object.</summary>
    static class Physics
    {
        internal const float gravity = 9.81f, skin = 0.01f;

        /// <summary>The highest solid box outside self that lies under the point, no higher than fromY.</summary>
        internal static BoxCollider Floor(Transform self, Vector3 p, float fromY) =>
            Engine.Live<BoxCollider>().Where(b => b.enabled && !b.isTrigger && !b.transform.IsChildOf(self) && b.Contains(p, false) && b.top <= fromY + skin)
                .OrderBy(b => -b.top).FirstOrDefault();

        internal static void Step()
        {
            foreach (var rb in Engine.Live<Rigidbody>()) rb.Step();
            var triggers = Engine.Live<BoxCollider>().Where(b => b.isTrigger && b.enabled).ToList();
            foreach (var cc in Engine.Live<CharacterController>().Where(c => c.enabled))
            {
                var inside = triggers.Where(b => b.Contains(cc.transform.position, true)).ToList();
                // Trigger messages go only to the trigger's object, with the CharacterController
                // as argument; Unity sends them to both objects, each with the other's collider.
                foreach (var b in cc.triggers.Except(inside).ToList()) Tell(b.gameObject, "OnTriggerExit", cc);
                foreach (var b in inside.Except(cc.triggers)) Tell(b.gameObject, "OnTriggerEnter", cc);
                cc.triggers = inside;
            }
        }

        internal static void Tell(GameObject go, string message, object arg)
        {
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList()) Engine.Send(b, message, arg);
        }
    }

    public class CharacterController : Collider
    {
        public bool isGrounded { get; private set; }
        internal List<BoxCollider> triggers = new List<BoxCollider>();

        public void Move(Vector3 motion)
        {
            if (!enabled) return;
            // Only floors under the target point stop it; walls and box sides do not, unlike
            // Unity's CharacterController.
            Vector3 p = transform.position + motion;
            var floor = Physics.Floor(transform, p, transform.position.y);
            isGrounded = floor != null && p.y <= floor.top + Physics.skin;
            if (isGrounded) p.y = Math.Max(p.y, floor.top);
            transform.position = p;
        }

        public bool SimpleMove(Vector3 speed)
        {
            Move(new Vector3(speed.x, -Physics.gravity, speed.z) * Time.deltaTime);
            return isGrounded;
        }
    }

    public enum RigidbodyConstraints { None = 0, FreezeRotation = 112 }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public float drag;
        public RigidbodyConstraints constraints;
        float fall, lastY = float.NaN;
        BoxCollider contact;

        /// <summary>
        /// Moves at once; Unity applies MovePosition during the next physics step.
        /// </summary>
        public void MovePosition(Vector3 p) => transform.position = p;

        internal void Step()
        {
            // Only vertical fall is simulated: there is no velocity, force or horizontal motion,
            // unlike Unity's Rigidbody.
            Vector3 p = transform.position;
            float from = float.IsNaN(lastY) ? p.y : lastY;
            if (!isKinematic)
            {
                fall = (fall + Physics.gravity * Time.deltaTime) / (1 + drag * Time.deltaTime);
                p.y -= fall * Time.deltaTime;
            }
            var floor = Physics.Floor(transform, p, from);
            if (!isKinematic && floor != null && p.y < floor.top) { p.y = floor.top; fall = 0; }
            transform.position = p;
            lastY = p.y;
            var touch = floor != null && Math.Abs(p.y - floor.top) <= Physics.skin ? floor : null;
            if (touch == contact) return;
            // Collision messages go only to this body's object; Unity sends them to both sides.
            if (contact != null) Physics.Tell(gameObject, "OnCollisionExit", new Collision { collider = contact });
            if (touch != null) Physics.Tell(gameObject, "OnCollisionEnter", new Collision { collider = touch });
            contact = touch;
        }
    }

    public struct RaycastHit { }

    public class Renderer : Component { }
    public class TextMesh : Component { public string text; }
    /// <summary>
    /// Play and Stop do nothing here.
    /// </summary>
    public class ParticleSystem : Component { public void Play() { } public void Stop() { } }
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip played;
        /// <summary>
        /// Only remembers the clip; nothing is heard.
        /// </summary>
        public void PlayOneShot(AudioClip clip) => played = clip;
    }

    public class Camera : Behaviour
    {
        public static Camera main => Engine.Live<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string s) { state = s; }
        public bool IsName(string name) => name == state;
    }

    public class Animator : Behaviour
    {
        Dictionary<string, object> values;
        public Dictionary<string, object> parameters => values ??= new Dictionary<string, object>();
        // The controllers here start in Idle.
        public string state = "Idle";
        T Get<T>(string n) => parameters.TryGetValue(n, out var v) ? (T)v : default;
        public void SetInteger(string n, int v) => parameters[n] = v;
        public int GetInteger(string n) => Get<int>(n);
        public void SetBool(string n, bool v) => parameters[n] = v;
        public bool GetBool(string n) => Get<bool>(n);
        public void SetFloat(string n, float v) => parameters[n] = v;
        /// <summary>
        /// Parameters drive nothing here: state changes only through Play, while Unity's controller
        /// moves between states by its transitions.
        /// </summary>
        public void Play(string s, int layer = -1, float normalizedTime = 0) => state = s;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo(state);
    }

    /// <summary>Kept in PlayerPrefs.txt in the working folder, one key=value a line: read at first
    /// use, written on each change.</summary>
    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.txt";
        static Dictionary<string, string> values;
        static Dictionary<string, string> Values => values ??= File.Exists(file)
            ? File.ReadAllLines(file).Where(l => l.Contains('=')).Select(l => l.Split('=', 2)).ToDictionary(a => a[0], a => a[1])
            : new Dictionary<string, string>();
        public static int GetInt(string key) => int.TryParse(GetString(key), out int i) ? i : 0;
        public static string GetString(string key) => Values.TryGetValue(key, out var v) ? v : "";
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void SetInt(string key, int value) => SetString(key, value.ToString());
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        static void Save() => File.WriteAllLines(file, Values.Select(p => p.Key + "=" + p.Value));
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        public static T Load<T>(string path) where T : Object => assets.TryGetValue(path, out var a) ? (T)a : null;
        /// <summary>The host registers what a Resources folder would hold.</summary>
        public static void Add(string path, Object asset) => assets[path] = asset;
        internal static bool Holds(Transform t) => t.parent != null ? Holds(t.parent) : assets.ContainsValue(t.gameObject);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public string name; }

    public static class SceneManager
    {
        static string active;
        public static Scene GetActiveScene() => new Scene { name = active };

        /// <summary>Destroys the loaded objects; the host builds the new scene's objects.</summary>
        public static void LoadScene(string sceneName)
        {
            // Removal is immediate and sends no OnDestroy; Unity finishes loading in the next
            // frame and keeps DontDestroyOnLoad objects.
            foreach (var go in GameObject.all.Where(g => g.transform.parent == null).ToList()) go.Remove();
            active = sceneName;
        }
    }
}
