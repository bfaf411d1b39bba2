/*
 * Shows its GameObject only while the "Coin" pref is not exactly 100, checked on Start and again
 * on Close111.
 */
using UnityEngine;

public class DoubleBtn : MonoBehaviour
{
    public static DoubleBtn instance;
    void Start()
    {
        if(PlayerPrefs.GetInt("Coin") == 100)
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

    public void Close111()
    {
        if(PlayerPrefs.GetInt("Coin") == 100)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            this.gameObject.SetActive(true);
        }
    }
}
