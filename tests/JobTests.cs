// One test a job of ../shared/jobs.md, each played through the example's scenes and commands.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Each test builds a new Play, whose constructor resets the game's statics, so the tests share
/// state and rely on running one at a time, which the assembly attribute in Play.cs sets.
/// </summary>
public class JobTests
{
    [Fact]
    public void MainScreenShowsTheMenuThenTheRunAndTheHighScore()
    {
        Play play = new Play();
        Assert.Contains("buttons: Play, UpdateInfo, Exit", play.Do("show"));
        string shown = play.DieAtWave(3);
        Assert.Contains("scene: Main Screen", shown);
        // Dying once wave 3 has begun is reported as 2 waves, the same waves - 1 rule that
        // DeathReturnsToTheMainScreen computes. The high score holds that count too.
        Assert.Contains("survived: You survived for " + TimeManager.ActualTime + " seconds and 2 waves", shown);
        Assert.Contains("gamestart: Start new adventure", shown);
        Assert.Contains("hiscore: High Score: 2 waves", shown);
    }

    [Fact]
    public void SettingsScreenCyclesItsChoicesAndLeaves()
    {
        Play play = new Play();
        play.Do("click Play", "run 0.5");
        // At 0.5 s after the click, MainScreen's x must lie strictly inside 1..3199. The NewGame
        // scene is only asserted after a further 0.6 s.
        Assert.InRange(GameObject.Find("MainScreen").transform.position.x, 1, 3199);
        play.Do("run 0.6");
        Assert.Equal("NewGame", Play.Scene);
        // From the difficulty 2 that Play sets, three clicks give Easy, Hard, then Normal again.
        // The lambda ignores i, which only counts the clicks.
        Assert.Equal(new[] { "Easy", "Hard", "Normal" }, new[] { 1, 2, 3 }.Select(i => Click(play, "Difficulty", "diff")));
        Assert.Equal(new[] { "Low Quality", "High Quality" }, new[] { 1, 2 }.Select(i => Click(play, "Quality", "quality")));
        // Play starts at speed 3 with 30 s waves. Five clicks show 25, 20, 2, 40 and 30, and each
        // time wavetimes must equal the shown number, so the cycle ends where it began.
        foreach (int seconds in new[] { 25, 20, 2, 40, 30 })
        {
            Assert.Equal(seconds + "s", Click(play, "Speed", "speedtxt"));
            Assert.Equal(seconds, EnemyManager.wavetimes);
        }
        play.Do("click Back", "run 0.02");
        Assert.Equal("Main Screen", Play.Scene);
        // UpdateInfo toggles: the first click makes UpdateNotes appear in the output, the second
        // removes it.
        Assert.Contains("UpdateNotes", play.Do("click UpdateInfo", "show"));
        Assert.DoesNotContain("UpdateNotes", play.Do("click UpdateInfo", "show"));
        // Exit is played through a Session of its own with a writer the test can read. After Exit,
        // show must print no scene line.
        StringWriter written = new StringWriter();
        new Session(written).Play(new StringReader("click Exit\nshow\n"));
        Assert.DoesNotContain("scene:", written.ToString());
    }

    /// <summary>
    /// Play.Text gives null when no object of that name is found, so a missing label fails the
    /// comparison instead of throwing.
    /// </summary>
    static string Click(Play play, string button, string text)
    {
        play.Do("click " + button);
        return Play.Text(text);
    }

    [Fact]
    public void StartResetsTheStatsThenLoadsTheBattle()
    {
        Play play = new Play();
        // One Difficulty click lands on Easy (see the cycle above), so the health of 120 and regen
        // of 1.1 checked below are the values Start sets for it.
        play.Do("click Play", "run 1.1", "click Difficulty");
        // Set to 99 so that the later check of 10 shows Start writes it afresh rather than keeping
        // the last run's value.
        AttackController.OrbitDamage = 99;
        play.Do("click Start", "run 0.02");
        Assert.Equal("Loading", Play.Scene);
        Assert.Equal(120, Movement.health);
        Assert.Equal(1.1f, Movement.regen, 3);
        Assert.Equal(10, AttackController.OrbitDamage);
        // The loading text is sampled about every quarter second (0.28 s, then 0.26 s twice) and
        // goes two dots, three dots, one dot.
        string[] texts = new string[3];
        for (int i = 0; i < 3; i++)
        {
            play.Do(i == 0 ? "run 0.28" : "run 0.26");
            texts[i] = Play.Text("Loading");
        }
        Assert.Equal(new[] { "Loading..", "Loading...", "Loading." }, texts);
        Assert.Equal("Loading", Play.Scene);
        // Battle1 is active 0.02 + 0.28 + 0.26 + 0.26 + 0.54 = 1.36 s after the Start click.
        play.Do("run 0.54");
        Assert.Equal("Battle1", Play.Scene);
    }

