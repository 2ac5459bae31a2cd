// Stand-in for the Unity 4 engine (UnityEngine), which no registry serves: only the members the game's
// scripts call, done plainly, and the host's side (Player) with which example/ loads the scenes, runs the
// frames and feeds the player's input. There is no renderer: GUI records what each frame draws.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;

namespace UnityEngine {
    // The player loop, the scenes the host registered, and the player's input for the next frame.
    public static class Player {
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static List<GameObject> objects = new List<GameObject>();
        public static List<string> frame = new List<string>();
        public static string click;
        public static Dictionary<int, string> typed = new Dictionary<int, string>();
        public static bool mouseDown;
        public static Dictionary<string, float> axes = new Dictionary<string, float>();
        public static bool quit;
        internal static string levelToLoad;
        internal static int fieldCount;
        static List<Action> later = new List<Action>();

        // Runs the action at the start of the next frame.
        public static void Later(Action action) {
            later.Add(action);
        }

        // Sends the message to every MonoBehaviour, enabled or not.
        public static void SendToAll(string message) {
            foreach (GameObject go in objects.ToArray())
                foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>())
                    b.Send(message);
        }

        public static void Load(string name) {
            foreach (GameObject go in objects.ToArray())
                go.Remove();
            Console.WriteLine("level loaded: " + name);
            Action build;
            if (scenes.TryGetValue(name, out build))
                build();
        }

        // One frame, about 30 a second: Start once, Update, coroutines, OnGUI, then destroys and loads.
        public static void Frame() {
            float wait = Time.time + 1 / 30f - Time.realtimeSinceStartup;
            if (wait > 0)
                System.Threading.Thread.Sleep((int)(wait * 1000));
            float now = Time.realtimeSinceStartup;
            Time.deltaTime = now - Time.time;
            Time.time = now;
            List<Action> due = later;
            later = new List<Action>();
            foreach (Action action in due)
                action();
            foreach (MonoBehaviour b in Live())
                if (!b.started) {
                    b.started = true;
                    b.Send("Start");
                }
            foreach (MonoBehaviour b in Live())
                b.Send("Update");
            foreach (MonoBehaviour b in Live())
                b.StepCoroutines();
            frame = new List<string>();
            fieldCount = 0;
            foreach (MonoBehaviour b in Live()) {
                GUI.enabled = true;
                b.Send("OnGUI");
            }
            foreach (GameObject go in objects.Where(o => o.destroyed).ToArray())
                go.Remove();
            if (levelToLoad != null) {
                string name = levelToLoad;
                levelToLoad = null;
                Load(name);
            }
        }

