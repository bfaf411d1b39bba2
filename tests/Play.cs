// Each test runs the example host as a user would: a fresh engine, empty prefs and scene 0, then the
// example's own commands on the very scenes that it builds.
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play
{
    protected Play()
    {
        Program.Start(null);
    }

    protected static string Scene
    {
        get { return SceneManager.GetActiveScene().name; }
    }

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Program.Execute(command);
        }
    }

    protected static void Consent()
    {
        Run("toggle Toggle on", "click Play PlayClick");
    }

    /// <summary>Past Splash, the prefs that the main menu or the shop would have saved, then the battle scene.</summary>
    protected static void Battle(string mode, params (string key, int value)[] prefs)
    {
        Consent();
        foreach ((string key, int value) in prefs)
        {
            PlayerPrefs.SetInt(key, value);
        }
        Run("mode " + mode, "load Battle");
    }

    protected static bool Shown(string name)
    {
        return GameObject.Find(name) != null;
    }

    protected static string Label(string name)
    {
        return GameObject.Find(name).GetComponent<Text>().text;
    }

    protected static GameObject[] Units(string tag)
    {
        return GameObject.FindGameObjectsWithTag(tag);
    }
}
