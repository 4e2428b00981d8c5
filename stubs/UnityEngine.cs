// Stand-in for the Unity engine: only the members that the game and the start call, with plain
// bodies. Engine runs the frames that Unity would run; the start builds the scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object o) => o != null && !o.destroyed;

        public static void DontDestroyOnLoad(Object o) => ((o as Component)?.gameObject ?? (GameObject)o).kept = true;

        public static void DestroyImmediate(Object o)
        {
            // Only a GameObject is accepted here, so a component passed in fails the cast, whereas
            // Unity's DestroyImmediate removes just that component.
            var go = (GameObject)o;
            if (!go) return;
            foreach (var child in go.transform.children.ToArray()) DestroyImmediate(child.gameObject);
            foreach (var b in go.components.OfType<MonoBehaviour>())
            {
                if (b.enabled) b.Call("OnDisable");
                if (b.awake) b.Call("OnDestroy");
                b.destroyed = true;
            }
            go.destroyed = true;
            go.transform.parent = null;
            Engine.objects.Remove(go);
        }

        public static T FindObjectOfType<T>() where T : Component =>
            Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        public bool activeSelf = true;
        public readonly Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this, name = name };
            Engine.objects.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        /// <summary>
        /// Only the flag changes. Unlike in Unity, no OnEnable or OnDisable runs here, and a first
        /// activation wakes the behaviours only in a later Engine frame rather than at once.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            // Unity runs Awake and OnEnable during AddComponent on an active object; here they
            // wait for Engine's next wake pass.
            var c = new T { gameObject = this, name = name };
            components.Add(c);
            return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localPosition;
        public Vector3 eulerAngles;

        // Every parent in the scenes stands at the origin, so position and localPosition agree.
        public Vector3 position { get => localPosition; set => localPosition = value; }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Angles are simply added, without wrapping, while Unity rotates in local space by default
        /// and reports eulerAngles from 0 to 360.
        /// </summary>
        public void Rotate(float x, float y, float z) => eulerAngles = new Vector3(eulerAngles.x + x, eulerAngles.y + y, eulerAngles.z + z);
        public void Rotate(Vector3 angles) => Rotate(angles.x, angles.y, angles.z);

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awake, enabled, started;
        readonly List<IEnumerator> routines = new List<IEnumerator>();

        internal void Call(string method) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);

        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext()) routines.Add(routine);
        }

        public void StopAllCoroutines() => routines.Clear();

        internal void RunCoroutines()
        {
            foreach (var routine in routines.ToArray())
            {
                if (routine.Current is WaitForSeconds wait && (wait.seconds -= Time.deltaTime) > 0) continue;
                if (!routine.MoveNext()) routines.Remove(routine);
            }
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    /// <summary>Runs what Unity runs in a frame of 0.02 s and loads scenes through the start's builder.</summary>
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static int scene = -1;
        public static bool escape;
        static int? next;
        static Action<int> build;
        static readonly List<(float time, Action action)> later = new List<(float, Action)>();

        /// <summary>Clears what a previous run left and loads scene 0 through the builder.</summary>
        public static void Boot(Action<int> builder)
        {
            foreach (var o in objects.Where(o => o.transform.parent == null).ToArray()) Object.DestroyImmediate(o);
            later.Clear();
            Time.timeScale = 1;
            Application.quitRequested = false;
            build = builder;
            next = 0;
            Frame();
        }

        public static void LoadScene(int index) => next = index;

        /// <summary>Runs the action after that many seconds of real time, on a later frame.</summary>
        public static void Later(float seconds, Action action) => later.Add((Time.unscaledTime + seconds, action));

        static IEnumerable<MonoBehaviour> Behaviours() =>
            objects.ToArray().SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b && b.gameObject.activeInHierarchy).ToArray();

        static void Wake()
        {
            foreach (var b in Behaviours())
            {
                if (!b || b.awake) continue;
                b.awake = true;
                b.Call("Awake");
                if (!b) continue;
                b.enabled = true;
                b.Call("OnEnable");
            }
        }

        public static void Frame()
        {
            Time.unscaledTime += Time.unscaledDeltaTime;
            GUI.drawn.Clear();
            foreach (var due in later.Where(l => l.time <= Time.unscaledTime).ToArray())
            {
                later.Remove(due);
                due.action();
            }
            Wake();
            foreach (var b in Behaviours()) if (b && !b.started) { b.started = true; b.Call("Start"); }
            foreach (var b in Behaviours()) if (b && b.started) b.Call("Update");
            foreach (var b in Behaviours()) if (b) b.RunCoroutines();
            foreach (var b in Behaviours()) if (b) b.Call("OnGUI");
            if (next is int index)
            {
                next = null;
                foreach (var o in objects.Where(o => o.transform.parent == null && !o.kept).ToArray()) Object.DestroyImmediate(o);
                scene = index;
                Console.WriteLine("Scene " + index + " loaded");
                build(index);
                Wake();
            }
        }
    }

    public record struct Vector2(float x, float y)
    {
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
        {
            float dx = target.x - current.x, dy = target.y - current.y, distance = MathF.Sqrt(dx * dx + dy * dy);
            if (distance <= maxDistanceDelta) return target;
            return new Vector2(current.x + dx / distance * maxDistanceDelta, current.y + dy / distance * maxDistanceDelta);
        }
    }

    public record struct Vector3(float x, float y, float z)
    {
        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    public record struct Color(float r, float g, float b, float a = 1)
    {
        public static Color white => new Color(1, 1, 1);
        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
        public static Color blue => new Color(0, 0, 1);
        public static Color yellow => new Color(1, 0.92f, 0.016f);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f);
        public static Color grey => gray;

        /// <summary>
        /// Named colours print by name and others as a plain tuple, unlike Unity's RGBA format.
        /// </summary>
        public override string ToString() =>
            this == white ? "white" : this == red ? "red" : this == green ? "green" : this == blue ? "blue"
            : this == yellow ? "yellow" : this == gray ? "gray" : $"({r}, {g}, {b}, {a})";
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Texture : Object { }

    /// <summary>A blank placeholder: nothing is drawn.</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { }
        public void SetPixels(Color[] colors) { }
        public void Apply() { }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    /// <summary>Prints what it plays; a clip plays for its length in real time, looping until paused.</summary>
    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop;
        bool paused;
        float end;

        public bool isPlaying => !paused && (loop && end > 0 || Time.unscaledTime < end);

        public void Play()
        {
            paused = false;
            end = Time.unscaledTime + clip.length;
            Console.WriteLine("Sound: " + clip.name);
        }

        public void Pause() { paused = true; Console.WriteLine("Sound paused: " + clip.name); }
        public void UnPause() { paused = false; Console.WriteLine("Sound plays: " + clip.name); }
        public void PlayOneShot(AudioClip oneShot) => Console.WriteLine("Sound: " + oneShot.name);
    }

    /// <summary>Kept in memory; Save writes PlayerPrefs.txt in the working folder, which the next start reads.</summary>
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";
        /// <summary>
        /// Values set without a Save call are lost when the process ends, while Unity also writes
        /// them when the application quits.
        /// </summary>
        static readonly Dictionary<string, string> values = File.Exists(FileName)
            ? File.ReadAllLines(FileName).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) ? int.Parse(v) : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value.ToString();
        public static float GetFloat(string key, float defaultValue = 0) =>
            values.TryGetValue(key, out var v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static void Save() => File.WriteAllLines(FileName, values.Select(p => p.Key + "=" + p.Value));

        public static void DeleteAll()
        {
            values.Clear();
            File.Delete(FileName);
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float unscaledTime;
        /// <summary>
        /// Fixed at 0.02 s, unlike Unity, where each frame's duration varies.
        /// </summary>
        public static float unscaledDeltaTime => 0.02f;
        public static float deltaTime => unscaledDeltaTime * timeScale;
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => key == KeyCode.Escape && Engine.escape;
    }

    public static class Application
    {
        public static bool quitRequested;

        public static void Quit()
        {
            quitRequested = true;
            Console.WriteLine("Application quits");
        }

        // Every scene is local, so each is fully streamed.
        public static float GetStreamProgressForLevel(int level) => 1;

        // Stands in for the browser.
        public static void OpenURL(string url) => Console.WriteLine("Opens page " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public record struct Rect(float x, float y, float width, float height);

    public static class Screen
    {
        /// <summary>
        /// A fixed size, unlike Unity, which reports the actual window.
        /// </summary>
        public static int width => 1366;
        public static int height => 768;
    }

    public static class Mathf
    {
        public static int RoundToInt(float f) => (int)MathF.Round(f);
    }

    public class GUIStyleState
    {
        public Texture2D background;
    }

    public class GUIStyle
    {
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
        public GUIStyle() { }
        /// <summary>
        /// Copies only the font size: unlike with Unity's copy constructor, the normal background
        /// is not carried over.
        /// </summary>
        public GUIStyle(GUIStyle other) => fontSize = other.fontSize;
    }

    public class GUISkin
    {
        public GUIStyle box = new GUIStyle(), label = new GUIStyle();
    }

    /// <summary>Records what OnGUI draws in a frame; the start's show command prints it.</summary>
    public static class GUI
    {
        public static readonly List<string> drawn = new List<string>();
        public static GUISkin skin = new GUISkin();
        /// <summary>
        /// The style is ignored and nothing is drawn; only the size and text are recorded.
        /// </summary>
        public static void Box(Rect position, string text, GUIStyle style) => drawn.Add($"box {position.width}x{position.height} \"{text}\"");
        public static void Label(Rect position, string text) => drawn.Add($"label \"{text}\" font {skin.label.fontSize}");
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : Component
    {
        public Material material;
    }

    /// <summary>onClick runs on a press; a button with onRelease is held until another is pressed.</summary>
    public class Button : Component
    {
        public Action onClick, onRelease;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.LoadScene(sceneBuildIndex);
    }
}
