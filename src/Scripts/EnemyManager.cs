/*
 * Spawns waves of enemies around the player. A wave starts when TimeManager.ActualTime reaches the
 * next multiple of wavetimes. Scene objects for tofu, broccoli and carrot act as templates: they
 * are hidden in Start, and clones are activated. Each wave bumps the static wave counter, grows a
 * running enemy total, trickles enemies in over about 16 steps, then spawns a burst and some
 * carrots. EnemyType picks between tofu and broccoli with weights that shift toward broccoli as
 * waves rise. The wave label fades in and out through alpha loops on its face colour.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class EnemyManager : MonoBehaviour
{
    public GameObject player;
    public GameObject broccoli;
    public GameObject tofu;
    public GameObject carrot;
    /// <summary>
    /// Shared with Button, MainButtons and DayNightCycleManager; MainButtons.StartGame resets it to
    /// 0 for each run.
    /// </summary>
    public static int waves = 0;
    public TMP_Text wavedisplay;
    /// <summary>
    /// Seconds between waves, set from the menu by MainButtons.SwitchSpeed; it also scales every
    /// day/night timing.
    /// </summary>
    public static int wavetimes = 30;
    bool DidTutorialEnd;
    public List<System.Tuple<float, GameObject>> EnemyChances = new List<System.Tuple<float, GameObject>>();

    /// <summary>
    /// Running enemy budget that grows each wave and is capped at 110.
    /// </summary>
    public int enemies;
    /// <summary>
    /// The ActualTime value that triggers the next wave; the first wave comes at wavetimes seconds.
    /// </summary>
    int addtime;
    public void Start()
    {
        addtime = wavetimes;
        // Templates stay inactive so they never act themselves; every spawn is an activated clone.
        broccoli.SetActive(false);
        tofu.SetActive(false);
        carrot.SetActive(false);
        wavedisplay.SetText("");
        // The integer overload excludes the upper bound, so the start is 4, 5 or 6.
        enemies = Random.Range(4, 7);
        StartCoroutine(DisplayWave());
    }
    public IEnumerator DisplayWave()
    {
        yield return new WaitForSeconds(2f);
        Color WaveColor = wavedisplay.faceColor;
        WaveColor.a = 0;
        wavedisplay.faceColor = WaveColor;
        wavedisplay.SetText("You have " + wavetimes + " seconds. Prepare!");
        // Eleven pulses. Alpha climbs to 1 and falls to 0.25 in 0.01 steps, each waiting at least
        // 0.008 s, so the real speed depends on frame rate.
        for (int i = 0; i < 11; i++)
        {
            while (WaveColor.a < 1)
            {
                WaveColor.a += 0.01f;
                wavedisplay.faceColor = WaveColor;
                yield return new WaitForSeconds(0.008f);
            }
            while (WaveColor.a > 0.25f)
            {
                WaveColor.a -= 0.01f;
                wavedisplay.faceColor = WaveColor;
                yield return new WaitForSeconds(0.008f);
            }
        }
        while (WaveColor.a > 0)
        {
            WaveColor.a -= 0.01f;
            wavedisplay.faceColor = WaveColor;
            yield return new WaitForSeconds(0.008f);
        }
        WaveColor.a = 0;
        wavedisplay.faceColor = WaveColor;
    }
    /// <summary>
    /// Starts from the label's current alpha and pulses six times, then fades fully out.
    /// </summary>
    public IEnumerator FlickWaves()
    {
        Color WaveColor = wavedisplay.faceColor;
        for (int i = 0; i < 6; i++)
        {
            while (WaveColor.a < 1)
            {
                WaveColor.a += 0.01f;
                wavedisplay.faceColor = WaveColor;
                yield return new WaitForSeconds(0.008f);
            }
            while (WaveColor.a > 0.25f)
            {
                WaveColor.a -= 0.01f;
                wavedisplay.faceColor = WaveColor;
                yield return new WaitForSeconds(0.008f);
            }
        }
        while (WaveColor.a > 0)
        {
            WaveColor.a -= 0.01f;
            wavedisplay.faceColor = WaveColor;
            yield return new WaitForSeconds(0.008f);
        }
    }
    public void Update()
    {
        // After the first wave the label is rewritten every frame with the wave number, so
        // FlickWaves only changes its alpha.
        if (DidTutorialEnd == true)
        {
            wavedisplay.SetText("Wave " + waves);
        }
        // Advancing addtime right away means the same integer second, held over many frames,
        // triggers only one wave.
        if (TimeManager.ActualTime == addtime)
        {
            StartCoroutine(FlickWaves());
            DidTutorialEnd = true;
            addtime += wavetimes;
            StartCoroutine(SpawnWave());
        }
    }
    IEnumerator SpawnWave()
    {
        // Incremented first, so the burst and carrot counts below use the new wave number.
        waves++;
        {
            GameObject Enemy = Instantiate(tofu, EnemyPos(), player.transform.rotation);
            Enemy.SetActive(true);
            // Roll 1..10: 7 to 10 adds 1 (40%), 4 to 6 adds 2 (30%), 2 to 3 adds 3 (20%), and 1
            // adds nothing (10%).
            int randomnum = Random.Range(1, 11);
            if (randomnum >= 7)
            {
                enemies++;
            }
            else if (randomnum >= 4)
            {
                enemies += 2;
            }
            else if (randomnum >= 2)
            {
                enemies += 3;
            }
            enemies = Mathf.Min(110, enemies);
            // curr ends as the budget left after the trickle, and the burst size is based on it.
            int curr = enemies;
            // Runs 16 times, waiting wavetimes/30 seconds each, which is 1 s at wavetimes 30.
            for (int times = 15; times >= 0; times--)
            {
                int minus;
                // Gives enemies/18 or one more. For example, 40 gives 2 or 3, and anything under
                // 18 gives 0 or 1.
                minus = Random.Range(enemies / 18, enemies / 18 + 2);
                if (minus <= 0)
                {
                    minus = 0;
                }
                else
                {
                    curr -= minus;
                }
                for (int minus2 = 1; minus2 <= minus; minus2++)
                {
                    Enemy = Instantiate(EnemyType(), EnemyPos(), player.transform.rotation);
                    Enemy.SetActive(true);
                }
                Enemy.SetActive(true);
                yield return new WaitForSeconds(wavetimes / 30f);
            }
            yield return new WaitForSeconds(2.5f);

            // 3 or 4, doubled at night to 6 or 8.
            int final = Random.Range(3, 5);
            if (DayNightCycleManager.time == false)
            {
                final *= 2;
            }
            // Spawns one less than min(60+final, curr+waves+final) and pauses 0.15 s on every
            // fifth. For example, curr 30, waves 3 and final 4 give a limit of 37, so 36 enemies
            // with 7 pauses.
            for (int i = 1; i < Mathf.Min(60 + final, curr + waves + final); i++)
            {
                if (i % 5 == 0)
                {
                    yield return new WaitForSeconds(0.15f);
                }
                Enemy = Instantiate(EnemyType(), EnemyPos(), player.transform.rotation);
                Enemy.SetActive(true);
            }
            yield return new WaitForSeconds(0.3f);
            // Integer division: 1 carrot for waves 1 to 19, 2 for waves 20 to 39, and so on.
            for (int i = 1; i <= (waves + 20) / 20; i++)
            {
                Enemy = Instantiate(carrot, EnemyPos(), player.transform.rotation);
                Enemy.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Rejection sampling. The start point is the player's own position at distance 0, so the loop
    /// runs at least once. It then redraws offsets in an 80 by 60 box until the point is at least
    /// 25 units away, with z kept at 0.
    /// </summary>
    Vector3 EnemyPos()
    {
        Vector3 spawnpos = new Vector3(player.transform.position.x, player.transform.position.y, 0);
        while (Vector3.Distance(player.transform.position, spawnpos) < 25)
        {
            float spawnposx = Random.Range(-40f, 40f);
            float spawnposy = Random.Range(-30f, 30f);
            spawnpos.x = spawnposx + player.transform.position.x;
            spawnpos.y = spawnposy + player.transform.position.y;
        }
        return spawnpos;
    }
    GameObject EnemyType()
    {
        // The weights always total 100. At wave 10 tofu is 80 and broccoli 20. From wave 45 on
        // they stay at 10 and 90.
        float tofu = Mathf.Max(100 - waves*2, 10);
        float broc = Mathf.Min(waves*2, 90);
        if (EnemyChances.Count > 0)
        {
            EnemyChances.Clear();
        }
        EnemyChances.Add(System.Tuple.Create(tofu, this.tofu));
        EnemyChances.Add(System.Tuple.Create(broc, this.broccoli));
        // Sorting so that we end up with the lowest chances first
        EnemyChances.Sort((first, second) => first.Item1.CompareTo(second.Item1));
        // These odds must add to 100, or there will be trouble
        float randomnum = Random.Range(1, 101);
        // The roll uses the integer overload, so it is a whole number from 1 to 100. Cumulative
        // sums pick the entry, so at wave 10 a roll of 20 or less gives broccoli and anything
        // higher gives tofu.
        float prev = 0;
        for (int i = 0; i < EnemyChances.Count; i++)
        {
            prev += EnemyChances[i].Item1;
            if (randomnum <= prev)
            {
                return EnemyChances[i].Item2;
            }
        }
        Debug.Log(randomnum + 10 + prev);
        return null;
    }
}