    [Fact]
    public void MapIsWalledAndFillsFreeCells()
    {
        Play play = new Play().Battle();
        Assert.Equal(188, Play.Clones("wall").Length);
        Assert.Equal(648, Play.Clones("verticalwall").Length);
        Assert.True(Math.Abs(Play.Clones("egg1").Single().transform.position.x) >= 150);
        // 73 barrels in all, of which 1 to 20 are barrel2.
        Assert.Equal(73, Play.Clones("barrel").Length + Play.Clones("barrel2").Length);
        Assert.InRange(Play.Clones("barrel2").Length, 1, 20);
        Assert.Equal(181, new[] { "stone1", "stone2", "stone3", "stone4" }.Sum(n => Play.Clones(n).Length));
        string[] decorations = { "barrel", "barrel2", "stone1", "stone2", "stone3", "stone4", "mushroom1", "mushroom2", "mushroom3", "grass1", "grass2", "grass3", "grass4", "smallgrass1", "smallgrass2", "smallgrass3", "leaf1", "leaf2", "apple" };
        GameObject[] placed = decorations.SelectMany(Play.Clones).ToArray();
        Vector3 player = Play.Player.transform.position;
        // Adding the player's position and removing duplicate (x, y) pairs leaves one more point
        // than there are decorations. So no two decorations share a point, and none stands where
        // the player does.
        Assert.Equal(placed.Length, placed.Select(o => (o.transform.position.x, o.transform.position.y)).Append((player.x, player.y)).Distinct().Count() - 1);
        // Decorations is indexed with an offset of 1000 on both axes, after the int cast truncates
        // toward zero: x = -3.5 becomes -3 and reads row 997. All but one placed object must find
        // a 1 in its cell.
        Assert.Equal(placed.Length - 1, placed.Count(o => NdMapGenerator.Decorations[(int)o.transform.position.x + 1000, (int)o.transform.position.y + 1000] == 1));
        Assert.Contains(placed, o => o.transform.localScale.x < 0);
        Assert.Equal(16, Play.Clones("apple").Length);
        // A 17th apple must appear within 31 s of play.
        play.RunUntil(() => Play.Clones("apple").Length == 17, 31);
    }

    [Fact]
    public void PlayerMovesAndDashes()
    {
        Play play = new Play().Battle();
        Vector3 start = Play.Player.transform.position;
        play.Do("move 1 0", "run 1");
        // One second of input to the right moves the player 10 units.
        Assert.Equal(start.x + 10, Play.Player.transform.position.x, 0.01);
        Vector3 camera = GameObject.Find("Camera").transform.position;
        // The camera takes the player's x and stays at z = -5.
        Assert.Equal((Play.Player.transform.position.x, -5f), (camera.x, camera.z));
        Vector3 before = Play.Player.transform.position;
        play.Do("move 1 1", "run 1");
        // Diagonal input still covers 10 units in a second, to two decimal places.
        Assert.Equal(10, Vector3.Distance(before, Play.Player.transform.position), 2);
        Assert.True(GameObject.Find("PlayerBack").activeSelf);
        before = Play.Player.transform.position;
        // With Space the same second covers 12 units, within 0.25, instead of 10. DashSensor and
        // PlayerBack are gone right after the dash.
        play.Do("move 1 0", "press Space", "run 1");
        Assert.Equal(12, Play.Player.transform.position.x - before.x, 0.25);
        Assert.Null(GameObject.Find("DashSensor"));
        Assert.Null(GameObject.Find("PlayerBack"));
        play.Do("run 2.3");
        // DashSensor exists again after a further 2.3 s.
        Assert.NotNull(GameObject.Find("DashSensor"));
    }

