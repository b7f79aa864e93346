// The host's part, what Unity itself would do: it registers the scenes in build order, runs the
// frames at 60 a second, takes the player's commands and prints what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    static Host()
    {
        Engine.AddScene("Main Menu", Scenes.MainMenu);
        Engine.AddScene("Game", Scenes.Game);
        Engine.AddScene("Gems", Scenes.Gems);
    }

    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : "Main Menu");
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
            Run(line);
    }

    /// <summary> Loads the scene and runs its first frame, the first one the player sees. </summary>
    public static void Start(string scene)
    {
        Engine.Start(scene);
        Engine.Frame();
    }

    /// <summary> Runs one command: wait S, tap X Y, press X Y, release, key NAME, click LABEL, show. </summary>
    public static void Run(string command)
    {
        string[] words = command.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "wait":
                for (int i = (int)Math.Round(Number(rest) * 60); i > 0 && !Engine.quit; i--) Frame();
                break;
            case "tap":
                Run("press " + rest);
                Run("release");
                break;
            case "press":
                float[] xy = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(Number).ToArray();
                Engine.mousePosition = new Vector3(xy[0], xy[1]);
                Engine.mouseHeld = true;
                Frame();
                break;
            case "release":
                Engine.mouseHeld = false;
                Frame();
                break;
            case "key":
                Engine.key = Enum.Parse<KeyCode>(rest);
                Frame();
                break;
            case "click":
                Button button = Engine.objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Button>())
                    .FirstOrDefault(b => b != null && (b.name == rest || Label(b.gameObject) == rest));
                if (button == null)
                    Console.WriteLine("No button " + rest);
                else
                {
                    button.onClick.Invoke();
                    Frame();
                }
                break;
            case "show":
                Show();
                break;
            case "":
                break;
            default:
                Console.WriteLine("Unknown command: " + command);
                break;
        }
    }

    /// <summary> Runs a frame; a scene that loaded at its end shows after its own first frame. </summary>
    static void Frame()
    {
        int scene = SceneManager.GetActiveScene().handle;
        Engine.Frame();
        if (SceneManager.GetActiveScene().handle != scene) Engine.Frame();
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static string Text(GameObject go) => go.GetComponent<Text>()?.text ?? go.GetComponent<TMP_Text>()?.text;

    /// <summary> A button's label: its own text, or its first child's. </summary>
    static string Label(GameObject go) =>
        Text(go) ?? Enumerable.Range(0, go.transform.childCount).Select(i => Text(go.transform.GetChild(i).gameObject)).FirstOrDefault(t => t != null);

    /// <summary>
    /// The scene's name; each active UI object with its text; each sound playing; then each active
    /// object with a collider on the screen, with its tag and screen position.
    /// </summary>
    static void Show()
    {
        Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);
        var shown = Engine.objects.Where(g => g.activeInHierarchy).ToArray();
        foreach (GameObject go in shown)
        {
            AudioSource audio = go.GetComponent<AudioSource>();
            if (audio != null && audio.isPlaying)
                Console.WriteLine("  playing " + audio.clip.name);
            if (go.transform is RectTransform)
            {
                string text = Text(go);
                Console.WriteLine("  " + go.name + (text != null ? ": " + text : ""));
            }
        }
        // From the top of the screen down.
        foreach (var (go, p) in shown.Where(g => !(g.transform is RectTransform) && (g.GetComponent<Collider>() != null || g.GetComponent<Collider2D>() != null))
            .Select(g => (g, Camera.main.WorldToScreenPoint(g.transform.position))).OrderBy(s => -s.Item2.y).ThenBy(s => s.Item2.x))
            if (p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height)
                Console.WriteLine(FormattableString.Invariant($"  {go.name} [{go.tag}] at {p.x:0} {p.y:0}"));
    }
}
