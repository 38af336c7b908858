// The start: does the host's part and no more. It loads the game's scenes (Scenes.cs) and plays them
// from typed commands: tap left|right|both, click NAME, drag X, wait SECONDS, quit. After each
// command a short slice of game time runs and the screen is printed.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public static class Program
{
    /// <summary>
    /// Seconds of game time run after every accepted command, wait included, on top of what wait
    /// itself asks for.
    /// </summary>
    public const float Slice = 0.25f;

    public static void Main()
    {
        Boot();
        Console.WriteLine(Screen());
        string line;
        // Input ends on the word quit, on end of input (ReadLine gives null), or once
        // Application.quitting has been set.
        while (!Application.quitting && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.WriteLine(Command(line));
        }
    }

    public static void Boot()
    {
        // Scenes.Build is handed over before Engine.Boot is called, and half a second of game time
        // then runs before the first screen is printed.
        Engine.SceneBuilder = Scenes.Build;
        Engine.Boot();
        Engine.Run(0.5f);
    }

    public static string Command(string line)
    {
        // A count of 2 keeps everything after the first word as one argument, so a button name
        // with spaces stays whole; a blank line gives no words, FirstOrDefault gives null and the
        // help text is returned.
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string arg = words.Length > 1 ? words[1].Trim() : "";
        switch (words.FirstOrDefault())
        {
            // Left is pressed unless the argument is right, and Right unless it is left, so both
            // presses both and "tap left" sets only Left.
            case "tap" when arg == "left" || arg == "right" || arg == "both":
                if (arg != "right") CrossPlatformInputManager.SetButtonDown("Left");
                if (arg != "left") CrossPlatformInputManager.SetButtonDown("Right");
                break;
            case "click":
                // Only an enabled, interactable button with exactly this name is clicked; if
                // several match, the first one found wins.
                var button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == arg && b.enabled && b.interactable);
                if (button == null) return "no active button " + arg;
                button.onClick.Invoke();
                break;
            // The invariant culture makes "-0.5" parse the same on every locale; an argument that
            // does not parse falls through to the help text, as it does for wait below.
            case "drag" when float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float x):
                CrossPlatformInputManager.SetAxis("Mouse X", x);
                break;
            // "wait 2" runs 2 seconds here and then the usual slice, 2.25 seconds in all.
            case "wait" when float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                Engine.Run(seconds);
                break;
            default:
                return "commands: tap left|right|both, click NAME, drag X, wait SECONDS, quit";
        }
        // Only accepted commands reach this line; the help text and a missing button return
        // without running any time.
        Engine.Run(Slice);
        return Screen();
    }

    /// <summary>Every active Text, the active buttons, the turntable, and in a round the lanes ahead.</summary>
    public static string Screen()
    {
        // The header shows the active scene's build index: 1 for the menu, and 2 to 4 for the maps
        // as Scenes.Build numbers them.
        var screen = new StringBuilder($"== scene {UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex} ==\n");
        foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled && t.text != ""))
            screen.AppendLine($"{text.name}: {text.text}");
        // A button is listed as Name[sprite](off): the sprite part appears only when the image has
        // a sprite, and (off) only when the button is not interactable.
        var buttons = UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.enabled)
            .Select(b => b.name + (b.image.sprite ? $"[{b.image.sprite.name}]" : "") + (b.interactable ? "" : "(off)"));
        screen.AppendLine("buttons: " + string.Join(", ", buttons));
        var turntable = UnityEngine.Object.FindObjectOfType<CameraMoveAround>();
        if (turntable) screen.AppendLine($"turntable: {turntable.transform.localEulerAngles.y:0.0}°");
        if (UnityEngine.Object.FindObjectOfType<CarManager>())
        {
            // Only cars with a BoxCollider count, which leaves out the collider-less wrecked cars
            // that Scenes.FakeCar builds; the farthest car (largest z) is listed first, and x
            // below 0 means the left lane.
            var lanes = UnityEngine.Object.FindObjectsOfType<Car>().Where(c => c.GetComponent<BoxCollider>() != null)
                .OrderByDescending(c => c.transform.position.z).Select(c => c.transform.position.x < 0 ? "left" : "right");
            screen.AppendLine("cars ahead: " + string.Join(" ", lanes));
        }
        return screen.ToString();
    }
}
