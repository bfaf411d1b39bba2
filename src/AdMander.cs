/*
 * Persistent singleton that calls into the Android activity. Start keeps the first instance across
 * scene loads, destroys duplicates, and loads "Splash" until the isFirst pref is 1. Each public
 * method logs a line, then calls the same-named Java method on UnityPlayer's current activity.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AdMander : MonoBehaviour
{
    public static AdMander Instance = null;
    void Start()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }
        // This check runs even on a duplicate being destroyed. FirstScript.PlayClick is what sets
        // isFirst to 1.
        if (PlayerPrefs.GetInt("isFirst") != 1)
        {
            SceneManager.LoadScene("Splash");
        }
    }
    public void GamePause()
    {
        print("------暂停------");
        // The Java references are disposed after each call. The UnityPlayer class exists only in
        // an Android build.
        using (AndroidJavaClass unityPlayer = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            currentActivity.Call("GamePause");
        }
    }
    public void GameEnd()
    {
        print("------游戏结束------");
        using (AndroidJavaClass unityPlayer = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            currentActivity.Call("GameEnd");
        }
    }
    public void GameQuit()
    {
        print("------退出游戏------");
        using (AndroidJavaClass unityPlayer = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            currentActivity.Call("GameQuit");
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
