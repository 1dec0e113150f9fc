// Stand-in for the Unity engine's time, input, saved preferences, log, application, screen, camera and
// inspector attributes: written from what src/ calls, not from the engine's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// Has no setter in this stub, while Unity lets scripts set the fixed time step.
        /// </summary>
        public static float fixedDeltaTime { get; } = Engine.FrameTime;

        internal static void Reset()
        {
            deltaTime = 0f;
            time = 0f;
            unscaledTime = 0f;
            timeScale = 1f;
        }

        internal static void BeginFrame()
        {
            // Every frame lasts exactly Engine.FrameTime here, so time advances in fixed steps;
            // Unity measures the real time between frames.
            deltaTime = Engine.FrameTime * timeScale;
            time += deltaTime;
            unscaledTime += Engine.FrameTime;
        }
    }

    public enum KeyCode
    {
        None,
        C,
        D,
        F,
        X,
        Z,
        Escape,
        F11,
        UpArrow,
        DownArrow,
        LeftArrow,
        RightArrow
    }

    // Keys, buttons and the mouse as the host feeds them; a press is "down" on the first frame it is held.
    public static class Input
    {
        private static HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static HashSet<KeyCode> heldBefore = new HashSet<KeyCode>();
        private static HashSet<string> buttonsPressed = new HashSet<string>();
        private static HashSet<string> buttonsDown = new HashSet<string>();
        private static bool mouseHeld;
        private static bool mouseHeldBefore;

        internal static void Reset()
        {
            held = new HashSet<KeyCode>();
            heldBefore = new HashSet<KeyCode>();
            buttonsPressed = new HashSet<string>();
            buttonsDown = new HashSet<string>();
            mouseHeld = false;
            mouseHeldBefore = false;
        }

        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
            {
                // A new press is down on its first frame, even right after a release.
                if (held.Add(key))
                {
                    heldBefore.Remove(key);
                }
            }
            else
            {
                held.Remove(key);
            }
        }

        public static void PressButton(string name)
        {
            buttonsPressed.Add(name);
        }

        public static void SetMouseButton(int button, bool down)
        {
            // The button argument is ignored, so any button sets the single left-button state;
            // Unity tracks each mouse button apart, and GetMouseButton here answers only for
            // button 0.
            if (down && !mouseHeld)
            {
                mouseHeldBefore = false;
            }
            mouseHeld = down;
        }

        internal static void BeginFrame()
        {
            buttonsDown = buttonsPressed;
            buttonsPressed = new HashSet<string>();
        }

        internal static void EndFrame()
        {
            heldBefore = new HashSet<KeyCode>(held);
            mouseHeldBefore = mouseHeld;
        }

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return held.Contains(key) && !heldBefore.Contains(key);
        }

        // As in the default input settings, Fire1's alternative button is the left mouse button.
        public static bool GetButtonDown(string buttonName)
        {
            return buttonsDown.Contains(buttonName) || (buttonName == "Fire1" && GetMouseButtonDown(0));
        }

        public static float GetAxis(string axisName)
        {
            // The arrow keys give the raw value -1, 0 or 1 at once, with no smoothing and no other
            // keys or joystick, while Unity's default axes ramp smoothly and also read other keys.
            if (axisName == "Horizontal")
            {
                return (GetKey(KeyCode.RightArrow) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) ? 1f : 0f);
            }
            if (axisName == "Vertical")
            {
                return (GetKey(KeyCode.UpArrow) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) ? 1f : 0f);
            }
            throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && mouseHeld;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseHeld && !mouseHeldBefore;
        }

        public static bool anyKeyDown
        {
            get { return held.Except(heldBefore).Any() || buttonsDown.Count > 0 || GetMouseButtonDown(0); }
        }
    }

    // Saved values, kept in memory and written to a file once the host names one.
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values = new Dictionary<string, object>();
        private static string path;

        public static void UseFile(string file)
        {
            path = file;
            values = new Dictionary<string, object>();
            if (!File.Exists(file))
            {
                return;
            }
            foreach (JsonProperty entry in JsonDocument.Parse(File.ReadAllText(file)).RootElement.EnumerateObject())
            {
                JsonElement value = entry.Value.GetProperty("value");
                switch (entry.Value.GetProperty("type").GetString())
                {
                    case "int":
                        values[entry.Name] = value.GetInt32();
                        break;
                    case "float":
                        values[entry.Name] = value.GetSingle();
                        break;
                    default:
                        values[entry.Name] = value.GetString();
                        break;
                }
            }
        }

        public static IEnumerable<KeyValuePair<string, object>> All
        {
            get { return values.OrderBy(v => v.Key, StringComparer.Ordinal); }
        }

        private static T Get<T>(string key, T defaultValue)
        {
            return values.TryGetValue(key, out object value) && value is T typed ? typed : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Get(key, defaultValue);
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Get(key, defaultValue);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            values[key] = value;
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
        }

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            values.Remove(key);
        }

        public static void DeleteAll()
        {
            values.Clear();
        }

        public static void Save()
        {
            if (path == null)
            {
                return;
            }
            Dictionary<string, object> saved = values.ToDictionary(v => v.Key, v => (object)new
            {
                type = v.Value is int ? "int" : v.Value is float ? "float" : "string",
                value = v.Value
            });
            File.WriteAllText(path, JsonSerializer.Serialize(saved));
        }
    }

    public static class Debug
    {
        internal static void Print(string text)
        {
            Console.WriteLine("[" + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + "] " + text);
        }

        public static void Log(object message)
        {
            Print(message?.ToString());
        }

        public static void LogWarning(object message)
        {
            Print("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Print("Error: " + message);
        }
    }

    public static class Application
    {
        public static bool QuitRequested { get; internal set; }

        public static void Quit()
        {
            QuitRequested = true;
        }

        public static void OpenURL(string url)
        {
            // Only logs the address in this stub, while Unity opens it with the system's browser.
            Debug.Print("Open URL: " + url);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes here, while Unity reports the real size of the window or display, and
        /// setting fullScreen changes nothing else, where Unity switches the display mode.
        /// </summary>
        public static int width { get; } = 1920;
        public static int height { get; } = 1080;
        public static bool fullScreen { get; set; } = true;
    }

    // An orthographic camera looking down the z axis from its position.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;

        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        public static Camera main
        {
            get
            {
                return Engine.Live<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera"));
            }
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            // The camera's rotation is ignored, so the view always looks straight down the z axis;
            // Unity applies the camera's rotation in these conversions.
            Vector3 eye = transform.position;
            return new Vector3((position.x - eye.x) / (2f * orthographicSize * aspect) + 0.5f,
                (position.y - eye.y) / (2f * orthographicSize) + 0.5f, position.z - eye.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3(eye.x + (position.x - 0.5f) * 2f * orthographicSize * aspect,
                eye.y + (position.y - 0.5f) * 2f * orthographicSize, eye.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 viewport = WorldToViewportPoint(position);
            return new Vector3(viewport.x * Screen.width, viewport.y * Screen.height, viewport.z);
        }
    }

    // Inspector attributes: the engine's serializer reads SerializeField; the rest only describe the inspector.
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public sealed class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute(int minLines, int maxLines)
        {
        }
    }

    public sealed class ExecuteInEditMode : Attribute
    {
    }

    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type m_Type0;

        /// <summary>
        /// Takes one type only in this stub, while Unity also has constructors for two and three
        /// required types, filling m_Type1 and m_Type2.
        /// </summary>
        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }
}
