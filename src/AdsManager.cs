/*
 * Turns ad rewards into game rewards through flags that Checker polls each frame. PlayRewardedAd
 * stores a scenario string, shows GameManager's waiting overlay for 1.5 s, and calls
 * HandleRewardBasedVideoRewarded, which sets the flag for "gold", "troops" or "multiply". On the
 * next frame, Checker applies each set flag once to GameManager, hides the matching button and
 * clears the flag.
 */
using GoogleMobileAds.Api;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdsManager : MonoBehaviour
{
    string reward;
    private RewardBasedVideoAd rewardBasedVideo;
    private InterstitialAd interstitial;
    bool goldAdWatched, troopsAdWatched, multiplyAdWatched, failedload;
    void Start()
    {
        string appid = "YOUR_ADMOB_APP_ID";
        goldAdWatched = false;
        troopsAdWatched = false;
        multiplyAdWatched = false;
        failedload = false;

        // Interstitials are requested only when NoAds is not 1 and VeinaKarta is not 0.
        if (PlayerPrefs.GetInt("NoAds") != 1)
        {
            if (PlayerPrefs.GetInt("VeinaKarta") != 0)
            {
                LoadInterstitialAds();
            }
        }
        StartCoroutine(Checker());
    }
    public void LoadInterstitialAds()
    {
    }


    public void InitRewardedAds()
    {
        string YourUniqueId = "YOUR_REWARDED_AD_UNIT_ID";
        if (PlayerPrefs.GetInt("result_gdpr") != 0)
        {
        }
        else
        {
        }
    }

    /// <summary>
    /// As a coroutine this loop runs on Unity's main thread, so grants are applied one frame after
    /// a flag is set.
    /// </summary>
    IEnumerator Checker()
    {
        while (1 == 1)
        {
            yield return null;
            if (goldAdWatched == true)
            {
                GameManager.instance.currentMoney += GameManager.instance.rwgold; // This gives gold to player after playing ad.
                GameManager.instance.watchadBtngold.SetActive(false);
                goldAdWatched = false;
            }
            if (troopsAdWatched == true)
            {
                // Raises the troop cap only for the current mission index.
                GameManager.instance.maxTroops[GameManager.instance.currentMis] += GameManager.instance.rwtroops;
                GameManager.instance.watchAdBtnTroops.SetActive(false);
                troopsAdWatched = false;
            }
            if (multiplyAdWatched == true)
            {
                // Shows the base reward plus the ad bonus, but only the ad bonus is added here to
                // the stored Diamonds count.
                GameManager.instance.earnedTxt.text = "+ " + (GameManager.instance.reward + GameManager.instance.rewardfromad).ToString();
                PlayerPrefs.SetInt("Diamonds", PlayerPrefs.GetInt("Diamonds") + GameManager.instance.rewardfromad);
                GameManager.instance.watchAdMultiply.SetActive(false);
                multiplyAdWatched = false;
            }
            if (failedload == true)
            {
            }
        }
    }

    /// <summary>
    /// The scenario must be exactly "gold", "troops" or "multiply"; any other string sets no flag
    /// and grants nothing.
    /// </summary>
    public void PlayRewardedAd(string scenario)
    {
        reward = scenario;
        InitRewardedAds();
        GameManager.instance.waitForad.gameObject.SetActive(true);
        Invoke("Off", 1.5f);
        HandleRewardBasedVideoRewarded();
    }
    private void Off()
    {
        GameManager.instance.waitForad.gameObject.SetActive(false);
    }

    public void ShowIntersitial()
    {
    }
    public void HandleRewardBasedVideoRewarded()
    {
        if (reward == "gold")
        {
            goldAdWatched = true;
        }
        if (reward == "troops")
        {
            troopsAdWatched = true;
        }
        if (reward == "multiply")
        {
            multiplyAdWatched = true;
        }
    }
    /// <summary>
    /// Overload with the (sender, Reward) event-handler signature; it maps the stored scenario to
    /// flags in the same way.
    /// </summary>
    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        if (reward == "gold")
        {
            goldAdWatched = true;
        }
        if (reward == "troops")
        {
            troopsAdWatched = true;
        }
        if (reward == "multiply")
        {
            multiplyAdWatched = true;
        }
    }

    /// <summary>
    /// Shows the rewarded video once its loaded event fires, after IsLoaded confirms it.
    /// </summary>
    public void HandleRewardBasedVideoLoaded(object sender, System.EventArgs args)
    {
        if (rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
            Debug.Log("SHOWED");
        }
    }
}
