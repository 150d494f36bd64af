// Stand-in for Unity's engine services: Time, Input, Screen, Camera, Debug, Application, Animator,
// audio, sprites, particles; the host's parts (input edges, animation events) say so.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime => Host.FrameSeconds * timeScale;
    }

    public enum KeyCode { Escape, Mouse0, Mouse1, A, D, E, R, S, W, LeftArrow, RightArrow, UpArrow, DownArrow }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static Vector2 mouseMove;
        public static Vector3 mousePosition { get; private set; }

        /// <summary>Host part: the key goes down and stays held.</summary>
        public static void Hold(KeyCode key)
        {
            if (held.Add(key)) down.Add(key);
        }

        /// <summary>Host part: the key comes up.</summary>
        public static void Release(KeyCode key)
        {
            if (held.Remove(key)) up.Add(key);
        }

        /// <summary>Host part: moves the pointer to a pixel.</summary>
        public static void MovePointer(float x, float y)
        {
            mouseMove += new Vector2(x - mousePosition.x, y - mousePosition.y);
            mousePosition = new Vector3(x, y, 0);
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            mouseMove = Vector2.zero;
        }

        static KeyCode Key(string name) => Enum.Parse<KeyCode>(name, true);
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyDown(string name) => GetKeyDown(Key(name));
        public static bool GetButtonDown(string button) => button == "Fire1" && GetKeyDown(KeyCode.Mouse0);
        public static bool GetButtonUp(string button) => button == "Fire1" && up.Contains(KeyCode.Mouse0);

        public static float GetAxis(string axis) => axis switch
        {
            "Horizontal" => Axis(KeyCode.D, KeyCode.RightArrow) - Axis(KeyCode.A, KeyCode.LeftArrow),
            "Vertical" => Axis(KeyCode.W, KeyCode.UpArrow) - Axis(KeyCode.S, KeyCode.DownArrow),
            "Mouse X" => mouseMove.x,
            "Mouse Y" => mouseMove.y,
            _ => 0
        };

        static float Axis(KeyCode a, KeyCode b) => GetKey(a) || GetKey(b) ? 1 : 0;
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public class Camera : Component
    {
        public bool orthographic;
        public float orthographicSize = 5;
        public float fieldOfView = 60;
        public float aspect => (float)Screen.width / Screen.height;

        public static Camera main => Host.Find<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

        /// <summary>The point z units in front of the camera; perspective scales x and y with z, so a negative z lands behind, mirrored.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float half = orthographic ? orthographicSize : p.z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            var c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * half * aspect, c.y + (p.y / Screen.height * 2 - 1) * half, c.z + p.z);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("warning: " + message);
    }

    public static class Application
    {
        public static void Quit() => Host.quitRequested = true;
    }

    public class Animator : Component
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        internal readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, (float, string)> triggerEvents = new Dictionary<string, (float, string)>();
        readonly Dictionary<string, (float, string)> loopEvents = new Dictionary<string, (float, string)>();
        readonly Dictionary<string, float> loopTimes = new Dictionary<string, float>();
        readonly List<(float, string)> pending = new List<(float, string)>();

        /// <summary>Host part: the clip set off by this trigger calls the function once, its length after.</summary>
        public void OnTrigger(string trigger, float clipLength, string function) => triggerEvents[trigger] = (clipLength, function);

        /// <summary>Host part: a looping clip that calls the function every length while the bool stays true.</summary>
        public void WhileBool(string name, float clipLength, string function) => loopEvents[name] = (clipLength, function);

        public void SetTrigger(string name)
        {
            if (triggerEvents.TryGetValue(name, out var e)) pending.Add(e);
        }

        public void SetBool(string name, bool value)
        {
            if (!value) loopTimes.Remove(name);
            bools[name] = value;
        }

        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        public void SetFloat(string name, float value) => floats[name] = value;

        /// <summary>Runs the animation events due this frame.</summary>
        internal void Tick()
        {
            float dt = Time.deltaTime;
            var calls = new List<string>();
            for (int i = pending.Count - 1; i >= 0; i--)
            {
                var (left, function) = pending[i];
                if ((left -= dt) > 0) pending[i] = (left, function);
                else { pending.RemoveAt(i); calls.Insert(0, function); }
            }
            foreach (var (name, (length, function)) in loopEvents)
                if (GetBool(name))
                {
                    float t = (loopTimes.TryGetValue(name, out var v) ? v : 0) + dt;
                    if (t >= length) { t -= length; calls.Add(function); }
                    loopTimes[name] = t;
                }
            foreach (var f in calls) Host.SendAll(gameObject, f);
        }
    }

    public class AudioClip : Object { }

    /// <summary>Play prints `sound clip`, as a speaker would play it.</summary>
    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop;
        public void Play() => Console.WriteLine("sound " + clip?.name);
        public void Stop() => Console.WriteLine("stop " + clip?.name);
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }

    /// <summary>Play prints `particles name`, as the screen would show them.</summary>
    public class ParticleSystem : Component
    {
        public void Play() => Console.WriteLine("particles " + name);
    }
}

namespace UnityEngine.Experimental.Rendering.Universal
{
    public class Light2D : Component
    {
        public Color color = Color.white;
        public float intensity = 1, pointLightOuterRadius = 1, pointLightInnerRadius, shadowIntensity;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>The scene loads at the start of the next frame.</summary>
        public static void LoadScene(string name) => Host.pendingScene = name;
        public static Scene GetActiveScene() => new Scene { name = Host.activeScene };
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Slider : Component
    {
        float current;
        public float maxValue = 1;
        public float value { get => current; set => current = Math.Clamp(value, 0, maxValue); }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text = "";
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
}
