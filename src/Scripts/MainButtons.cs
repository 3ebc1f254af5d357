/*
 * Handles the main menu and its settings. Static fields keep difficulty, quality, wave speed and
 * play count across scene loads. StartGame rewrites every gameplay static on Movement,
 * AttackController, Upgrading, TimeManager, EnemyManager and DayNightCycleManager, then loads the
 * Loading scene. Start shows the previous run's summary once a game has been played.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using DG.Tweening;

public class MainButtons : MonoBehaviour
{
    /// <summary>
    /// Above 0 once any game has started, which Start uses to show the summary and relabel the
    /// start button.
    /// </summary>
    public static int plays = 0;
    public static bool LowQuality = false;
    public GameObject UpdateInfo1;
    public GameObject MainScreen;
    /// <summary>
    /// A higher value is easier: 3 Easy, 2 Normal, 1 Hard. It feeds the health and regen formulas
    /// in StartGame.
    /// </summary>
    public static float difficulty = 2; // 2 is normal
    /// <summary>
    /// Maps to EnemyManager.wavetimes as 0→2, 1→20, 2→25, 3→30, 4→40.
    /// </summary>
    public static float speed = 3; // 3 is normal (how long a wave takes)
    public TMP_Text gamestart;
    public TMP_Text diff;
    public TMP_Text quality;
    public TMP_Text speedtxt;
    public TMP_Text survived;
    private void Start()
    {
        Cursor.visible = true;
        if (plays > 0)
        {
            if (EnemyManager.waves != 2)
            {
                survived.SetText("You survived for " + TimeManager.ActualTime + " seconds and " + Mathf.Max(0, EnemyManager.waves - 1) + " waves");
            }
            else
            {
                survived.SetText("You survived for " + TimeManager.ActualTime + " seconds and " + Mathf.Max(0, EnemyManager.waves - 1) + " wave");
            }
        }
        // SwitchDif cycles through three values, so three calls return the same difficulty while
        // refreshing its label: 2→3→1→2 ends on "Normal". The two SwitchQuality calls do the same
        // for quality.
        SwitchDif();
        SwitchDif();
        SwitchDif();
        SwitchQuality();
        SwitchQuality();
        if (plays > 0)
        {
            gamestart.SetText("Start new adventure");
            gamestart.fontSize = 15;
        }
    }
    public void StartGame()
    {
        plays++;
        Movement.speed = 10;
        // Health is 60+20·difficulty: Hard 80, Normal 100, Easy 120. Regen below is 0.9, 1.0 or
        // 1.1.
        Movement.health = 60 + (difficulty * 20);
        Movement.maxhealth = 60 + (difficulty * 20);
        Movement.critmultiplier = 2;
        Movement.critchance = 1;
        Movement.regen = 0.8f + (difficulty/10);
        Movement.defence = 0;
        Movement.xprange = 1.5f;
        XpAI.xpspeed = 10;
        Upgrading.MakeArrayZero();
        // This is where we set the initial stats for all of the attacks
        AttackController.DaggerDirection = 0;
        AttackController.DaggerLevel = 0;
        AttackController.DaggerDamage = 3;
        AttackController.DaggerAmount = 3;
        AttackController.DaggerCooldown = 2.5f;
        AttackController.DaggerSpeed = 16f;
        AttackController.OrbitDamage = 10;
        AttackController.OrbitSpeed = 4.5f;
        AttackController.ShotLevel = 0;
        AttackController.ShotDamage = 28;
        AttackController.ShotAmount = 1;
        AttackController.ShotCooldown = 8;
        AttackController.ShotSpeed = 22;
        AttackController.RainLevel = 0;
        AttackController.RainDamage = 0.5f;
        AttackController.RainSpeed = 15;
        AttackController.RainPower = 4;
        Movement.DashCooldown = 3;
        Movement.DashSpeed = 2f;
        Movement.DashDuration = 0.2f;
        AttackController.PulseLevel = 0;
        AttackController.FirePulseDamage = 1.5f;
        AttackController.FirePulsePower = 0.2f;
        Upgrading.ringoffset = 0.45f;
        Movement.HealthPulses = 10;
        Movement.HealthTicks = 0.15f;
        Movement.HealthCooldown = 15;
        // These statics survive scene loads, so each must be reset here. 0.5 matches TimeManager's
        // initial value, so ActualTime starts at 0.
        TimeManager.time = 0.5f;
        EnemyManager.waves = 0;
        // Each run starts in daytime to match the day/night coroutines, which restart from their
        // first step.
        DayNightCycleManager.time = true;
        Movement.xpcount = 0;
        Movement.LevelCounter = 1;
        // Goes through the Loading scene, whose LoadManager moves on to Battle1.
        SceneManager.LoadScene("Loading", LoadSceneMode.Single);
    }
    public void ExitGame()
    {
        Application.Quit();
    }
    public void LoadGameSettings()
    {
        StartCoroutine(AnimationLoad());
    }
    public IEnumerator AnimationLoad()
    {
        // SetUpdate(true) makes the slide ignore Time.timeScale. The menu slides to x 3200 over 1
        // s with an accelerating ease before NewGame loads.
        MainScreen.transform.DOMoveX(3200, 1).SetEase(Ease.InExpo).SetUpdate(true);
        yield return new WaitForSeconds(1);
        SceneManager.LoadScene("NewGame");
    }
    public void LoadMainScreen()
    {
        SceneManager.LoadScene("Main Screen");
    }
    public void ShowUpdateInfo()
    {
        if (UpdateInfo1.activeSelf == true)
        {
            UpdateInfo1.SetActive(false);
        }
        else
        {
            UpdateInfo1.SetActive(true);
        }
    }
    public void SwitchDif()
    {
        if (difficulty == 2)
        {
            difficulty = 3;
            diff.SetText("Easy");
        }
        else if (difficulty == 3)
        {
            difficulty = 1;
            diff.SetText("Hard");
        }
        else if (difficulty == 1)
        {
            difficulty = 2;
            diff.SetText("Normal");
        }
    }
    public void SwitchQuality()
    {
        if (LowQuality == false)
        {
            LowQuality = true;
            quality.SetText("Low Quality");
        }
        else if (LowQuality == true)
        {
            LowQuality = false;
            quality.SetText("High Quality");
        }
    }
    /// <summary>
    /// Cycles wave length 30→25→20→2→40→30, updating the label and EnemyManager.wavetimes together.
    /// </summary>
    public void SwitchSpeed()
    {
        if (speed == 3)
        {
            speed = 2;
            EnemyManager.wavetimes = 25;
            speedtxt.SetText("25s");
        }
        else if (speed == 2)
        {
            speed = 1;
            EnemyManager.wavetimes = 20;
            speedtxt.SetText("20s");
        }
        else if (speed == 1)
        {
            speed = 0;
            EnemyManager.wavetimes = 2;
            speedtxt.SetText("2s");
        }
        else if (speed == 0)
        {
            speed = 4;
            EnemyManager.wavetimes = 40;
            speedtxt.SetText("40s");
        }
         else if (speed == 4)
        {
            speed = 3;
            EnemyManager.wavetimes = 30;
            speedtxt.SetText("30s");
        }
    }
}
