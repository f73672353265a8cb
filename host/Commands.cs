// The start: the commands a user types instead of clicking, each doing what a click or key does in the
// real scene, and `show`, which prints what the screen would show.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Commands
{
    /// <summary>Runs one command line, then frames until nothing is pending. False once the program ends.</summary>
    public static bool Run(string line, TextWriter output)
    {
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        string rest = words.Length > 2 ? words[2] : "";
        try
        {
            switch (words.Length == 0 ? "" : words[0])
            {
                case "": return true;
                case "quit": return false;
                case "show": Show(output); return true;
                case "call": Call(words[1], rest); break;
                case "set": Set(Scene.Field(words[1]), rest); break;
                case "press": Press(words[1], output); break;
                case "click": Click(words[1], int.Parse(rest), output); break;
                case "key": Key(words[1]); break;
                default: output.WriteLine("commands: call, set, press, click, key, show, quit"); return true;
            }
        }
        catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
        {
            output.WriteLine("cannot do that: " + e.Message);
            return true;
        }
        Engine.RunUntilIdle();
        return !Engine.QuitRequested;
    }

    // A scene button's persistent call on a component of the main object.
    static void Call(string spec, string argument)
    {
        string[] parts = spec.Split('.');
        object component = Scene.Field(parts[0]);
        string[] args = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        MethodInfo method = component.GetType().GetMethods().FirstOrDefault(m => m.Name == parts[1] && m.GetParameters().Length == args.Length);
        if (method == null) throw new ArgumentException("no method " + spec + " with " + args.Length + " argument(s)");
        object[] values = method.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType)).ToArray();
        try { method.Invoke(component, values); }
        catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
    }

    // Typing into an input field, or setting a toggle, dropdown or slider.
    static void Set(object held, string value)
    {
        GameObject g = held as GameObject ?? (held as Component)?.gameObject;
        if (g == null) throw new ArgumentException("not a control");
        if (g.GetComponent<InputField>() != null) g.GetComponent<InputField>().text = value;
        else if (g.GetComponent<Toggle>() != null) g.GetComponent<Toggle>().isOn = bool.Parse(value);
        else if (g.GetComponent<Dropdown>() != null) g.GetComponent<Dropdown>().value = int.Parse(value);
        else if (g.GetComponent<Slider>() != null) g.GetComponent<Slider>().value = float.Parse(value);
        else throw new ArgumentException(g.name + " is no input field, toggle, dropdown or slider");
    }

    static void Press(string spec, TextWriter output)
    {
        Button button = (Button)Scene.Field(spec);
        if (!button.gameObject.activeInHierarchy) output.WriteLine(spec + " is not shown");
        else button.onClick.Invoke();
    }

    // Clicks the n-th shown object that carries a component of that type.
    static void Click(string type, int n, TextWriter output)
    {
        GameObject[] shown = Engine.Roots.SelectMany(Scene.Tree)
            .Where(g => g.activeInHierarchy && g.GetComponents<Component>().Any(c => c.GetType().Name == type)).ToArray();
        if (n < 0 || n >= shown.Length) { output.WriteLine(shown.Length + " " + type + " shown"); return; }
        foreach (IPointerClickHandler handler in shown[n].GetComponents<IPointerClickHandler>())
        {
            try { handler.OnPointerClick(new PointerEventData(EventSystem.current)); }
            catch (Exception e) { Debug.LogException(e); }
        }
        if (shown[n].GetComponent<Button>() != null) shown[n].GetComponent<Button>().onClick.Invoke();
    }

    // "Escape", "Tab", or "Shift+Tab" with Shift held.
    static void Key(string keys)
    {
        string[] parts = keys.Split('+');
        KeyCode key = Enum.Parse<KeyCode>(parts.Last());
        Engine.PressKey(key, parts.Length > 1 ? new[] { KeyCode.LeftShift } : new KeyCode[0]);
    }

    /// <summary>The shown panels, every shown text and picture with its path, and the players' state.</summary>
    public static void Show(TextWriter output)
    {
        output.WriteLine("panels: " + string.Join(", ", Scene.Canvas.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name)));
        GameObject selected = EventSystem.current ? EventSystem.current.currentSelectedGameObject : null;
        if (selected) output.WriteLine("selected: " + Scene.Path(selected));
        foreach (GameObject g in Engine.Roots.SelectMany(Scene.Tree).Where(g => g.activeInHierarchy))
        {
            Text text = g.GetComponent<Text>();
            if (text != null) output.WriteLine(Scene.Path(g) + ": \"" + text.text + "\"");
            Image image = g.GetComponent<Image>();
            if (image != null && image.sprite != null && image.sprite.texture != null && image.sprite.texture.width > 1)
            {
                output.WriteLine(Scene.Path(g) + ": picture " + image.sprite.texture.width + "x" + image.sprite.texture.height);
            }
        }
        GameController game = (GameController)Scene.Field("GameController");
        Player(output, "live player", game.umpPlayerObj_Live, game.RawPanel_Live, game.UMP_Live);
        Player(output, "movie player", game.umpPlayerObj_Mov, game.RawPanel_Mov, game.UMP_Mov);
    }

    static void Player(TextWriter output, string name, GameObject shown, GameObject panel, UniversalMediaPlayer player)
    {
        RectTransform rect = panel.GetComponent<RectTransform>();
        bool fullScreen = rect.anchorMin.x == 0 && rect.anchorMin.y == 0 && rect.anchorMax.x == 1 && rect.anchorMax.y == 1;
        output.WriteLine(name + ": " + (shown.activeInHierarchy ? "shown" : "hidden") + (fullScreen ? ", full screen" : "") + ", " + (player.IsPlaying ? "playing " : "stopped ") + player.Path);
    }
}
