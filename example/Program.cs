// The host program: reads typed commands, runs frames and prints what the screen would show.
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

public static class Game
{
    public static void Main()
    {
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene("StartMenu");
        Host.Frame();
        string line;
        while (!Host.quitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
            Run(line);
    }

    /// <summary>Carries out one typed command.</summary>
    public static void Run(string line)
    {
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        switch (w[0])
        {
            case "press":
                Input.Hold(Key(w[1]));
                Host.Frame();
                Input.Release(Key(w[1]));
                break;
            case "hold": Input.Hold(Key(w[1])); break;
            case "release": Input.Release(Key(w[1])); break;
            case "mouse": Input.MovePointer(float.Parse(w[1]), float.Parse(w[2])); break;
            case "wait":
                for (int i = (int)Math.Round(float.Parse(w[1]) * 50); i > 0 && !Host.quitRequested; i--) Host.Frame();
                break;
            case "click": Click(w[1], w.Length > 2 ? w[2] : null); Host.Frame(); break;
            case "hover": case "leave": Pointer(w[1], w[0] == "hover"); Host.Frame(); break;
            case "show": Console.Write(Show()); break;
            default: Console.WriteLine("unknown command: " + line); break;
        }
    }

    static KeyCode Key(string name) => Enum.Parse<KeyCode>(name, true);

    /// <summary>What a UI button or toggle does: calls a public method on the active component of that type.</summary>
    static void Click(string target, string arg)
    {
        var parts = target.Split('.');
        var component = Host.Find<MonoBehaviour>().FirstOrDefault(c => c.GetType().Name == parts[0]);
        var method = component?.GetType().GetMethod(parts[1], BindingFlags.Public | BindingFlags.Instance);
        if (method == null)
        {
            Console.WriteLine("nothing to click: " + target);
            return;
        }
        var parameters = method.GetParameters();
        method.Invoke(component, parameters.Length == 0 ? null : new[] { Convert.ChangeType(arg, parameters[0].ParameterType) });
    }

    static void Pointer(string name, bool enter)
    {
        var target = GameObject.Find(name);
        if (target == null) return;
        foreach (var c in target.components)
        {
            if (enter && c is IPointerEnterHandler e) e.OnPointerEnter(new PointerEventData());
            if (!enter && c is IPointerExitHandler x) x.OnPointerExit(new PointerEventData());
        }
    }

    /// <summary>The screen: scene and time, the Canvas, the player, the objects, the tilemaps, the light.</summary>
    public static string Show()
    {
        var s = new StringBuilder();
        s.AppendLine($"scene {UnityEngine.SceneManagement.SceneManager.GetActiveScene().name}, time {Host.time:0.00}, time scale {Time.timeScale}");
        var canvas = GameObject.Find("Canvas");
        if (canvas != null) Canvas(s, canvas.transform, "");
        var player = UnityEngine.Object.FindObjectOfType<PlayerMovement>();
        var from = player == null ? Vector3.zero : player.transform.position;
        if (player != null)
            s.AppendLine($"player at {(Vector2)from} facing {(Vector2)player.transform.up}, health {player.currentHealth}");
        s.AppendLine("objects:");
        foreach (var group in Host.Find<Transform>().GroupBy(t => t.name))
        {
            var nearest = group.OrderBy(t => (t.position - from).magnitude).First();
            s.AppendLine($"  {group.Key} x{group.Count()}, nearest at {(Vector2)nearest.position}");
        }
        foreach (var map in Host.Find<Tilemap>())
            s.AppendLine($"tiles {map.name}: " + string.Join(", ", map.tiles.Values.GroupBy(t => t.name).OrderBy(g => g.Key).Select(g => $"{g.Key} {g.Count()}")));
        var light = GameObject.Find("Global Light");
        if (light != null) s.AppendLine("light " + light.GetComponent<Light2D>().color);
        return s.ToString();
    }

    static void Canvas(StringBuilder s, Transform t, string indent)
    {
        if (!t.gameObject.activeSelf) return;
        s.Append(indent + t.name);
        var text = t.GetComponent<Text>();
        var tmp = t.GetComponent<TextMeshProUGUI>();
        var slider = t.GetComponent<Slider>();
        if (text != null) s.Append($" \"{text.text}\" {text.color}");
        if (tmp != null) s.Append($" \"{tmp.text}\"");
        if (slider != null) s.Append($" {slider.value}/{slider.maxValue}");
        s.AppendLine();
        foreach (Transform child in t) Canvas(s, child, indent + "  ");
    }
}
