/*
 * Runs one battle scene. Start reads saved progress and purchase flags from PlayerPrefs, then sets
 * up either a numbered mission, with its own gold and troop cap, or a sandbox where the player
 * also places the enemy side from a second purse. While the state is BeforePlay, each click on the
 * ground places the unit last chosen through OnTroopsSpawn or OnEnemyTroopsSpawn and pays for it;
 * BeginBattle switches to Playing, which ends placement. Buttons route through BtnClicked by name,
 * and GameWon and GameLost award and save diamonds. Purchases and unlocks go to the Android
 * activity, and their results are kept as PlayerPrefs keys that later frames read back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GameManager : MonoBehaviour
{
    public bool istrue;
    public bool sddsd;

    [Header("UI")]
    public GameObject WinPanel;
    public GameObject LosePanel;
    public GameObject BattleOverHumanWon;
    public GameObject BattleOverOrcsWon;
    public GameObject infernaryPanel;
    public GameObject rangedPanel;
    public GameObject specialPanel;
    public GameObject cavalryPanel;
    public GameObject siegePanel;
    public Text money;
    public GameObject possibleGoldPanel;
    public GameObject loadingScreen;
    public GameObject missionPanel;
    public Text missionText;
    public GameObject addSomeTroopsTxt;
    public Text fieldTroops;
    public GameObject possibleTroopsPanel;
    public GameObject enemySelectPanel;
    public GameObject infernaryOrc;
    public GameObject rangedOrc;
    public GameObject speicalOrcs;
    public GameObject cavalryOrcs;
    public GameObject siegeOrcs;
    public Text possibleOrcs;
    public GameObject possibleOrcsPanel;
    public GameObject possibleOrcsGoldPanel;
    public Text goldOrc;
    public GameObject pauseBtn;
    public GameObject pausePanel;
    public GameObject tutorPanel;
    public GameObject[] tutorials;
    public GameObject[] turnOffUI;
    public GameObject touchpad;
    public GameObject darkWizard;
    public GameObject darkOrc;
    public GameObject noteChanges;
    public GameObject panelGo;
    public Text healPotTxt;
    public GameObject heallight;
    public GameObject killfx;
    public Text killPottxt;
    public Text rewardAdCoins;
    public Text rewardAdtroops;
    public GameObject watchadBtngold;
    public GameObject watchAdBtnTroops;
    public Text waitForad;
    public GameObject watchAdMultiply;
    public GameObject youEarned;
    public Text earnedTxt;
    public Text earnmultyTxt;

    [Header("Game")]
    public GameObject[] troops;
    public GameObject[] enemies;
    public int[] prices;
    public int[] orcprices;
    public GameObject[] missions;
    public int[] missionGold;
    public int[] maxTroops;
    public GameObject[] terrains;

    [Header("Audio")]
    public AudioClip pop;

    /// <summary>
    /// Troop cap in sandbox mode, set to 45 in Start. Placement code adds 2 to it for the human
    /// side only, and the orc side uses it as is.
    /// </summary>
    private int sandbmaxTroops;
    /// <summary>
    /// Human units placed so far in this scene. Each successful placement adds one, and no shown
    /// code lowers it, so the cap counts placements rather than living troops.
    /// </summary>
    private int troopsonField;
    /// <summary>
    /// Gold for human placement. In a mission it comes from missionGold plus the saved "nn" bonus,
    /// and in sandbox it starts at 3500. Each placement subtracts prices[currentTroop].
    /// </summary>
    [HideInInspector]public int currentMoney;
    /// <summary>
    /// Gold for enemy placement, used only in sandbox mode, where it starts at 3500 and pays
    /// orcprices[currentTroop].
    /// </summary>
    private int orcCurrentMoney;
    private int orcsInField;
    /// <summary>
    /// Loaded from the "Diamonds" key in Awake, raised by GameWon and GameLost, and written back at
    /// the end of each.
    /// </summary>
    private int diamonds;
    /// <summary>
    /// Index into missions, missionGold, maxTroops and both name arrays. Next and Prev move it, and
    /// GameWon can advance it after a win.
    /// </summary>
    [HideInInspector] public int currentMis;
    /// <summary>
    /// Set when Play is pressed, to 15% of the mission gold and to 10% of the troop cap plus one.
    /// Only the text of the reward buttons is filled from them here.
    /// </summary>
    [HideInInspector] public int rwgold;
    [HideInInspector]public int rwtroops;
    /// <summary>
    /// Two reward amounts written by GameWon and GameLost. In a mission win both equal the diamonds
    /// already added; in sandbox and on a loss reward is 10 and rewardfromad is 20.
    /// </summary>
    [HideInInspector] public int rewardfromad;
    [HideInInspector] public int reward;

    /// <summary>
    /// Mission titles shown in missionText, 25 entries indexed by currentMis. Start, Next and Prev
    /// pick rusmissionnames instead when the "Rus" key is 1, so both arrays need one entry per
    /// mission.
    /// </summary>
    string[] missionnames = new string[] {"任务1：开始",
    "任务2：复仇","任务3：愤怒","任务4：战斗","任务5：前进","任务6：围攻","任务7：部落","任务8：为了胜利",
        "任务9：地狱","任务10：黑暗萨满","任务11：新大陆","任务12：抵抗","任务13：死亡雪山","任务14：力量",
        "任务15：皇冠","任务16：箭雨","任务17：挑战","任务18：矛","任务19：三角形","任务20：龙","任务21：愤怒",
        "任务22：爬行","任务23：更多","任务24：呼救","任务25：沉寂"};

    /// <summary>
    /// Same 25 titles in the other language, in the same order as missionnames.
    /// </summary>
    string[] rusmissionnames = new string[] { "Миссия 1 : Разминка",
        "Миссия 2 : Месть","Миссия 3 : Гнев","Миссия 4 : Битва","Миссия 5 : Март","Миссия 6 : Осада","Миссия 7 : Орда","Миссия 8 : Победа ?",
        "Миссия 9 : Ад","Миссия 10 : Темный Шаман","Миссия 11 : Новые Земли","Миссия 12 : Сопротивление","Миссия 13 : Мертвый снег","Миссия 14 : Сила",
        "Миссия 15 : корона","Миссия 16 : Стрелки дождь","Миссия 17 : вызов","Миссия 18 : копье","Миссия 19 : треугольник","Миссия 20 : Дракон","Миссия 21 : ярость",
        "Миссия 22 : Крипов","Миссия 23 : Нечто большее","Миссия 24 : S.O.S!","Миссия 25 : тишина"};

    public GameObject UnlockTheCharactersPanel;
    public bool UnlockCharacters;
    public GameObject UnlockAllLevelsPanel;
    public bool UnLockLevels;
    public GameObject VIPPanel;
    public GameObject DiscountgiftBagPanel;
    public GameObject DoubleGoldCoinPanel;
    public GameObject AddPeoPanel;
    /// <summary>
    /// Prefab chosen by the last OnTroopsSpawn or OnEnemyTroopsSpawn call. It stays null until one
    /// of them runs, and a null value makes placement in Update do nothing.
    /// </summary>
    GameObject spawntroop;
    /// <summary>
    /// Last ground point hit by the placement ray. A click that hits nothing keeps the old value.
    /// </summary>
    Vector3 pos;
    /// <summary>
    /// BeforePlay allows placement, Playing is set by BeginBattle, and GameOver is not assigned in
    /// this class.
    /// </summary>
    public enum GameState { Playing, GameOver, BeforePlay }

    public GameState myGameState;
    /// <summary>
    /// Set in Awake to the newest instance. Each scene load replaces it.
    /// </summary>
    public static GameManager instance;
    Vector2 mouse;

    /// <summary>
    /// Index shared by human and enemy selection. It picks prices or orcprices, depending on which
    /// side was chosen last.
    /// </summary>
    private int currentTroop;
    private GameObject mainCam;
    private AudioSource audioSource;
    /// <summary>
    /// Index of the next tutorial page to hide on a "tuto" click.
    /// </summary>
    private int tutind;
    /// <summary>
    /// Static, so it keeps its value across scene reloads. It grows by one for each sandbox battle
    /// end.
    /// </summary>
    private static int adcounter;
    /// <summary>
    /// Gates the mission setup on Play. Next or Prev clears it on a locked mission, and Update sets
    /// it back every frame in sandbox mode.
    /// </summary>
    private bool canplay = true;
    /// <summary>
    /// True after a human unit is chosen, false after an enemy unit. It decides which side's ground
    /// tag and purse a click uses.
    /// </summary>
    private bool humanspawn = true;
    
    /// <summary>
    /// Everything here runs before Start, so Start and Update can rely on mainCam, audioSource and
    /// currentMis. Setting timeScale to 1 undoes a pause left over from the previous scene.
    /// </summary>
    void Awake()
    {
        instance = this;
        diamonds = PlayerPrefs.GetInt("Diamonds");
        Time.timeScale = 1f;
        audioSource = GetComponent<AudioSource>();
        mainCam = Camera.main.gameObject;
        myGameState = GameState.BeforePlay;
        troopsonField = 0;
        currentMis = PlayerPrefs.GetInt("currentMission");
    }
    /// <summary>
    /// Setup order matters: mission money is computed before the purchase flags are set to their
    /// default of 10 at the end. On a first run Gift is still 0 at that point, so the "nn" bonus is
    /// added.
    /// </summary>
    void Start()
    {
        // Runs while key "12" reads 0, normally only once, because key "12" is itself written as 1
        // here. Keys "0" to "24" are the per-troop unlock flags that OnTroopsSpawn and Update
        // read; 1 means unlocked, and indices 8, 12 and 13 start unlocked.
        if (PlayerPrefs.GetInt("12") == 0)
        {
            PlayerPrefs.SetInt("0", 0);
            PlayerPrefs.SetInt("1", 0);
            PlayerPrefs.SetInt("2", 0);
            PlayerPrefs.SetInt("3", 0);
            PlayerPrefs.SetInt("4", 0);
            PlayerPrefs.SetInt("5", 0);
            PlayerPrefs.SetInt("6", 0);
            PlayerPrefs.SetInt("7", 0);
            PlayerPrefs.SetInt("8", 1);
            PlayerPrefs.SetInt("9", 0);
            PlayerPrefs.SetInt("10", 0);
            PlayerPrefs.SetInt("11", 0);
            PlayerPrefs.SetInt("12", 1);
            PlayerPrefs.SetInt("13", 1);
            PlayerPrefs.SetInt("14", 0);
            PlayerPrefs.SetInt("15", 0);
            PlayerPrefs.SetInt("16", 0);
            PlayerPrefs.SetInt("17", 0);
            PlayerPrefs.SetInt("18", 0);
            PlayerPrefs.SetInt("19", 0);
            PlayerPrefs.SetInt("20", 0);
            PlayerPrefs.SetInt("21", 0);
            PlayerPrefs.SetInt("22", 0);
            PlayerPrefs.SetInt("23", 0);
            PlayerPrefs.SetInt("24", 0);
        }
        // Missions above index 9 turn on two extra scene objects.
        if (currentMis > 9)
        {
            darkWizard.SetActive(true);
            darkOrc.SetActive(true);
        }

        // The "missions" key selects mission mode when it is 1; any other value gives the sandbox
        // set up in the else branch.
        if (PlayerPrefs.GetInt("missions") == 1)
        {
            mainCam.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>().enabled = true;
            // If the saved mission index is past the end of missions, setup is skipped and
            // currentMoney stays 0.
            if (currentMis < missions.Length)
            {
                // Missions 10 to 19 use terrains[1]; every other mission uses terrains[0]. Next
                // and Prev apply the same rule.
                if (currentMis > 9 && currentMis < 20)
                {
                    terrains[0].SetActive(false);
                    terrains[1].SetActive(true);
                }
                else
                {
                    terrains[0].SetActive(true);
                    terrains[1].SetActive(false);
                }
                if (PlayerPrefs.GetInt("Rus") == 1)
                {
                    missionText.text = rusmissionnames[currentMis];
                }
                else
                {
                    missionText.text = missionnames[currentMis];
                }
                missionPanel.SetActive(true);
                missions[currentMis].SetActive(true);
                // The "nn" bonus is left out only when Gift and Coin are both 10. For example,
                // missionGold 800 and nn 200 with Coin at 100 give 1000.
                if (PlayerPrefs.GetInt("Gift") != 10 || PlayerPrefs.GetInt("Coin") != 10)
                {
                    currentMoney = missionGold[currentMis] + PlayerPrefs.GetInt("nn");
                }
                else
                {
                    currentMoney = missionGold[currentMis];
                }
            }
        }
        else
        {
            // Sandbox: no ad reward buttons, fixed purses of 3500 for each side, and the enemy
            // selection and enemy gold and count panels shown.
            watchadBtngold.SetActive(false);
            watchAdBtnTroops.SetActive(false);
            mainCam.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>().enabled = false;
            currentMoney = 3500;
            orcCurrentMoney = 3500;
            sandbmaxTroops = 45;
            enemySelectPanel.SetActive(true);
            goldOrc.gameObject.SetActive(true);
            possibleOrcs.gameObject.SetActive(true);
            possibleOrcsGoldPanel.SetActive(true);
            possibleOrcsPanel.SetActive(true);
        }
        // 0 means the key was never saved. Each purchase flag then becomes 10, the not-bought
        // value that the purchase methods replace with 100.
        if (PlayerPrefs.GetInt("VIP") == 0)
        {
            PlayerPrefs.SetInt("VIP", 10);
        }
        if (PlayerPrefs.GetInt("Levels", 0) == 0)
        {
            PlayerPrefs.SetInt("Levels", 10);
        }
        if (PlayerPrefs.GetInt("Gift", 0) == 0)
        {
            PlayerPrefs.SetInt("Gift", 10);
        }
        if (PlayerPrefs.GetInt("Coin", 0) == 0)
        {
            PlayerPrefs.SetInt("Coin", 10);
        }
        if (PlayerPrefs.GetInt("People", 0) == 0)
        {
            PlayerPrefs.SetInt("People", 10);
        }
    }
    /// <summary>
    /// Per frame: hide ad icons of unlocked troops, apply a pending "shipin" gold refresh, redraw
    /// counters, then handle a placement click.
    /// </summary>
    void Update()
    {
        // GameObject.Find returns only active objects, so once an ADImage object is hidden the
        // lookup returns null and it is skipped on later frames.
        for (int i = 0; i <= 24; i++)
        {
            if (PlayerPrefs.GetInt("" + i) == 1)
            {
                if (GameObject.Find("ADImage" + i) != null)
                {
                    GameObject.Find("ADImage" + i).SetActive(false);
                }
            }
        }
        // A "shipin" value of 1 resets mission gold once. Writing 2 stops it from repeating on the
        // next frame.
        if (PlayerPrefs.GetInt("shipin", 0) == 1)
        {
            currentMoney = missionGold[currentMis] + PlayerPrefs.GetInt("nn");
            PlayerPrefs.SetInt("shipin", 2);
        }
        // Potion counts are read from PlayerPrefs each frame, so the "heal" and "killone" buttons
        // only need to change the saved keys.
        healPotTxt.text = string.Empty + PlayerPrefs.GetInt("Heal");
        killPottxt.text = string.Empty + PlayerPrefs.GetInt("KillOne");
        money.text = currentMoney + " $";
        goldOrc.text = orcCurrentMoney + " $";

        // The shown cap adds 2 unless Gift and People are both 10, matching the check used at
        // placement. For example, maxTroops 10 with People at 100 shows "3/12".
        if (PlayerPrefs.GetInt("missions") == 1)
        {
            if (PlayerPrefs.GetInt("Gift") != 10 || PlayerPrefs.GetInt("People") != 10)
            {
                fieldTroops.text = troopsonField + "/" + (maxTroops[currentMis] +2);
            }
            else
            {
                fieldTroops.text = troopsonField + "/" + maxTroops[currentMis];
            }
        }
        else
        {
            if (PlayerPrefs.GetInt("Gift") != 10 || PlayerPrefs.GetInt("People") != 10)
            {
                fieldTroops.text = troopsonField + "/" + (sandbmaxTroops +2);
            }
            else
            {
                fieldTroops.text = troopsonField + "/" + sandbmaxTroops;
            }
            // The enemy count is shown against the plain sandbox cap, with no +2.
            possibleOrcs.text = orcsInField + "/" + sandbmaxTroops;
            // canplay is forced on every frame in sandbox, so only missions can block Play.
            canplay = true;
        }

        // Placement happens only on the frame the button goes down, and only when the pointer is
        // not over UI.
        if (Input.GetMouseButtonDown(0))
        {
            // Stored with y measured from the top of the screen.
            mouse = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
            // A touch is checked by its finger id; a mouse click without a touch by the mouse
            // pointer id, -1.
            if (!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1))
            {
                // Clicks are ignored once BeginBattle has switched the state to Playing.
                if (myGameState == GameState.BeforePlay)
                {
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    RaycastHit hit;
                    // The ray reaches at most 200 units. On a miss hit stays default, so its
                    // collider is null and neither placement branch runs.
                    if (Physics.Raycast(ray, out hit, 200f))
                    {
                        pos = hit.point;
                    }
                    // Each cap adds 2 unless Gift and People are both 10, as the counts shown in
                    // Update do.
                    int missionCap = maxTroops[currentMis];
                    int sandboxCap = sandbmaxTroops;
                    if (PlayerPrefs.GetInt("Gift") != 10 || PlayerPrefs.GetInt("People") != 10)
                    {
                        missionCap = maxTroops[currentMis] +2;
                    }
                    if (PlayerPrefs.GetInt("Gift") != 10 || PlayerPrefs.GetInt("People") != 10)
                    {
                        sandboxCap = sandbmaxTroops +2;
                    }
                    // Human units go on any collider not tagged "blocker"; enemy units need a
                    // "blocker" collider. Each side is placed only while its selection is active.
                    if (hit.collider != null && hit.collider.tag != "blocker" && humanspawn)
                    {
                        if (PlayerPrefs.GetInt("missions") == 1)
                        {                           
                            // All three conditions must hold: a unit is chosen, it is affordable
                            // and the cap is not reached. For example, 450 gold and a price of 500
                            // place nothing and spend nothing.
                            if (spawntroop != null && currentMoney >= prices[currentTroop] && troopsonField < missionCap)
                            {
                                troopsonField++;
                                currentMoney = currentMoney - prices[currentTroop];
                                Debug.Log("___++_____"+prices[currentTroop]);
                                Debug.Log("___--___"+ currentMoney);
                                money.text = currentMoney + " $";
                                Instantiate(spawntroop, pos, new Quaternion(0f, 180f, 0f, 0f));
                                audioSource.PlayOneShot(pop);
                            }
                        }
                        else
                        {
                            if (spawntroop != null && currentMoney >= prices[currentTroop] && troopsonField < sandboxCap)
                            {
                                troopsonField++;
                                currentMoney -= prices[currentTroop];
                                Instantiate(spawntroop, pos, new Quaternion(0f, 180f, 0f, 0f));
                                audioSource.PlayOneShot(pop);
                            }
                        }
                    }
                    else if (hit.collider != null && hit.collider.tag == "blocker" && !humanspawn)
                    {
                        // Enemy placement uses orcprices but the same currentTroop index as
                        // humans, and the sandbox cap without the +2 bonus, as possibleOrcs shows.
                        if (spawntroop != null && orcCurrentMoney >= orcprices[currentTroop] && orcsInField < sandbmaxTroops)
                        {
                            // Count, purse and spawn change together, so a failed check leaves all
                            // three unchanged.
                            orcsInField++;
                            orcCurrentMoney -= orcprices[currentTroop];
                            Instantiate(spawntroop, pos, new Quaternion(0f, 0f, 0f, 0f));
                            audioSource.PlayOneShot(pop);
                        }
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Asks the Android activity to pay for the item and returns its answer, true only when paid.
    /// </summary>
    private bool Pay(string item)
    {
        // Uses the current Unity Android activity through JNI. The using blocks release the Java
        // references after the call.
        using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                return obj_Activity.Call<bool>("Pay", item);
            }
        }
    }
    /// <summary>
    /// Each purchase writes 100 to its flag only when Pay returns true. Code that checks for the
    /// value 10 then treats the item as bought.
    /// </summary>
    public void DoubleGoldCoin()
    {
        if (Pay("DoubleGoldCoin"))
        {
            PlayerPrefs.SetInt("Coin", 100);
        }
    }
    /// <summary>
    /// The Close methods only hide their panel, except CloseDiscountgiftBagPanel, which also
    /// reloads the scene.
    /// </summary>
    public void CloseDoubleCoin()
    {
        DoubleGoldCoinPanel.SetActive(false);
    }
    public void AddPeo()
    {
        if (Pay("AddPeo"))
        {
            PlayerPrefs.SetInt("People", 100);
        }
    }
    public void CloseAddPeople()
    {
        AddPeoPanel.SetActive(false);
    }
    /// <summary>
    /// On success the purchase also writes 1 to all 25 troop keys "0" to "24". Update then hides
    /// every ADImage icon, and OnTroopsSpawn allows each troop.
    /// </summary>
    public void UnlockTheCharacters()
    {
        if (Pay("UnlockTheCharacters"))
        {
            PlayerPrefs.SetInt("unlockCharacters", 100);
            // The bound 24 matches the loop in Update and the keys written in Start.
            for (int i = 0; i <= 24; i++)
            {
                PlayerPrefs.SetInt("" + i, 1);
            }
        }
    }
    public void CloseUnlockTheCharactersPanel()
    {
        UnlockTheCharactersPanel.SetActive(false);
    }
    public void UnlockAllLevels()
    {
        if (Pay("UnlockAllLevels"))
        {
            PlayerPrefs.SetInt("Levels", 100);
        }
    }
    public void DiscountgiftBag()
    {
        if (Pay("DiscountgiftBag"))
        {
            PlayerPrefs.SetInt("Gift", 100);
        }
    }
    /// <summary>
    /// Reloading the active scene runs Awake and Start again, so any new Gift value takes effect in
    /// the gold and cap bonuses.
    /// </summary>
    public void CloseDiscountgiftBagPanel()
    {
        DiscountgiftBagPanel.SetActive(false);
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
    public void CloseLevels()
    {
        UnlockAllLevelsPanel.SetActive(false);
    }
    public void TopUpVIP()
    {
        if (Pay("TopUpVIP"))
        {
            PlayerPrefs.SetInt("VIP", 100);
        }
    }
    public void CloseVipPanel()
    {
        VIPPanel.SetActive(false);
    }

    private static Dictionary<string, int> bu;

    /// <summary>
    /// Takes the key as a string, which is both the PlayerPrefs key and the suffix of the ADImage
    /// object name. The Find result is used without a null check, so that object must be active
    /// when this runs.
    /// </summary>
    public void OnTroopsSpawnCallBack(string troopKey)
    {
        PlayerPrefs.SetInt(troopKey, 1);
        Debug.Log("解锁人物成功");
        GameObject.Find("ADImage" + troopKey).SetActive(false);
    }
    /// <summary>
    /// A locked troop is not selected. The index goes to the activity's "UNlock" method and the
    /// method returns; the unlock shows later as key i becoming 1.
    /// </summary>
    public void OnTroopsSpawn(int i)
    {
        // Key i is the unlock flag written in Start, by UnlockTheCharacters or by
        // OnTroopsSpawnCallBack.
        if (PlayerPrefs.GetInt("" + i) != 1)
        {
            Debug.Log("看视频解锁人物" + i);
            using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    obj_Activity.Call("UNlock", i.ToString());
                }
            }
            return;
        }
        // The index drives both the prefab and prices[currentTroop], so troops and prices must
        // share order.
        currentTroop = i;
        spawntroop = troops[i];
        humanspawn = true;
        if (noteChanges.activeSelf)
        {
            noteChanges.SetActive(false);
        }
    }
    /// <summary>
    /// No unlock check applies to enemy units. currentTroop also indexes orcprices, so enemies and
    /// orcprices must share order.
    /// </summary>
    public void OnEnemyTroopsSpawn(int i)
    {
        currentTroop = i;
        spawntroop = enemies[i];
        humanspawn = false;
    }
    /// <summary>
    /// Starts only if at least one object is tagged "Player" and one "Enemy"; otherwise a notice
    /// shows for 1.5 seconds.
    /// </summary>
    public void BeginBattle()
    {
        if ((GameObject.FindGameObjectsWithTag("Player").Length > 0) && GameObject.FindGameObjectsWithTag("Enemy").Length > 0)
        {
            myGameState = GameState.Playing;
            touchpad.SetActive(true);
            pauseBtn.SetActive(true);
            // Each AI is told to pick a new target now that both sides are placed.
            AI[] ai = FindObjectsOfType<AI>();
            for (int index = 0; index < ai.Length; index++)
            {
                ai[index].Retarget();
            }
            // Every object in turnOffUI is hidden at the start of the battle.
            foreach (GameObject go in turnOffUI)
            {
                go.SetActive(false);
            }
            if (PlayerPrefs.GetInt("missions") == 1)
            {
                panelGo.SetActive(true);
            }
        }
        else
        {
            // Invoke finds HideAddSomeTroopsTxt by name, so renaming that method would leave the
            // notice on screen.
            addSomeTroopsTxt.SetActive(true);
            Invoke("HideAddSomeTroopsTxt", 1.5f);
            Debug.Log("Add some troops!");
        }
    }
    void HideAddSomeTroopsTxt()
    {
        addSomeTroopsTxt.SetActive(false);
    }


    /// <summary>
    /// Dispatches every UI button by the string it passes. A name with no case does nothing.
    /// </summary>
    public void BtnClicked(string name)
    {
        switch (name)
        {
            // The VIP panel opens only while VIP is 10, the not-bought value.
            case "VIP":
                if (PlayerPrefs.GetInt("VIP") == 10)
                {
                    VIPPanel.SetActive(true);
                }
                break;
            case "DoubleCoin":
                DoubleGoldCoinPanel.SetActive(true);
                break;
            case "AddPel":
                AddPeoPanel.SetActive(true);
                break;
            // Both branches reload the active scene, so the Gift value does not change the result.
            case "restart":
                if (PlayerPrefs.GetInt("Gift") != 10)
                {
                    SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
                }
                else
                {
                    SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
                }

                break;
            // The setup under canplay runs only for an unlocked mission. The tutorial and
            // mission-10 steps below run even when canplay is false.
            case "play":
                if (canplay)
                {
                    missionPanel.SetActive(false);
                    mainCam.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>().enabled = false;
                    // Truncated to an int: 1000 gold gives 150.
                    rwgold = (int)(missionGold[currentMis] * 0.15f);
                    // maxTroops 25 gives 2.5 + 1 = 3.5, truncated to 3; a cap of 0 still gives 1.
                    rwtroops = (int)(maxTroops[currentMis] * 0.1f + 1);
                    rewardAdCoins.text = "+ " + rwgold;
                    rewardAdtroops.text = "+ " + rwtroops;
                }
                // Mission 0 opens the tutorial with the blur on, and "tuto" clicks page through
                // it.
                if (currentMis == 0)
                {
                    tutorPanel.SetActive(true);
                    mainCam.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>().enabled = true;
                }
                // Mission 10 shows the change note and opens the special unit panel. The note is
                // hidden again by the next human selection in OnTroopsSpawn.
                if (currentMis == 10)
                {
                    noteChanges.SetActive(true);
                    infernaryPanel.SetActive(false);
                    specialPanel.SetActive(true);
                }
                break;
            // Each click hides tutorials[tutind] and advances. The panel closes on the click after
            // the last page. With 3 pages, clicks 1 to 3 hide pages 0 to 2, and click 4 finds
            // tutind == 3 and closes.
            case "tuto":
                // This is checked before the increment, so the last page and the panel never close
                // on the same click.
                if (tutind == tutorials.Length)
                {
                    tutorPanel.SetActive(false);
                    mainCam.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>().enabled = false;
                }
                if (tutind < tutorials.Length)
                {
                    tutorials[tutind].SetActive(false);
                    tutind++;
                }

                break;
            case "menu":
                loadingScreen.SetActive(true);
                SceneManager.LoadScene(0);
                break;
            // Stops time, pauses the object named "music" and calls the activity's "GamePause".
            // "closePause" undoes the first three but makes no call to the activity.
            case "Pause":
                pausePanel.SetActive(true);
                mainCam.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>().enabled = true;
                GameObject.Find("music").GetComponent<AudioSource>().Pause();
                Time.timeScale = 0f;
                print("暂停");
                using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                    {
                        obj_Activity.Call("GamePause");
                    }
                }
                break;
            case "closePause":
                pausePanel.SetActive(false);
                GameObject.Find("music").GetComponent<AudioSource>().UnPause();
                mainCam.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>().enabled = false;
                Time.timeScale = 1f;
                break;

            // The category cases show exactly one of the five unit panels for their side.
            case "Ranged":
                infernaryPanel.SetActive(false);

                rangedPanel.SetActive(true);
                specialPanel.SetActive(false);
                cavalryPanel.SetActive(false);
                siegePanel.SetActive(false);
                break;
            case "Infernary":
                infernaryPanel.SetActive(true);
                rangedPanel.SetActive(false);
                specialPanel.SetActive(false);
                cavalryPanel.SetActive(false);
                siegePanel.SetActive(false);
                break;
            case "Cavalry":
                infernaryPanel.SetActive(false);
                rangedPanel.SetActive(false);
                specialPanel.SetActive(false);
                cavalryPanel.SetActive(true);
                siegePanel.SetActive(false);
                break;
            case "Special":
                infernaryPanel.SetActive(false);
                rangedPanel.SetActive(false);
                specialPanel.SetActive(true);
                cavalryPanel.SetActive(false);
                siegePanel.SetActive(false);
                break;
            case "Siege":
                infernaryPanel.SetActive(false);
                rangedPanel.SetActive(false);
                specialPanel.SetActive(false);
                cavalryPanel.SetActive(false);
                siegePanel.SetActive(true);
                break;

            case "orcInf":
                infernaryOrc.SetActive(true);
                rangedOrc.SetActive(false);
                speicalOrcs.SetActive(false);
                cavalryOrcs.SetActive(false);
                siegeOrcs.SetActive(false);
                break;
            case "orcRang":
                infernaryOrc.SetActive(false);
                rangedOrc.SetActive(true);
                speicalOrcs.SetActive(false);
                cavalryOrcs.SetActive(false);
                siegeOrcs.SetActive(false);
                break;
            case "orcCavalry":
                infernaryOrc.SetActive(false);
                rangedOrc.SetActive(false);
                speicalOrcs.SetActive(false);
                cavalryOrcs.SetActive(true);
                siegeOrcs.SetActive(false);
                break;
            case "orcSpecial":
                infernaryOrc.SetActive(false);
                rangedOrc.SetActive(false);
                speicalOrcs.SetActive(true);
                cavalryOrcs.SetActive(false);
                siegeOrcs.SetActive(false);
                break;
            case "orcSiege":
                infernaryOrc.SetActive(false);
                rangedOrc.SetActive(false);
                speicalOrcs.SetActive(false);
                cavalryOrcs.SetActive(false);
                siegeOrcs.SetActive(true);
                break;
            // Moves one mission forward, staying within missions. The mission is shown if it is at
            // or below the saved progress, or if Levels is not 10. Otherwise the locked message is
            // shown and canplay is cleared.
            case "Next":
                // At the last mission nothing moves, but the gold is still reset below.
                if (currentMis < (missions.Length - 1))
                {
                    currentMis = currentMis + 1;
                    // "currentMission" holds the highest mission reached, which GameWon raises.
                    if (currentMis <= PlayerPrefs.GetInt("currentMission"))
                    {
                        if (PlayerPrefs.GetInt("Rus") == 1)
                        {
                            missionText.text = rusmissionnames[currentMis];
                        }
                        else
                        {
                            missionText.text = missionnames[currentMis];
                        }
                        foreach (GameObject mission in missions)
                        {
                            mission.SetActive(false);
                        }
                        missions[currentMis].SetActive(true);
                    }
                    else if (PlayerPrefs.GetInt("Levels") != 10)
                    {
                        if (PlayerPrefs.GetInt("Rus") == 1)
                        {
                            missionText.text = rusmissionnames[currentMis];
                        }
                        else
                        {
                            missionText.text = missionnames[currentMis];
                        }
                        foreach (GameObject mission in missions)
                        {
                            mission.SetActive(false);
                        }
                        missions[currentMis].SetActive(true);
                    }
                    else
                    {
                        // Only the message changes here; the previous mission object stays
                        // visible.
                        missionText.text = "请先完成前一个任务！";
                        canplay = false;
                    }
                    // Terrain is updated for the new index whether or not it is locked.
                    if (currentMis > 9 && currentMis < 20)
                    {
                        terrains[0].SetActive(false);
                        terrains[1].SetActive(true);
                    }
                    else
                    {
                        terrains[0].SetActive(true);
                        terrains[1].SetActive(false);
                    }
                }
                // Gold always includes "nn" here, without the Gift and Coin check that Start uses.
                currentMoney = missionGold[currentMis] + PlayerPrefs.GetInt("nn");
                break;
            // Mirror of "Next" with the lower bound 0. A reachable mission also sets canplay back
            // to true.
            case "Prev":
                if (currentMis > 0)
                {
                    currentMis = currentMis - 1;
                    if (currentMis <= PlayerPrefs.GetInt("currentMission"))
                    {
                        if (PlayerPrefs.GetInt("Rus") == 1)
                        {
                            missionText.text = rusmissionnames[currentMis];
                        }
                        else
                        {
                            missionText.text = missionnames[currentMis];
                        }
                        foreach (GameObject mission in missions)
                        {
                            mission.SetActive(false);
                        }
                        missions[currentMis].SetActive(true);
                        // Setting canplay here lets Play work again after stepping back from a
                        // locked mission.
                        canplay = true;
                    }
                    else if (PlayerPrefs.GetInt("Levels") != 10)
                    {
                        if (PlayerPrefs.GetInt("Rus") == 1)
                        {
                            missionText.text = rusmissionnames[currentMis];
                        }
                        else
                        {
                            missionText.text = missionnames[currentMis];
                        }
                        foreach (GameObject mission in missions)
                        {
                            mission.SetActive(false);
                        }
                        missions[currentMis].SetActive(true);
                    }
                    else
                    {
                        missionText.text = "请先完成前一个任务！";
                        canplay = false;
                    }
                    if (currentMis > 9 && currentMis < 20)
                    {
                        terrains[0].SetActive(false);
                        terrains[1].SetActive(true);
                    }
                    else
                    {
                        terrains[0].SetActive(true);
                        terrains[1].SetActive(false);
                    }
                }
                // As in "Next", gold is reset even when the index did not change.
                currentMoney = missionGold[currentMis] + PlayerPrefs.GetInt("nn");
                break;
            // Uses one Heal charge. The saved count is what Update shows.
            case "heal":
                if (PlayerPrefs.GetInt("Heal") > 0 && GameObject.FindGameObjectWithTag("Player") != null)
                {
                    GameObject.Find("healsfx").GetComponent<AudioSource>().Play();
                    // Healing needs at least one troop, for the light on playerTroops[0]. Each
                    // troop is reset to maxhp, and one Heal charge is used.
                    GameObject[] playerTroops = GameObject.FindGameObjectsWithTag("Player");
                    // The light is removed 3.5 seconds after it appears.
                    GameObject heal = Instantiate(heallight, playerTroops[0].transform.position, Quaternion.identity);
                    Destroy(heal, 3.5f);
                    foreach (GameObject t in playerTroops)
                    {
                        t.GetComponent<AI>().health = t.GetComponent<AI>().maxhp;
                    }
                    PlayerPrefs.SetInt("Heal", PlayerPrefs.GetInt("Heal") - 1);
                }
                break;
            // Deals 300 damage to the first enemy, in FindGameObjectsWithTag order, whose health
            // is above 0, and the break stops after one.
            case "killone":
                if (PlayerPrefs.GetInt("KillOne") > 0)
                {
                    if (GameObject.FindGameObjectWithTag("Enemy") != null)
                    {
                        GameObject[] enemyTroops = GameObject.FindGameObjectsWithTag("Enemy");// 找到敌方的英雄
                        foreach (GameObject t in enemyTroops)// 循环敌方英雄
                        {
                            // Enemies already at 0 or below are skipped, and an enemy with 300
                            // health or less drops to 0 or below.
                            if (t.GetComponent<AI>().health > 0)
                            {
                                t.GetComponent<AI>().health -= 300;
                                GameObject kf = Instantiate(killfx, t.transform.position, Quaternion.identity);
                                Destroy(kf, 0.5f);
                                GameObject.Find("dirtexpl").GetComponent<AudioSource>().Play();
                                break;
                            }
                        }
                        // The charge is used whenever any enemy exists, even if none had health
                        // above 0.
                        PlayerPrefs.SetInt("KillOne", PlayerPrefs.GetInt("KillOne") - 1);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// A mission win advances the saved progress only when this was the furthest mission reached
    /// and more remain. The diamond reward is 20 plus 4 times currentMis, computed after any
    /// advance.
    /// </summary>
    public void GameWon()
    {
        if (PlayerPrefs.GetInt("missions") == 1)
        {
            // For example, with progress 3, a win on mission 3 advances both currentMis and
            // progress to 4 and pays 20 + 16 = 36. A replay of mission 1 pays 20 + 4 = 24 and
            // leaves progress alone.
            if (missions.Length - 1 > PlayerPrefs.GetInt("currentMission") && currentMis + 1 > PlayerPrefs.GetInt("currentMission"))
            {
                currentMis++;
                print(currentMis);
                PlayerPrefs.SetInt("currentMission", PlayerPrefs.GetInt("currentMission") + 1);
                // currentMis is already advanced here, so the newly opened mission sets the
                // amount.
                diamonds = diamonds + 20 + (currentMis) * 4;
                earnedTxt.text = "+ " + (20 + (currentMis) * 4);
                earnmultyTxt.text = "+ " + (20 + (currentMis) * 4);
            }
            else
            {
                diamonds = diamonds + 20 + (currentMis) * 4;
                earnedTxt.text = "+ " + (20 + (currentMis) * 4);
                earnmultyTxt.text = "+ " + (20 + (currentMis) * 4);
            }
            // In missions both amounts match the diamonds just added.
            rewardfromad = 20 + (currentMis) * 4;
            reward = 20 + (currentMis) * 4;
            WinPanel.SetActive(true);
            print("胜利");
            AdMander.Instance.GameEnd();
        }
        else
        {
            // Sandbox win: 10 diamonds added, with 10 shown as earned and 20 on the multiply text.
            adcounter++;
            diamonds = diamonds + 10;
            BattleOverHumanWon.SetActive(true);
            earnedTxt.text = "+ " + 10;
            earnmultyTxt.text = "+ " + 20;
            rewardfromad = 20;
            reward = 10;
        }
        // Both outcomes show the earned panel, turn the blur on and save the new diamond total.
        youEarned.SetActive(true);
        mainCam.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>().enabled = true;
        PlayerPrefs.SetInt("Diamonds", diamonds);
    }
    /// <summary>
    /// A loss in either mode adds 10 diamonds. Only missions show LosePanel and call GameEnd;
    /// sandbox shows the orc victory panel and counts the battle in adcounter.
    /// </summary>
    public void GameLost()
    {
        diamonds = diamonds + 10;
        if (PlayerPrefs.GetInt("missions") == 1)
        {
            LosePanel.SetActive(true);
            print("失败");
            AdMander.Instance.GameEnd();
        }
        else
        {
            adcounter++;
            BattleOverOrcsWon.SetActive(true);
        }
        // The amounts are the same for both modes, unlike GameWon.
        rewardfromad = 20;
        reward = 10;
        earnmultyTxt.text = "+ " + 20;
        earnedTxt.text = "+ " + 10;
        youEarned.SetActive(true);
        mainCam.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>().enabled = true;
        PlayerPrefs.SetInt("Diamonds", diamonds);
    }
}
