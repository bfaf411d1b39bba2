/*
 * Checks the in-battle pause, the shop panels, purchases, the offer buttons, rewarded videos and
 * the camera joystick, all driven by GameManager, AdsManager and button commands. A purchase click
 * always logs an Activity.Pay call. AndroidJavaObject.answerPaid decides whether the payment
 * reports success, and only a paid purchase writes 100 into the prefs that the game reads. The ad
 * tests compare against the values a plain missions start shows, 1000 money and 0/6 field troops,
 * to tell what each video scenario added.
 */
using System.Linq;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class ShopTests : Play
{
    /// <summary>
    /// The order matters, because the logged Pay calls are compared against this list in sequence.
    /// </summary>
    static readonly string[] purchases = { "DoubleGoldCoin", "AddPeo", "UnlockTheCharacters", "UnlockAllLevels", "DiscountgiftBag", "TopUpVIP" };

    [Fact]
    public void PauseStopsTimeAndMusicUntilClosed()
    {
        Battle("sandbox");
        AudioSource music = GameObject.Find("music").GetComponent<AudioSource>();
        BlurOptimized blur = Camera.main.GetComponent<BlurOptimized>();
        // Pause opens the panel, turns on the camera blur, sets timeScale to 0, stops the music
        // and tells the activity.
        Run("click GameManager BtnClicked Pause");
        Assert.True(Shown("pausePanel") && blur.enabled);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(music.isPlaying);
        Assert.Contains("Activity.GamePause()", Engine.Log);
        // Closing the pause undoes each of these steps.
        Run("click GameManager BtnClicked closePause");
        Assert.False(Shown("pausePanel") || blur.enabled);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(music.isPlaying);
    }

    [Fact]
    public void PanelsOpenAndCloseAndSceneButtonsLoad()
    {
        Battle("sandbox");
        Run("click GameManager BtnClicked VIP", "click GameManager BtnClicked DoubleCoin", "click GameManager BtnClicked AddPel");
        Assert.True(Shown("VIPPanel") && Shown("DoubleGoldCoinPanel") && Shown("AddPeoPanel"));
        Run("click GameManager CloseVipPanel", "click GameManager CloseDoubleCoin", "click GameManager CloseAddPeople");
        Assert.False(Shown("VIPPanel") || Shown("DoubleGoldCoinPanel") || Shown("AddPeoPanel"));
        // Closing the discount gift panel removes the unit just placed while the Battle scene
        // stays loaded.
        Run("click GameManager OnTroopsSpawn 8", "tap -4 0", "click GameManager CloseDiscountgiftBagPanel");
        Assert.Equal("Battle", Scene);
        Assert.Empty(Units("Player"));
        // Restart also leaves no player units behind.
        Run("click GameManager OnTroopsSpawn 8", "tap -4 0", "click GameManager BtnClicked restart");
        Assert.Empty(Units("Player"));
        Run("click GameManager BtnClicked menu");
        Assert.Equal("Menu", Scene);
    }

    [Fact]
    public void UnpaidPurchasesAskTheActivityAndGrantNothing()
    {
        Battle("sandbox");
        foreach (string purchase in purchases)
        {
            Run("click GameManager " + purchase);
        }
        // Each purchase logs exactly one Pay call, named after it, in click order.
        Assert.Equal(purchases.Select(p => "Activity.Pay(" + p + ")"), Engine.Log.Where(l => l.StartsWith("Activity.Pay")));
        // Unpaid, these keys read 10 rather than the 100 that a paid purchase writes.
        Assert.All(new[] { "Coin", "People", "Levels", "Gift", "VIP" }, key => Assert.Equal(10, PlayerPrefs.GetInt(key)));
        // The character unlock and the first level key both stay at 0.
        Assert.Equal(0, PlayerPrefs.GetInt("unlockCharacters") + PlayerPrefs.GetInt("0"));
    }

    [Fact]
    public void PaidPurchasesSaveWhatTheGameChecks()
    {
        Battle("sandbox");
        // From here on, every payment reports success.
        AndroidJavaObject.answerPaid = true;
        foreach (string purchase in purchases)
        {
            Run("click GameManager " + purchase);
        }
        Assert.All(new[] { "Coin", "People", "unlockCharacters", "Levels", "Gift", "VIP" }, key => Assert.Equal(100, PlayerPrefs.GetInt(key)));
        // Every level key from "0" to "24" (25 keys) is set to 1.
        Assert.All(Enumerable.Range(0, 25), i => Assert.Equal(1, PlayerPrefs.GetInt("" + i)));
        // Once VIP is paid, the VIP button no longer opens its panel.
        Run("click GameManager BtnClicked VIP");
        Assert.False(Shown("VIPPanel"));
    }

    [Fact]
    public void OfferButtonsFollowThePrefs()
    {
        Battle("sandbox");
        // With empty prefs all three offers are visible and the mode lock is hidden.
        Assert.True(Shown("AddPeoBtn") && Shown("DoubleCoinBtn") && Shown("UnlockCharactersBtn"));
        Assert.False(Shown("ModeLock"));
        PlayerPrefs.SetInt("People", 100);
        PlayerPrefs.SetInt("Coin", 100);
        PlayerPrefs.SetInt("unlockCharacters", 100);
        // Each button's own method checks its pref again and hides the button once that pref reads
        // 100.
        Run("click AddPeoBtn Close222", "click DoubleCoinBtn Close111", "click UnlockCharactersBtn SetImage");
        Assert.False(Shown("AddPeoBtn") || Shown("DoubleCoinBtn") || Shown("UnlockCharactersBtn"));
        // After reloading with unlock set, the offers are hidden from the start and the mode lock
        // is shown.
        PlayerPrefs.SetInt("unlock", 10);
        Run("load Battle");
        Assert.False(Shown("AddPeoBtn") || Shown("DoubleCoinBtn") || Shown("UnlockCharactersBtn"));
        Assert.True(Shown("ModeLock"));
    }

    [Fact]
    public void RewardedVideosGrantTheirReward()
    {
        Battle("missions");
        // The gold video shows a wait overlay and adds 150 to the 1000 start (1150), and its
        // button goes away.
        Run("click GameManager BtnClicked play", "click AdsManager PlayRewardedAd gold");
        Assert.True(Shown("waitForad"));
        Assert.Equal("1150 $", Label("money"));
        Assert.False(Shown("watchadBtngold"));
        Run("wait 1.5");
        Assert.False(Shown("waitForad"));
        // The troops video raises the field limit from 6 to 7.
        Run("click AdsManager PlayRewardedAd troops");
        Assert.Equal("0/7", Label("fieldTroops"));
        // The multiply video doubles the 24-diamond win to 48.
        Run("click GameManager GameWon", "click AdsManager PlayRewardedAd multiply");
        Assert.Equal(48, PlayerPrefs.GetInt("Diamonds"));
        Assert.Equal("+ 48", Label("earnedTxt"));
        Assert.False(Shown("watchAdMultiply"));
    }

    [Fact]
    public void AnUnknownVideoScenarioGrantsNothing()
    {
        Battle("missions");
        // An unrecognized scenario grants nothing: money, the troop limit and the win's 24
        // diamonds are unchanged, and every video button stays.
        Run("click GameManager BtnClicked play", "click GameManager GameWon", "click AdsManager PlayRewardedAd coins");
        Assert.Equal("1000 $", Label("money"));
        Assert.Equal("0/6", Label("fieldTroops"));
        Assert.Equal(24, PlayerPrefs.GetInt("Diamonds"));
        Assert.True(Shown("watchadBtngold") && Shown("watchAdBtnTroops") && Shown("watchAdMultiply"));
    }

    [Fact]
    public void TheJoystickMovesTheCameraWithinBounds()
    {
        Battle("sandbox");
        Transform cam = Camera.main.transform;
        // Three seconds of full stick push the camera to the corner limit of x 30 and z -30, at a
        // height of 17.
        Run("stick 1 -1", "wait 3");
        Assert.Equal(new Vector3(30f, 17f, -30f), cam.position);
        // Reversing x for 0.5 seconds brings x back by 9 to 12 units.
        Run("stick -1 0", "wait 0.5");
        Assert.InRange(cam.position.x, 18f, 21f);
        cam.position = new Vector3(0f, 40f, 0f);
        // Before the battle starts, the camera height snaps back to 17.
        Run("stick 0 0");
        Assert.Equal(17f, cam.position.y);
        Run("click GameManager OnTroopsSpawn 8", "tap -4 0", "click GameManager OnEnemyTroopsSpawn 0", "tap 4 0", "click GameManager BeginBattle");
        cam.position = new Vector3(0f, 40f, 0f);
        Run("wait 0.1");
        // Once the battle is on, the height is clamped from 40 down to 25 and, further down, from
        // 1 up to 3.5.
        Assert.Equal(25f, cam.position.y);
        cam.position = new Vector3(0f, 1f, 0f);
        Run("wait 0.1");
        Assert.Equal(3.5f, cam.position.y);
    }
}
