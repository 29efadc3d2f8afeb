using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// The host program, in place of the Unity player: builds the scene, runs a frame, then turns
/// typed commands into taps, button clicks, typing and waiting, and lists what is on screen.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Scene.Build(args.Length > 0 ? args[0] : "playerprefs.txt");
        Engine.Frame();
        string line;
        while ((line = Console.ReadLine()) != null && Host.Run(line)) { }
    }
}

public static class Host
{
    const string Usage = "Commands: tap X Y, click NAME, type NAME TEXT, wait SECONDS, show, quit";

    /// <summary>Runs one command line; false for quit.</summary>
    public static bool Run(string line)
    {
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return true;
        Console.WriteLine("> " + line.Trim());
        try
        {
            switch (words[0])
            {
                case "tap": Tap(Number(words[1]), Number(words[2])); break;
                case "click": Click(words[1]); break;
                case "type": Type(words[1], words.Length > 2 ? words[2] : ""); break;
                case "wait": Wait(Number(words[1])); break;
                case "show": Show(); break;
                case "quit": return false;
                default: Console.WriteLine(Usage); break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
        {
            Console.WriteLine(Usage);
        }
        return true;
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    /// <summary>A press at world (x, y), not over the UI, for one frame.</summary>
    public static void Tap(float x, float y)
    {
        Input.Press(Camera.main.WorldToScreenPoint(new Vector3(x, y, 0)), false);
        Engine.Frame();
    }

    /// <summary>A press over the UI, then the button's click on the next frame; false, with a
    /// message, when the button is hidden or cannot be pressed.</summary>
    public static bool Click(string name)
    {
        Button button = Visible<Button>().FirstOrDefault(b => b.name == name);
        if (button == null || !button.interactable)
        {
            Console.WriteLine(button == null ? "No visible button " + name : name + " cannot be pressed");
            return false;
        }
        Input.Press(new Vector3(540, 960, 0), true);
        Engine.Frame();
        Engine.Frame(button.onClick.Invoke);
        return true;
    }

    /// <summary>Types into a visible input field and ends the edit.</summary>
    public static bool Type(string name, string text)
    {
        InputField field = Visible<InputField>().FirstOrDefault(f => f.name == name);
        if (field == null)
        {
            Console.WriteLine("No visible input field " + name);
            return false;
        }
        Engine.Frame(() =>
        {
            field.text = text;
            field.onEndEdit.Invoke(text);
        });
        return true;
    }

    /// <summary>Runs frames for the given seconds of frame time.</summary>
    public static void Wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / Time.unscaledDeltaTime); i++) Engine.Frame();
    }

    static Canvas CanvasOf(GameObject target)
    {
        for (Transform t = target.transform; t != null; t = t.parent)
            if (t.GetComponent<Canvas>() != null) return t.GetComponent<Canvas>();
        return null;
    }

    static bool Shown(Canvas canvas) => canvas != null && canvas.enabled && canvas.gameObject.activeInHierarchy
        && (canvas.transform.parent == null || CanvasOf(canvas.transform.parent.gameObject) == null || Shown(CanvasOf(canvas.transform.parent.gameObject)));

    /// <summary>The enabled, active UI parts of type T on visible canvases, in creation order.</summary>
    static T[] Visible<T>() where T : Behaviour => Engine.objects.Where(g => g.activeInHierarchy && Shown(CanvasOf(g)))
        .Select(g => g.GetComponent<T>()).Where(c => c != null && c.enabled).ToArray();

    public static void Show()
    {
        foreach (Canvas canvas in Engine.objects.Select(g => g.GetComponent<Canvas>()).Where(c => c != null && Shown(c)).ToArray())
        {
            Console.WriteLine("[" + canvas.name + "]");
            foreach (GameObject part in Engine.objects.Where(g => g.activeInHierarchy && CanvasOf(g) == canvas))
            {
                var button = part.GetComponent<Button>();
                var text = part.GetComponent<TMP_Text>();
                var field = part.GetComponent<InputField>();
                var image = part.GetComponent<Image>();
                if (button != null && button.enabled)
                    Console.WriteLine("  button " + button.name + " \"" + button.GetComponentInChildren<TMP_Text>().text + "\"" + (button.interactable ? "" : " (cannot be pressed)"));
                else if (text != null && text.enabled && text.transform.parent.GetComponent<Button>() == null)
                    Console.WriteLine("  text " + text.name + ": " + text.text);
                else if (field != null && field.enabled)
                    Console.WriteLine("  input " + field.name + ": \"" + field.text + "\"");
                else if (image != null && image.enabled && image.name.EndsWith("Bar"))
                    Console.WriteLine("  bar " + image.name + ": " + image.rectTransform.localScale.x.ToString("0.00", CultureInfo.InvariantCulture));
            }
        }
        Console.WriteLine("objects:");
        foreach (GameObject tagged in Engine.objects.Where(g => g.activeInHierarchy && g.tag != "Untagged"))
            Console.WriteLine("  " + tagged.tag + " " + tagged.name + " " + ((Vector2)tagged.transform.position));
    }
}
