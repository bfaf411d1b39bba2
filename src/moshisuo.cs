/*
 * Hides its GameObject on Start unless the "unlock" pref equals exactly 10. The check runs only
 * once, so later changes take effect only when Start runs again.
 */
using UnityEngine;

public class moshisuo : MonoBehaviour
{
    void Start()
    {
        if (PlayerPrefs.GetInt("unlock") != 10)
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
}
