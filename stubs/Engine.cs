// Stand-in for the Unity engine (not Unity): its objects, components, messages, coroutines and frames,
// as far as the game's scripts call them, plus the host side (Engine) that the start drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);

        internal Object Clone() => (Object)MemberwiseClone();

        public static T Instantiate<T>(T original) where T : Object
        {
            if (original is GameObject g)
                return (T)(Object)Engine.Clone(g, g.transform.parent, null);
            // Any other object is copied on its own, field by field, whereas Unity copies a
            // component's whole GameObject with its children and returns the matching component.
            T copy = (T)original.Clone();
            Engine.Send(copy, "Awake");
            return copy;
        }

        public static GameObject Instantiate(GameObject original, Transform parent) => Engine.Clone(original, parent, null);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent) => Engine.Clone(original, parent, position);

        public static void Destroy(Object obj) => Engine.doomed.Add(obj);

        /// <summary>
        /// Does nothing here, whereas Unity moves the object to a scene that survives scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T FindObjectOfType<T>() where T : Object => Engine.Active<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => Engine.Active<T>().ToArray();
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            T instance = new T();
            Engine.Send(instance, "Awake");
            return instance;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();

        public Transform transform { get; internal set; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>A new object in the scene; a RectTransform among the types replaces its Transform.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = (Transform)AddComponent(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (Type type in components.Where(t => t != typeof(RectTransform)))
                AddComponent(type);
            Engine.objects.Add(this);
        }

        /// <summary>
        /// Only sets the flag, unlike Unity: no OnEnable or OnDisable is sent, and Awake on first
        /// activation waits for the next Frame.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            // Awake is not sent here but comes with the next Frame, whereas Unity sends it inside
            // AddComponent on an active object.
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            // The serializer makes null serialized lists empty.
            foreach (FieldInfo field in Engine.Fields(type))
                if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>) && field.GetValue(component) == null
                    && (field.IsPublic || field.IsDefined(typeof(SerializeField))))
                    field.SetValue(component, Activator.CreateInstance(field.FieldType));
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInParent<T>() where T : class => GetComponent<T>() ?? transform.parent?.GetComponentInParent<T>();

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        /// <summary>Components here and below, inactive children included.</summary>
        public T[] GetComponentsInChildren<T>() => Tree().SelectMany(g => g.components.OfType<T>()).ToArray();

        internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Tree()));
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() where T : class => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localEulerAngles;
        public Transform parent { get; internal set; }

        public Vector3 position
        {
            // Only pitch and yaw rotate, and there is no scale, whereas Unity uses the full
            // rotation, roll included, and the parents' scale.
            get => parent == null ? localPosition : parent.position + Rotate(parent.eulerAngles, localPosition);
            set => localPosition = parent == null ? value : RotateX(RotateY(value - parent.position, -parent.eulerAngles.y), -parent.eulerAngles.x);
        }

        /// <summary>Pitch and yaw add up along the parents.</summary>
        public Vector3 eulerAngles
        {
            get => parent == null ? localEulerAngles : parent.eulerAngles + localEulerAngles;
            set => localEulerAngles = parent == null ? value : value - parent.eulerAngles;
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// Matches direct children by exact name only, whereas Unity's Find also takes a path such
        /// as parent/child.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);

        public void SetParent(Transform p)
        {
            Vector3 world = position, angles = eulerAngles;
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
            position = world;
            eulerAngles = angles;
        }

        public void Translate(Vector3 translation) => position += Rotate(eulerAngles, translation);

        internal static Vector3 Rotate(Vector3 angles, Vector3 v) => RotateY(RotateX(v, angles.x), angles.y);

        static Vector3 RotateX(Vector3 v, float a) => new Vector3(v.x, v.y * Cos(a) - v.z * Sin(a), v.y * Sin(a) + v.z * Cos(a));

        static Vector3 RotateY(Vector3 v, float a) => new Vector3(v.x * Cos(a) + v.z * Sin(a), v.y, v.z * Cos(a) - v.x * Sin(a));

        static float Cos(float degrees) => MathF.Cos(degrees * MathF.PI / 180);

        static float Sin(float degrees) => MathF.Sin(degrees * MathF.PI / 180);
    }

    /// <summary>A UI transform: its position is on the screen, its size around it.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// The position is taken as the centre and sizeDelta as the full size, with no camera,
        /// pivot, anchors or rotation, whereas Unity's version maps the point through a camera onto
        /// the rectangle.
        /// </summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) =>
            Math.Abs(screenPoint.x - rect.position.x) <= rect.sizeDelta.x / 2 && Math.Abs(screenPoint.y - rect.position.y) <= rect.sizeDelta.y / 2;
    }

    /// <summary>
    /// Gives no wait of its own: a routine that yields it resumes in the next frame like any other
    /// value, whereas Unity resumes it at the end of the current frame.
    /// </summary>
    public class WaitForEndOfFrame { }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitUntil
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
    }

    /// <summary>The host side: builds nothing itself; the start makes the scene, sets the input and runs the frames.</summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Object> doomed = new List<Object>();
        internal static List<string> labels = new List<string>();
        static List<Routine> routines = new List<Routine>();
        static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        class Routine
        {
            public MonoBehaviour Owner;
            public IEnumerator Body;
            public float Until;
            public int Frame;
        }

        /// <summary>Empties the scene and sets the clock, input, cursor and room as at launch.</summary>
        public static void Reset()
        {
            objects.Clear();
            doomed.Clear();
            routines.Clear();
            Time.time = 0;
            Time.frameCount = 0;
            Application.targetFrameRate = -1;
            SetInput(new KeyCode[0], 0, 0);
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            PhotonNetwork.inRoom = true;
        }

        /// <summary>Takes an object and its children out of the scene, to serve as a prefab.</summary>
        public static void MakePrefab(GameObject prefab) => objects.RemoveAll(prefab.Tree().Contains);

        /// <summary>The keys held in the next frame and how far the mouse moves in it.</summary>
        public static void SetInput(IEnumerable<KeyCode> keys, float mouseX, float mouseY)
        {
            Input.down = new HashSet<KeyCode>(keys.Except(Input.held));
            Input.held = new HashSet<KeyCode>(keys);
            Input.mouseX = mouseX;
            Input.mouseY = mouseY;
        }

        public static void Frame()
        {
            // The step is fixed, 1/60 s unless a target frame rate is set, whereas Unity measures
            // the real time since the last frame.
            Time.deltaTime = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
            Time.time += Time.deltaTime;
            Time.frameCount++;
            List<MonoBehaviour> scripts = Active<MonoBehaviour>();
            // Awake reaches only enabled scripts here, whereas Unity also sends it to disabled
            // scripts on active objects.
            scripts.ForEach(Wake);
            foreach (MonoBehaviour script in scripts.Where(s => Runs(s) && !s.started))
            {
                script.started = true;
                Send(script, "Start");
            }
            Message(scripts, "Update");
            foreach (Routine routine in routines.ToList())
                Resume(routine);
            // FixedUpdate runs once per frame, after Update and the coroutines, whereas Unity runs
            // it on its own fixed step, zero or more times, before Update.
            Message(scripts, "FixedUpdate");
            Physics.Step(Time.deltaTime);
            labels.Clear();
            Message(scripts, "OnGUI");
            foreach (Object obj in doomed.ToList())
                Remove(obj);
            doomed.Clear();
            SetInput(Input.held, 0, 0);
        }

        /// <summary>The screen as text: texts, images, sliders, labels, animations, the cursor, the room and where the world's objects stand.</summary>
        public static string Show()
        {
            StringBuilder screen = new StringBuilder();
            foreach (GameObject obj in objects.Where(o => o.activeInHierarchy))
                foreach (Component c in obj.components)
                {
                    string line = c switch
                    {
                        TMP_Text t => $"\"{t.text}\"",
                        Text t => $"\"{t.text}\"",
                        Image i when i.enabled => $"image {(i.sprite ? i.sprite.name : "-")} colour {i.color} fill {i.fillAmount:0.##}",
                        Slider s => $"slider {s.value}",
                        Animation a when a.clip != null => $"playing {a.clip}",
                        RectTransform => null,
                        Transform t => $"at {t.position} turned {t.eulerAngles}",
                        _ => null
                    };
                    if (line != null)
                        screen.AppendLine($"{obj.name}: {line}");
                }
            labels.ForEach(l => screen.AppendLine("label: " + l));
            screen.AppendLine($"cursor: {(Cursor.visible ? "shown" : "hidden")}, {Cursor.lockState}");
            screen.AppendLine(PhotonNetwork.inRoom ? "room: joined" : "room: left");
            return screen.ToString();
        }

        internal static List<T> Active<T>() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().Where(c => !(c is Behaviour b) || b.enabled).ToList();

        internal static IEnumerable<T> All<T>() => objects.SelectMany(o => o.components).OfType<T>().ToList();

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (; type != null; type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return field;
        }

        internal static MethodInfo Method(Type type, string name, int arguments)
        {
            if (methods.TryGetValue((type, name, arguments), out MethodInfo found))
                return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == arguments);
            return methods[(type, name, arguments)] = found;
        }

        /// <summary>Calls a message if the object has it; what it throws is logged, as in the engine.</summary>
        internal static void Send(object target, string message, params object[] arguments)
        {
            try
            {
                Method(target.GetType(), message, arguments.Length)?.Invoke(target, arguments);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }

        static bool Runs(MonoBehaviour script) => script && script.enabled && script.gameObject.activeInHierarchy;

        static void Message(List<MonoBehaviour> scripts, string message)
        {
            foreach (MonoBehaviour script in scripts.Where(Runs))
                Send(script, message);
        }

        static void Wake(MonoBehaviour script)
        {
            if (script.awoken)
                return;
            script.awoken = true;
            Send(script, "Awake");
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine routine = new Routine { Owner = owner, Body = body };
            routines.Add(routine);
            Advance(routine);
        }

        static void Resume(Routine r)
        {
            try
            {
                if (!r.Owner || !r.Owner.gameObject.activeInHierarchy)
                    routines.Remove(r);
                else if (r.Frame < Time.frameCount && r.Body.Current switch
                {
                    WaitForSeconds => Time.time >= r.Until,
                    WaitUntil w => w.predicate(),
                    _ => true
                })
                    Advance(r);
            }
            catch (Exception e)
            {
                Debug.Log(e);
                routines.Remove(r);
            }
        }

        static void Advance(Routine r)
        {
            if (!r.Body.MoveNext())
                routines.Remove(r);
            r.Frame = Time.frameCount;
            if (r.Body.Current is WaitForSeconds wait)
                r.Until = Time.time + wait.seconds;
        }

        internal static GameObject Clone(GameObject original, Transform parent, Vector3? position)
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject copy = Copy(original, copies);
            // References inside the copy point at the copy; runtime listeners stay behind.
            foreach (Component c in copies.Values.OfType<Component>())
                foreach (FieldInfo field in Fields(c.GetType()))
                {
                    object value = field.GetValue(c);
                    if (value is Object obj && copies.TryGetValue(obj, out Object other))
                        field.SetValue(c, other);
                    else if (value is UnityEventBase)
                        field.SetValue(c, Activator.CreateInstance(field.FieldType));
                }
            copy.transform.parent = parent;
            parent?.children.Add(copy.transform);
            if (position.HasValue)
                copy.transform.position = position.Value;
            foreach (MonoBehaviour script in copy.GetComponentsInChildren<MonoBehaviour>().Where(Runs))
                Wake(script);
            return copy;
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> copies)
        {
            GameObject copy = (GameObject)original.Clone();
            copies[original] = copy;
            objects.Add(copy);
            copy.components = new List<Component>();
            foreach (Component c in original.components)
            {
                Component k = (Component)(copies[c] = c.Clone());
                k.gameObject = copy;
                if (k is MonoBehaviour m)
                    m.awoken = m.started = false;
                copy.components.Add(k);
            }
            copy.transform = (Transform)copies[original.transform];
            copy.transform.children = new List<Transform>();
            foreach (Transform child in original.transform.children)
            {
                Transform t = Copy(child.gameObject, copies).transform;
                t.parent = copy.transform;
                copy.transform.children.Add(t);
            }
            return copy;
        }

        static void Remove(Object obj)
        {
            // No OnDisable or OnDestroy is sent, unlike Unity.
            if (obj is GameObject g)
            {
                foreach (GameObject o in g.Tree().ToList())
                {
                    o.destroyed = true;
                    o.components.ForEach(c => c.destroyed = true);
                    objects.Remove(o);
                }
                g.transform.parent?.children.Remove(g.transform);
            }
            else if (obj is Component c)
                c.gameObject.components.Remove(c);
            obj.destroyed = true;
        }
    }
}
