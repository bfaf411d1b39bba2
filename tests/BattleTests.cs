/*
 * Runs battles in the Battle scene through the same host commands a player would send: select a
 * unit, tap to place it, then press buttons or wait. Each test starts with Battle, which gets past
 * Splash and saves the given prefs before loading the scene, then checks scene objects, prefs and
 * the engine log. The first test steps the engine one frame at a time so that it can watch
 * projectiles, deaths and retargeting as they happen. The other tests cover the start hint, arrow
 * collisions, mission rewards and the heal and kill-one charges.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests : Play
{
    [Fact]
    public void UnitsFightByTypeUntilOneSideIsGone()
    {
        Battle("sandbox");
        // Each OnTroopsSpawn click selects a player unit type, and the tap after it places one
        // unit of that type at the given ground position, so three player units stand on the left.
        Run("click GameManager OnTroopsSpawn 12", "tap -6 0", "click GameManager OnTroopsSpawn 13", "tap -6 3", "click GameManager OnTroopsSpawn 8", "tap -4 -2");
        // Two enemy units are placed the same way on the right, so both sides have troops and
        // BeginBattle can start play.
        Run("click GameManager OnEnemyTroopsSpawn 4", "tap 6 -2", "click GameManager OnEnemyTroopsSpawn 0", "tap 6 0");
        Run("click GameManager BeginBattle");
        Assert.Equal(GameManager.GameState.Playing, GameManager.instance.myGameState);
        Assert.True(Shown("touchpad") && Shown("pauseBtn"));
        Assert.False(Shown("unitPanels") || Shown("enemySelectPanel"));
        // At least three player units exist here, and the one at index 2 must already be walking
        // the moment the battle begins.
        Assert.Equal("walk", Units("Player")[2].GetComponent<Animator>().currentState);
        HashSet<string> seen = new HashSet<string>();
        Dictionary<GameObject, int> diedAt = new Dictionary<GameObject, int>();
        int frame = 0, overAt = 0;
        // The loop is capped at 1800 steps and stops on the first step after which either
        // battle-over panel is found, so frame ends as the number of steps taken.
        for (; frame < 1800 && !Shown("BattleOverHumanWon") && !Shown("BattleOverOrcsWon"); frame++)
        {
            Engine.Step();
            // Records every projectile type that exists after any step, so one that appears only
            // briefly is still counted.
            seen.UnionWith(new[] { "Arrow(Clone)", "OrcRock(Clone)", "Fireball(Clone)" }.Where(Shown));
            // A unit is logged on the first frame it enters death1, and its health must already be
            // zero or below by then.
            foreach (GameObject unit in Units("Player").Concat(Units("Enemy")).Where(u => u.GetComponent<Animator>().currentState == "death1" && !diedAt.ContainsKey(u)))
            {
                diedAt[unit] = frame;
                Assert.True(unit.GetComponent<AI>().health <= 0);
            }
            foreach (GameObject dead in diedAt.Keys)
            {
                // A dead unit must stay in the scene for fewer than 150 frames after death1 and
                // then be destroyed. For a death at frame 100 it must still exist at frame 249 and
                // be gone at frame 250.
                Assert.Equal(frame - diedAt[dead] < 150, dead != null);
            }
            // Until the battle is over, a living unit may keep a dead target for at most 10 frames
            // after that target's death1 before it picks another.
            foreach (AI ai in Object.FindObjectsOfType<AI>().Where(a => overAt == 0 && !a.dead && a.target != null && a.target.GetComponent<AI>().dead))
            {
                Assert.InRange(frame - diedAt[ai.target.gameObject], 0, 10);
            }
            // overAt keeps only the first frame whose log holds the battle-over line.
            overAt = overAt == 0 && Engine.Log.Contains("Battle Over!") ? frame : overAt;
        }
        // All three projectile types must have shown up; the set is sorted so that the order they
        // appeared in does not matter.
        Assert.Equal(new[] { "Arrow(Clone)", "Fireball(Clone)", "OrcRock(Clone)" }, seen.OrderBy(n => n));
        Assert.NotEmpty(diedAt);
        // The result panel must appear about 30 frames, from 29 to 31, after the battle-over log
        // line.
        Assert.InRange(frame - overAt, 29, 31);
        Assert.Contains("Activity.GameEnd()", Engine.Log);
        Assert.DoesNotContain(Engine.Log, l => l.Contains("Exception"));
    }

    [Fact]
    public void BeginBattleWithOneSideOnlyShowsTheHintFor1point5Seconds()
    {
        Battle("sandbox");
        // Only the player side has troops, so BeginBattle shows the hint and the state stays
        // BeforePlay.
        Run("click GameManager OnTroopsSpawn 8", "tap -4 0", "click GameManager BeginBattle");
        Assert.True(Shown("addSomeTroopsTxt"));
        Assert.Equal(GameManager.GameState.BeforePlay, GameManager.instance.myGameState);
        Run("wait 1.5");
        Assert.False(Shown("addSomeTroopsTxt"));
    }

    [Fact]
    public void ArrowsPassTheirOwnSideAndBreakOnOthers()
    {
        Battle("sandbox");
        Run("click GameManager OnTroopsSpawn 8", "tap -4 0", "click GameManager OnEnemyTroopsSpawn 0", "tap 4 0");
        // Uses the arrow prefab that the AI of troops[12] holds.
        GameObject arrow = GameManager.instance.troops[12].GetComponent<AI>().arrowPrefab;
        // One arrow starts above the player unit at x -4 and the other above the enemy at x 4.
        GameObject kept = Object.Instantiate(arrow, new Vector3(-4f, 1f, 0f), Quaternion.identity);
        GameObject broken = Object.Instantiate(arrow, new Vector3(4f, 1f, 0f), Quaternion.identity);
        // Only the arrow above its own side moves; its velocity (0, 5, 1) normalized has a y of
        // about 0.98, which is why the facing check below can require more than 0.9.
        kept.GetComponent<Rigidbody>().velocity = new Vector3(0f, 5f, 1f);
        Run("wait 0.1");
        Assert.True(kept != null);
        Assert.True(broken == null);
        Assert.True((kept.transform.rotation * new Vector3(0f, 0f, 1f)).y > 0.9f);
    }

    [Fact]
    public void AFirstMissionWinAdvancesTheProgressAndGivesDiamonds()
    {
        Battle("missions");
        // Missions mode: three player units are placed, and 20 seconds are allowed for them to
        // win.
        Run("click GameManager BtnClicked play", "click GameManager OnTroopsSpawn 8", "tap -4 0", "tap -4 2", "tap -4 -2", "click GameManager BeginBattle", "wait 20");
        Assert.True(Shown("WinPanel"));
        // A first win moves currentMission from 0 to 1 and adds 24 to a balance of 0 diamonds.
        Assert.Equal(1, PlayerPrefs.GetInt("currentMission"));
        Assert.Equal(24, PlayerPrefs.GetInt("Diamonds"));
        Assert.Equal("+ 24", Label("earnedTxt"));
    }

    [Fact]
    public void AReplayedWinKeepsTheProgress()
    {
        // Starts at mission 2 with 5 diamonds; Prev goes back to an earlier mission, so the win
        // counts as a replay.
        Battle("missions", ("currentMission", 2), ("Diamonds", 5));
        Run("click GameManager BtnClicked Prev", "click GameManager GameWon");
        Assert.Equal(2, PlayerPrefs.GetInt("currentMission"));
        // A replay still pays 24 diamonds, 5 + 24 = 29, but currentMission stays at 2.
        Assert.Equal(29, PlayerPrefs.GetInt("Diamonds"));
        Assert.Equal("+ 24", Label("earnmultyTxt"));
    }

    [Fact]
    public void ALossGives10Diamonds()
    {
        Battle("missions");
        // A loss pays 10 diamonds and leaves currentMission at 0.
        Run("click GameManager GameLost");
        Assert.True(Shown("LosePanel") && Shown("youEarned"));
        Assert.Equal(10, PlayerPrefs.GetInt("Diamonds"));
        Assert.Equal(0, PlayerPrefs.GetInt("currentMission"));
        Assert.Equal("+ 10", Label("earnedTxt"));
        Assert.Contains("Activity.GameEnd()", Engine.Log);
    }

    [Fact]
    public void HealAndKillOneUseACharge()
    {
        // One heal charge and two kill-one charges are saved before the scene loads.
        Battle("sandbox", ("Heal", 1), ("KillOne", 2));
        Run("click GameManager OnTroopsSpawn 8", "tap -4 0", "tap -4 2", "click GameManager OnEnemyTroopsSpawn 0", "tap 4 0", "tap 4 2");
        AI[] humans = Units("Player").Select(u => u.GetComponent<AI>()).ToArray();
        AI[] orcs = Units("Enemy").Select(u => u.GetComponent<AI>()).ToArray();
        humans[0].health = humans[1].health = 10;
        Run("click GameManager BtnClicked heal");
        // Heal restores every player unit from 10 to 100 and uses the only charge, so the label
        // reads 0.
        Assert.All(humans, h => Assert.Equal(100, h.health));
        Assert.Equal("0", Label("healPotTxt"));
        humans[0].health = 10;
        // With no heal charge left this heal does nothing. Kill-one uses one of its two charges on
        // the first orc only.
        Run("click GameManager BtnClicked heal", "click GameManager BtnClicked killone");
        Assert.Equal(10, humans[0].health);
        Assert.Equal(new[] { -200f, 100f }, orcs.Select(o => o.health));
        // The first click uses the last kill-one charge on the second orc; the next click finds no
        // charge and changes nothing.
        Run("click GameManager BtnClicked killone", "click GameManager BtnClicked killone");
        Assert.Equal(new[] { -200f, -200f }, orcs.Select(o => o.health));
        Assert.Equal(0, PlayerPrefs.GetInt("KillOne"));
    }
}
