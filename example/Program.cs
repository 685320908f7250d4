/*
 * Runs the scenes headless from standard input. Main registers the three scene builders by build
 * index, loads scene 0 and passes each line's words to Run. Touch, release, key and click commands
 * change input or press a button and then run one frame with Engine.Step, so the scripts react
 * within that frame; wait advances by a number of seconds. The touch field is shared by Touch and
 * Release and holds the point of the touch being held. Show prints an object's state and its
 * visible texts.
 */
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host: loads scene 0, then runs frames at a fixed step while it reads commands from standard
/// input, until "quit", the end of input or Application.Quit.
/// </summary>
public static class Program
{
    public static void Register()
    {
        Engine.RegisterScene(0, StartupScene.Build);
        Engine.RegisterScene(1, MenuScene.Build);
        Engine.RegisterScene(2, GameScene.Build);
    }

    public static void Main()
    {
        Register();
        SceneManager.LoadScene(0);

        string line;
        // The loop ends when the engine has been asked to quit or when ReadLine returns null at
        // the end of input.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // Empty entries are removed, so repeated spaces do not produce empty words, and a
            // blank line gives zero words.
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            if (words[0] == "quit")
            {
                // Breaking out, rather than returning, still reaches Engine.Quit below.
                break;
            }
            try
            {
                Run(words);
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                // A missing argument (IndexOutOfRangeException), a bad number (FormatException) or
                // an unknown key name (ArgumentException) is printed and the loop goes on; any
                // other exception stops the program.
                Console.WriteLine($"? {line}: {e.Message}");
            }
        }

        Engine.Quit();
    }

    public static void Run(string[] words)
    {
        switch (words[0])
        {
            case "wait":
                // The invariant culture makes "0.5" parse the same in any locale.
                Engine.Advance(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "touch":
                var point = new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
                Touch(point);
                break;
            case "release":
                Release();
                break;
            case "key":
                // Enum.Parse matches the KeyCode name with case, as in "key Escape".
                Input.PressKey(Enum.Parse<KeyCode>(words[1]));
                Engine.Step();
                break;
            case "click":
                Click(words[1]);
                break;
            case "show":
                Console.WriteLine(Show(words[1]));
                break;
            case "pause":
                Engine.Pause(true);
                break;
            case "resume":
                Engine.Pause(false);
                break;
            default:
                Console.WriteLine($"? unknown command {words[0]}: wait SECONDS, touch X Y, release, key NAME, click NAME, show NAME, pause, resume, quit");
                break;
        }
    }

    /// <summary>
    /// Null when no touch is held.
    /// </summary>
    private static Vector2? touch;

    /// <summary>
    /// A new touch begins at the point; a held one moves there.
    /// </summary>
    public static void Touch(Vector2 point)
    {
        // A new touch takes two frames: one with Began and one with Moved at the same point. Later
        // touches while held take one Moved frame each, so "touch 0 0" then "touch 3 4" ends with
        // a Moved frame at (3, 4).
        if (touch == null)
        {
            Input.SetTouch(point, TouchPhase.Began);
            Engine.Step();
        }
        touch = point;
        Input.SetTouch(point, TouchPhase.Moved);
        Engine.Step();
    }

    public static void Release()
    {
        if (touch == null)
        {
            return;
        }
        // The Ended frame uses the last held point. Clearing the touches afterwards leaves later
        // frames with none; with no touch held, Release does nothing.
        Input.SetTouch(touch.Value, TouchPhase.Ended);
        Engine.Step();
        Input.ClearTouches();
        touch = null;
    }

    /// <summary>
    /// Clicks the active button of that name (or label), then runs one frame.
    /// </summary>
    public static void Click(string name)
    {
        // The first active object whose name, or the text of a TextMeshProUGUI in it or its
        // children, equals the word is picked, as long as it has a Button. Matching objects
        // without a Button are skipped.
        var button = Engine.SceneObjects()
            .Where(go => go.activeInHierarchy && (go.name == name || go.GetComponentInChildren<TextMeshProUGUI>()?.text == name))
            .Select(go => go.GetComponent<Button>())
            .FirstOrDefault(b => b != null);
        if (button == null)
        {
            Console.WriteLine($"? no active button {name}");
            return;
        }
        // Invoking onClick calls the listeners directly, whether or not the button is
        // interactable.
        button.onClick.Invoke();
        Engine.Step();
    }

    /// <summary>
    /// The object's active state, its position, and the texts of the active objects beneath it.
    /// </summary>
    public static string Show(string name)
    {
        var objects = Engine.SceneObjects().Where(go => go.name == name).ToList();
        // An active object wins; otherwise an inactive one of the same name is reported as
        // inactive.
        var target = objects.FirstOrDefault(go => go.activeInHierarchy) ?? objects.FirstOrDefault();
        if (target == null)
        {
            return $"{name}: none";
        }
        var position = target.transform.position;
        var texts = string.Join(" | ", Texts(target.transform));
        // Numbers print with up to two decimals: 1.5 stays "1.5", 2 prints "2" and 0.333 prints
        // "0.33". Only the x of the scale is shown.
        return $"{name}: {(target.activeInHierarchy ? "active" : "inactive")} at ({position.x:0.##}, {position.y:0.##}) scale {target.transform.localScale.x:0.##}: {texts}";
    }

    private static System.Collections.Generic.IEnumerable<string> Texts(Transform transform)
    {
        // An inactive object gives no text, and neither do its children.
        if (!transform.gameObject.activeInHierarchy)
        {
            yield break;
        }
        // A UI text is read first, then a world-space TextMeshPro. Texts come depth-first, each
        // parent before its children.
        var text = transform.GetComponent<TextMeshProUGUI>()?.text ?? transform.GetComponent<TextMeshPro>()?.text;
        if (!string.IsNullOrEmpty(text))
        {
            yield return text;
        }
        for (int i = 0; i < transform.childCount; i++)
        {
            foreach (var child in Texts(transform.GetChild(i)))
            {
                yield return child;
            }
        }
    }
}
