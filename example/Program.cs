// The example host does the engine's part: it loads the scene, runs frames, takes typed input and
// prints what the screen shows. Options: --size WIDTHxHEIGHT (the display), --fps N (frames a second).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    const string Usage = "lines: click PATH | key NAME | axis NAME VALUE | touch PATH PATH | enter PATH PATH | stay PATH PATH | exit PATH PATH | wait N";

    public static void Main(string[] args)
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scene.Load();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--fps") Engine.frameTime = 1 / double.Parse(args[i + 1]);
            if (args[i] == "--size")
            {
                string[] size = args[i + 1].Split('x');
                Display.displays[0].renderingWidth = int.Parse(size[0]);
                Display.displays[0].renderingHeight = int.Parse(size[1]);
            }
        }
        Engine.Frame();
        var shown = new Dictionary<string, string>();
        Print(shown);
        string line;
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
        {
            string[] w = line.Split(' ', 2);
            string[] two = w.Length > 1 ? w[1].Split(' ') : new string[0];
            int frames = 1;
            try
            {
                switch (w[0])
                {
                    case "click":
                        if (!EventSystem.Click(Scene.Find(w[1]))) Console.WriteLine("not clickable: " + w[1]);
                        break;
                    case "key":
                        Engine.Press(Enum.Parse<KeyCode>(w[1]));
                        break;
                    case "axis":
                        Engine.SetAxis(two[0], float.Parse(two[1]));
                        break;
                    case "touch":
                        Scene.Touch(Scene.Find(two[0]), Scene.Find(two[1]));
                        break;
                    case "enter":
                    case "stay":
                    case "exit":
                        Scene.Trigger(char.ToUpper(w[0][0]) + w[0].Substring(1), Scene.Find(two[0]), Scene.Find(two[1]));
                        break;
                    case "wait":
                        frames = int.Parse(w[1]);
                        break;
                    default:
                        Console.WriteLine(Usage);
                        continue;
                }
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine(e.Message + "; " + Usage);
                continue;
            }
            if (Engine.quitRequested) break;
            for (int i = 0; i < frames; i++) Engine.Frame();
            Print(shown);
        }
        Console.WriteLine("quit");
    }

    /// <summary>Prints the lines of the screen that changed since the last call; a line gone shows "-".</summary>
    static void Print(Dictionary<string, string> shown)
    {
        var now = Screen();
        foreach (var l in now.Where(l => !shown.TryGetValue(l.Key, out string v) || v != l.Value)) Console.WriteLine($"{l.Key}: {l.Value}");
        foreach (string gone in shown.Keys.Except(now.Keys)) Console.WriteLine($"{gone}: -");
        shown.Clear();
        foreach (var l in now) shown[l.Key] = l.Value;
        Console.WriteLine("--");
    }

    /// <summary>One line per active object that shows something, then the gravity and quality.</summary>
    static Dictionary<string, string> Screen()
    {
        var lines = new Dictionary<string, string>();
        foreach (GameObject g in Engine.Walk().Where(Engine.Shown))
        {
            string path = g.name;
            for (Transform t = g.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
            if (g.GetComponent<Canvas>() != null) lines[path + " canvas"] = "shown";
            if (g.GetComponent<Text>() is Text text) lines[path + " text"] = $"\"{text.text.Replace("\n", "\\n")}\"{Colour(text.color)}";
            if (g.GetComponent<TextMesh>() is TextMesh mesh) lines[path + " text"] = $"\"{mesh.text}\"";
            if (g.GetComponent<RawImage>() is RawImage raw) lines[path + " texture"] = raw.texture?.name ?? "none";
            if (g.GetComponent<Image>() is Image image)
            {
                Button b = g.GetComponent<Button>();
                lines[path + " image"] = (image.fillCenter ? "filled" : "hollow") + Colour(image.color)
                    + (b == null ? "" : Colour(b.colors.normalColor, " button") + (b.interactable ? "" : " not interactable"));
            }
            if (g.GetComponent<SpriteRenderer>() is SpriteRenderer sprite && sprite.enabled) lines[path + " sprite"] = $"at {V(g.transform.position)} scale x {g.transform.localScale.x:0.00} rotation {g.transform.rotation.eulerAngles.z:0.00}";
            if (g.GetComponent<Rigidbody2D>() is Rigidbody2D body)
                lines[path + " body"] = $"at {V(body.position)} moving {V(body.velocity)} rotation {body.rotation:0.00} gravity scale {body.gravityScale:0.##}";
            if (g.GetComponent<AudioSource>() is AudioSource audio)
            {
                if (audio.clip != null) lines[path + " music"] = $"{audio.clip.name} {(audio.isPlaying ? "playing" : "paused")} at volume {audio.volume:0.00}";
                if (audio.lastOneShot != null)
                    lines[path + " sound"] = $"{audio.lastOneShot.name} at volume {audio.lastOneShotVolume:0.00} pitch {audio.pitch:0.00} (#{audio.oneShots})";
            }
        }
        lines["gravity"] = V(Physics2D.gravity);
        lines["quality"] = QualitySettings.GetQualityLevel().ToString();
        return lines;
    }

    static string V(Vector2 v) => $"({v.x:0.00}, {v.y:0.00})";

    static string Colour(Color c, string what = "") => c.r == 1 && c.g == 1 && c.b == 1 ? "" : $"{what} colour {Math.Round(c.r * 255)},{Math.Round(c.g * 255)},{Math.Round(c.b * 255)}";
}
