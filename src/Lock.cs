/*
 * An overlay that stays shown until the "unlockCharacters" pref is 100. Start also registers it as
 * Instance, replacing any earlier one, and SetImage repeats the check.
 */
using UnityEngine;

public class Lock : MonoBehaviour
{
    public static Lock Instance;
    void Start()
    {
        if (Instance == null || Instance != this)
        {
            Instance = this;
        }
        if (PlayerPrefs.GetInt("unlockCharacters") == 100)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            this.gameObject.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    
    public void SetImage()
    {
        if (PlayerPrefs.GetInt("unlockCharacters") == 100)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            this.gameObject.SetActive(true);
        }
    }
}
