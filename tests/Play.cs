// Starts the game as the example does, with the statics that a new start of the program has, and plays it
// with the example's typed commands.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every test drives the same statics and active scene, so the assembly runs tests one at a time
/// </summary>
public class Play
{
    public readonly Session Session;

    public Play()
    {
        // The last test's scene runs no more: its scene load would only come at the end of the next frame
        foreach (GameObject left in Object.FindObjectsOfType<GameObject>())
        {
            left.SetActive(false);
        }
        // Statics outlive scene loads, so each goes back to its value at a fresh program start
        MainButtons.difficulty = 2;
        MainButtons.speed = 3;
        MainButtons.LowQuality = false;
        MainButtons.plays = 0;
        EnemyManager.wavetimes = 30;
        EnemyManager.waves = 0;
        NdMapGenerator.Decorations = new int[2005, 2005];
        Movement.IsUpgrading = false;
        DayNightCycleManager.time = true;
        // A test may end paused on a level-up, leaving timeScale at 0
        Time.timeScale = 1f;
        // Cleared so a best score saved by an earlier test is not shown
        PlayerPrefs.SetInt("highscore", 0);
        Input.HoldAxes(0, 0);
        Session = new Session(TextWriter.Null);
    }

    public string Do(params string[] commands)
    {
        string printed = "";
        foreach (string command in commands)
        {
            printed += Session.Do(command);
        }
        return printed;
    }

    // The settings screen, the clicks given there, then Start and the loading screen
    public Play Battle(params string[] settings)
    {
        Do("click Play", "run 1.1");
        foreach (string setting in settings)
        {
            Do("click " + setting);
        }
        Do("click Start", "run 1.5");
        Assert.Equal("Battle1", Scene);
        return this;
    }

    // With 2 s waves, lives until the given wave has come, then dies; returns the main screen that follows
    public string DieAtWave(int wave)
    {
        // Three Speed clicks give the 2 s waves that the 10 s limit below counts on
        Battle("Speed", "Speed", "Speed");
        // Defence 1000 keeps the player alive through the waves; set back to 0 so the 1000 damage
        // kills
        Movement.defence = 1000;
        RunUntil(() => EnemyManager.waves == wave, 10);
        Movement.defence = 0;
        Movement.TakeDamage(1000);
        return Do("run 0.1", "show");
    }

    public static string Scene
    {
        get { return SceneManager.GetActiveScene().name; }
    }

    public static GameObject Player
    {
        get { return GameObject.FindGameObjectsWithTag("Player")[0]; }
    }

    public static string Text(string name)
    {
        GameObject shown = GameObject.Find(name);
        return shown == null ? null : shown.GetComponent<TMP_Text>()?.text;
    }

    public static GameObject[] Clones(string name)
    {
        // Instantiate names copies with "(Clone)", so templates are not counted, and inactive
        // objects, like the last test's, are not found
        return Object.FindObjectsOfType<GameObject>().Where(o => o.name == name + "(Clone)").ToArray();
    }

    // A copy of one of the map's templates or the waves' enemies, placed as NdMapGenerator and EnemyManager place them
    public static GameObject Place(string template, float dx, float dy)
    {
        // A name neither class has as a field leaves GetField null, and the next line throws
        Component owner = typeof(NdMapGenerator).GetField(template) != null ? Object.FindObjectsOfType<NdMapGenerator>()[0] : Object.FindObjectsOfType<EnemyManager>()[0];
        GameObject original = (GameObject)owner.GetType().GetField(template).GetValue(owner);
        GameObject placed = Object.Instantiate(original, Player.transform.position + new Vector3(dx, dy, 0), Quaternion.identity);
        // A copy takes its original's active state
        placed.SetActive(true);
        return placed;
    }

    // A level-up whose first offer is the given upgrade; returns its title and clicks it
    public string Upgrade(int category, int type)
    {
        // 1000 xp forces a level-up; clearing it keeps a second one from following
        Movement.xpcount = 1000;
        Do("run 0.04");
        Movement.xpcount = 0;
        Movement.UpgradeCategory1 = category;
        Movement.UpgradeType1 = type;
        Do("run 0.02");
        string title = Text("UpTitle1");
        Do("click Upgrade1");
        return title;
    }

    // Plays frame by frame, taking the first offer at each level-up, until done
    public void RunUntil(Func<bool> done, float seconds)
    {
        // 50 frames of 0.02 s per second, clicks included: 10 s allows 500
        for (int frame = 0; frame < seconds * 50 && !done(); frame++)
        {
            Do(Time.timeScale == 0 ? "click Upgrade1" : "run 0.02");
        }
        Assert.True(done());
    }

    // Plays that many seconds of the battle's time, taking the first offer at each level-up
    public void Wait(float seconds)
    {
        // 0.001 s absorbs float drift in summed 0.02 s steps; the extra second covers frames spent
        // clicking offers
        float end = TimeManager.time + seconds - 0.001f;
        RunUntil(() => TimeManager.time >= end, seconds + 1);
    }

    // Walks with the movement axes until the player stands at the target
    public void WalkTo(Vector3 target)
    {
        // Stops at a level-up pause, or after 1000 frames whether or not the target is reached
        for (int i = 0; i < 1000 && Time.timeScale > 0; i++)
        {
            Vector3 gap = target - Player.transform.position;
            if (Math.Abs(gap.x) + Math.Abs(gap.y) < 0.1f)
            {
                break;
            }
            // Axes stay within -1..1 and shrink once closer than 1, so steps slow near the target
            float h = Math.Clamp(gap.x, -1, 1), v = Math.Clamp(gap.y, -1, 1);
            // InvariantCulture keeps '.' as the decimal point on any machine
            Do(string.Format(CultureInfo.InvariantCulture, "move {0} {1}", h, v), "run 0.02");
        }
        Do("move 0 0");
    }
}
