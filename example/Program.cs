using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using DunkMaster;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host: starts the scene, then runs the commands typed on standard input, one a line.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Game.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!Game.Run(line, Console.Out))
            {
                return;
            }
        }
        // The input ended: the player left, as with quit.
        Game.Run("quit", Console.Out);
    }
}

/// <summary>
/// The commands: wait SECONDS, tap, swipe, click PATH, hold PATH SECONDS, show, quit. A PATH is
/// one that show prints (see EngineHost.PathOf), or a unique ending of it ("/"-separated).
/// </summary>
public static class Game
{
    private const float Frame = 1f / 60f;

    /// <summary>
    /// A point in the action area (screen pixels), between the character and the basket.
    /// </summary>
    private static readonly Vector2 sTouchPoint = new Vector2(540, 1000);

    /// <summary>
    /// A fresh world with the scene built and its first frames run.
    /// </summary>
    public static void Start()
    {
        EngineHost.Reset();
        Scene.Build();
        Wait(3 * Frame);
    }

    /// <summary>
    /// Runs one command line; returns false after quit.
    /// </summary>
    public static bool Run(string line, TextWriter output)
    {
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return true;
        }
        string arg = words.Length > 1 ? words[1].Trim() : "";
        float seconds;
        switch (words[0])
        {
            case "wait":
                if (TryParse(arg, out seconds))
                {
                    Wait(seconds);
                }
                else
                {
                    output.WriteLine("usage: wait SECONDS");
                }
                break;
            case "tap":
                Tap();
                break;
            case "swipe":
                Swipe();
                break;
            case "click":
                Click(arg, output);
                break;
            case "hold":
                int space = arg.LastIndexOf(' ');
                if (space < 0 || !TryParse(arg.Substring(space + 1), out seconds))
                {
                    output.WriteLine("usage: hold PATH SECONDS");
                }
                else
                {
                    Hold(arg.Substring(0, space).Trim(), seconds, output);
                }
                break;
            case "show":
                Show(output);
                break;
            case "quit":
                EngineHost.Focus(false);
                EngineHost.Quit();
                return false;
            default:
                output.WriteLine("unknown command: " + words[0]);
                break;
        }
        return true;
    }

    /// <summary>
    /// Advances game time at 60 frames a second.
    /// </summary>
    public static void Wait(float seconds)
    {
        int frames = (int)Math.Round(seconds / Frame);
        for (int i = 0; i < frames; ++i)
        {
            EngineHost.Step(Frame);
        }
    }

    private static void Tap()
    {
        GameObject area = ActionPhaseTouch.instance.gameObject;
        EngineHost.Press(area, sTouchPoint);
        EngineHost.Step(Frame);
        EngineHost.Release(area, sTouchPoint);
    }

    /// <summary>
    /// A finger dragged 360 px across the action area in 0.2 s.
    /// </summary>
    private static void Swipe()
    {
        GameObject area = ActionPhaseTouch.instance.gameObject;
        Vector2 point = new Vector2(360, 1000);
        EngineHost.Press(area, point);
        for (int i = 0; i < 12; ++i)
        {
            EngineHost.Step(Frame);
            point.x += 30;
            EngineHost.Drag(area, point);
        }
        EngineHost.Step(Frame);
        EngineHost.Release(area, point);
    }

    private static void Click(string path, TextWriter output)
    {
        GameObject target = Find(path, output);
        if (target == null)
        {
            return;
        }
        if (!EngineHost.Click(target))
        {
            output.WriteLine("nothing to click at " + path);
        }
        // One frame, so what the click opened has started when the screen is next shown.
        EngineHost.Step(Frame);
    }

    /// <summary>
    /// Press, hold, release and the click the release makes, as a finger on a button does.
    /// </summary>
    private static void Hold(string path, float seconds, TextWriter output)
    {
        GameObject target = Find(path, output);
        if (target == null)
        {
            return;
        }
        // UI positions are screen pixels.
        Vector2 point = new Vector2(target.transform.position.x, target.transform.position.y);
        EngineHost.Press(target, point);
        Wait(seconds);
        EngineHost.Release(target, point);
        EngineHost.Click(target);
        EngineHost.Step(Frame);
    }

    /// <summary>
    /// What the screen shows: texts, buttons and other things that take clicks, in scene order.
    /// </summary>
    private static void Show(TextWriter output)
    {
        foreach (GameObject go in ActiveObjects())
        {
            string path = EngineHost.PathOf(go);
            foreach (Text text in go.GetComponents<Text>())
            {
                if (text.enabled && !string.IsNullOrEmpty(text.text))
                {
                    output.WriteLine(path + ": " + text.text.Replace("\n", "\\n"));
                }
            }
            TextMesh mesh = go.GetComponent<TextMesh>();
            if (mesh != null && !string.IsNullOrEmpty(mesh.text))
            {
                output.WriteLine(path + ": " + mesh.text.Replace("\n", "\\n"));
            }
            Button button = go.GetComponent<Button>();
            Collider2D collider = go.GetComponent<Collider2D>();
            if (button != null && button.enabled)
            {
                output.WriteLine(path + (button.interactable ? " [button]" : " [button, disabled]"));
            }
            else if (collider != null && collider.enabled && TakesClicks(go))
            {
                output.WriteLine(path + " [clickable]");
            }
        }
    }

    /// <summary>
    /// The active object whose path is PATH or ends with "/PATH"; null (and a line saying why)
    /// when there is none or more than one.
    /// </summary>
    private static GameObject Find(string path, TextWriter output)
    {
        List<GameObject> found = new List<GameObject>();
        foreach (GameObject go in ActiveObjects())
        {
            string full = EngineHost.PathOf(go);
            if (full == path || full.EndsWith("/" + path))
            {
                found.Add(go);
            }
        }
        if (found.Count == 1)
        {
            return found[0];
        }
        if (found.Count == 0)
        {
            output.WriteLine("no such object: " + path);
        }
        else
        {
            output.WriteLine("several objects match " + path + ":");
            foreach (GameObject go in found)
            {
                output.WriteLine("  " + EngineHost.PathOf(go));
            }
        }
        return null;
    }

    /// <summary>
    /// Every object active in the hierarchy, depth first in scene order.
    /// </summary>
    private static IEnumerable<GameObject> ActiveObjects()
    {
        Stack<Transform> stack = new Stack<Transform>();
        List<GameObject> roots = new List<GameObject>(EngineHost.Roots);
        for (int i = roots.Count - 1; i >= 0; --i)
        {
            stack.Push(roots[i].transform);
        }
        while (stack.Count > 0)
        {
            Transform t = stack.Pop();
            if (!t.gameObject.activeSelf)
            {
                continue;
            }
            yield return t.gameObject;
            for (int i = t.childCount - 1; i >= 0; --i)
            {
                stack.Push(t.GetChild(i));
            }
        }
    }

    private static bool TakesClicks(GameObject go)
    {
        foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
        {
            if (behaviour is IPointerClickHandler)
            {
                return true;
            }
        }
        return false;
    }

    private static bool TryParse(string text, out float value)
    {
        return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }
}
