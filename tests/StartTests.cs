/*
 * Covers the consent gate on Splash, the objects that outlive scene loads, host calls that reach
 * the activity, and the timing of the GUI animation intro. Every call to the host shows up as a
 * line in Engine.Log. The tests check those lines and the name of the active scene to confirm what
 * happened.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests : Play
{
    [Fact]
    public void FreshInstallWaitsOnSplashUntilConsentThenStaysOnScene0()
    {
        // A fresh install opens on Splash with Play disabled, so a click on it goes nowhere.
        Assert.Equal("Splash", Scene);
        Assert.False(GameObject.Find("Play").GetComponent<Button>().interactable);
        Run("click Play PlayClick", "wait 1");
        Assert.Equal("Splash", Scene);
        // The privacy button opens exactly one URL.
        Run("click Privacy Privace");
        Assert.Single(Engine.Log, l => l.StartsWith("Application.OpenURL "));
        Run("toggle Toggle on");
        Assert.True(GameObject.Find("Play").GetComponent<Button>().interactable);
        // After consent, Play loads Menu and saves isFirst as 1. A later load of Splash then sends
        // the game straight on to Menu.
        Run("click Play PlayClick", "wait 1");
        Assert.Equal("Menu", Scene);
        Assert.Equal(1, PlayerPrefs.GetInt("isFirst"));
        Run("load Splash");
        Assert.Equal("Menu", Scene);
    }

    [Fact]
    public void FirstAdManderAndMusicOutliveLoadsLaterCopiesGo()
    {
        Consent();
        AdMander first = AdMander.Instance;
        GameObject music = GameObject.Find("music");
        // After scene 0 and Battle are loaded, the first AdMander stays the only one, and the
        // music object is the only DontDestroy left.
        Run("load 0", "load Battle");
        Assert.Same(first, AdMander.Instance);
        Assert.Same(first, Object.FindObjectsOfType<AdMander>().Single());
        Assert.Same(music, Object.FindObjectsOfType<DontDestroy>().Single().gameObject);
    }

    [Fact]
    public void HostCallsReachTheActivity()
    {
        Consent();
        // Each AdMander call logs its matching activity call, in the same order.
        Run("click AdMander GamePause", "click AdMander GameEnd", "click AdMander GameQuit");
        Assert.Equal(new[] { "Activity.GamePause()", "Activity.GameEnd()", "Activity.GameQuit()" }, Engine.Log.Where(l => l.StartsWith("Activity.")));
    }

    [Fact]
    public void GuiIntroMovesThePanelInThenOutThenLoadsDemo01()
    {
        Consent();
        // Loading the demo turns auto animation off and moves the panel in right away.
        Run("load GA FREE - Demo00 (960x600px)");
        Assert.False(GUIAnimSystemFREE.Instance.m_AutoAnimation);
        Assert.Contains("GUIAnim MoveIn Panel (Middle Center)", Engine.Log);
        // The panel moves out between 2.8 and 3.0 seconds after the load, and Demo01 has loaded by
        // 3.5 seconds.
        Run("wait 2.8");
        Assert.DoesNotContain("GUIAnim MoveOut Panel (Middle Center)", Engine.Log);
        Run("wait 0.2");
        Assert.Contains("GUIAnim MoveOut Panel (Middle Center)", Engine.Log);
        Assert.Equal("GA FREE - Demo00 (960x600px)", Scene);
        Run("wait 0.5");
        Assert.Equal("GA FREE - Demo01 (960x600px)", Scene);
    }

    [Fact]
    public void GuiIntroWithoutThePanelStillLoadsDemo01()
    {
        Consent();
        // This registers the demo scene as a single object with only the demo component. Without
        // its panel the scene still reaches Demo01 by 3.6 seconds, and nothing is animated or
        // throws.
        UnityEngine.SceneManagement.SceneManager.Register("GA FREE - Demo00 (960x600px)", () => new GameObject("Demo").AddComponent<GA_FREE_Demo00>());
        Run("load GA FREE - Demo00 (960x600px)", "wait 3.6");
        Assert.Equal("GA FREE - Demo01 (960x600px)", Scene);
        Assert.DoesNotContain(Engine.Log, l => l.StartsWith("GUIAnim") || l.Contains("Exception"));
    }
}
