/*
 * Shows its GameObject only while the "People" pref is not exactly 100.
 */
using UnityEngine;

public class AddPeoCtl : MonoBehaviour
{
    public static AddPeoCtl instance;
    void Start()
    {
        if(PlayerPrefs.GetInt("People") == 100)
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
    
    /// <summary>
    /// Repeats Start's check so the object hides once "People" becomes 100 after Start.
    /// </summary>
    public void Close222()
    {
        if(PlayerPrefs.GetInt("People") == 100)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            this.gameObject.SetActive(true);
        }
    }
}
