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
    /// <summary>
    /// A relative name. Main resolves it against the working directory, so runs from different
    /// directories keep separate preferences.
    /// </summary>
    public const string PrefsFile = "game.prefs";

    public static int Main()
    {
        // The preferences file is chosen before Start, because Title reads the high score during
        // its first frames.
        PlayerPrefs.UseFile(Path.Combine(Directory.GetCurrentDirectory(), PrefsFile));
        Start();
        string line;
        // The loop ends when a quit has been requested or when input runs out. Either way,
        // PlayerPrefs.Save below then runs once.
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
        // Reset comes first, so calling Start again with any scene name registers the scenes anew
        // on an empty engine.
        Engine.Reset();
        MenuScenes.Register();
        StageScenes.Register();
        SceneManager.LoadScene(scene);
        // Title reads the high score through a background load that ends on its third frame.
        Engine.RunFrames(3);
    }

    public static void Run(string line)
    {
        // A null separator splits on any whitespace, and empty entries are dropped. For example,
        // "press   Space  3" gives press, Space and 3.
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        // A command with no argument gets null. For frames, Number then prints "Not a number: "
        // and no frames run.
        string argument = words.Length > 1 ? words[1] : null;
        switch (words[0])
        {
            case "frames":
                if (Number(argument, out int frames))
                {
                    Engine.RunFrames(frames);
                }
                break;
            case "press":
                // Enum.TryParse also accepts numeric strings, so "99999" parses even if no KeyCode
                // has that value. IsDefined turns such values away.
                if (!Enum.TryParse(argument, out KeyCode key) || !Enum.IsDefined(key))
                {
                    Console.WriteLine("Unknown key: " + argument);
                }
                else if (Number(words.Length > 2 ? words[2] : "1", out int count))
                {
                    // The key is held for count frames (1 by default) and released after them, so
                    // scripts see it down on each of those frames.
                    Input.SetKey(key, true);
                    Engine.RunFrames(count);
                    Input.SetKey(key, false);
                }
                break;
            case "button":
                // Unlike press, a named button gets one frame and no release call here.
                Input.PressButton(argument);
                Engine.RunFrames(1);
                break;
            case "click":
                Click(argument, words.Length > 2 ? words[2] : null);
                break;
            case "scene":
                // One frame runs in the new scene right after the load.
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

    private static bool Number(string word, out int number)
    {
        if (int.TryParse(word, out number))
        {
            return true;
        }
        Console.WriteLine("Not a number: " + word);
        return false;
    }

    // A mouse click for one frame, on the active button or dropdown of that name or on empty space.
    // With an option: choosing the dropdown's option of that index.
    public static void Click(string name, string option = null)
    {
        // choice stays -1 when no option is given. A null name leaves target null, which is a
        // click on empty space.
        GameObject target = null;
        int choice = -1;
        if (name != null)
        {
            // If several objects share the name, the first one FindObjectsOfType returns is used.
            Selectable selectable = Object.FindObjectsOfType<Selectable>()
                .FirstOrDefault(s => s.name == name && (s is Button || s is TMP_Dropdown));
            if (selectable == null)
            {
                Console.WriteLine("No active button or dropdown named " + name);
                return;
            }
            // An option is refused unless the target is a dropdown and the option is an index from
            // 0 to options.Count - 1. With three options, "3" is refused.
            if (option != null && (!(selectable is TMP_Dropdown dropdown) || !int.TryParse(option, out choice)
                || choice < 0 || choice >= dropdown.options.Count))
            {
                Console.WriteLine(name + " has no option " + option);
                return;
            }
            target = selectable.gameObject;
        }
        // The mouse button is held for the click's frame and released after it.
        Input.SetMouseButton(0, true);
        EventSystem.Click(target, choice);
        Engine.RunFrames(1);
        Input.SetMouseButton(0, false);
    }

    // What the screen would show.
    public static void Show()
    {
        Console.WriteLine("scene " + SceneManager.GetActiveScene().name + ", time scale " + Format(Time.timeScale)
            + ", full screen " + Screen.fullScreen);
        // current can be null, for example in the story scene, which builds no EventSystem.
        GameObject selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
        Console.WriteLine("selected " + (selected != null ? selected.name : "none"));
        // Only root objects start the walk. ShowObject recurses into children and skips each
        // inactive object together with its whole subtree.
        foreach (GameObject root in Object.FindObjectsOfType<GameObject>().Where(g => g.transform.parent == null))
        {
            ShowObject(root, "  ");
        }
        // Mixers are found through the AudioMixer fields of live behaviours. Distinct prints each
        // mixer once, even when several fields hold it.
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
        // Without DeclaredOnly, this returns the type's own fields of any access and the public
        // fields it inherits, but not private fields declared in a base class.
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
            // A disabled Image or SpriteRenderer falls to the last case and adds nothing. An
            // AudioSource lists its playing clip and then each one-shot.
            state += c switch
            {
                Text text => " text \"" + text.text + "\"" + Colour(text.color),
                TextMeshProUGUI text => " text \"" + text.text + "\"" + Colour(text.color),
                Image image when image.enabled => " image " + Sprite(image.sprite) + Colour(image.color) + " alpha " + Format(image.color.a),
                SpriteRenderer sprite when sprite.enabled => " sprite " + Sprite(sprite.sprite) + Colour(sprite.color) + " alpha " + Format(sprite.color.a),
                Slider slider => " slider " + Format(slider.value),
                Button button => button.interactable ? " button" : " button (not interactable)",
                AudioSource audio => (audio.isPlaying ? " playing " + audio.clip.name : "")
                    + string.Concat(audio.OneShotsPlaying.Select(clip => " one-shot " + clip.name)),
                _ => ""
            };
        }
        string angle = Format(go.transform.eulerAngles.z);
        // Format rounds to two decimals, so 359.996 prints as "360" and counts as no rotation,
        // just like 0.
        angle = angle == "0" || angle == "360" ? "" : " angle " + angle;
        Console.WriteLine(indent + go.name + " (" + Format(p.x) + ", " + Format(p.y) + ")" + angle + state);
        foreach (Transform child in go.transform)
        {
            ShowObject(child.gameObject, indent + "  ");
        }
    }

    // Nothing for plain white.
    private static string Colour(Color colour)
    {
        // Alpha is ignored here. Images and sprites print it separately as "alpha".
        return colour.r == 1f && colour.g == 1f && colour.b == 1f ? ""
            : " colour (" + Format(colour.r) + ", " + Format(colour.g) + ", " + Format(colour.b) + ")";
    }

    private static string Sprite(Sprite sprite)
    {
        return sprite != null ? sprite.name : "none";
    }

    private static string Format(object value)
    {
        // Floats print with at most two decimals in the invariant culture: 0.8 gives "0.8", 1
        // gives "1" and 0.0001 gives "0". Other values use their own ToString.
        return value is float f ? f.ToString("0.##", CultureInfo.InvariantCulture) : value.ToString();
    }
}
