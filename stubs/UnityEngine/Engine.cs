// Stand-in for the Unity engine's player loop, input, camera, animator and assets: not Unity itself.
// The start builds the scene and calls Engine.Frame() once per frame of 1/60 s.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        static GameObject underMouse;

        public static IEnumerable<GameObject> SceneObjects => objects.Where(o => o.InScene && o.activeInHierarchy);

        // A new scene: nothing from an earlier one is kept.
        public static void Reset()
        {
            objects.Clear();
            toDestroy.Clear();
            underMouse = null;
            Application.isPlaying = true;
            Input.Clear();
            Random.InitState(0);
        }

        // Prefabs live outside the scene: they are never updated, found by physics or woken.
        public static GameObject Prefab(string name, params Type[] types)
        {
            var go = new GameObject(name) { prefab = true };
            foreach (Type t in types) { go.AddComponent(t); }
            return go;
        }

        internal static void Awake(Component c)
        {
            // Awake runs only at AddComponent or Instantiate, and only if the object is then
            // active in the scene; Unity instead runs it later, when such an object is first
            // activated.
            if (c is MonoBehaviour && c.gameObject.InScene && c.gameObject.activeInHierarchy) { Call(c, "Awake"); }
        }

        public static void Frame()
        {
            var behaviours = Live<MonoBehaviour>().ToList();
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (MonoBehaviour b in behaviours.Where(Live)) { Call(b, "Update"); }
            foreach (Animator a in SceneObjects.SelectMany(o => o.components.OfType<Animator>()).ToList()) { a.Tick(); }
            foreach (MonoBehaviour b in Live<MonoBehaviour>().ToList()) { Call(b, "LateUpdate"); }
            MouseOver();
            foreach (Object o in toDestroy.ToList()) { Remove(o); }
            toDestroy.Clear();
        }

        static bool Live(Behaviour b) => b.enabled && !b.destroyed && b.gameObject.InScene && b.gameObject.activeInHierarchy;
        static IEnumerable<T> Live<T>() where T : Behaviour =>
            SceneObjects.SelectMany(o => o.components.OfType<T>()).Where(Live).ToList();

        static void MouseOver()
        {
            GameObject now = null;
            Vector3 m = Input.mousePosition;
            if (Camera.main != null && m.x >= 0 && m.y >= 0 && m.x <= Screen.width && m.y <= Screen.height
                && Physics.Raycast(Camera.main.ScreenPointToRay(m), out RaycastHit hit, Mathf.Infinity, ~0))
            {
                now = hit.collider.gameObject;
            }
            if (now == underMouse) { return; }
            if (underMouse != null) { SendMessage(underMouse, "OnMouseExit"); }
            if (now != null) { SendMessage(now, "OnMouseEnter"); }
            underMouse = now;
        }

        static void Remove(Object o)
        {
            if (o is GameObject go)
            {
                go.transform.Attach(null);
                foreach (Transform child in go.transform.children.ToList()) { Remove(child.gameObject); }
                foreach (Component c in go.components) { c.destroyed = true; }
                objects.Remove(go);
            }
            else if (o is Component c)
            {
                c.gameObject.components.Remove(c);
            }
            o.destroyed = true;
        }

        // Animation events and mouse messages reach every script on the object, by name.
        internal static void SendMessage(GameObject go, string method)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList()) { Call(b, method); }
        }

        // An exception in a script is logged and the frame goes on, as in Unity.
        static void Call(Component c, string method)
        {
            MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            try { m?.Invoke(c, null); }
            catch (TargetInvocationException e) { Console.Error.WriteLine($"{c.GetType().Name}.{method}: {e.InnerException?.Message}"); }
        }
    }

    public enum KeyCode { None, E, R, M, I, Escape, LeftShift }

    // Set by the start before each frame.
    public static class Input
    {
        public static float horizontal, vertical;
        public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        public static bool rightButtonDown;
        public static Vector3 mousePosition = new Vector3(-1, -1, 0);

        /// <summary>
        /// An axis other than Horizontal or Vertical gives 0 here, where Unity throws for an axis
        /// that is not set up.
        /// </summary>
        public static float GetAxis(string axis) => axis == "Horizontal" ? horizontal : axis == "Vertical" ? vertical : 0;
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>
        /// Only the right button (1) is ever reported down here; Unity also reports the left (0)
        /// and middle (2) buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 1 && rightButtonDown;

        public static void Clear()
        {
            horizontal = vertical = 0;
            held.Clear();
            down.Clear();
            rightButtonDown = false;
        }
    }

    public static class Application
    {
        public static bool isPlaying = true;
        /// <summary>
        /// Here Quit only clears isPlaying; Unity's Quit leaves isPlaying as it is and closes the
        /// player.
        /// </summary>
        public static void Quit() { isPlaying = false; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080, unlike Unity, where these report the current window size.
        /// </summary>
        public const int width = 1920, height = 1080;
    }

    // One simple perspective projection (60 degrees high) and its inverse.
    public class Camera : Behaviour
    {
        public float nearClipPlane = 0.3f;
        static float Focal => Screen.height / 2f / MathF.Tan(MathF.PI / 6);

        public static Camera main => Engine.SceneObjects.Where(o => o.CompareTag("MainCamera"))
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3(Screen.width / 2f + l.x / l.z * Focal, Screen.height / 2f + l.y / l.z * Focal, l.z);
        }

        public Ray ScreenPointToRay(Vector3 s)
        {
            Vector3 l = new Vector3((s.x - Screen.width / 2f) / Focal, (s.y - Screen.height / 2f) / Focal, 1);
            return new Ray(transform.position, transform.rotation * l);
        }
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class AnimationClip
    {
        public float length;
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
    }

    // Plays its one clip from the start each time it is enabled, firing the clip's events.
    public class Animator : Behaviour
    {
        public AnimationClip clip;
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        float time;
        bool playing;

        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) =>
            new AnimatorStateInfo { normalizedTime = clip == null ? 0 : time / clip.length };

        internal void Tick()
        {
            if (!enabled || clip == null) { playing = false; return; }
            if (!playing) { playing = true; time = 0; }
            float before = time;
            time += Time.deltaTime;
            foreach (AnimationEvent e in clip.events.Where(e => e.time > before && e.time <= time))
            {
                Engine.SendMessage(gameObject, e.functionName);
            }
            if (!enabled) { playing = false; }
        }
    }

    public class Rigidbody : Component
    {
        /// <summary>
        /// The transform moves at once; Unity applies MovePosition during the next physics step.
        /// </summary>
        public void MovePosition(Vector3 p) { transform.position = p; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public void SetColor(string property, Color value) { colors[property] = value; }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    // Gizmos draw only in the editor.
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
    }
}
