// The game's build list, made in code as the engine would load it from the scenes: GameObjects carrying the
// game's own components, with plain values chosen for this example.
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// When a builder runs inside Engine.Load, loading is set, so no Awake or OnEnable fires while it
/// works; afterwards Engine.Load activates the new roots that are active.
/// </summary>
public static class Scenes
{
    // Health, damage, seconds between attacks, walking speed and stopping distance, by AI.CharacterType.
    static readonly float[,] stats =
    {
        { 100f, 10f, 1f, 3f, 1.5f },
        { 60f, 30f, 2f, 3f, 8f },
        { 60f, 12f, 1.5f, 3f, 8f },
        { 150f, 40f, 3f, 1.5f, 10f },
        { 70f, 10f, 2f, 3f, 6f },
        { 90f, 60f, 0.8f, 3f, 6f },
        { 120f, 120f, 1.5f, 3f, 8f },
    };
    // The CharacterType of each human unit (keys "0" to "24") and of each orc unit.
    static readonly int[] humanTypes = { 0, 0, 2, 2, 1, 4, 3, 0, 0, 2, 1, 4, 2, 1, 3, 5, 6, 0, 2, 4, 3, 1, 0, 5, 6 };
    /// <summary>
    /// There are ten orc types to match the ten enemy prefabs, and every value in both tables is a
    /// row of stats, from 0 to 6.
    /// </summary>
    static readonly int[] orcTypes = { 0, 0, 2, 2, 3, 5, 6, 0, 2, 3 };

    /// <summary>
    /// Program's load command takes the whole rest of the line, so these names with spaces can be
    /// loaded; the Demo01 builder adds nothing, leaving only objects kept across loads.
    /// </summary>
    public static void Register()
    {
        SceneManager.Register("Menu", BuildMenu);
        SceneManager.Register("Battle", BuildBattle);
        SceneManager.Register("Splash", BuildSplash);
        SceneManager.Register("GA FREE - Demo00 (960x600px)", BuildDemo00);
        SceneManager.Register("GA FREE - Demo01 (960x600px)", () => { });
    }

    static void BuildMenu()
    {
        // The object is tagged MainCamera, the tag Unity's Camera.main looks for.
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        new GameObject("AdMander").AddComponent<AdMander>();
        GameObject music = new GameObject("music");
        music.AddComponent<AudioSource>().Play();
        music.AddComponent<DontDestroy>();
    }

    static void BuildSplash()
    {
        GameObject canvas = new GameObject("Canvas");
        FirstScript first = canvas.AddComponent<FirstScript>();
        // FirstScript reaches its toggle and Play button through these two fields; the Privacy
        // button is linked to nothing.
        first.IsOn = Ui(canvas, "Toggle", true).AddComponent<Toggle>();
        first.play = Ui(canvas, "Play", true).AddComponent<Button>();
        Ui(canvas, "Privacy", true).AddComponent<Button>();
    }

    static void BuildDemo00()
    {
        new GameObject("Demo").AddComponent<GA_FREE_Demo00>();
        new GameObject("Panel (Middle Center)");
    }

