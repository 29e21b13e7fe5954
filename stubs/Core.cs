// Stand-in for the Unity engine (not Unity): values, time, input, physics and drawing calls that the
// game's scripts use, each doing plain work without a renderer or devices.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);

        /// <summary>
        /// Any index but 0 or 1 gives z here; Unity's indexer throws for an index outside 0 to 2.
        /// </summary>
        public float this[int i] => i == 0 ? x : i == 1 ? y : z;

        public static float Distance(Vector3 a, Vector3 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Quaternion
    {
        /// <summary>
        /// All zeros here, where Unity's identity is (0, 0, 0, 1).
        /// </summary>
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1, 1);
        public static Color clear => new Color(0, 0, 0, 0);
        public override string ToString() => $"({r:0.##}, {g:0.##}, {b:0.##}, {a:0.##})";
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct Bounds
    {
        public Vector3 center, size;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 min => center - size * 0.5f;
        public Vector3 max => center + size * 0.5f;
    }

    public static class Mathf
    {
        /// <summary>
        /// Math.Clamp throws ArgumentException when min exceeds max; Unity's Mathf.Clamp does not
        /// throw.
        /// </summary>
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
    }

    public static class Time
    {
        /// <summary>
        /// Starts at a fixed 1/60 s rather than Unity's measured frame time, and unscaledDeltaTime
        /// returns it unchanged.
        /// </summary>
        public static float deltaTime { get; internal set; } = 1f / 60;
        public static float unscaledDeltaTime => deltaTime;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Application
    {
        /// <summary>The frame rate cap: each frame lasts 1/targetFrameRate s when it is above 0.</summary>
        public static int targetFrameRate = -1;
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1920 by 1080, not the real display size Unity reports.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public enum KeyCode { A, D, E, I, S, W, Tab, Space, Escape, LeftShift }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        internal static float mouseX, mouseY;

        public static Vector3 mousePosition;

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>
        /// Only Jump (Space) and Interact (E) exist, fixed in code rather than taken from Unity's
        /// input settings.
        /// </summary>
        public static bool GetButtonDown(string button) => GetKeyDown(button == "Jump" ? KeyCode.Space : button == "Interact" ? KeyCode.E : throw new ArgumentException("No button " + button));

        /// <summary>
        /// Keyboard axes give raw -1, 0 or 1, without the smoothing Unity applies.
        /// </summary>
        public static float GetAxis(string axis) => axis switch
        {
            "Horizontal" => (GetKey(KeyCode.D) ? 1 : 0) - (GetKey(KeyCode.A) ? 1 : 0),
            "Vertical" => (GetKey(KeyCode.W) ? 1 : 0) - (GetKey(KeyCode.S) ? 1 : 0),
            "Mouse X" => mouseX,
            "Mouse Y" => mouseY,
            _ => throw new ArgumentException("No axis " + axis)
        };
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// The first active Camera, with no check for the MainCamera tag Unity uses.
        /// </summary>
        public static Camera main => Engine.Active<Camera>().FirstOrDefault();

        /// <summary>A ray from the camera along where it looks.</summary>
        public Ray ScreenPointToRay(Vector3 position) => new Ray(transform.position, Transform.Rotate(transform.eulerAngles, new Vector3(0, 0, 1)));
    }

    /// <summary>A box around the object's position.</summary>
    public class Collider : Component
    {
        public Vector3 center, size = new Vector3(1, 1, 1);
        public Bounds bounds => new Bounds(transform.position + center, size);
    }

    public class BoxCollider : Collider { }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public class Collision
    {
        public Collider collider;
    }

    public enum ForceMode { Impulse }

    /// <summary>A body of unit mass.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        internal bool landed;

        /// <summary>
        /// The mode is ignored: the force is added straight to velocity, as an impulse on unit
        /// mass.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance);

        /// <summary>The nearest collider box on the ray within the distance (of two as near, the first in the scene); one that holds the origin is passed over.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit { distance = maxDistance };
            foreach (Collider c in Enumerable.Reverse(Engine.Active<Collider>()))
            {
                Vector3 min = c.bounds.min, max = c.bounds.max;
                float near = 0, far = hitInfo.distance;
                bool inside = true;
                for (int i = 0; i < 3; i++)
                {
                    inside &= origin[i] >= min[i] && origin[i] <= max[i];
                    float a = (min[i] - origin[i]) / direction[i], b = (max[i] - origin[i]) / direction[i];
                    if (direction[i] == 0)
                        (a, b) = origin[i] >= min[i] && origin[i] <= max[i] ? (float.NegativeInfinity, float.PositiveInfinity) : (float.PositiveInfinity, float.PositiveInfinity);
                    near = Math.Max(near, Math.Min(a, b));
                    far = Math.Min(far, Math.Max(a, b));
                }
                if (!inside && near <= far)
                    hitInfo = new RaycastHit { collider = c, distance = near };
            }
            return hitInfo.collider != null;
        }

        /// <summary>Bodies fall under gravity and stop on a collider below them, sending OnCollisionEnter as they land.</summary>
        internal static void Step(float dt)
        {
            List<Collider> colliders = Engine.Active<Collider>();
            foreach (Rigidbody body in Engine.Active<Rigidbody>())
            {
                Collider box = body.GetComponentInChildren<Collider>();
                body.velocity += gravity * dt;
                Vector3 move = body.velocity * dt;
                Bounds own = box.bounds;
                Collider floor = colliders
                    .Where(c => c.gameObject != box.gameObject && Math.Abs(c.bounds.center.x - own.center.x) < (c.size.x + own.size.x) / 2
                        && Math.Abs(c.bounds.center.z - own.center.z) < (c.size.z + own.size.z) / 2
                        && c.bounds.max.y <= own.min.y + 0.001f && c.bounds.max.y >= own.min.y + move.y)
                    .OrderByDescending(c => c.bounds.max.y).FirstOrDefault();
                if (floor)
                {
                    move.y = floor.bounds.max.y - own.min.y;
                    body.velocity = Vector3.zero;
                }
                body.transform.position += move;
                if (floor && !body.landed)
                    foreach (MonoBehaviour script in body.gameObject.components.OfType<MonoBehaviour>().ToList())
                        Engine.Send(script, "OnCollisionEnter", new Collision { collider = floor });
                body.landed = floor;
            }
        }
    }

    public class Sprite : Object { }

    public class Canvas : Behaviour { }

    /// <summary>Plays named clips; the clip playing is what the screen shows.</summary>
    public class Animation : Behaviour
    {
        public string clip;

        /// <summary>
        /// Only records the name; nothing animates, unlike Unity.
        /// </summary>
        public void Play(string animation) => clip = animation;
        public void Stop() => clip = null;
    }

    public enum TextAnchor { UpperLeft }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        /// <summary>
        /// Only collects the text; position and style are ignored and nothing is drawn.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) => Engine.labels.Add(text);
    }

    public class SerializeField : Attribute { }

    public class HideInInspector : Attribute { }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class SpaceAttribute : Attribute { }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
        public int order;
    }
}
