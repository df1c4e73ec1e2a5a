// Stand-in for the Unity engine (UnityEngine): objects, components, the scene and the host's
// services that the scripts call, with plain behaviour so they run outside the editor.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;

        // As in Unity, a destroyed object equals null.
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (a is null || a.destroyed) && (b is null || b.destroyed);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        internal Object CloneRaw() => (Object)MemberwiseClone();

        public static void Destroy(Object obj, float t = 0) => Host.Destroy(obj, t);
        public static T Instantiate<T>(T original) where T : Object => Host.Clone(original, null, Quaternion.identity);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Host.Clone(original, position, rotation);
        public static T FindObjectOfType<T>() where T : Object =>
            Host.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true, asset;
        public int layer;

        public GameObject(string name = "New Game Object", params Type[] components)
        {
            this.name = name;
            var t = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            t.gameObject = this;
            this.components.Add(t);
            Host.objects.Add(this);
            foreach (var c in components.Where(c => !typeof(Transform).IsAssignableFrom(c)))
                AddComponent(c);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !asset && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            Host.ActiveChanged(this, was);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) => Host.Attach(this, (Component)Activator.CreateInstance(type));
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        bool on = true;
        internal bool awoken, started;
        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (awoken && gameObject.activeInHierarchy) Host.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Host.invokes.Add(new Host.Invocation { owner = this, method = methodName, next = Time.time + time, rate = repeatRate });
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal float until;
        internal int frame;
        internal bool done;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition;
            set => localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
        }
        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }
        public Transform parent { get => parentTransform; set => SetParent(value); }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            bool was = gameObject.activeInHierarchy;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            if (worldPositionStays) { position = pos; rotation = rot; }
            Host.ActiveChanged(gameObject, was);
        }

        public Transform root => parentTransform == null ? this : parentTransform.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public void SetAsFirstSibling()
        {
            parentTransform.children.Remove(this);
            parentTransform.children.Insert(0, this);
        }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 InverseTransformPoint(Vector3 p) => Quaternion.Inverse(rotation) * (p - position);
        public void LookAt(Vector3 p)
        {
            if (p != position) rotation = Quaternion.LookRotation(p - position);
        }
    }

    // A screen-space canvas: one unit is one pixel, the root's parent rectangle is the screen, the pivot is the centre.
    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), anchoredPosition, sizeDelta = new Vector2(100, 100);

        internal Rect screenRect
        {
            get
            {
                Rect p = parent is RectTransform r ? r.screenRect : new Rect(0, 0, Screen.width, Screen.height);
                float x0 = p.x + anchorMin.x * p.width + anchoredPosition.x - sizeDelta.x / 2;
                float y0 = p.y + anchorMin.y * p.height + anchoredPosition.y - sizeDelta.y / 2;
                float x1 = p.x + anchorMax.x * p.width + anchoredPosition.x + sizeDelta.x / 2;
                float y1 = p.y + anchorMax.y * p.height + anchoredPosition.y + sizeDelta.y / 2;
                return new Rect(x0, y0, x1 - x0, y1 - y0);
            }
        }

        // Bottom left, top left, top right, bottom right.
        public void GetWorldCorners(Vector3[] corners)
        {
            Rect r = screenRect;
            corners[0] = new Vector3(r.x, r.y);
            corners[1] = new Vector3(r.x, r.y + r.height);
            corners[2] = new Vector3(r.x + r.width, r.y + r.height);
            corners[3] = new Vector3(r.x + r.width, r.y);
        }
    }

    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) => rect.screenRect.Contains(screenPoint);
    }

    public static class Time
    {
        public static float timeScale = 1, fixedDeltaTime = 0.02f;
        // One frame of the host's clock, in real seconds.
        public static float frameTime = 0.02f;
        internal static bool inFixedStep;
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameTime * timeScale;
    }

    public struct Resolution { public int width, height; }

    public static class Screen
    {
        static Resolution resolution = new Resolution { width = 1920, height = 1080 };
        public static int width => resolution.width;
        public static int height => resolution.height;
        public static Resolution currentResolution => resolution;
        public static void SetResolution(int width, int height, bool fullscreen) => resolution = new Resolution { width = width, height = height };
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> buttonsDown = new HashSet<string>();
        public static Touch[] touches { get; private set; } = new Touch[0];
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0;
        public static bool GetButtonDown(string buttonName) => buttonsDown.Contains(buttonName);

        // The host's part: what the player does. A pressed button is down for the next frame.
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
        public static void PressButton(string buttonName) => buttonsDown.Add(buttonName);
        public static void SetTouches(params Touch[] current) => touches = current;
        internal static void EndFrame() => buttonsDown.Clear();
        internal static void Reset()
        {
            axes.Clear();
            buttonsDown.Clear();
            touches = new Touch[0];
        }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static void SetInt(string key, int value) => ints[key] = value;
        public static int GetInt(string key, int defaultValue) => ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static bool HasKey(string key) => ints.ContainsKey(key);
        public static void DeleteAll() => ints.Clear();
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public static string productName = "Game";
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void Log(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);
    }

    public static class Debug
    {
        public static void Log(object message) => Write(message + "", "", LogType.Log);
        public static void LogError(object message) => Write(message + "", "", LogType.Error);
        public static void LogException(Exception e) => Write(e.GetType().Name + ": " + e.Message, e.StackTrace, LogType.Exception);
        // Nothing is drawn: there is no renderer.
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        static void Write(string message, string stackTrace, LogType type)
        {
            Console.Error.WriteLine(type == LogType.Log ? message : type + ": " + message);
            Application.Log(message, stackTrace, type);
        }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }

    public class Light : Behaviour
    {
        public Color color = new Color(1, 1, 1);
        public float intensity = 1;
    }

    public class AudioClip : Object { }

    // There is no sound device: what would be played is kept for the host to read.
    public class AudioSource : Behaviour
    {
        public readonly List<(AudioClip clip, float volume)> played = new List<(AudioClip, float)>();
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) => played.Add((clip, volumeScale));
    }

    // There is no renderer: the particles that would be drawn are kept for the host to read.
    public class ParticleSystem : Component
    {
        public float startLifetime = 5;
        Particle[] shown = new Particle[0];

        public struct Particle
        {
            public Vector3 position, velocity, startSize3D;
            public float remainingLifetime, startLifetime;
            public Color startColor;
        }

        public int particleCount => shown.Length;
        public void SetParticles(Particle[] particles, int size) => shown = particles.Take(size).ToArray();
        public int GetParticles(Particle[] particles)
        {
            int n = Math.Min(particles.Length, shown.Length);
            Array.Copy(shown, particles, n);
            return n;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }
}
