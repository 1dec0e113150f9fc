// The host: does the engine's part for the game's scripts. It builds the scenes the code loads by name,
// starts at Title, then runs frames and feeds input from commands read one a line from standard input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    public const string PrefsFile = "game.prefs";

    public static int Main()
    {
        PlayerPrefs.UseFile(Path.Combine(Directory.GetCurrentDirectory(), PrefsFile));
        Start();
        string line;
        while (!Application.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Run(line);
        }
        PlayerPrefs.Save();
        return 0;
    }

    // A clean engine with every scene registered, at the first scene.
    public static void Start(string scene = "Title")
    {
        Engine.Reset();
        MenuScenes.Register();
        StageScenes.Register();
        SceneManager.LoadScene(scene);
        // Title reads the high score through a background load that ends on its third frame.
        Engine.RunFrames(3);
    }

    public static void Run(string line)
    {
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        string argument = words.Length > 1 ? words[1] : null;
        switch (words[0])
        {
            case "frames":
                Engine.RunFrames(int.Parse(argument));
                break;
            case "press":
                KeyCode key = Enum.Parse<KeyCode>(argument);
                Input.SetKey(key, true);
                Engine.RunFrames(words.Length > 2 ? int.Parse(words[2]) : 1);
                Input.SetKey(key, false);
                break;
            case "button":
                Input.PressButton(argument);
                Engine.RunFrames(1);
                break;
            case "click":
                Click(argument);
                break;
            case "scene":
                SceneManager.LoadScene(argument);
                Engine.RunFrames(1);
                break;
            case "show":
                Show();
                break;
            case "prefs":
                foreach (var pref in PlayerPrefs.All)
                {
                    Console.WriteLine(pref.Key + " = " + Format(pref.Value));
                }
                break;
            default:
                Console.WriteLine("Unknown command: " + words[0]);
                break;
        }
    }

    // A mouse click for one frame, on the active button of that name or on empty space.
    public static void Click(string name)
    {
        GameObject target = null;
        if (name != null)
        {
            Button button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name);
            if (button == null)
            {
                Console.WriteLine("No active button named " + name);
                return;
            }
            target = button.gameObject;
        }
        Input.SetMouseButton(0, true);
        EventSystem.Click(target);
        Engine.RunFrames(1);
        Input.SetMouseButton(0, false);
    }

    // What the screen would show.
    public static void Show()
    {
        Console.WriteLine("scene " + SceneManager.GetActiveScene().name + ", time scale " + Format(Time.timeScale)
            + ", full screen " + Screen.fullScreen);
        GameObject selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
        Console.WriteLine("selected " + (selected != null ? selected.name : "none"));
        foreach (GameObject root in Object.FindObjectsOfType<GameObject>().Where(g => g.transform.parent == null))
        {
            ShowObject(root, "  ");
        }
        foreach (AudioMixer mixer in Object.FindObjectsOfType<MonoBehaviour>().SelectMany(MixersOf).Distinct())
        {
            foreach (var value in mixer.Values)
            {
                Console.WriteLine("mixer " + value.Key + " = " + Format(value.Value));
            }
        }
    }

    private static AudioMixer[] MixersOf(MonoBehaviour behaviour)
    {
        return behaviour.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
                | System.Reflection.BindingFlags.NonPublic)
            .Where(f => f.FieldType == typeof(AudioMixer)).Select(f => (AudioMixer)f.GetValue(behaviour)).Where(m => m != null).ToArray();
    }

    private static void ShowObject(GameObject go, string indent)
    {
        if (!go.activeSelf)
        {
            return;
        }
        Vector3 p = go.transform.position;
        string state = "";
        foreach (Component c in go.GetComponents<Component>())
        {
            state += c switch
            {
                Text text => " text \"" + text.text + "\"",
                TextMeshProUGUI text => " text \"" + text.text + "\"",
                Image image when image.enabled => " image " + Sprite(image.sprite) + " alpha " + Format(image.color.a),
                SpriteRenderer sprite when sprite.enabled => " sprite " + Sprite(sprite.sprite) + " alpha " + Format(sprite.color.a),
                Slider slider => " slider " + Format(slider.value),
                Button button => button.interactable ? " button" : " button (not interactable)",
                AudioSource audio when audio.isPlaying => " playing " + audio.clip?.name,
                _ => ""
            };
        }
        Console.WriteLine(indent + go.name + " (" + Format(p.x) + ", " + Format(p.y) + ")" + state);
        foreach (Transform child in go.transform)
        {
            ShowObject(child.gameObject, indent + "  ");
        }
    }

    private static string Sprite(Sprite sprite)
    {
        return sprite != null ? sprite.name : "none";
    }

    private static string Format(object value)
    {
        return value is float f ? f.ToString("0.##", CultureInfo.InvariantCulture) : value.ToString();
    }
}