        static MonoBehaviour[] Live() {
            return objects.Where(o => o.activeSelf && !o.destroyed)
                .SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToArray();
        }
    }

    public class Object {
        public string name;

        /// <summary>
        /// Casts to GameObject, so destroying a component throws InvalidCastException here, unlike
        /// Unity, which removes only that component.
        /// </summary>
        public static void Destroy(Object obj) {
            GameObject go = (GameObject)obj;
            go.destroyed = true;
            foreach (Transform child in go.transform.children)
                Destroy(child.gameObject);
        }

        /// <summary>
        /// Copies only the object's own components, shallowly, so lists and arrays stay shared with
        /// the original, and copies no children; Unity clones the whole hierarchy and duplicates
        /// serialized lists.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
            GameObject source = (GameObject)original;
            GameObject copy = new GameObject(source.name + "(Clone)");
            copy.transform.position = position;
            foreach (Component c in source.components.Where(c => !(c is Transform))) {
                Component clone = (Component)c.MemberwiseClone();
                MonoBehaviour b = clone as MonoBehaviour;
                if (b != null) {
                    b.started = false;
                    b.routines = new List<IEnumerator>();
                }
                copy.Add(clone);
            }
            return copy;
        }
    }

    public class GameObject : Object {
        public List<Component> components = new List<Component>();
        public Transform transform;
        internal bool destroyed;

        public GameObject(string name) {
            this.name = name;
            activeSelf = true;
            transform = AddComponent<Transform>();
            Player.objects.Add(this);
        }

        public bool activeSelf { get; private set; }

        public Camera camera {
            get { return GetComponent<Camera>(); }
        }

        /// <summary>
        /// Sends no OnEnable or OnDisable, unlike Unity's SetActive.
        /// </summary>
        public void SetActive(bool value) {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new() {
            return (T)Add(new T());
        }

        internal Component Add(Component c) {
            c.gameObject = this;
            components.Add(c);
            Behaviour b = c as Behaviour;
            if (b != null && b.enabled) {
                b.Send("Awake");
                b.Send("OnEnable");
            }
            return c;
        }

        public T GetComponent<T>() where T : Component {
            return components.OfType<T>().FirstOrDefault();
        }

        public Component GetComponent(Type type) {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        public static GameObject Find(string name) {
            return Player.objects.FirstOrDefault(o => o.name == name && o.activeSelf && !o.destroyed);
        }

        internal void Remove() {
            foreach (Behaviour b in components.OfType<Behaviour>()) {
                if (b.enabled)
                    b.Send("OnDisable");
                b.Send("OnDestroy");
            }
            Player.objects.Remove(this);
        }
    }

    public class Component : Object {
        public GameObject gameObject;

        public Transform transform {
            get { return gameObject.transform; }
        }

        public Camera camera {
            get { return gameObject.camera; }
        }

        public T GetComponent<T>() where T : Component {
            return gameObject.GetComponent<T>();
        }

        // Calls the script's message method by name, private or public, as Unity does; an exception is logged.
        internal void Send(string message) {
            MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try {
                if (method != null)
                    method.Invoke(this, null);
            }
            catch (TargetInvocationException e) {
                Console.WriteLine(e.InnerException);
            }
        }
    }

    public class Transform : Component {
        public Vector3 position;
        public List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent {
            get { return parentTransform; }
            // Never takes the transform out of its old parent's children, and throws on null,
            // unlike Unity, where null unparents.
            set {
                parentTransform = value;
                value.children.Add(this);
            }
        }

        public Transform GetChild(int index) {
            return children[index];
        }

        public void Translate(Vector3 translation) {
            position = position + translation;
        }
    }

    public class Behaviour : Component {
        bool isEnabled = true;

        public bool enabled {
            get { return isEnabled; }
            set {
                if (isEnabled == value)
                    return;
                isEnabled = value;
                Send(value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour {
        internal bool started;
        internal List<IEnumerator> routines = new List<IEnumerator>();

        // Runs the coroutine to its first yield at once; the loop steps it on.
        public void StartCoroutine(IEnumerator routine) {
            if (routine.MoveNext())
                routines.Add(routine);
        }

        internal void StepCoroutines() {
            foreach (IEnumerator routine in routines.ToArray()) {
                WWW www = routine.Current as WWW;
                if (www != null && !www.isDone)
                    continue;
                try {
                    if (!routine.MoveNext())
                        routines.Remove(routine);
                }
                catch (Exception e) {
                    Console.WriteLine(e);
                    routines.Remove(routine);
                }
            }
        }

        public static void print(object message) {
            Console.WriteLine(message);
        }
    }

    public class Camera : Behaviour {
        public float farClipPlane = 1000f;
        public float nearClipPlane = 0.3f;

        public static Camera main {
            // Returns the first enabled camera on an active object, in creation order; Unity
            // instead picks an enabled camera tagged MainCamera.
            get { return Player.objects.Where(o => o.activeSelf).Select(o => o.camera).FirstOrDefault(c => c != null && c.enabled); }
        }

        // A plain mapping: 100 pixels a unit around the camera's position, z the distance in front of it.
        public Vector3 ScreenToWorldPoint(Vector3 p) {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) / 100f, c.y + (p.y - Screen.height / 2f) / 100f, c.z + p.z);
        }
    }

    public class GUI {
        public delegate void WindowFunction(int id);
        public static GUISkin skin;
        public static Color color;
        public static int depth;
        public static bool enabled = true;
        public static Matrix4x4 matrix;

        internal static void Draw(string kind, string text) {
            Player.frame.Add(kind + (enabled ? "" : " (disabled)") + ": " + text.Replace("\r", "").Replace("\n", " "));
        }

        // True in the frame after the player clicked this text, for the first enabled button that shows it.
        internal static bool Clicked(string text) {
            Draw("button", text);
            if (!enabled || text != Player.click)
                return false;
            Player.click = null;
            return true;
        }

        // Fields are counted in draw order; one the player typed into returns the typed text, cut to its max length.
        internal static string Field(string text, int maxLength) {
            int index = Player.fieldCount++;
            string typed;
            if (enabled && Player.typed.TryGetValue(index, out typed)) {
                Player.typed.Remove(index);
                text = maxLength >= 0 && typed.Length > maxLength ? typed.Substring(0, maxLength) : typed;
            }
            Draw("field " + index, text);
            return text;
        }

        public static void Box(Rect position, string text) {
            Draw("box", text);
        }

        public static void Box(Rect position, string text, GUIStyle style) {
            Draw("box", text);
        }

        public static void Label(Rect position, string text) {
            Draw("label", text);
        }

        public static bool Button(Rect position, string text) {
            return Clicked(text);
        }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) {
            Draw("window", text);
            func(id);
            return clientRect;
        }

        /// <summary>
        /// Draws nothing and, unlike Box or Label, records nothing in the frame; Unity draws the
        /// image.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image) {
        }
    }

    public class GUILayout {
        public static void Space(float pixels) {
        }

        public static void FlexibleSpace() {
        }

        public static void BeginVertical() {
        }

        public static void EndVertical() {
        }

        public static void BeginHorizontal() {
        }

        public static void EndHorizontal() {
        }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) {
            return scrollPosition;
        }

        public static void EndScrollView() {
        }

        public static void Label(string text, params GUILayoutOption[] options) {
            GUI.Draw("label", text);
        }

        public static bool Button(string text, params GUILayoutOption[] options) {
            return GUI.Clicked(text);
        }

        public static string TextField(string text, params GUILayoutOption[] options) {
            return GUI.Field(text, -1);
        }

        public static string TextField(string text, int maxLength, params GUILayoutOption[] options) {
            return GUI.Field(text, maxLength);
        }

        public static GUILayoutOption Width(float width) {
            return new GUILayoutOption();
        }

        public static GUILayoutOption Height(float height) {
            return new GUILayoutOption();
        }
    }

    public class GUILayoutOption {
    }

    public class HideInInspector : Attribute {
    }

    public class GUIStyle {
    }

    public class GUISkin : Object {
        public GUIStyle[] customStyles;
    }

    public class Texture : Object {
    }

    public class Texture2D : Texture {
        /// <summary>
        /// The size is ignored; Unity makes a texture of that size.
        /// </summary>
        public Texture2D(int width, int height) {
        }
    }

    public class TextAsset : Object {
        public string text;
    }

    public class AssetBundle : Object {
    }

    public class Input {
        public static bool GetMouseButtonDown(int button) {
            // Only the left button (0) can be down here; Unity also reports the right and middle
            // buttons.
            return button == 0 && Player.mouseDown;
        }

        public static float GetAxis(string axisName) {
            float value;
            Player.axes.TryGetValue(axisName, out value);
            return value;
        }
    }

    public class Time {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        public static float time;
        public static float deltaTime;

        public static float realtimeSinceStartup {
            get { return (float)clock.Elapsed.TotalSeconds; }
        }
    }

    public class Screen {
        public static int width = 1024;
        public static int height = 768;
    }

    public class Mathf {
        public static float Round(float f) {
            return (float)Math.Round(f);
        }

        public static float Clamp01(float value) {
            return Math.Clamp(value, 0f, 1f);
        }
    }

    public class Random {
        static readonly System.Random random = new System.Random();

        public static int Range(int min, int max) {
            return random.Next(min, max);
        }
    }

    // Kept in memory for the run.
    public class PlayerPrefs {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static void SetInt(string key, int value) {
            prefs[key] = value;
        }

        public static int GetInt(string key, int defaultValue = 0) {
            object value;
            return prefs.TryGetValue(key, out value) ? (value as int? ?? defaultValue) : defaultValue;
        }

        public static void SetString(string key, string value) {
            prefs[key] = value;
        }

        public static string GetString(string key) {
            object value;
            return prefs.TryGetValue(key, out value) ? (value as string ?? "") : "";
        }

        public static bool HasKey(string key) {
            return prefs.ContainsKey(key);
        }

        public static void DeleteKey(string key) {
            prefs.Remove(key);
        }

        public static void Save() {
        }
    }

    // A real HTTP GET, started at construction.
    public class WWW {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false });
        public volatile bool isDone;
        public string error;
        public byte[] bytes;

        public WWW(string url) {
            Get(url);
        }

        async void Get(string url) {
            try {
                HttpResponseMessage response = await client.GetAsync(url);
                if (response.IsSuccessStatusCode)
                    bytes = await response.Content.ReadAsByteArrayAsync();
                else
                    error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e) {
                error = e.Message;
            }
            isDone = true;
        }

        public string text {
            get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); }
        }

        public float progress {
            get { return isDone ? 1f : 0f; }
        }

        public AssetBundle assetBundle {
            get { return bytes == null ? null : new AssetBundle(); }
        }

        /// <summary>
        /// The version is ignored and nothing is cached; Unity keeps the download in its cache
        /// under that version.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) {
            return new WWW(url);
        }

        public static string EscapeURL(string s) {
            return WebUtility.UrlEncode(s);
        }
    }

    public class Resources {
        // Reads Resources/PATH.* beside the program.
        public static Object Load(string path, Type systemTypeInstance) {
            string[] files = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), path + ".*");
            // Returns a TextAsset whatever type is asked for; Unity returns an asset of the
            // requested type.
            return files.Length == 0 ? null : new TextAsset { text = File.ReadAllText(files[0]) };
        }
    }

    public enum SystemLanguage { Chinese, English }

    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, LinuxPlayer, Android, IPhonePlayer }

    public class Application {
        public static RuntimePlatform platform = OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer
            : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

        public static SystemLanguage systemLanguage {
            get { return (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("zh") ? SystemLanguage.Chinese : SystemLanguage.English; }
        }

        // The scene is replaced at the end of the frame.
        public static void LoadLevel(string name) {
            Player.levelToLoad = name;
        }

        /// <summary>
        /// Loads at the end of this frame like LoadLevel and returns nothing; Unity's returns an
        /// AsyncOperation.
        /// </summary>
        public static void LoadLevelAsync(string name) {
            LoadLevel(name);
        }

        public static void Quit() {
            Console.WriteLine("quit");
            Player.quit = true;
        }
    }

    public struct Vector2 {
        public float x, y;

        public Vector2(float x, float y) {
            this.x = x;
            this.y = y;
        }

        public override string ToString() {
            return string.Format("({0:F2}, {1:F2})", x, y);
        }
    }

    public struct Vector3 {
        public float x, y, z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator *(Vector3 v, float d) {
            return new Vector3(v.x * d, v.y * d, v.z * d);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public override string ToString() {
            return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }

    public struct Quaternion {
        /// <summary>
        /// All zero here; Unity's identity is (0, 0, 0, 1).
        /// </summary>
        public static Quaternion identity;
    }

    public struct Matrix4x4 {
        public static Matrix4x4 Scale(Vector3 v) {
            // Returns an all-zero matrix whatever v is, unlike Unity, which returns a scale
            // matrix.
            return new Matrix4x4();
        }
    }

    public struct Rect {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public struct Color {
        public float r, g, b, a;
        public static Color white = new Color(1f, 1f, 1f, 1f);

        public Color(float r, float g, float b, float a) {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }
}
