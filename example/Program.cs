using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part: loads the level, turns each typed line into input, runs frames at 60 a second
/// and prints one screen line after each command. Debug.Log goes to standard error.
/// </summary>
public static class Program
{
    private const string Usage = "usage: start | restart | press KEY | hold KEYS SECONDS | mouse X Y | click | wait SECONDS | pick A B";

    public static void Main(string[] args)
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Load(args.Contains("rotate-camera"));
        PlayerLoop.Frame(); // the first frame, with every Start, before anything is typed
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine(Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)) ? Screen() : Usage);
        }
    }

    /// <summary>
    /// Registers and loads the level: after this its objects are built and awake, not started.
    /// </summary>
    public static void Load(bool rotateCamera)
    {
        Level.rotateCamera = rotateCamera;
        SceneManager.Register("Level", Level.Build);
        SceneManager.LoadScene("Level");
        PlayerLoop.Frame();
    }

    // Each command gives its input for one frame, or for its seconds, then runs one frame more
    // with nothing held, so that what it set off shows.
    private static bool Run(string[] words)
    {
        int frames = 1;
        switch (words.FirstOrDefault())
        {
            case "start" when words.Length == 1:
                Click(Level.startButton);
                break;
            case "restart" when words.Length == 1:
                Click(Level.restartButton);
                break;
            case "press" when words.Length == 2 && Enum.GetNames<KeyCode>().Contains(words[1].ToUpperInvariant()):
                Input.Press(Enum.Parse<KeyCode>(words[1], true));
                break;
            case "hold" when words.Length == 3 && words[1].All(c => "WASDwasd".Contains(c)) && Seconds(words[2], out frames):
                Input.Hold(words[1].Select(c => Enum.Parse<KeyCode>(c.ToString(), true)));
                break;
            case "mouse" when words.Length == 3 && float.TryParse(words[1], out float x) && float.TryParse(words[2], out float y):
                Input.mousePosition = new Vector3(x, y, 0f);
                break;
            case "click" when words.Length == 1:
                Input.Click();
                break;
            case "wait" when words.Length == 2 && Seconds(words[1], out frames):
                break;
            case "pick" when words.Length == 3 && int.TryParse(words[1], out int a) && int.TryParse(words[2], out int b):
                Level.dropdownWithoutPlaceholder.value = a;
                Level.dropdownWithPlaceholder.value = b;
                Click(Level.pickButton);
                break;
            default:
                return false;
        }
        for (int i = 0; i < frames; i++) PlayerLoop.Frame();
        Input.Hold(Array.Empty<KeyCode>());
        PlayerLoop.Frame();
        return true;
    }

    private static bool Seconds(string text, out int frames)
    {
        bool ok = float.TryParse(text, out float seconds) && seconds >= 0f;
        frames = ok ? (int)MathF.Round(seconds * 60f) : 0;
        return ok;
    }

    // A hidden button can't be clicked.
    private static void Click(Button button)
    {
        if (button.gameObject.activeInHierarchy) button.onClick.Invoke();
    }

    /// <summary>
    /// What a player would see, read from the game's own objects.
    /// </summary>
    private static string Screen()
    {
        string overlay = Level.overlay.activeInHierarchy
            ? string.Join(" ", new[] { Shown(Level.startButton), Shown(Level.restartButton), Shown(Level.deathText), Shown(Level.winText) }.Where(s => s != null))
            : "hidden";
        string music = string.Join(" ", UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(s => s.loop && s.isPlaying).Select(s => s.gameObject.name));
        string awake = string.Join(" ", UnityEngine.Object.FindObjectsOfType<DecoyFire>().Where(d => d.isAwake).Select(d => d.gameObject.name + " " + Point(d.transform.position)));
        string line = $"t={Time.time:0.00} | overlay: {overlay} | {Level.counter.text} | ammo {Level.ammoRow.GetComponentsInChildren<Image>().Length}"
            + $" | player {Point(Level.player.position)} facing {Point(Level.player.up)} | camera {Point(Level.camera.position)} facing {Point(Level.camera.up)}"
            + $" | light {Level.globalLight.intensity:0.##} player light {Level.playerLight.intensity:0.##} | music: {music} | awake: {awake}";
        if (Level.muzzleFlashes.Any(f => f.activeInHierarchy)) line += " | muzzle flash";
        if (Level.dropdownText.text != "") line += " | " + Level.dropdownText.text.Replace("\n", " ");
        return line;
    }

    private static string Shown(Component item) =>
        !item.gameObject.activeInHierarchy ? null : item is TMPro.TMP_Text text ? '"' + text.text + '"' : item.gameObject.name;

    private static string Point(Vector3 v) => $"({v.x:0.00}, {v.y:0.00})";
}