    [Fact]
    public void HealthRegeneratesHealsAndEatsApples()
    {
        Play play = new Play().Battle();
        Movement.TakeDamage(30);
        play.Wait(2);
        // From the 100 health shown at the start, 30 damage and 2 s of play leave 71 to 72, so 1
        // to 2 was regained.
        Assert.InRange(Movement.health, 71, 72);
        // Regen is cut to 0.01 so that the gain checked below comes from the C presses. The
        // particles object is checked half a second after the first press.
        Movement.regen = 0.01f;
        play.Wait(1);
        float health = Movement.health;
        play.Do("press C");
        play.Wait(0.5f);
        Assert.True(GameObject.Find("HealthGainParticlesActive").activeSelf);
        play.Wait(1.2f);
        play.Do("press C");
        play.Wait(1);
        // Two presses of C, 1.7 s apart, raise health by exactly 10 in all.
        Assert.Equal(health + 10, Movement.health);
        GameObject apple = Play.Place("apple", 3, 0);
        play.Do("move 1 0");
        play.RunUntil(() => apple == null, 1);
        // An apple placed 3 units ahead is taken within a second of walking right. It adds
        // maxhealth / 10, rounded, on top of the earlier 10.
        Assert.Equal(health + 10 + Mathf.Round(Movement.maxhealth / 10), Movement.health);
    }

    [Fact]
    public void HudShowsStatsAndBars()
    {
        Play play = new Play().Battle();
        string shown = play.Do("show");
        foreach (string line in new[] { "HpDisplay: 100", "XpDisplay: Xp: 0/10", "LevelDisplay: 1", "FPSDisplay: 50 fps" })
        {
            Assert.Contains(line, shown);
        }
        Movement.health = 25;
        Movement.xpcount = 5;
        play.Do("run 0.02");
        // Health 25 fills a quarter of the bar and xp 5 fills half, given the maximum of 100 and
        // the threshold of 10 shown above.
        Assert.Equal(0.25f, GameObject.Find("HpBarfill").transform.localScale.x, 0.02);
        Assert.Equal(0.5f, GameObject.Find("XpFill").transform.localScale.x, 0.01);
        shown = play.Do("click Info", "run 0.02", "show");
        Assert.Contains("FullDisplay: Fire Ring Size: 1", shown);
        Assert.Contains("StatDisplay: Speed: 10m/s", shown);
        // Info toggles: a second click removes FullDisplay from the output.
        Assert.DoesNotContain("FullDisplay", play.Do("click Info", "show"));
    }

    [Fact]
    public void XpFromABrokenBarrelLevelsUp()
    {
        Play play = new Play().Battle();
        GameObject barrel = Play.Place("barrel", 2, 0.5f);
        // The barrel at (2, 0.5) must be gone within 12 s. Every xp piece it dropped is then
        // walked to.
        play.RunUntil(() => barrel == null, 12);
        int level = Movement.LevelCounter, threshold = Threshold();
        foreach (GameObject xp in Play.Clones("xp").Concat(Play.Clones("bigxp")).ToArray())
        {
            // A piece taken on the way to an earlier one already compares equal to null and is
            // skipped.
            if (xp != null)
            {
                play.WalkTo(xp.transform.position);
            }
        }
        play.Do("run 0.1");
        Assert.Equal((level + 1).ToString(), Play.Text("LevelDisplay"));
        // The level-up stops time at scale 0, plays LevelUP, offers three different titles and
        // hides Pause. The xp threshold must also be higher than before.
        Assert.Equal(0, Time.timeScale);
        Assert.Matches("playing: .*LevelUP", play.Do("show"));
        Assert.Equal(3, new[] { "UpTitle1", "UpTitle2", "UpTitle3" }.Select(Play.Text).Distinct().Count());
        Assert.Null(GameObject.Find("Pause"));
        Assert.True(Threshold() > threshold);
    }

    /// <summary>
    /// Reads the number after the slash in a text such as "Xp: 0/10", that is, the xp the next
    /// level needs.
    /// </summary>
    static int Threshold()
    {
        return int.Parse(Play.Text("XpDisplay").Split('/')[1]);
    }