    static void BuildBattle()
    {
        GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
        // The camera sits 17 units above the origin, over the line where the two grounds meet.
        cam.transform.position = new Vector3(0f, 17f, 0f);
        cam.AddComponent<Camera>();
        cam.AddComponent<BlurOptimized>();
        cam.AddComponent<CameraMovement>();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        // Each ground is a 400 by 10 by 400 box centred 5 below y 0, so its top is at y 0; centres
        // at x -200 and 200 give spans from -400 to 0 and from 0 to 400, meeting at x 0.
        Ground("Ground", "Untagged", -200f);
        // Only the enemy half is tagged blocker.
        Ground("EnemyGround", "blocker", 200f);
        GameObject managerObject = new GameObject("GameManager");
        GameManager gm = managerObject.AddComponent<GameManager>();
        managerObject.AddComponent<AudioSource>();
        new GameObject("AdsManager").AddComponent<AdsManager>();
        new GameObject("healsfx").AddComponent<AudioSource>();
        new GameObject("dirtexpl").AddComponent<AudioSource>();
        gm.pop = new AudioClip { name = "pop" };
        // Off returns the same object, so an object can be deactivated inline; Terrain2 starts
        // hidden and Terrain1 shown.
        gm.terrains = new[] { new GameObject("Terrain1"), Off(new GameObject("Terrain2")) };
        gm.darkWizard = Off(new GameObject("darkWizard"));
        gm.darkOrc = Off(new GameObject("darkOrc"));
        // Prefab takes these out of the scene, so they get no frames and can only be copied with
        // Instantiate.
        gm.heallight = Engine.Prefab(new GameObject("heallight"));
        gm.killfx = Engine.Prefab(new GameObject("killfx"));

        // One fireball prefab is shared by both sides, while arrows and rocks come in two sets
        // that differ only in the orc flag.
        GameObject fireball = Engine.Prefab(new GameObject("Fireball"));
        GameObject arrow = Projectile("Arrow", false), rock = Projectile("Rock", false);
        GameObject orcArrow = Projectile("OrcArrow", true), orcRock = Projectile("OrcRock", true);
        gm.troops = new GameObject[25];
        gm.prices = new int[25];
        for (int i = 0; i < 25; i++)
        {
            gm.troops[i] = Unit("Human", "Player", humanTypes[i], fireball, arrow, rock);
            // Prices rise by 10 per unit, so unit 0 costs 100 and unit 24 costs 340; the orc
            // prices below run from 100 to 190.
            gm.prices[i] = 100 + 10 * i;
        }
        gm.enemies = new GameObject[10];
        gm.orcprices = new int[10];
        for (int i = 0; i < 10; i++)
        {
            gm.enemies[i] = Unit("Orc", "Enemy", orcTypes[i], fireball, orcArrow, orcRock);
            gm.orcprices[i] = 100 + 10 * i;
        }
        gm.missions = new GameObject[25];
        gm.missionGold = new int[25];
        gm.maxTroops = new int[25];
        for (int m = 0; m < 25; m++)
        {
            gm.missions[m] = Off(new GameObject("Mission" + (m + 1)));
            // Integer division gives 2 + m / 5 enemies: missions 1 to 5 have 2, and missions 21 to
            // 25 have 6.
            for (int k = 0; k < 2 + m / 5; k++)
            {
                // Enemy k stands at x 10 + 2k, with z cycling through -3, 0 and 3; for example, k
                // = 4 gives x 18 and z 0.
                Vector3 place = new Vector3(10f + 2f * k, 0f, 3f * (k % 3) - 3f);
                // Slot k takes prefab (m + k) % 10, so mission 1 holds orcs 0 and 1. While loading
                // is set, Instantiate's Activate does nothing and the mission parent is inactive,
                // so these clones get no Awake until their mission is set active.
                Object.Instantiate(gm.enemies[(m + k) % 10], place, Quaternion.identity).transform.SetParent(gm.missions[m].transform);
            }
            // Mission gold runs from 1000 to 3400; the troop cap 6 + m / 2 gives 6 for mission 1
            // and 18 for mission 25.
            gm.missionGold[m] = 1000 + 100 * m;
            gm.maxTroops[m] = 6 + m / 2;
        }

        GameObject canvas = new GameObject("Canvas");
        gm.money = Label(canvas, "money", true);
        gm.healPotTxt = Label(canvas, "healPotTxt", true);
        gm.killPottxt = Label(canvas, "killPottxt", true);
        gm.possibleGoldPanel = Ui(canvas, "possibleGoldPanel", true);
        gm.possibleTroopsPanel = Ui(canvas, "possibleTroopsPanel", true);
        gm.fieldTroops = Label(gm.possibleTroopsPanel, "fieldTroops", true);
        GameObject unitPanels = Ui(canvas, "unitPanels", true);
        // Of the five unit panels only infernaryPanel starts active, and the orc panels below
        // follow the same pattern.
        gm.infernaryPanel = Ui(unitPanels, "infernaryPanel", true);
        gm.rangedPanel = Ui(unitPanels, "rangedPanel", false);
        gm.specialPanel = Ui(unitPanels, "specialPanel", false);
        gm.cavalryPanel = Ui(unitPanels, "cavalryPanel", false);
        gm.siegePanel = Ui(unitPanels, "siegePanel", false);
        // The 25 ADImage objects are not stored on the manager, so they can only be reached
        // through unitPanels or by name.
        for (int i = 0; i < 25; i++)
        {
            Ui(unitPanels, "ADImage" + i, true);
        }
        gm.enemySelectPanel = Ui(canvas, "enemySelectPanel", false);
        gm.infernaryOrc = Ui(gm.enemySelectPanel, "infernaryOrc", true);
        gm.rangedOrc = Ui(gm.enemySelectPanel, "rangedOrc", false);
        gm.speicalOrcs = Ui(gm.enemySelectPanel, "speicalOrcs", false);
        gm.cavalryOrcs = Ui(gm.enemySelectPanel, "cavalryOrcs", false);
        gm.siegeOrcs = Ui(gm.enemySelectPanel, "siegeOrcs", false);
        gm.possibleOrcs = Label(canvas, "possibleOrcs", false);
        gm.possibleOrcsPanel = Ui(canvas, "possibleOrcsPanel", false);
        gm.possibleOrcsGoldPanel = Ui(canvas, "possibleOrcsGoldPanel", false);
        gm.goldOrc = Label(canvas, "goldOrc", false);
        // turnOffUI gathers these six objects, unitPanels itself among them, into one array.
        gm.turnOffUI = new[] { unitPanels, gm.possibleGoldPanel, gm.possibleTroopsPanel, gm.enemySelectPanel, gm.possibleOrcsPanel, gm.possibleOrcsGoldPanel };

        gm.missionPanel = Ui(canvas, "missionPanel", false);
        gm.missionText = Label(gm.missionPanel, "missionText", true);
        gm.tutorPanel = Ui(canvas, "tutorPanel", false);
        // The tutorials are active themselves but are not active in the hierarchy while tutorPanel
        // is off.
        gm.tutorials = new[] { Ui(gm.tutorPanel, "tutorial1", true), Ui(gm.tutorPanel, "tutorial2", true), Ui(gm.tutorPanel, "tutorial3", true) };
        gm.noteChanges = Ui(canvas, "noteChanges", false);
        gm.addSomeTroopsTxt = Ui(canvas, "addSomeTroopsTxt", false);
        gm.touchpad = Ui(canvas, "touchpad", false);
        gm.pauseBtn = Ui(canvas, "pauseBtn", false);
        gm.pausePanel = Ui(canvas, "pausePanel", false);
        gm.panelGo = Ui(canvas, "panelGo", false);
        gm.loadingScreen = Ui(canvas, "loadingScreen", false);
        gm.watchadBtngold = Ui(canvas, "watchadBtngold", true);
        gm.rewardAdCoins = Label(gm.watchadBtngold, "rewardAdCoins", true);
        gm.watchAdBtnTroops = Ui(canvas, "watchAdBtnTroops", true);
        gm.rewardAdtroops = Label(gm.watchAdBtnTroops, "rewardAdtroops", true);
        gm.waitForad = Label(canvas, "waitForad", false);
        gm.WinPanel = Ui(canvas, "WinPanel", false);
        gm.LosePanel = Ui(canvas, "LosePanel", false);
        gm.BattleOverHumanWon = Ui(canvas, "BattleOverHumanWon", false);
        gm.BattleOverOrcsWon = Ui(canvas, "BattleOverOrcsWon", false);
        gm.youEarned = Ui(canvas, "youEarned", false);
        gm.earnedTxt = Label(gm.youEarned, "earnedTxt", true);
        gm.watchAdMultiply = Ui(gm.youEarned, "watchAdMultiply", true);
        gm.earnmultyTxt = Label(gm.watchAdMultiply, "earnmultyTxt", true);

        gm.UnlockTheCharactersPanel = Ui(canvas, "UnlockTheCharactersPanel", false);
        gm.UnlockAllLevelsPanel = Ui(canvas, "UnlockAllLevelsPanel", false);
        gm.VIPPanel = Ui(canvas, "VIPPanel", false);
        gm.DiscountgiftBagPanel = Ui(canvas, "DiscountgiftBagPanel", false);
        gm.DoubleGoldCoinPanel = Ui(canvas, "DoubleGoldCoinPanel", false);
        gm.AddPeoPanel = Ui(canvas, "AddPeoPanel", false);
        // These five objects carry game scripts but no Button, so Program's click command makes no
        // interactable check for them.
        Ui(canvas, "AddPeoBtn", true).AddComponent<AddPeoCtl>();
        Ui(canvas, "DoubleCoinBtn", true).AddComponent<DoubleBtn>();
        Ui(canvas, "UnlockCharactersBtn", true).AddComponent<Lock>();
        Ui(canvas, "ModeLock", true).AddComponent<moshisuo>();
        Ui(canvas, "image", true).AddComponent<imageCtl>();
    }

