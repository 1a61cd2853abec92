/*
 * Turns one text command into a scene action. Do splits off the first word as the verb and, for
 * look, click and show, resolves the rest as an object before calling Run. Run dispatches on the
 * verb to Host calls, SendMessage or a printout. Send and Find resolve object paths that may
 * contain spaces or point at inactive children. Show prints either the active scene with its
 * RenderSettings fields or one object with its component values.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

// One player action a line, as SCENES.md lists them; the example reads them from standard input, the tests call Do.
public class Player
{
    /// <summary>
    /// Member names Show prints for each component whose type has a public property or field with
    /// that name; a property wins when both exist.
    /// </summary>
    static readonly string[] Shown = { "enabled", "color", "alpha", "fillAmount", "text", "intensity", "isPlaying", "volume", "rect" };

    public void Do(string line)
    {
        line = line.Trim();
        int sp = line.IndexOf(' ');
        string verb = sp < 0 ? line : line.Substring(0, sp), rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
        GameObject go = null;
        // && binds tighter than ||, so look and click always look up rest, while show does so only
        // when rest is non-empty; a bare show leaves go null and prints the scene instead.
        if ((verb == "look" || verb == "click" || verb == "show" && rest != "") && (go = Find(rest)) == null)
        {
            Host.Print("[error] no object " + rest);
            return;
        }
        var a = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A missing argument (wait alone reads a[0] of an empty array), an unparsable number, or
        // an unknown KeyCode or DeviceOrientation name becomes an error line; any other exception
        // still propagates.
        try
        {
            Run(verb, a, go, line);
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
        {
            Host.Print("[error] " + line + ": " + e.Message);
        }
    }

    static void Run(string verb, string[] a, GameObject go, string line)
    {
        switch (verb)
        {
            case "":
                break;
            case "wait":
                Host.Run(Num(a[0]));
                break;
            case "look":
                var cam = Camera.main.transform;
                cam.rotation = Quaternion.LookRotation(go.transform.position - cam.position);
                break;
            case "click":
                // DontRequireReceiver lets a click land on objects that have no OnClick handler.
                go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                break;
            case "key":
                Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[0]));
                Host.Step();
                break;
            case "mouse":
            case "drag":
                // drag is the same as mouse: both move the pointer to x y with the button held,
                // and release lets the button go at the current position.
                Host.SetMouse(new Vector2(Num(a[0]), Num(a[1])), true);
                break;
            case "release":
                Host.SetMouse(Input.mousePosition, false);
                break;
            case "orient":
                Host.SetOrientation((DeviceOrientation)Enum.Parse(typeof(DeviceOrientation), a[0]));
                break;
            case "send":
                Send(a);
                break;
            case "show":
                Show(go);
                break;
            case "pause":
            case "resume":
                Host.Pause(verb == "pause");
                break;
            case "quit":
                Host.Quit();
                break;
            default:
                Host.Print("[error] unknown action: " + line);
                break;
        }
    }

    static float Num(string s)
    {
        // InvariantCulture makes 0.5 parse the same way whatever the machine's locale.
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    // Paths hold spaces: the longest leading words that name an object are the path.
    static void Send(string[] a)
    {
        // k counts the words taken as the path and stops at 1, so a[k] is always the message name.
        // For example, send UI Root (3D)/Panel Fade 0.5 first tries the path UI Root (3D)/Panel
        // Fade, then matches UI Root (3D)/Panel with message Fade and argument 0.5.
        for (int k = a.Length - 1; k > 0; k--)
        {
            var go = Find(string.Join(" ", a.Take(k)));
            if (go != null)
            {
                string arg = string.Join(" ", a.Skip(k + 1));
                float f;
                // The words after the message name become no argument, a float when they parse as
                // one, or else the joined string.
                if (arg == "")
                {
                    go.SendMessage(a[k]);
                }
                else if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
                {
                    go.SendMessage(a[k], f);
                }
                else
                {
                    go.SendMessage(a[k], arg);
                }
                return;
            }
        }
        Host.Print("[error] no object in: send " + string.Join(" ", a));
    }

    // An active object by name or path, or an inactive one below an active root.
    static GameObject Find(string path)
    {
        var go = GameObject.Find(path);
        // i > 0 needs a root name before the first slash. For example, an inactive Doll/DollFall
        // falls back to finding Doll and then DollFall under it.
        int i = path.IndexOf('/');
        if (go == null && i > 0)
        {
            var root = GameObject.Find(path.Substring(0, i));
            var t = root == null ? null : root.transform.Find(path.Substring(i + 1));
            go = t == null ? null : t.gameObject;
        }
        return go;
    }

    static void Show(GameObject go)
    {
        if (go == null)
        {
            var s = SceneManager.GetActiveScene();
            Host.Print("[show] scene " + s.name + " (" + s.buildIndex + ")");
            // Only public static fields are printed; RenderSettings members exposed as properties
            // are not listed.
            foreach (var f in typeof(RenderSettings).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                Host.Print("  RenderSettings." + f.Name + " = " + f.GetValue(null));
            }
            return;
        }
        var t = go.transform;
        Host.Print("[show] " + go.name + " active=" + go.activeInHierarchy + " position=" + t.position + " rotation=" + t.eulerAngles);
        foreach (var c in go.GetComponents<Component>())
        {
            if (c is Transform)
            {
                continue;
            }
            var line = "  " + c.GetType().Name;
            foreach (var n in Shown)
            {
                var p = c.GetType().GetProperty(n);
                var f = c.GetType().GetField(n);
                if (p != null || f != null)
                {
                    line += " " + n + "=" + (p != null ? p.GetValue(c) : f.GetValue(c));
                }
            }
            // Renderers also show their shared material's color and texture offset, and their
            // bounds.
            var r = c as Renderer;
            if (r != null && r.sharedMaterial != null)
            {
                line += " color=" + r.sharedMaterial.color + " offset=" + r.sharedMaterial.mainTextureOffset + " bounds=" + r.bounds;
            }
            Host.Print(line);
        }
    }
}
