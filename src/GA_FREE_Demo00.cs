using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = System.Random;

public class GA_FREE_Demo00 : MonoBehaviour
{
    private void Awake()
    {
        // NOTE: This is an optifix for when OnEnable script execution order is wrong -> it is so for some users in some OSes.
        if (enabled)
        {
            // Turns off auto animation so ShowText below drives the panel.
            GUIAnimSystemFREE.Instance.m_AutoAnimation = false;
        }
    }

    // Use this for initialization
    void Start ()
    {
        StartCoroutine(ShowText(1f));
    }

	// Update is called once per frame
	void Update ()
    {
    }

    /// <summary>
    /// Moves the panel in, holds 3 s, moves it out, then waits Delay/2. With Delay 1 that is 0.5 s,
    /// then the next scene loads.
    /// </summary>
    IEnumerator ShowText(float Delay)
    {
        // If the panel is missing, the animations are skipped but the scene still loads.
        GameObject go = GameObject.Find("Panel (Middle Center)");

        if (go)
        {
            GUIAnimSystemFREE.Instance.MoveIn(go.transform, true);
        }

        yield return new WaitForSeconds(3);

        if (go)
        {
            GUIAnimSystemFREE.Instance.MoveOut(go.transform, true);
        }

        yield return new WaitForSeconds(Delay/2);

        // Loads by name. The scene must be in the build list under this exact name.
        SceneManager.LoadScene("GA FREE - Demo01 (960x600px)");
    }
}
