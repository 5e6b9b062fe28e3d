// The host's part, as Unity would do it: loads the scene, runs the frames and passes on the taps.
// Reads commands from standard input and prints the screen after each:
//   tap NAME          taps the Button, or Toggle, named NAME on the screen
//   type NAME TEXT    types TEXT into the InputField named NAME and ends the edit
//   back              the Android back key
//   wait SECONDS      lets the time pass
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public sealed class Host : IDisposable
{
    const float FrameLength = 0.05f;

    readonly GameObject canvas, prefabs;
    readonly GUIManager gui;

    public Host(string dataFolder)
    {
        Directory.CreateDirectory(dataFolder);
        Application.persistentDataPath = dataFolder;
        (canvas, prefabs) = Scene.Build();
        gui = canvas.GetComponent<GUIManager>();
        canvas.SetActive(true);
        Settle();
    }

    public static void Main(string[] args)
    {
        using var host = new Host(args.Length > 0 ? args[0] : "data");
        Console.WriteLine(host.Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
            Console.WriteLine(host.Run(line));
    }

    /// <summary>Carries out one command, lets the frames run until the screen is still, and shows it.</summary>
    public string Run(string command)
    {
        var words = command.Trim().Split(' ', 2);
        var rest = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "tap":
                var button = Find<Button>(rest);
                var toggle = Find<Toggle>(rest);
                if (button != null)
                    button.onClick.Invoke();
                else if (toggle != null)
                    toggle.isOn = !toggle.isOn;
                else
                    return "nothing named " + rest + " to tap";
                break;
            case "type":
                var parts = rest.Split(' ', 2);
                var field = Find<InputField>(parts[0]);
                if (field == null)
                    return "no field named " + parts[0];
                field.text = parts.Length > 1 ? parts[1] : "";
                field.onEndEdit.Invoke(field.text);
                break;
            case "back":
                Input.QueueKeyUp(KeyCode.Escape);
                break;
            case "wait" when float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds):
                for (float passed = 0; passed < seconds; passed += FrameLength)
                    Frames.Run(FrameLength);
                break;
            default:
                return "commands: tap NAME, type NAME TEXT, back, wait SECONDS";
        }
        Settle();
        return Screen();
    }

    /// <summary>
    /// Frames run while a page slides, something is pending or the screen changed in the last few
    /// frames (stars fill with a still frame between two stars).
    /// </summary>
    void Settle()
    {
        string last = null;
        for (int frame = 0, still = 0; frame < 1000 && still < 5; frame++)
        {
            Frames.Run(FrameLength);
            var now = Screen(false);
            still = !gui.inputBlock.activeSelf && !Frames.Pending && now == last ? still + 1 : 0;
            last = now;
        }
    }

    T Find<T>(string name) where T : Component =>
        CurrentPage().GetComponentsInChildren<T>().FirstOrDefault(c => c.name == name);

    Page CurrentPage()
    {
        var pages = Enumerable.Range(0, gui.pagesHolder.childCount).Select(i => gui.pagesHolder.GetChild(i).GetComponent<Page>())
            .Where(page => page.gameObject.activeInHierarchy).ToList();
        return pages.FirstOrDefault(page => page.isLoaded) ?? pages.First();
    }

    /// <summary>The page, the banner, then every active object in order.</summary>
    public string Screen(bool withSlider = true)
    {
        var page = CurrentPage();
        var lines = new List<string> { string.Format("== {0} == banner {1}", page.name, BannerView.current.shown ? "shown" : "hidden") };
        Describe(page.gameObject, lines, withSlider);
        var screen = new List<string>();
        for (int i = 0; i < lines.Count; i++)
        {
            int same = 1;
            while (i + 1 < lines.Count && lines[i + 1] == lines[i])
            {
                same++;
                i++;
            }
            screen.Add(same > 1 ? string.Format("{0} (x{1})", lines[i], same) : lines[i]);
        }
        return string.Join(Environment.NewLine, screen);
    }

    static void Describe(GameObject gameObject, List<string> lines, bool withSlider)
    {
        if (!gameObject.activeSelf)
            return;
        var name = gameObject.name;
        var toggle = gameObject.GetComponent<Toggle>();
        var field = gameObject.GetComponent<InputField>();
        if (gameObject.GetComponent<Button>() != null || toggle != null)
        {
            var label = string.Join(" ", gameObject.GetComponentsInChildren<Component>().Select(Shown).Where(s => s != ""));
            var trigger = gameObject.GetComponent<Animator>()?.lastTrigger;
            var state = toggle == null ? "" : toggle.isOn ? "[x] " : "[ ] ";
            lines.Add(string.Format("{0}[{1}] {2}{3}", state, name, label, trigger == null ? "" : " <" + trigger + ">"));
            return;
        }
        if (field != null)
        {
            lines.Add(string.Format("{0}: [{1}]", name, field.text));
            return;
        }
        foreach (var component in gameObject.GetComponents<Component>())
        {
            var shown = component is Slider slider ? (withSlider ? slider.value.ToString("0.0", CultureInfo.InvariantCulture) : "")
                : component is Scrollbar ? "(scrollbar)" : component is Animator animator && animator.lastTrigger != null ? "<" + animator.lastTrigger + ">"
                : Shown(component);
            if (shown != "")
                lines.Add(name + ": " + shown);
        }
        for (int i = 0; i < gameObject.transform.childCount; i++)
            Describe(gameObject.transform.GetChild(i).gameObject, lines, withSlider);
    }

    /// <summary>A visible text, or a visible image's sprite and its fill when under 1.</summary>
    static string Shown(Component component)
    {
        if (component is Text text && text.color.a > 0)
            return text.text ?? "";
        if (component is Image image && image.sprite != null && image.color.a > 0)
            return image.fillAmount < 1 ? string.Format(CultureInfo.InvariantCulture, "({0} {1:0.00})", image.sprite.name, image.fillAmount) : "(" + image.sprite.name + ")";
        return "";
    }

    public void Dispose()
    {
        Object.Destroy(canvas);
        Object.Destroy(prefabs);
    }
}
