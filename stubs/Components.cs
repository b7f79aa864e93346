// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement): time, input, screen,
// camera, renderers, audio on an unscaled clock, PlayerPrefs in a small file, Resources, scenes and
// the application. The browser behind Application.OpenURL is a stand-in too: the address is printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary> The frame's time times timeScale; the fixed step inside FixedUpdate. </summary>
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float fixedDeltaTime => 0.02f;
        public static float timeScale { get; set; } = 1;
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        public static Vector3 mousePosition => Engine.mousePosition;
        public static bool multiTouchEnabled { get; set; }
        public static bool GetMouseButton(int button) => button == 0 && Engine.mouseHeld;
        /// <summary> True only in the frame of the press. </summary>
        public static bool GetMouseButtonDown(int button) => GetMouseButton(button) && !Engine.mouseWasHeld;
        public static bool GetKeyDown(KeyCode key) => key != KeyCode.None && Engine.key == key;
    }

    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }

    /// <summary> Orthographic, looking along +z. </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public Color backgroundColor;
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        float PerPixel => 2 * orthographicSize / Screen.height;
        public Vector3 ScreenToWorldPoint(Vector3 p) =>
            transform.position + new Vector3((p.x - Screen.width / 2f) * PerPixel, (p.y - Screen.height / 2f) * PerPixel, p.z);
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 d = p - transform.position;
            return new Vector3(d.x / PerPixel + Screen.width / 2f, d.y / PerPixel + Screen.height / 2f, d.z);
        }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
    }

    public class Sprite : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : Color.white;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
        public Material sharedMaterial { get => material; set => material = value; }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        readonly Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
    }

    public class ParticleSystem : Component
    {
        public void Play() { }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    /// <summary> Plays on unscaled time: isPlaying until the clip's length is reached, unless it loops. </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute, loop, playOnAwake = true;
        public float volume = 1;
        float startedAt = -1, pausedAt = -1;

        public float time => startedAt >= 0 ? Time.unscaledTime - startedAt : Math.Max(pausedAt, 0);
        public bool isPlaying
        {
            get
            {
                if (startedAt >= 0 && !loop && (clip == null || time >= clip.length)) startedAt = -1;
                return startedAt >= 0;
            }
        }
        public void Play()
        {
            startedAt = Time.unscaledTime;
            pausedAt = -1;
        }
        public void Pause()
        {
            if (!isPlaying) return;
            pausedAt = time;
            startedAt = -1;
        }
        public void UnPause()
        {
            if (pausedAt < 0) return;
            startedAt = Time.unscaledTime - pausedAt;
            pausedAt = -1;
        }
        internal override void Awaken()
        {
            if (playOnAwake && clip != null) Play();
        }
    }

    /// <summary> Kept in a small file in the working folder, so that a value outlives the run. </summary>
    public static class PlayerPrefs
    {
        const string path = "PlayerPrefs.txt";
        static Dictionary<string, int> Read() => File.Exists(path)
            ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();
        public static bool HasKey(string key) => Read().ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Read().TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> all = Read();
            all[key] = value;
            File.WriteAllLines(path, all.Select(p => p.Key + "=" + p.Value));
        }
        public static void DeleteAll() => File.Delete(path);
    }

    /// <summary> The prefab assets that the host registers with Engine.Asset. </summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        public static Object Load(string path) => assets.TryGetValue(path, out Object o) ? o : null;
        public static void UnloadUnusedAssets() { }
    }

    public static class Application
    {
        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            Engine.quit = true;
        }
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        /// <summary> New at each load, a reload of the same scene included. </summary>
        public int handle { get; internal set; }
    }

    /// <summary> A scene loads at the end of the frame, replacing every object but those kept by DontDestroyOnLoad. </summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => LoadScene(Engine.SceneIndex(sceneName));
        public static void LoadScene(int sceneBuildIndex) => Engine.loading = sceneBuildIndex;
        public static Scene GetActiveScene() => Engine.scene;
    }
}
