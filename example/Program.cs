// The example host: it does the engine's part for the game's scripts. It builds the scenes (Scenes.cs),
// starts scene 0 with the prefs file in the working folder, then reads commands from standard input, one a
// line, and runs frames; what the game logs is printed as it runs.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using CnControls;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Printed after an unknown command word; it lists every word the switch in Execute accepts.
    /// </summary>
    const string Usage = "commands: load NAME|INDEX, mode missions|sandbox, click OBJECT METHOD [ARG], toggle OBJECT on|off, tap X Z, stick H V, wait SECONDS, show";
    static readonly string[] prefKeys = { "isFirst", "missions", "currentMission", "Rus", "Levels", "VIP", "Gift", "Coin", "People", "nn", "shipin", "Diamonds", "Heal", "KillOne", "unlockCharacters", "unlock", "NoAds", "VeinaKarta" };

    public static void Main()
    {
        Start("prefs.txt");
        string line;
        // ReadLine gives null at the end of input, such as the end of a piped file, and that ends
        // the program.
        while ((line = Console.ReadLine()) != null)
        {
            Execute(line);
        }
    }

    /// <summary>A fresh engine with the game's scenes and the prefs of that file (null: empty, in memory), on scene 0.</summary>
    public static void Start(string prefsFile)
    {
        // Resetting first means a second Start begins with no objects, timers, log lines or input
        // left from the one before.
        Engine.Reset();
        Scenes.Register();
        PlayerPrefs.Open(prefsFile);
        SceneManager.LoadScene(0);
        // Run rounds 0.2 / (1/30) to six frames, so scene 0's Start and Update calls have run
        // before the first command is read.
        Engine.Run(0.2f);
    }

    /// <summary>Runs one command; each command but wait and show is followed by two frames.</summary>
    public static void Execute(string line)
    {
        // Runs of spaces count as one separator, and a blank line gives no words, so it is skipped
        // without an echo or frames.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        if (Console.IsInputRedirected)
        {
            Console.WriteLine("> " + line);
        }
        // The rest keeps its inner spaces so a name like "GA FREE - Demo00 (960x600px)" works with
        // load: "  load  Menu " trims to "load  Menu", loses the four letters of "load" and trims
        // again to "Menu".
        string rest = line.Trim().Substring(words[0].Length).Trim();
        try
        {
            switch (words[0])
            {
                case "load":
                    // A whole number is taken as a build index, so a scene named only with digits
                    // cannot be loaded by name.
                    if (int.TryParse(rest, out int index))
                    {
                        SceneManager.LoadScene(index);
                    }
                    else
                    {
                        SceneManager.LoadScene(rest);
                    }
                    break;
                case "mode":
                    if (rest != "missions" && rest != "sandbox")
                    {
                        throw new FormatException("mode takes missions or sandbox");
                    }
                    PlayerPrefs.SetInt("missions", rest == "missions" ? 1 : 0);
                    // Only the pref changes: return skips Settle, so no frames run.
                    return;
                case "click":
                    // Missing words make the indexing throw IndexOutOfRangeException, which is
                    // reported below as a missing argument; words after the method name become its
                    // arguments.
                    Click(Find(words[1]), words[2], words.Skip(3).ToArray());
                    break;
                case "toggle":
                    // Any word but "on" turns the toggle off.
                    Find(words[1]).GetComponent<Toggle>().isOn = words[2] == "on";
                    break;
                case "tap":
                    Input.Tap(Number(words[1]), Number(words[2]), false);
                    break;
                case "stick":
                    CnInputManager.SetAxis("Horizontal", Number(words[1]));
                    CnInputManager.SetAxis("Vertical", Number(words[2]));
                    break;
                case "wait":
                    // Wait runs its own frames and skips Settle; seconds round to whole frames, so
                    // "wait 1" runs 30 and "wait 0.01" runs none.
                    Engine.Run(Number(words[1]));
                    return;
                case "show":
                    Show();
                    return;
                default:
                    throw new FormatException("unknown command; " + Usage);
            }
        }
        catch (Exception e)
        {
            // Any failure prints one line and runs no frames, and the input loop goes on.
            Console.WriteLine("Cannot do '" + line.Trim() + "': " + (e is IndexOutOfRangeException ? "an argument is missing" : e.Message));
            return;
        }
        Settle();
    }

    /// <summary>
    /// After a command, a load left pending is applied at the end of the first Step, and the second
    /// Step gives the new scene's behaviours Start and a first Update.
    /// </summary>
    static void Settle()
    {
        Engine.Step();
        Engine.Step();
    }

    /// <summary>
    /// With the invariant culture, "0.5" parses whatever the machine's locale is, while "0,5"
    /// throws FormatException, which Execute catches.
    /// </summary>
    static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    static GameObject Find(string name)
    {
        // GameObject.Find only returns active objects in the scene, never prefabs; when two share
        // a name, the first one found is used.
        return GameObject.Find(name) ?? throw new ArgumentException("no active object named " + name);
    }

    // A button's OnClick: the public method of that name on the components of the object or of the objects
    // above it, the argument turned into the parameter's type. A button that is not interactable does nothing.
    static void Click(GameObject target, string methodName, string[] args)
    {
        Button button = target.GetComponent<Button>();
        if (button != null && !button.interactable)
        {
            throw new ArgumentException(target.name + " is not interactable");
        }
        // The search goes from the target upward, trying each object's components in order, and
        // calls the first method that matches the name and the argument count.
        for (Transform t = target.transform; t != null; t = t.parent)
        {
            foreach (MonoBehaviour behaviour in t.gameObject.GetComponents<MonoBehaviour>())
            {
                MethodInfo method = behaviour.GetType().GetMethods().FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
                if (method != null)
                {
                    // Convert.ChangeType turns "3" into an int and "true" into a bool; a parameter
                    // type with no conversion from a string throws InvalidCastException, which
                    // Execute reports.
                    object[] values = method.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
                    try
                    {
                        method.Invoke(behaviour, values);
                    }
                    catch (TargetInvocationException e)
                    {
                        // The game's exception is logged, and Click returns normally so Settle
                        // still runs.
                        UnityEngine.Debug.LogException(e.InnerException);
                    }
                    return;
                }
            }
        }
        throw new ArgumentException(target.name + " has no public method " + methodName + " taking " + args.Length + " argument(s)");
    }

    static void Show()
    {
        Scene scene = SceneManager.GetActiveScene();
        Console.WriteLine("scene " + scene.buildIndex + " \"" + scene.name + "\"" + (GameManager.instance != null ? ", " + GameManager.instance.myGameState : ""));
        if (Camera.main != null)
        {
            Console.WriteLine("  camera at " + Camera.main.transform.position);
        }
        GameObject canvas = GameObject.Find("Canvas");
        if (canvas != null)
        {
            ShowUi(canvas.transform, "  ");
        }
        // Prefabs are left out because tag search covers only active scene objects; Player units
        // print before Enemy units.
        foreach (GameObject unit in GameObject.FindGameObjectsWithTag("Player").Concat(GameObject.FindGameObjectsWithTag("Enemy")))
        {
            Console.WriteLine("  " + unit.tag + " " + unit.name + " health " + unit.GetComponent<AI>().health + " " + unit.GetComponent<Animator>().currentState + " at " + unit.transform.position);
        }
        Console.WriteLine("  prefs: " + string.Join(" ", prefKeys.Select(k => k + "=" + PlayerPrefs.GetInt(k))));
        // A unit counts as unlocked only when its key holds exactly 1.
        Console.WriteLine("  units unlocked: " + string.Join(" ", Enumerable.Range(0, 25).Where(i => PlayerPrefs.GetInt("" + i) == 1)));
    }

    static void ShowUi(Transform parent, string indent)
    {
        foreach (Transform child in parent)
        {
            GameObject go = child.gameObject;
            // An inactive object is skipped with its whole subtree, so hidden panels print
            // nothing.
            if (go.activeSelf)
            {
                Text text = go.GetComponent<Text>();
                Toggle toggle = go.GetComponent<Toggle>();
                Button button = go.GetComponent<Button>();
                Console.WriteLine(indent + go.name + (text != null ? " \"" + text.text + "\"" : "")
                    + (toggle != null ? (toggle.isOn ? " on" : " off") : "")
                    + (button != null ? (button.interactable ? " interactable" : " not interactable") : ""));
                ShowUi(child, indent + "  ");
            }
        }
    }
}
