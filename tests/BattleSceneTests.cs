/*
 * Drives the Battle scene through the Play base class and checks the results. Each test opens the
 * scene in "missions" or "sandbox" mode, some with key and value pairs such as currentMission that
 * later asserts read back through PlayerPrefs. It then runs string commands such as "click
 * GameManager BtnClicked Next", "tap x z", "wait t" and "load Battle". Last, it checks labels,
 * shown objects, saved prefs, the activity log and placed units. Gold, caps and mission choice are
 * traced through their numbers, such as a 180-gold unit against 1000 gold.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleSceneTests : Play
{
    [Fact]
    public void MissionModeOpensTheSavedMission()
    {
        // Saved mission 13 is shown as mission 14, on Terrain2 with dark enemies and 2300 gold.
        // Opening it also leaves keys 8, 12 and 13 of 0 to 24 set to 1 and each bought key at 10.
        Battle("missions", ("currentMission", 13));
        Assert.Equal(new[] { 8, 12, 13 }, Enumerable.Range(0, 25).Where(i => PlayerPrefs.GetInt("" + i) == 1));
        Assert.All(new[] { "VIP", "Levels", "Gift", "Coin", "People" }, key => Assert.Equal(10, PlayerPrefs.GetInt(key)));
        Assert.Equal("任务14：力量", Label("missionText"));
        Assert.True(Shown("Mission14") && Shown("Terrain2") && Shown("darkWizard") && Shown("darkOrc"));
        Assert.False(Shown("Terrain1") || Shown("enemySelectPanel"));
        Assert.Equal("2300 $", Label("money"));
        Assert.Equal(4, Units("Enemy").Length);
    }

    [Fact]
    public void SandboxShowsTheEnemyPanelsWith3500Gold()
    {
        Battle("sandbox");
        Assert.True(Shown("enemySelectPanel") && Shown("possibleOrcsPanel"));
        Assert.Equal("3500 $", Label("goldOrc"));
        Assert.Equal("0/45", Label("possibleOrcs"));
        Assert.False(Shown("missionPanel") || Shown("watchadBtngold") || Shown("darkWizard"));
    }

    [Fact]
    public void RussianNamesWhenRusIs1()
    {
        // Rus at 1 switches the mission text to Russian, and saved mission 19 shows as number 20.
        Battle("missions", ("Rus", 1), ("currentMission", 19));
        Assert.Equal("Миссия 20 : Дракон", Label("missionText"));
        Assert.True(Shown("Terrain2"));
    }

    [Fact]
    public void MissionChoiceStaysWithinReachedMissions()
    {
        Battle("missions", ("currentMission", 1));
        // From saved mission 1, Prev reaches the first mission, which has 1000 gold. Two Next
        // steps go past the reached missions, where the text asks to finish the previous one and
        // play keeps the panel open.
        Run("click GameManager BtnClicked Prev");
        Assert.Equal("任务1：开始", Label("missionText"));
        Assert.True(Shown("Mission1") && !Shown("Mission2"));
        Assert.Equal("1000 $", Label("money"));
        Run("click GameManager BtnClicked Next", "click GameManager BtnClicked Next");
        Assert.Equal("请先完成前一个任务！", Label("missionText"));
        Run("click GameManager BtnClicked play");
        Assert.True(Shown("missionPanel"));
        // Prev lands on the second mission, which does start: the panel closes and gold is 1100,
        // with rewards of 165 coins and 1 troop.
        Run("click GameManager BtnClicked Prev", "click GameManager BtnClicked play");
        Assert.False(Shown("missionPanel"));
        Assert.Equal("1100 $", Label("money"));
        Assert.Equal("+ 165", Label("rewardAdCoins"));
        Assert.Equal("+ 1", Label("rewardAdtroops"));
    }

    [Fact]
    public void NextPastTheFurthestMissionOpensOnceLevelsIsBought()
    {
        // With Levels at 100, the default mission can step past the furthest reached one into
        // mission 2 and play it.
        Battle("missions", ("Levels", 100));
        Run("click GameManager BtnClicked Next");
        Assert.Equal("任务2：复仇", Label("missionText"));
        Run("click GameManager BtnClicked play");
        Assert.False(Shown("missionPanel"));
    }

    [Fact]
    public void PlayShowsTheTutorialOnMission1AndTheNoteOnMission11()
    {
        Battle("missions");
        // On mission 1 the tutorial panel stays through three tuto clicks, with tutorial3 not yet
        // shown, and closes on the fourth.
        Run("click GameManager BtnClicked play", "click GameManager BtnClicked tuto", "click GameManager BtnClicked tuto", "click GameManager BtnClicked tuto");
        Assert.True(Shown("tutorPanel"));
        Assert.False(Shown("tutorial3"));
        Run("click GameManager BtnClicked tuto");
        Assert.False(Shown("tutorPanel"));
        // Saved mission 10, reloaded, opens mission 11, whose play shows the change note and the
        // special tab but not the tutorial.
        PlayerPrefs.SetInt("currentMission", 10);
        Run("load Battle", "click GameManager BtnClicked play");
        Assert.True(Shown("noteChanges") && Shown("specialPanel"));
        Assert.False(Shown("infernaryPanel") || Shown("tutorPanel"));
    }

    [Fact]
    public void ALockedUnitGoesToTheActivityAnUnlockedOneIsPlaced()
    {
        Battle("missions");
        // Unit 3 is locked by default: its tap logs an UNlock(3) call to the activity and places
        // nothing, while unit 8 is placed at once.
        Run("click GameManager OnTroopsSpawn 3", "tap -4 0");
        Assert.Contains("Activity.UNlock(3)", Engine.Log);
        Assert.Empty(Units("Player"));
        Run("click GameManager OnTroopsSpawn 8", "tap -4 0");
        Assert.Equal("HumanInfernary(Clone)", Units("Player").Single().name);
    }

    [Fact]
    public void EachTabShowsItsPanelAlone()
    {
        Battle("sandbox");
        string[][] tabs =
        {
            new[] { "Infernary", "Ranged", "Special", "Cavalry", "Siege" },
            new[] { "infernaryPanel", "rangedPanel", "specialPanel", "cavalryPanel", "siegePanel" },
            new[] { "orcInf", "orcRang", "orcSpecial", "orcCavalry", "orcSiege" },
            new[] { "infernaryOrc", "rangedOrc", "speicalOrcs", "cavalryOrcs", "siegeOrcs" },
        };
        // side takes 0 and 2, the human and orc tab names, and side + 1 is the matching panel row.
        // Tabs are clicked from last to first, and Single(Shown) demands that, of that row, only
        // the clicked tab's panel is shown.
        for (int side = 0; side < 4; side += 2)
        {
            for (int i = 4; i >= 0; i--)
            {
                Run("click GameManager BtnClicked " + tabs[side][i]);
                Assert.Equal(tabs[side + 1][i], tabs[side + 1].Single(Shown));
            }
        }
    }

    [Fact]
    public void UnlockCallbackSavesTheKeyAndHidesItsImage()
    {
        Battle("missions");
        Assert.True(Shown("ADImage3"));
        Assert.False(Shown("ADImage8") || Shown("ADImage12") || Shown("ADImage13"));
        // The callback for 3 saves key 3 as 1 and hides ADImage3, after which unit 3 places like
        // an unlocked one.
        Run("click GameManager OnTroopsSpawnCallBack 3");
        Assert.Equal(1, PlayerPrefs.GetInt("3"));
        Assert.False(Shown("ADImage3"));
        Run("click GameManager OnTroopsSpawn 3", "tap -4 0");
        Assert.Single(Units("Player"));
    }

    [Fact]
    public void TapsPlaceTheUnitForItsPriceUntilTheGoldRunsOut()
    {
        Battle("missions");
        Run("click GameManager OnTroopsSpawn 8");
        // Unit 8 costs 180: five taps spend 900 of the 1000 gold, leaving 100, so the sixth tap
        // places nothing. The taps sit 2 apart along z.
        for (int i = 0; i < 6; i++)
        {
            Run("tap -4 " + 2 * i);
        }
        Assert.Equal(5, Units("Player").Length);
        Assert.Equal(new Vector3(-4f, 0f, 0f), Units("Player")[0].transform.position);
        Assert.Equal("100 $", Label("money"));
        Assert.Equal("5/6", Label("fieldTroops"));
    }

    [Fact]
    public void TheMissionCapStopsPlacing()
    {
        // With nn at 5000, seven taps place only six units, the cap that the fieldTroops label
        // shows as 6/6.
        Battle("missions", ("nn", 5000));
        Run("click GameManager OnTroopsSpawn 8");
        for (int i = 0; i < 7; i++)
        {
            Run("tap -4 " + 2 * i);
        }
        Assert.Equal(6, Units("Player").Length);
        Assert.Equal("6/6", Label("fieldTroops"));
    }

    [Fact]
    public void BoughtPeopleRaiseTheSandboxCapBy2AsItsCountShows()
    {
        Battle("sandbox", ("People", 100));
        // Gold for 48 units at 180 each leaves the cap as the only limit. The sandbox cap of 45
        // plus 2 from People gives 47, so the 48th tap places nothing.
        GameManager.instance.currentMoney = 48 * 180;
        Run("click GameManager OnTroopsSpawn 8");
        for (int i = 0; i < 48; i++)
        {
            // The taps fill rows of 12, with x from -2 to -13 and z at 0, 2, 4 and 6.
            Run("tap " + (-2 - i % 12) + " " + 2 * (i / 12));
        }
        Assert.Equal(47, Units("Player").Length);
        Assert.Equal("47/47", Label("fieldTroops"));
    }

    [Fact]
    public void HumansGoOffBlockerGroundOrcsOnItForOrcGold()
    {
        Battle("sandbox");
        // A human tap at x = 4 and a tap marked as landing on the UI both place nothing.
        Run("click GameManager OnTroopsSpawn 8", "tap 4 0");
        Input.Tap(-4f, 0f, true);
        Run("wait 0.1");
        Assert.Empty(Units("Player"));
        // Orc unit 0 is refused at x = -4 and placed at x = 4, costing 100 orc gold (3500 to
        // 3400).
        Run("click GameManager OnEnemyTroopsSpawn 0", "tap -4 0");
        Assert.Empty(Units("Enemy"));
        Run("tap 4 0");
        Assert.Single(Units("Enemy"));
        Assert.Equal("3400 $", Label("goldOrc"));
        Assert.Equal("1/45", Label("possibleOrcs"));
        // A human placed at -4 then takes 180 from the player's own gold, shown as 3320.
        Run("click GameManager OnTroopsSpawn 8", "tap -4 0", "wait 1");
        Assert.Equal("3320 $", Label("money"));
    }
}
