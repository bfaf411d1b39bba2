/*
 * First-launch screen. Awake jumps to scene 0 once isFirst is 1, and Play stays disabled until the
 * toggle is on. PlayClick stores isFirst = 1, so later launches and AdMander.Start skip this
 * screen. Privace opens a web page.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FirstScript : MonoBehaviour
{
    public Toggle IsOn;
    public Button play;
    void Awake()
    {
        if (PlayerPrefs.GetInt("isFirst") == 1)
        {
            SceneManager.LoadScene(0);
        }
    }

    public void PlayClick()
    {
        PlayerPrefs.SetInt("isFirst", 1);
        SceneManager.LoadScene(0);
    }

    void Update()
    {
        play.interactable = IsOn.isOn;
    }

    public void Privace()
    {
        Application.OpenURL("http://203.0.113.10/x2/yw.html");
    }
}