    [Fact]
    public void ClickedUpgradeIsAppliedAndTheRunGoesOn()
    {
        Play play = new Play().Battle();
        // Offer (1, 2) is Speed. Taking it raises speed from 10 to 10.2 and counts 1 in upg[1, 2].
        // Clicking it removes the offer, brings back Pause and resumes time.
        Assert.Equal("Speed", play.Upgrade(1, 2));
        Assert.Equal(10.2f, Movement.speed, 3);
        Assert.Equal(1, Upgrading.upg[1, 2]);
        Assert.Null(GameObject.Find("Upgrade1"));
        Assert.NotNull(GameObject.Find("Pause"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void OrbHitsWhatItPassesAndGrowsInNumber()
    {
        Play play = new Play().Battle();
        GameObject barrel = Play.Place("barrel", 2, 0.5f);
        BarrelAI ai = barrel.GetComponent<BarrelAI>();
        play.RunUntil(() => ai.health < 50, 2);
        // The orb takes 10 from the barrel's 50 at each hit, one or two hits within 2 s, and the
        // hit barrel is drawn at alpha 0.7.
        Assert.Contains(ai.health, new[] { 40f, 30f });
        Assert.Equal(0.7f, barrel.GetComponent<Renderer>().material.color.a);
        play.Upgrade(2, 4);
        play.Do("run 0.02");
        // Each (2, 4) upgrade swaps the orb object for the next name, Orb1 to Orb2, then Orb2 to
        // Orb3.
        Assert.Equal((false, true), (GameObject.Find("Orb1") != null, GameObject.Find("Orb2") != null));
        play.Upgrade(2, 4);
        play.Do("run 0.02");
        Assert.Equal((false, true), (GameObject.Find("Orb2") != null, GameObject.Find("Orb3") != null));
    }

    [Fact]
    public void DaggersFlyOutInPulses()
    {
        Play play = new Play().Battle();
        Assert.Equal("UNLOCK DAGGERS", play.Upgrade(3, 1));
        play.RunUntil(() => Play.Clones("dagger").Length > 0, 1);
        float x = Play.Player.transform.position.x;
        GameObject barrel = Play.Place("barrel", 6, 0);
        CarrotAI carrot = Play.Place("carrot", 6, 0).GetComponent<CarrotAI>();
        carrot.health = 1000;
        play.Do("run 0.3");
        // After 0.3 s three daggers are out, all more than 1.3 units to the right of where the
        // player stood. Barrel and carrot each lose 3 per hit, for one to four hits.
        Assert.Equal(3, Play.Clones("dagger").Length);
        Assert.All(Play.Clones("dagger"), d => Assert.True(d.transform.position.x > x + 1.3f));
        Assert.Contains(barrel.GetComponent<BarrelAI>().health, new[] { 47f, 44f, 41f, 38f });
        Assert.Contains(carrot.health, new[] { 997f, 994f, 991f, 988f });
        // With upg[3, 5] at 4, the test waits for the current pulse to clear and the next one to
        // begin, which must hold 8 daggers.
        Upgrading.upg[3, 5] = 4;
        play.RunUntil(() => Play.Clones("dagger").Length == 0, 3);
        play.RunUntil(() => Play.Clones("dagger").Length > 0, 3);
        Assert.Equal(8, Play.Clones("dagger").Length);
    }

    [Fact]
    public void PowerShotFiresAndHits()
    {
        Play play = new Play().Battle();
        Assert.Equal("UNLOCK POWERSHOT", play.Upgrade(4, 1));
        play.RunUntil(() => Play.Clones("shot").Length > 0, 1);
        GameObject shot = Play.Clones("shot").Single();
        // Place adds the player's position, so the point 4 units along the shot's up direction is
        // taken relative to the player. The carrot goes twice as far out.
        Vector3 ahead = shot.transform.position + shot.transform.up * 4 - Play.Player.transform.position;
        GameObject barrel = Play.Place("barrel", ahead.x, ahead.y);
        CarrotAI carrot = Play.Place("carrot", 2 * ahead.x, 2 * ahead.y).GetComponent<CarrotAI>();
        carrot.health = 1000;
        play.Do("run 0.3");
        // After 0.3 s the barrel is either gone or down 28, to 22. The carrot loses 28 or 56.
        Assert.True(barrel == null || barrel.GetComponent<BarrelAI>().health == 22);
        play.RunUntil(() => carrot.health < 1000, 0.5f);
        Assert.Contains(carrot.health, new[] { 972f, 944f });
    }

    [Fact]
    public void LavaRainFallsNearThePlayer()
    {
        Play play = new Play().Battle();
        Assert.Equal("UNLOCK LAVA RAIN", play.Upgrade(5, 1));
        play.RunUntil(() => Play.Clones("LavaRain").Length > 0, 1);
        GameObject[] drops = Play.Clones("LavaRain");
        Vector3 player = Play.Player.transform.position;
        // Four drops come, each between -17.5 and 30 units across and 9 to 12 units above the
        // player.
        Assert.Equal(4, drops.Length);
        Assert.All(drops, d => Assert.InRange(d.transform.position.x - player.x, -17.5f, 30));
        Assert.All(drops, d => Assert.InRange(d.transform.position.y - player.y, 9, 12));
        // The barrel goes 3 units along the first drop's up direction, and the carrot at the
        // second drop. In 0.4 s the barrel loses a nonzero multiple of 0.5, and the carrot 0.5 to
        // 5.
        Vector3 below = drops[0].transform.position + drops[0].transform.up * 3 - player;
        BarrelAI barrel = Play.Place("barrel", below.x, below.y).GetComponent<BarrelAI>();
        CarrotAI carrot = Play.Place("carrot", drops[1].transform.position.x - player.x, drops[1].transform.position.y - player.y).GetComponent<CarrotAI>();
        carrot.health = 1000;
        play.Do("run 0.4");
        Assert.True(barrel.health < 50 && (50 - barrel.health) % 0.5f == 0);
        Assert.InRange(1000 - carrot.health, 0.5f, 5);
    }

    [Fact]
    public void FireRingFollowsAndBurnsWhatIsInside()
    {
        Play play = new Play().Battle();
        Assert.Equal("UNLOCK FIRE RING", play.Upgrade(7, 1));
        // With crit chance 0 the damage is exact. In 1 s barrel, tofu and carrot inside the ring
        // each lose the same amount, at least 6 and a multiple of 1.5.
        Movement.critchance = 0;
        BarrelAI barrel = Play.Place("barrel", 0, 0).GetComponent<BarrelAI>();
        TofuAI tofu = Play.Place("tofu", 0, 0).GetComponent<TofuAI>();
        CarrotAI carrot = Play.Place("carrot", 0, 0).GetComponent<CarrotAI>();
        carrot.health = 1000;
        play.Do("run 1");
        Assert.True(50 - barrel.health >= 6 && (50 - barrel.health) % 1.5f == 0);
        Assert.Equal((50 - barrel.health, 50 - barrel.health), (20 - tofu.health, 1000 - carrot.health));
        play.Do("move 1 0", "run 0.5");
        Vector3 ring = GameObject.Find("pulse").transform.position;
        // While the player walks, the pulse stays at an offset of +0.05 on x and -0.45 on y from
        // the player.
        Assert.Equal(Play.Player.transform.position.x + 0.05f, ring.x, 3);
        Assert.Equal(Play.Player.transform.position.y - 0.45f, ring.y, 3);
    }

    [Fact]
    public void WavesBringEnemiesThatChaseAndHit()
    {
        Play play = new Play().Battle();
        play.Do("run 2.1");
        // At 2.1 s the wave display shows the 30 s countdown set by Play's wavetimes. Wave 1 must
        // begin within 30 s.
        Assert.Equal("You have 30 seconds. Prepare!", Play.Text("wavedisplay"));
        play.RunUntil(() => EnemyManager.waves == 1, 30);
        play.Do("run 0.02");
        Assert.Equal("Wave 1", Play.Text("wavedisplay"));
        GameObject tofu = Play.Clones("tofu")[0];
        float distance = Vector3.Distance(tofu.transform.position, Play.Player.transform.position);
        // The first tofu appears at least 24 units away and closes about 6 units in a second,
        // checked to one decimal place.
        Assert.True(distance >= 24);
        play.Do("run 1");
        Assert.Equal(distance - 6, Vector3.Distance(tofu.transform.position, Play.Player.transform.position), 1);
        // Its x scale must have the opposite sign to the player's x offset from it. The player
        // must then lose health within 20 s.
        Assert.True(tofu.transform.localScale.x * (Play.Player.transform.position.x - tofu.transform.position.x) < 0);
        play.RunUntil(() => Movement.health < Movement.maxhealth, 20);
    }

    [Fact]
    public void BarrelsBreakIntoXp()
    {
        Play play = new Play().Battle();
        // Level is set to 10 before the breaks. Then a barrel at +10 and a barrel2 at -10 are each
        // brought to 0 health.
        Movement.LevelCounter = 10;
        GameObject barrel = Play.Place("barrel", 10, 0), golden = Play.Place("barrel2", -10, 0);
        barrel.GetComponent<BarrelAI>().health = 0;
        golden.GetComponent<RareBarrelAI>().health = 0;
        string shown = play.Do("run 0.02", "show");
        Assert.True(barrel == null && golden == null);
        Assert.Matches("playing: .*BarrelDestroy.*BarrelDestroy", shown);
        // Xp near +10 must total 7 to 10, and near -10, 42 to 51.
        Assert.InRange(Xp(Play.Player.transform.position.x + 10), 7, 10);
        Assert.InRange(Xp(Play.Player.transform.position.x - 10), 42, 51);
    }

    // The xp lying round x, big xp counting five
    static int Xp(float x)
    {
        // Only the x distance is measured, within 2 units; y is not checked.
        return Play.Clones("xp").Count(o => Math.Abs(o.transform.position.x - x) < 2) + 5 * Play.Clones("bigxp").Count(o => Math.Abs(o.transform.position.x - x) < 2);
    }

    [Fact]
    public void DayTurnsToNightAndBack()
    {
        // Three Speed clicks give 2 s waves. Defence 1000 is kept for the long run and dropped to
        // 0 only before the final 1000 damage.
        Play play = new Play().Battle("Speed", "Speed", "Speed");
        Movement.defence = 1000;
        play.Do("run 1");
        Assert.True(GameObject.Find("sun").transform.position.x < 2000);
        play.RunUntil(() => !DayNightCycleManager.time, 16);
        play.RunUntil(() => Light("map").intensity < 0.11f && Light("Sun").color.a == 0, 7);
        // At night the map light falls under 0.11, and Sun goes transparent black at intensity 3.
        // By day the map light rises above 0.59, and Sun gets g = b = 1 at intensity 0.5.
        Assert.Equal((0f, 0f, 0f, 3f), (Light("Sun").color.g, Light("Sun").color.b, Light("Sun").color.a, Light("Sun").intensity));
        play.RunUntil(() => DayNightCycleManager.time, 15);
        play.RunUntil(() => Light("map").intensity > 0.59f, 7);
        Assert.Equal((1f, 1f, 0.5f), (Light("Sun").color.g, Light("Sun").color.b, Light("Sun").intensity));
        // A run that ends at night: the next one starts by day
        play.RunUntil(() => !DayNightCycleManager.time, 21);
        Movement.defence = 0;
        Movement.TakeDamage(1000);
        play.Do("run 0.1");
        play.Battle();
        // After dying at night and starting a new battle, time must be day again.
        Assert.True(DayNightCycleManager.time);
    }

    static UnityEngine.Rendering.Universal.Light2D Light(string name)
    {
        return GameObject.Find(name).GetComponent<UnityEngine.Rendering.Universal.Light2D>();
    }

    [Fact]
    public void TimerCountsWholeSeconds()
    {
        Play play = new Play().Battle();
        float start = TimeManager.time;
        play.Do("run 2.5");
        // The display truncates: a start of 3.7 s plus 2.5 s is 6.2 and shows "6".
        Assert.Equal(((int)(start + 2.5f)).ToString(), Play.Text("TimeDisplay"));
    }

    [Fact]
    public void UnlockedAttacksGetTheirIcons()
    {
        Play play = new Play().Battle();
        float orb = GameObject.Find("OrbIcon").transform.position.x;
        play.Upgrade(7, 1);
        play.Upgrade(3, 1);
        play.Upgrade(3, 2);
        play.Do("run 0.02");
        // Unlocked icons step 1920 / 25.5, about 75.29, to the right of the orb icon, in unlock
        // order: fire ring first, then daggers.
        Assert.Equal(orb + 1920 / 25.5f, GameObject.Find("FireRingIcon").transform.position.x, 3);
        Assert.Equal(orb + 2 * 1920 / 25.5f, GameObject.Find("DaggerIcon").transform.position.x, 3);
        // Daggers were upgraded twice (3, 1 and 3, 2), so their text is 2. ShotIcon is absent
        // because power shot was never unlocked.
        Assert.Equal(("2", "1", "1"), (Play.Text("DaggerText"), Play.Text("FireRingText"), Play.Text("OrbText")));
        Assert.Null(GameObject.Find("ShotIcon"));
    }

    [Fact]
    public void PauseStopsTimeAndCloseLeaves()
    {
        Play play = new Play().Battle();
        // Pausing stops time, shows the survived line, plays Select and adds BackgroundBlack.
        string shown = play.Do("click Pause", "run 0.02", "show");
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("survived: You survived for", shown);
        Assert.Matches("playing: .*Select", shown);
        Assert.NotNull(GameObject.Find("BackgroundBlack"));
        // A second click on Pause resumes time and removes PauseAura.
        play.Do("click Pause");
        Assert.Equal(1, Time.timeScale);
        Assert.Null(GameObject.Find("PauseAura"));
        // Close from the pause menu goes to the main screen with the time scale back at 1.
        play.Do("click Pause", "click Close", "run 0.02");
        Assert.Equal("Main Screen", Play.Scene);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void DeathReturnsToTheMainScreen()
    {
        Play play = new Play().Battle("Speed", "Speed", "Speed");
        play.RunUntil(() => Play.Scene == "Main Screen", 60);
        string shown = play.Do("run 0.02", "show");
        // Waves survived is the current wave minus one, never below 0, and 1 takes the singular
        // "wave".
        int waves = Math.Max(0, EnemyManager.waves - 1);
        Assert.Contains("survived: You survived for " + TimeManager.ActualTime + " seconds and " + waves + (waves == 1 ? " wave" : " waves"), shown);
        Assert.Contains("hiscore: High Score: " + waves, shown);
    }

    [Fact]
    public void SoundPlaysWhereItHappensThenGoes()
    {
        Play play = new Play().Battle();
        // With xprange 3, one xp spawned on the player is picked up within a second.
        Movement.xprange = 3;
        Movement.SpawnXP(1, Play.Player.transform.position);
        GameObject xp = Play.Clones("xp").Single();
        play.RunUntil(() => xp == null, 1);
        AudioSource source = Object.FindObjectsOfType<AudioSource>().Single(s => s.clip != null && s.clip.name == "XpPickup");
        Assert.True(source.isPlaying);
        Assert.Equal(0.2f, source.volume);
        // The pickup sound plays at volume 0.2 within 1.6 units of the player. Its source is gone
        // 0.5 s later.
        Assert.True(Vector3.Distance(source.transform.position, Play.Player.transform.position) < 1.6f);
        play.Do("run 0.5");
        Assert.True(source == null);
    }

    [Fact]
    public void DiscordShowsThePlayer()
    {
        // Console.Error is redirected while the battle starts to catch "Discord status set!". The
        // finally block restores the error stream even if Battle's assertion fails.
        StringWriter log = new StringWriter();
        TextWriter error = Console.Error;
        Console.SetError(log);
        try
        {
            new Play().Battle();
        }
        finally
        {
            Console.SetError(error);
        }
        DiscordController discord = Object.FindObjectsOfType<DiscordController>()[0];
        // The stub ActivityManager keeps the last activity given, so the state can be read back
        // here.
        Assert.Equal("Playing Singleplayer", discord.discord.GetActivityManager().Activity.State);
        Assert.Contains("Discord status set!", log.ToString());
    }

    [Fact]
    public void LowQualityMakesLessAndLoadsFaster()
    {
        Play play = new Play();
        // With low quality, Battle1 is already active 0.84 s after Start, against 1.36 s in
        // StartResetsTheStatsThenLoadsTheBattle.
        play.Do("click Play", "run 1.1", "click Quality", "click Start", "run 0.84");
        Assert.Equal("Battle1", Play.Scene);
        string shown = play.Do("run 0.1", "show");
        // Low quality gives 46 stones against 181, 576 grass and leaves, and no mirrored clones
        // except tofu.
        Assert.Equal(46, new[] { "stone1", "stone2", "stone3", "stone4" }.Sum(n => Play.Clones(n).Length));
        Assert.Equal(576, new[] { "grass1", "grass2", "grass3", "grass4", "smallgrass1", "smallgrass2", "smallgrass3", "leaf1", "leaf2" }.Sum(n => Play.Clones(n).Length));
        Assert.DoesNotContain(Object.FindObjectsOfType<GameObject>(), o => o.transform.localScale.x < 0 && o.name.EndsWith("(Clone)") && !o.name.StartsWith("tofu"));
        // HP and xp texts and both unfill bars are absent.
        Assert.DoesNotContain("HpDisplay", shown);
        Assert.DoesNotContain("XpDisplay", shown);
        Assert.Null(GameObject.Find("XpUnFill"));
        Assert.Null(GameObject.Find("HpBarUnfill"));
    }
}
