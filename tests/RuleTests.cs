// The rules, branches and error paths that the jobs rest on, related cases grouped.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Checks the game's rules by setting static fields and by driving a Play helper that starts a
/// battle, applies upgrades and advances time with "run" commands. Most tests build a battle with
/// Play().Battle() and then read back static values on Movement, AttackController and EnemyManager,
/// or count cloned objects near a point. The shuffle test calls Movement.Shuffle directly after
/// clearing Upgrading's level array. Private EnemyManager methods are reached through reflection.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// Collects every (category, type) pair shown in the first offer slot over 3000 shuffles,
    /// enough that a pair never seen can be taken as never offered; only slot 1 is read.
    /// </summary>
    static HashSet<(int category, int type)> Offers()
    {
        HashSet<(int, int)> offered = new HashSet<(int, int)>();
        for (int i = 0; i < 3000; i++)
        {
            Movement.Shuffle(1);
            offered.Add((Movement.UpgradeCategory1, Movement.UpgradeType1));
        }
        return offered;
    }

    [Fact]
    public void ShuffleOffersAllSevenCategoriesWithinCapsUnlocksFirst()
    {
        // Clears all upgrade levels, then sets two entries that the asserts below treat as capped,
        // so those pairs must never appear.
        Upgrading.MakeArrayZero();
        Upgrading.upg[1, 4] = 14;
        Upgrading.upg[2, 1] = 5;
        HashSet<(int category, int type)> offered = Offers();
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7 }, offered.Select(o => o.category).Distinct().OrderBy(c => c));
        Assert.DoesNotContain((1, 4), offered);
        Assert.DoesNotContain((2, 1), offered);
        // With nothing unlocked, categories 3, 4, 5 and 7 may offer only type 1.
        foreach (int locked in new[] { 3, 4, 5, 7 })
        {
            Assert.Equal(new[] { 1 }, offered.Where(o => o.category == locked).Select(o => o.type));
        }
        // Once category 3's type 1 is set, its offers become exactly types 2 to 5 and type 1 drops
        // out.
        Upgrading.upg[3, 1] = 1;
        offered = Offers();
        Assert.Equal(new[] { 2, 3, 4, 5 }, offered.Where(o => o.category == 3).Select(o => o.type).OrderBy(t => t));
    }

    [Fact]
    public void UpgradesChangeWhatTheirTextsSay()
    {
        Play play = new Play().Battle();
        // Upgrade returns the label of the upgrade it applied, and the next assert checks the stat
        // that label names, e.g. max health rising to 110 or the fire ring scale reaching 1.5.
        Assert.Equal("Max Health", play.Upgrade(1, 1));
        Assert.Equal(110, Movement.maxhealth);
        Assert.Equal("Dash Cooldown", play.Upgrade(6, 1));
        Assert.Equal(2.5f, Movement.DashCooldown);
        Assert.Equal("Rain Intensity", play.Upgrade(5, 3));
        Assert.Equal((5f, 16.2f), (AttackController.RainPower, AttackController.RainSpeed));
        Assert.Equal("Fire Ring Size", play.Upgrade(7, 2));
        Assert.Equal(1.5f, Object.FindObjectsOfType<AttackController>()[0].pulse.transform.localScale.x);
    }

    [Fact]
    public void LevelThresholdGrowsByATenthRoundedDownThenLessPast50()
    {
        Play play = new Play().Battle();
        List<int> thresholds = new List<int>();
        // Each pass applies upgrade (1, 2), runs one short frame so the display refreshes, and
        // then reads the number after the slash.
        for (int i = 0; i < 24; i++)
        {
            play.Upgrade(1, 2);
            play.Do("run 0.02");
            thresholds.Add(int.Parse(Play.Text("XpDisplay").Split('/')[1]));
        }
        // Up to 50, each step adds a tenth rounded down, e.g. 19 to 20, 20 to 22 and 46 to 50;
        // past 50 the steps shrink, as in 55 to 59.
        Assert.Equal(new[] { 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 22, 24, 26, 28, 30, 33, 36, 39, 42, 46, 50, 55, 59, 64 }, thresholds);
    }

    [Fact]
    public void CritAndDefenceShapeDamage()
    {
        Movement.critmultiplier = 2.5f;
        Movement.critchance = 100;
        Assert.Equal(2.5f, Movement.crit());
        Movement.critchance = 0;
        Assert.Equal(1, Movement.crit());
        Movement.health = 50;
        Movement.defence = 3;
        // Defence 3 turns 10 damage into 7 and 2 damage into none rather than a heal, so health
        // goes from 50 to 43.
        Movement.TakeDamage(10);
        Movement.TakeDamage(2);
        Assert.Equal(43, Movement.health);
    }

    [Fact]
    public void XpSplitsIntoFivesAndIsWorthDifficultyTimesItsSize()
    {
        Play play = new Play().Battle("Difficulty", "Difficulty");
        Vector3 away = Play.Player.transform.position + new Vector3(20, 0, 0);
        // 13 splits into two big pickups worth 5 each plus three single ones, all scattered within
        // 1.6 units of the spot.
        Movement.SpawnXP(13, away);
        Assert.Equal((3, 2), (Play.Clones("xp").Length, Play.Clones("bigxp").Length));
        Assert.All(Play.Clones("xp").Concat(Play.Clones("bigxp")), x => Assert.True(Vector2.Distance(x.transform.position, away) <= 1.6f));
        // Spawned on the player, all 6 points must be collected within 0.3 seconds.
        Movement.SpawnXP(6, Play.Player.transform.position);
        play.Do("run 0.3");
        Assert.Equal(6, Movement.xpcount);
    }

    [Fact]
    public void EnemyKindsFollowTheWaveAndSpawnFarAway()
    {
        new Play().Battle();
        EnemyManager manager = Object.FindObjectsOfType<EnemyManager>()[0];
        // EnemyType and EnemyPos are non-public instance methods, so they are called through
        // reflection.
        MethodInfo kind = typeof(EnemyManager).GetMethod("EnemyType", BindingFlags.NonPublic | BindingFlags.Instance);
        MethodInfo place = typeof(EnemyManager).GetMethod("EnemyPos", BindingFlags.NonPublic | BindingFlags.Instance);
        EnemyManager.waves = 1;
        // Broccoli must be rare at wave 1 (5 to 50 in 1000 picks) and common at wave 50 (850 to
        // 950).
        Assert.InRange(Enumerable.Range(0, 1000).Count(i => (GameObject)kind.Invoke(manager, null) == manager.broccoli), 5, 50);
        EnemyManager.waves = 50;
        Assert.InRange(Enumerable.Range(0, 1000).Count(i => (GameObject)kind.Invoke(manager, null) == manager.broccoli), 850, 950);
        Vector3 player = Play.Player.transform.position;
        for (int i = 0; i < 200; i++)
        {
            Vector3 at = (Vector3)place.Invoke(manager, null);
            // Spawn points lie at least 25 units from the player, yet inside a box reaching 40
            // units sideways and 30 units vertically.
            Assert.True(Vector3.Distance(at, player) >= 25 && Math.Abs(at.x - player.x) <= 40 && Math.Abs(at.y - player.y) <= 30);
        }
    }

    [Fact]
    public void EnemiesAreTougherAtNightCarrotsShieldOnceAndDropXpByKind()
    {
        Play play = new Play().Battle();
        EnemyManager manager = Object.FindObjectsOfType<EnemyManager>()[0];
        DayNightCycleManager.time = false;
        GameObject[] enemies = { manager.tofu, manager.broccoli, manager.carrot };
        for (int i = 0; i < 3; i++)
        {
            // Enemies are placed 60 units from the player and 20 units apart, so each one's xp
            // drops can be counted separately within 2 units.
            enemies[i] = Object.Instantiate(enemies[i], Play.Player.transform.position + new Vector3(60, 20 * i, 0), Quaternion.identity);
            enemies[i].SetActive(true);
        }
        play.Do("run 0.02");
        CarrotAI carrot = enemies[2].GetComponent<CarrotAI>();
        Assert.Equal((30f, 60f, 90f), (enemies[0].GetComponent<TofuAI>().health, enemies[1].GetComponent<BroccoliAI>().health, carrot.health));
        // The first drop below full health is restored to 60; the second one is left at 45.
        carrot.health = 45;
        play.Do("run 0.02");
        Assert.Equal(60, carrot.health);
        carrot.health = 45;
        play.Do("run 0.02");
        Assert.Equal(45, carrot.health);
        Vector3[] at = enemies.Select(e => e.transform.position).ToArray();
        enemies[0].GetComponent<TofuAI>().health = 0;
        enemies[1].GetComponent<BroccoliAI>().health = 0;
        carrot.health = 0;
        play.Do("run 0.02");
        // Unity's overloaded equality makes destroyed objects compare equal to null.
        Assert.All(enemies, e => Assert.True(e == null));
        int[] drops = at.Select(p => Play.Clones("xp").Count(x => Vector2.Distance(x.transform.position, p) < 2)).ToArray();
        // Tofu, broccoli and carrot must drop 1, 2 and 3 xp respectively.
        Assert.Equal(new[] { 1, 2, 3 }, drops);
    }

    [Fact]
    public void AppleHealIsCappedAtMaxHealth()
    {
        Play play = new Play().Battle();
        // Starting three below the cap, the apple's heal must stop at maxhealth and the apple must
        // be consumed.
        Movement.health = Movement.maxhealth - 3;
        GameObject apple = Play.Place("apple", 0, 0);
        play.Do("run 0.04");
        Assert.Equal(Movement.maxhealth, Movement.health);
        Assert.True(apple == null);
    }

    [Fact]
    public void HighScoreKeepsTheBestAndSaysWaveForOne()
    {
        Play play = new Play();
        // A stored best of 5 beats dying at wave 2, so the high score line keeps 5 while the
        // result text uses the singular "wave" for 1.
        PlayerPrefs.SetInt("highscore", 5);
        string shown = play.DieAtWave(2);
        Assert.Contains(" seconds and 1 wave\n", shown);
        Assert.Contains("hiscore: High Score: 5 waves", shown);
    }
}
