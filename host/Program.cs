// The start: does the host's part of the Unity engine. It builds the scenes, then reads commands
// from standard input until "quit" or the end of input, and drives the game by them.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        // The prefs file name is set first, before any scene, prefab or manager is made.
        Engine.PrefsFile = "playerprefs.txt";
        // Registering builds every prefab and adds the three scenes before Engine.Start is called.
        Scenes.Register();
        Engine.Start();

        string line;
        // Reading stops at the end of input (ReadLine returns null) or at a line that is "quit"
        // once trimmed, so "  quit " also stops.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            // Splitting on spaces with empty entries removed turns "tap   playBtn" into two
            // arguments; a blank line gives none, and Command returns null for it.
            string answer = Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            if (answer != null)
            {
                // Write, not WriteLine: every answer already ends with a newline.
                Console.Write(answer);
            }
        }
    }

    /// <summary>
    /// Runs one command; returns what it has to say, or null.
    /// </summary>
    public static string Command(string[] args)
    {
        if (args.Length == 0)
        {
            return null;
        }

        float x, y;
        // Each case's when guard checks the argument count and format, so a known word with the
        // wrong arguments, such as "tap" alone or "key enter", falls to default and is reported as
        // unknown.
        switch (args[0])
        {
            // Numbers parse with the invariant culture, so "wait 0.5" is accepted while "wait 0,5"
            // is reported as unknown.
            case "wait" when args.Length == 2 && float.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x):
                Engine.Run(x);
                return null;
            case "tap" when args.Length == 2:
                return Tap(args[1]);
            case "touch" when TryPoint(args, out x, out y):
                Engine.Touch(x, y);
                return null;
            case "drag" when TryPoint(args, out x, out y):
                Engine.Drag(x, y);
                return null;
            case "release" when args.Length == 1:
                Engine.Release();
                return null;
            case "key" when args.Length == 2 && args[1] == "space":
                Engine.Press(KeyCode.Space);
                return null;
            // "focus on" passes true and "focus off" passes false; any other word is unknown.
            case "focus" when args.Length == 2 && (args[1] == "on" || args[1] == "off"):
                Engine.Focus(args[1] == "on");
                return null;
            case "show" when args.Length == 1:
                return Show();
            default:
                return "Unknown command: " + string.Join(" ", args) + "\n";
        }
    }

    static bool TryPoint(string[] args, out float x, out float y)
    {
        y = 0;
        // Accepts a word and exactly two invariant-culture numbers, so "touch 540 960" gives x 540
        // and y 960.
        return args.Length == 3 & float.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
            & float.TryParse(args[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y);
    }

    /// <summary>
    /// Presses the button on the active object of that name; null when it was pressed, else why not.
    /// </summary>
    public static string Tap(string name)
    {
        // This default reason holds when no active object has the name; a later active match that
        // cannot be pressed replaces it.
        string why = "No active object named " + name + "\n";
        // Every object with the name is tried in order: the first active, enabled, interactable
        // button is clicked and ends the search, so a blocked duplicate is reported only when no
        // match can be pressed.
        foreach (var go in Engine.Objects)
        {
            if (go.name != name || !go.activeInHierarchy)
            {
                continue;
            }

            var button = go.GetComponent<Button>();
            if (button == null || !button.enabled)
            {
                why = name + " is not a button\n";
            }
            else if (!button.interactable)
            {
                why = name + " is not interactable\n";
            }
            else
            {
                button.onClick.Invoke();
                return null;
            }
        }
        return why;
    }

    /// <summary>
    /// The screen: the scene and time scale, then each active button, text and sprite.
    /// </summary>
    public static string Show()
    {
        var screen = new StringBuilder();
        // Gives a first line such as "Scene: Gameplay, time scale 1", with the game state appended
        // only when a GameManager exists.
        screen.Append("Scene: " + Engine.ActiveScene + ", time scale " + Time.timeScale.ToString(CultureInfo.InvariantCulture));
        if (GameManager.Instance != null)
        {
            screen.Append(", state " + GameManager.Instance.GameState);
        }
        screen.Append("\n");

        foreach (var go in Engine.Objects)
        {
            if (!go.activeInHierarchy)
            {
                continue;
            }

            var text = go.GetComponent<Text>();
            var sprite = go.GetComponent<SpriteRenderer>();
            // A button is listed as [name] even when it also has a Text; a text shows its lines
            // joined by " | "; a sprite shows only when its renderer is enabled.
            if (go.GetComponent<Button>() != null)
            {
                screen.Append("[" + go.name + "]\n");
            }
            else if (text != null)
            {
                screen.Append(go.name + ": " + text.text.Replace("\n", " | ") + "\n");
            }
            else if (sprite != null && sprite.enabled)
            {
                Vector3 p = go.transform.position;
                // Positions print with one decimal, so (12.34, -3) becomes "(12.3, -3.0)".
                screen.Append(go.name + " (" + p.x.ToString("0.0", CultureInfo.InvariantCulture) + ", "
                    + p.y.ToString("0.0", CultureInfo.InvariantCulture) + ")\n");
            }
        }
        return screen.ToString();
    }
}