    static GameObject Off(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// The on argument is the object's own active flag; the object is active in the hierarchy only
    /// while every parent is too.
    /// </summary>
    static GameObject Ui(GameObject parent, string name, bool on)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        go.SetActive(on);
        return go;
    }

    static Text Label(GameObject parent, string name, bool on)
    {
        return Ui(parent, name, on).AddComponent<Text>();
    }

    static void Ground(string name, string tag, float x)
    {
        GameObject ground = new GameObject(name) { tag = tag };
        ground.transform.position = new Vector3(x, -5f, 0f);
        ground.AddComponent<BoxCollider>().size = new Vector3(400f, 10f, 400f);
    }

    static GameObject Projectile(string name, bool orc)
    {
        GameObject projectile = Engine.Prefab(new GameObject(name));
        projectile.AddComponent<Rigidbody>();
        // Each projectile gets a Rigidbody and a 0.2 cube collider, and the orc flag is the only
        // difference between the two sides' versions.
        projectile.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.2f);
        projectile.AddComponent<ArrowSpawning>().orc = orc;
        return projectile;
    }

    static GameObject Unit(string side, string tag, int type, GameObject fireball, GameObject arrow, GameObject rock)
    {
        // The name joins the side with the CharacterType's name; the Player or Enemy tag is what
        // Program's show command lists.
        GameObject unit = Engine.Prefab(new GameObject(side + (AI.CharacterType)type) { tag = tag });
        AI ai = unit.AddComponent<AI>();
        ai.myCharType = (AI.CharacterType)type;
        ai.health = stats[type, 0];
        // Damage is truncated to an int, but every damage in the table is whole, so nothing is
        // lost.
        ai.damage = (int)stats[type, 1];
        ai.atkspeed = stats[type, 2];
        ai.fireball = fireball;
        ai.arrowPrefab = arrow;
        ai.siegeRock = rock;
        ai.atkSfx = new AudioClip { name = "attack" };
        ai.atkSecondarySfx = new AudioClip { name = "melee" };
        NavMeshAgent agent = unit.AddComponent<NavMeshAgent>();
        // Speed and stopping distance come from columns 3 and 4; type 3, for example, walks at 1.5
        // and stops 10 away.
        agent.speed = stats[type, 3];
        agent.stoppingDistance = stats[type, 4];
        unit.AddComponent<Animator>();
        unit.AddComponent<AudioSource>();
        BoxCollider box = unit.AddComponent<BoxCollider>();
        // Centred 1 unit up with a height of 2, the box spans y 0 to 2, standing on the ground's
        // top.
        box.center = new Vector3(0f, 1f, 0f);
        box.size = new Vector3(1f, 2f, 1f);
        return unit;
    }
}
