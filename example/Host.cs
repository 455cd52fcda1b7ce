// The host program: it does Unity's part for the game's scripts. It builds the scenes and prefabs
// (Scenes.cs), loads scene 0, then reads one command a line from standard input until the input ends
// or the game quits: devices, physics contacts, the UI's clicks, animation events and a view.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Host
{
    /// <summary>
    /// Setup registers the scenes and loads scene 0 before the first command is read, so every
    /// command already has a scene to act on.
    /// </summary>
    public static void Main()
    {
        Setup();
        string line;
        // The loop ends at the end of input or once Engine.QuitRequested is set. PlayerPrefs are
        // saved only once, after the loop.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            Console.Write(Run(line));
        PlayerPrefs.Save();
    }

    static float number(string s)
    {
        // The invariant culture makes "0.5" parse the same under any locale. Text that is not a
        // number throws FormatException, which Run prints as its reply.
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    static GameObject find(string path)
    {
        // GameObject.Find, as in Unity, skips inactive objects. The ArgumentException turns a
        // wrong path into a printed message from Run instead of a null reference further on.
        GameObject g = GameObject.Find(path);
        if (g == null)
            throw new ArgumentException("no active object " + path);
        return g;
    }

    /// <summary>Runs one command; returns what it prints.</summary>
    public static string Run(string line)
    {
        // A null separator array splits on any whitespace, and RemoveEmptyEntries drops the empty
        // pieces, so "hit  A   B" gives three words. Blank lines and lines starting with # print
        // nothing.
        string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#"))
            return "";
        try
        {
            switch (w[0])
            {
                case "frames":
                    // "frames" with no count runs a single frame.
                    Engine.Frames(w.Length > 1 ? int.Parse(w[1]) : 1);
                    break;
                case "axis":
                    Engine.Axes[w[1]] = number(w[2]);
                    break;
                case "touch":
                    // Two coordinates set exactly one touch at that point. Fewer, as in "touch"
                    // alone, clear all touches.
                    Engine.Touches = w.Length > 2 ? new[] { new Touch { position = new Vector2(number(w[1]), number(w[2])) } } : new Touch[0];
                    break;
                case "tilt":
                    Engine.Gravity = new Vector3(number(w[1]), number(w[2]), number(w[3]));
                    break;
                case "put":
                    find(w[1]).transform.position = new Vector3(number(w[2]), number(w[3]), number(w[4]));
                    break;
                case "hit":
                case "leave":
                    // Contact and Separate return the object that has no collider, or null when
                    // both have one and the messages went out.
                    GameObject bare = w[0] == "hit" ? Engine.Contact(find(w[1]), find(w[2]))
                        : Engine.Separate(find(w[1]), find(w[2]));
                    if (bare != null)
                        return bare.name + " has no collider: no contact\n";
                    break;
                case "click":
                    // UnityEvent.Invoke calls the listeners directly, without any pointer event or
                    // interactable check on the Button.
                    find(w[1]).GetComponent<Button>().onClick.Invoke();
                    break;
                case "send":
                    if (w.Length > 3)
                        find(w[1]).SendMessage(w[2], argument(w[3]));
                    else
                        find(w[1]).SendMessage(w[2]);
                    break;
                case "load":
                    int index;
                    // A number is taken as a build index. Anything else takes the name from the
                    // first word after "load" to the end of the line, so "load patchUI_ static_"
                    // keeps its inner space.
                    if (int.TryParse(w[1], out index))
                        Engine.LoadScene(index);
                    else
                        Engine.LoadScene(line.Substring(line.IndexOf(w[1])).Trim());
                    // One frame runs right after the load so that the new scene's objects get
                    // Awake and Start before the next command.
                    Engine.Frame();
                    break;
                case "show":
                    return show();
                default:
                    return "unknown command: " + line + "\n";
            }
        }
        catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
        {
            return e.Message + "\n";
        }
        return "";
    }

    static object argument(string s)
    {
        int i;
        float f;
        // The integer parse is tried first, so "3" is passed as an int, "0.5" as a float and
        // anything else as the string itself.
        if (int.TryParse(s, out i))
            return i;
        if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
            return f;
        return s;
    }

    static string show()
    {
        Game game = Game.Singleton;
        StringBuilder sb = new StringBuilder();
        sb.AppendFormat("scene {0}, time scale {1}\n", Engine.SceneName, Time.timeScale);
        sb.AppendFormat("{0}: Score {1}, HighScore {2}, HighLevel {3}, Coin {4}, CoinPrice {5}, HaveBox {6}, CurrHaveBox {7}, IsGameOver {8}, Tick {9}, Level {10}\n",
            game.GameType, game.Score, game.HighScore, game.HighLevel, game.Coin, game.CoinPrice, game.HaveBox, game.CurrHaveBox,
            game.IsGameOver, game.Tick, game.LevelObj ? game.LevelObj.Level.ToString() : "-");
        // Only active root objects are printed. Each one is followed by its active children,
        // indented two spaces per level of depth.
        foreach (GameObject g in Engine.SceneObjects().Where(g => g.transform.parent == null && g.activeSelf))
            tree(sb, g.transform, "");
        GameObject selected = EventSystem.current ? EventSystem.current.currentSelectedGameObject : null;
        sb.AppendFormat("selected: {0}\n", selected ? selected.name : "-");
        return sb.ToString();
    }

    static void tree(StringBuilder sb, Transform t, string indent)
    {
        sb.Append(indent).Append(t.name).Append(' ').Append(t.position);
        Text text = t.GetComponent<Text>();
        if (text)
            sb.AppendFormat(" text \"{0}\"", text.text);
        Toggle toggle = t.GetComponent<Toggle>();
        if (toggle)
            sb.AppendFormat(" isOn {0}", toggle.isOn);
        Slider slider = t.GetComponent<Slider>();
        if (slider)
            sb.AppendFormat(" value {0:F2}", slider.value);
        Player player = t.GetComponent<Player>();
        if (player)
            sb.AppendFormat(" HP {0}, velocity {1}", player.HP, t.GetComponent<Rigidbody>().velocity);
        sb.Append('\n');
        foreach (Transform child in t)
        {
            if (child.gameObject.activeSelf)
                tree(sb, child, indent + "  ");
        }
    }
}
