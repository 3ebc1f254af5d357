/*
 * Runs the player in a top-down Unity scene: reading input for movement, dash and heal, and moving
 * the camera with the player. It also does health regeneration and damage, and experience with
 * level-ups and upgrade rolls, and it draws the HUD bars and stat text. Most game stats are static
 * fields, so the attack, pickup and enemy scripts can read and change them without a reference to
 * this component. Start must run before SpawnXP is used, because SpawnXP clones the xp templates
 * that Start finds and hides.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

public class Movement : MonoBehaviour
{
    public static GameObject xp;
    public static GameObject bigxp;
    public static float speed = 10f;
    /// <summary>
    /// Health, max health and regen are set once when the class is initialised, from
    /// MainButtons.difficulty. Nothing in this class resets them when the scene reloads.
    /// </summary>
    public static float health = 60f + MainButtons.difficulty * 20;
    public static float maxhealth = 60f + MainButtons.difficulty * 20;
    public static float critmultiplier = 2f;
    /// <summary>
    /// A percentage compared against a roll of 1 to 100 in crit(), so 1 means a 1% chance.
    /// </summary>
    public static float critchance = 1f;
    public static float regen = 0.8f + MainButtons.difficulty / 10f;
    public static float defence = 0f;
    public static float xprange = 1.5f;
    public static float xpcount = 0;
    public static int LevelCounter = 1;
    /// <summary>
    /// Grows after each level-up in UpdateXp. Because the growth uses integer maths, it stops once
    /// the value reaches 510 or more.
    /// </summary>
    private int LevelThreshold = 10; 
    public static int HealthPulses = 10;
    public static float HealthTicks = 0.15f;
    public static float HealthCooldown = 15f;
    /// <summary>
    /// Category and type of the three upgrade offers, written by Shuffle for slots 1 to 3.
    /// </summary>
    public static int UpgradeCategory1 =0, UpgradeCategory2=0, UpgradeCategory3=0, UpgradeType1=0, UpgradeType2=0, UpgradeType3=0; 

    public GameObject Camera;
    public GameObject PlayerBack;
    public GameObject BaseAttack, Shot, rain, ring;
    public GameObject XpFill,HpBarfill;
    public GameObject pause;
    public GameObject XpUnFill,HpBarUnfill;
    public GameObject DashSensor, HealSensor;
    public GameObject BackgroundBlack;
    public GameObject Upgrade1, Upgrade2, Upgrade3;
    public GameObject HealthGainParticles, HealthGainParticlesActive;
    public GameObject DashParticles;
    public TMP_Text FullDisplay, StatDisplay,XpDisplay,LevelDisplay,FPSDisplay,HpDisplay;
    private Vector3 XPPos, HPPos, HPScale, XPScale;
    public bool DoHeal = false;
    public AudioClip LevelUP;
    public static bool IsUpgrading = false;
    public bool DoDash = false;
    bool DashPressed = false; // Space read in Update, taken by the next FixedUpdate
    public static float DashCooldown = 3f;
    public static float DashSpeed = 2f, DashDuration = 0.2f;
    /// <summary>
    /// The speed actually applied each physics step. It is raised to speed * DashSpeed during a
    /// dash and set back to speed afterwards.
    /// </summary>
    public float techspeed;
    
    // Start is called before the first frame update
    float count;
    void Start()
    {
        techspeed = speed;
        xp = GameObject.Find("xp");
        bigxp = GameObject.Find("bigxp");
        xp.SetActive(false);
        bigxp.SetActive(false);
        if (MainButtons.LowQuality)
        {
            Destroy(HpDisplay);
            Destroy(XpUnFill);
            Destroy(HpBarUnfill);
            Destroy(XpDisplay);
        }
        XPPos = XpFill.transform.position;
        HPPos = HpBarfill.transform.position;
        HPScale = HpBarfill.transform.localScale;
        XPScale = XpFill.transform.localScale;
        StartCoroutine(StartShuffle());
        StartCoroutine(FPS());
        StartCoroutine(RegenHealth());
        int tempx= UnityEngine.Random.Range(-30,30);
        int tempy= UnityEngine.Random.Range(-12,12);
        Vector3 v = new Vector3(tempx,tempy,0);
        transform.position = v;
        // Marks the spawn cell and its four neighbours in NdMapGenerator.Decorations. tempx runs
        // from -30 to 29 and tempy from -12 to 11, and Dec_Eq shifts these signed positions into
        // array indices.
        NdMapGenerator.Decorations[tempx+NdMapGenerator.Dec_Eq,tempy+NdMapGenerator.Dec_Eq]=1;
        NdMapGenerator.Decorations[tempx+1+NdMapGenerator.Dec_Eq,tempy+NdMapGenerator.Dec_Eq]=1;
        NdMapGenerator.Decorations[tempx-1+NdMapGenerator.Dec_Eq,tempy+NdMapGenerator.Dec_Eq]=1;
        NdMapGenerator.Decorations[tempx+NdMapGenerator.Dec_Eq,tempy-1+NdMapGenerator.Dec_Eq]=1;
        NdMapGenerator.Decorations[tempx+NdMapGenerator.Dec_Eq,tempy+1+NdMapGenerator.Dec_Eq]=1;
        // Improve physics reliability
        Rigidbody rb = GetComponent<Rigidbody>();
        if (rb != null)
        {
            rb.solverIterations = 10;
            rb.solverVelocityIterations = 10;
            // Continuous dynamic collision with interpolation keeps the body from tunnelling
            // through colliders at dash speed and smooths its motion between physics steps.
            rb.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
            rb.interpolation = RigidbodyInterpolation.Interpolate;
        }
        //Improve collider physics
        Collider col = GetComponent<Collider>();
        if (col != null)
        {
            PhysicMaterial noBounce = new PhysicMaterial();
            noBounce.dynamicFriction = 0.6f;
            noBounce.staticFriction = 0.6f;
            noBounce.bounciness = 0.2f;
            col.material = noBounce;
        }
    }

    // Update is called once per frame
    void Update()
    {
        DisplayBars();
        StatsDisplay();
        // Starts a new UpdateXp coroutine every frame. It does nothing unless the xp threshold is
        // reached and no upgrade is in progress.
        StartCoroutine(UpdateXp());
        if (health <= 0)
        SceneManager.LoadScene("Main Screen");
        if (Input.GetKeyDown(KeyCode.C)&&DoHeal==false)
        {
            StartCoroutine(Heal());
        }
        // GetKeyDown is only true in the frame of the press, so it is read here and kept until the
        // next FixedUpdate. The timeScale check keeps a press made while paused from being queued.
        if (Input.GetKeyDown(KeyCode.Space)&&Time.timeScale>0)DashPressed = true;
        if (DoHeal == false)HealthGainParticles.SetActive(true);
        else HealthGainParticles.SetActive(false);
    }

    void FixedUpdate()
    {
        CharacterMove();
    }

    /// <summary>
    /// Restores up to HealthPulses points, 1 every HealthTicks seconds, without going past
    /// maxhealth. With the defaults that is 10 points over 1.5 s. DoHeal stays true through the
    /// following cooldown, which blocks another heal and hides the heal sensor.
    /// </summary>
    IEnumerator Heal()
    {
        DoHeal = true;
        HealthGainParticlesActive.SetActive(true);
        for (int i=0;i<HealthPulses;i++)
        {
            if (health<maxhealth)
            {
                health+=1f;
            }
            yield return new WaitForSeconds(HealthTicks);
        }
        HealthGainParticlesActive.SetActive(false);
        yield return new WaitForSeconds(HealthCooldown);
        DoHeal = false;
    }

    /// <summary>
    /// Rolls a random upgrade into slot 1, 2 or 3 for the given type. Categories 1 to 7 each have
    /// their own range of types, taken from Random.Range with an exclusive upper bound. For
    /// categories 3, 4, 5 and 7, type 1 is offered alone until upg[cat,1] is non-zero. A roll whose
    /// upgrade count in Upgrading.upg has reached its cap is thrown away and the loop rolls again.
    /// </summary>
    public static void Shuffle(int type)
    {
        int UpgCat=0;
        int UpgradeType=0;
        while (true)
        {
            UpgCat = UnityEngine.Random.Range(1,8);
            if (UpgCat==1)
            {
                UpgradeType = UnityEngine.Random.Range(1,8);
            }
            else if (UpgCat==2)
            {
                UpgradeType = UnityEngine.Random.Range(1,5);
            }
            else if (UpgCat==3)
            {
                if (Upgrading.upg[3,1]==0)
                {
                    UpgradeType=1;
                }
                else UpgradeType = UnityEngine.Random.Range(2,6);
            }
            else if (UpgCat==4)
            {
                if (Upgrading.upg[4,1]==0)
                {
                    UpgradeType=1;
                }
                else UpgradeType = UnityEngine.Random.Range(2,6);
            }
            else if (UpgCat==5)
            {
                if (Upgrading.upg[5,1]==0)
                {
                    UpgradeType=1;
                }
                else UpgradeType = UnityEngine.Random.Range(2,5);
            }
            else if (UpgCat==6)
            {
                UpgradeType = UnityEngine.Random.Range(1,5);
            }
            else if (UpgCat==7)
            {
                if (Upgrading.upg[7,1]==0)
                {
                    UpgradeType=1;
                }
                else UpgradeType = UnityEngine.Random.Range(2,5);
            }
            // Caps per category and type. For example, category 2 type 1 is rerolled once upg[2,1]
            // reaches 5. Types not listed have no cap.
            if (UpgCat==1)
            {
                if (UpgradeType==4){if (Upgrading.upg[1,4]>=14){continue;}}
                if (UpgradeType==5){if (Upgrading.upg[1,5]>=12){continue;}}
                if (UpgradeType==7){if (Upgrading.upg[1,7]>=10){continue;}}
                break;
            }
            else if (UpgCat==2)
            {
                if (UpgradeType==1){if (Upgrading.upg[2,1]>=5){continue;}}
                if (UpgradeType==2){if (Upgrading.upg[2,2]>=4){continue;}}
                if (UpgradeType==3){if (Upgrading.upg[2,3]>=3){continue;}}
                if (UpgradeType==4){if (Upgrading.upg[2,4]>=2){continue;}}
                break;
            }
            else if (UpgCat==3)
            {
                if (UpgradeType==1){if (Upgrading.upg[3,1]>=1){continue;}}
                if (UpgradeType==2){if (Upgrading.upg[3,2]>=4){continue;}}
                if (UpgradeType==3){if (Upgrading.upg[3,3]>=2){continue;}}
                if (UpgradeType==4){if (Upgrading.upg[3,4]>=4){continue;}}
                if (UpgradeType==5){if (Upgrading.upg[3,5]>=4){continue;}}
                break;
            }
            else if (UpgCat==4)
            {
                if (UpgradeType==1){if (Upgrading.upg[4,1]>=1){continue;}}
                if (UpgradeType==2){if (Upgrading.upg[4,2]>=4){continue;}}
                if (UpgradeType==3){if (Upgrading.upg[4,3]>=4){continue;}}
                if (UpgradeType==4){if (Upgrading.upg[4,4]>=3){continue;}}
                if (UpgradeType==5){if (Upgrading.upg[4,5]>=3){continue;}}
                break;
            }
            else if (UpgCat==5)
            {
                if (UpgradeType==1){if (Upgrading.upg[5,1]>=1){continue;}}
                if (UpgradeType==2){if (Upgrading.upg[5,2]>=4){continue;}}
                if (UpgradeType==3){if (Upgrading.upg[5,3]>=6){continue;}}
                if (UpgradeType==4){if (Upgrading.upg[5,4]>=4){continue;}}
                break;
            }
            else if (UpgCat==6)
            {
                if (UpgradeType==1){if (Upgrading.upg[6,1]>=3){continue;}}
                if (UpgradeType==2){if (Upgrading.upg[6,2]>=2){continue;}}
                if (UpgradeType==3){if (Upgrading.upg[6,3]>=3){continue;}}
                if (UpgradeType==4){if (Upgrading.upg[6,4]>=2){continue;}}
                break;
            }
            else if (UpgCat==7)
            {
                if (UpgradeType==1){if (Upgrading.upg[7,1]>=1){continue;}}
                if (UpgradeType==2){if (Upgrading.upg[7,2]>=6){continue;}}
                if (UpgradeType==3){if (Upgrading.upg[7,3]>=4){continue;}}
                if (UpgradeType==4){if (Upgrading.upg[7,4]>=4){continue;}}
                break;
            }
        }
        if (type==1)
        {
            UpgradeCategory1 = UpgCat;
            UpgradeType1 = UpgradeType;
        }
        else if (type==2)
        {
            UpgradeCategory2 = UpgCat;
            UpgradeType2 = UpgradeType;
        }
        else if (type==3)
        {
            UpgradeCategory3 = UpgCat;
            UpgradeType3= UpgradeType;
        }
    }

    /// <summary>
    /// Rerolls all three slots together until no two slots hold the same category and type, so the
    /// three offers are always different.
    /// </summary>
    static IEnumerator StartShuffle()
    {
        Shuffle(1);
        Shuffle(2);
        Shuffle(3);
        while ((UpgradeCategory1==UpgradeCategory2&&UpgradeType1==UpgradeType2) || (UpgradeCategory2==UpgradeCategory3&&UpgradeType2==UpgradeType3) || (UpgradeCategory3==UpgradeCategory1&&UpgradeType3==UpgradeType1))
        {
            Shuffle(1);
            Shuffle(2);
            Shuffle(3);
        }
        yield return new WaitForSeconds(0.001f);
    }

    public IEnumerator UpdateXp()
    {
        // IsUpgrading stops a second level-up from starting until it is cleared, even though this
        // coroutine is started every frame.
        if (xpcount>=LevelThreshold&&IsUpgrading==false)
        {
            IsUpgrading = true;
            // Subtracting the threshold instead of zeroing xpcount carries extra xp into the next
            // level.
            xpcount -= LevelThreshold;
            // Grows the threshold by about (10 - T/51)% of itself, using integer division. For
            // example 10 * 10 / 100 = 1, giving 11, while 500 * 1 / 100 = 5, giving 505.
            LevelThreshold+=LevelThreshold*(10-LevelThreshold/51)/100;
            LevelCounter++;
            SoundFXManager.instance.PlaySoundFXClip(LevelUP, transform, 0.5f);
            StartCoroutine(StartShuffle());
            // WaitForSeconds uses scaled time, so this wait has to finish before timeScale is set
            // to 0.
            yield return  new WaitForSeconds(0.01f);// Wait without slow-motion to generate new numbers
            BackgroundBlack.SetActive(true);
            Time.timeScale = 0;
            Upgrade1.SetActive(true);
            Upgrade2.SetActive(true);
            Upgrade3.SetActive(true);
            pause.SetActive(false);
            // Cancels any dash in progress so the player does not keep dash speed after the
            // upgrade screen closes.
            techspeed = speed;
        }
    }

    void StatsDisplay()
    {
        // Orb count is the upg[2,4] upgrade level plus the base orb.
        FullDisplay.SetText("Fire Ring Size: "+ring.transform.localScale.x+"\nFire Ring Power: "+AttackController.FirePulsePower+"\nFire Ring Damage: "+AttackController.FirePulseDamage+"\n\nRain Size: "+rain.transform.localScale.x+"\nRain Intensity: "+AttackController.RainPower*10+"drops/s\nRain speed: "+AttackController.RainSpeed+"m/s\nRain damage: "+AttackController.RainDamage+"\n\nShot size: "+Shot.transform.localScale.x+"\nShot Cooldown: "+AttackController.ShotCooldown+"s\nShot Amount: "+AttackController.ShotAmount+"\nShot Damage: "+AttackController.ShotDamage+"\n\nDagger Directions: "+AttackController.DaggerDirection+"\nDagger Pulses: "+AttackController.DaggerAmount+"\nDagger Cooldown: "+decimal.Round((decimal)AttackController.DaggerCooldown, 2)+"s\nDagger Damage: "+decimal.Round((decimal)AttackController.DaggerDamage, 2)+"\n\nOrb Count: "+(Upgrading.upg[2,4]+1)+"\nOrb Speed: "+decimal.Round((decimal)AttackController.OrbitSpeed, 2)+"m/s\nOrb Size: "+decimal.Round((decimal)BaseAttack.transform.localScale.x, 2)+"\nOrb Damage: "+AttackController.OrbitDamage+"\n",true);
        StatDisplay.SetText("Speed: "+decimal.Round((decimal)speed, 2)+"m/s\n\nRegen: "+regen+"hp/s\n\nMax Health: "+maxhealth+"hp\n\nCrit Chance : "+decimal.Round((decimal)critchance,2)+"%\n\nCrit Multiplier : "+decimal.Round((decimal)critmultiplier,2)+"x\n\nDefence: "+defence+"\n\nMagnetism: "+xprange+" m",true);
        if (XpDisplay != null)XpDisplay.SetText("Xp: "+xpcount+"/"+LevelThreshold,true);
        if (HpDisplay != null)HpDisplay.SetText(health+"",true);
        LevelDisplay.SetText(LevelCounter+"",true);
        // Shrinks the level text once it has three or four digits. The size is never set back
        // down.
        if (LevelCounter>=1000)
        LevelDisplay.fontSize=16;
        else if (LevelCounter>=100)LevelDisplay.fontSize=19;
        if (DoDash)
        {
            DashSensor.SetActive(false);
            DashParticles.SetActive(false);
        }
        else 
        {
            DashSensor.SetActive(true );
            DashParticles.SetActive(true );
        }
        if (DoHeal)
        {
            HealSensor.SetActive(false);
        }
        else 
        {
            HealSensor.SetActive(true);
        }
    }
    void CharacterMove()
    {
        float MoveHorizontal = Input.GetAxis("Horizontal");
        float MoveVertical = Input.GetAxis("Vertical");
        // A dash starts only if a press was queued and no dash or dash cooldown is active. The
        // flag is cleared every step, so presses made while DoDash is set are thrown away.
        if (DashPressed&&!DoDash)
        {
            DoDash = true;
            techspeed = speed * DashSpeed;
            StartCoroutine(StopDash());
        }
        DashPressed = false;
        if (MoveVertical>0){PlayerBack.SetActive(true);}
        else PlayerBack.SetActive(false);
        Vector3 MoveVelocity = new Vector3(MoveHorizontal, MoveVertical,0.0f);
        // Normalising only when the magnitude is 1 or more caps diagonal input: (1,1), with length
        // 1.41, becomes length 1. Smaller analog input keeps its partial speed.
        if (MoveVelocity.magnitude >=1)
        MoveVelocity.Normalize();

        // In FixedUpdate, Time.deltaTime returns the fixed timestep, so the distance moved each
        // step is speed times the step length.
        transform.Translate(MoveVelocity * techspeed * Time.deltaTime);
        Vector3 v = transform.position;
        // The camera follows the player, but only the camera position is clamped to these map
        // bounds; the player itself is not. z is set to -5 so the camera sits in front of the 2D
        // scene.
        if (v.y>75)v.y=75;
        if (v.y< -75.75)v.y=-75.75f;
        if (v.x>189.75)v.x=189.75f;
        if (v.x< -190.75)v.x=-190.75f;
        v.z=-5;
        Camera.transform.position=v;
    }

    /// <summary>
    /// DoDash stays true for DashDuration plus DashCooldown, 3.2 s with the defaults. Speed returns
    /// to normal after the first wait.
    /// </summary>
    IEnumerator StopDash()
    {
        yield return new WaitForSeconds(DashDuration);
        techspeed = speed;
        yield return new WaitForSeconds(DashCooldown);
        DoDash=false;
    }

    void DisplayBars()
    {
        Vector3 v = XpFill.transform.localScale;
        // Bar width is the fill fraction times the width saved in Start. Min(1, ...) keeps the bar
        // from drawing wider than full when xp goes past the threshold.
        v.x=System.Math.Min(1,xpcount/LevelThreshold)*XPScale.x;
        XpFill.transform.localScale=v;
        Vector3 b = HpBarfill.transform.localScale;
        b.x=System.Math.Min(1,health/maxhealth)*HPScale.x;
        HpBarfill.transform.localScale=b;
    }

    /// <summary>
    /// Flashes the victim semi-transparent twice, 0.1 s per half-flash. The renderer is checked
    /// again after each wait because the victim may have been destroyed in the meantime.
    /// </summary>
    public static IEnumerator DamageTaken(GameObject victim)
    {
        Renderer renderer = victim.GetComponent<Renderer>();

        if (renderer != null)
        {
            Color VictimColor = renderer.material.color;

            for (int i = 1; i <= 2; i++)
            {
                if (renderer == null) break;

                VictimColor.a = 0.7f;
                renderer.material.color = VictimColor;

                yield return new WaitForSeconds(0.1f);

                if (renderer == null) break;

                VictimColor.a = 1f;
                renderer.material.color = VictimColor;

                yield return new WaitForSeconds(0.1f);
            }
        }
    }

    public static void SpawnXP(int amount,Vector3 pos)
    {
        // Splits the amount into big and small orbs. For example, 13 gives 13 / 5 = 2 big orbs and
        // 13 % 5 = 3 small ones.
        int SmallCount = amount%5;
        int BigCount = amount/5;
        for (int i=1;i<=SmallCount;i++)
        {
            float a;
            float b;
            a = UnityEngine.Random.Range(-1.1f,1.1f);
            b = UnityEngine.Random.Range(-1.1f,1.1f);
            // Each orb is a clone of the hidden template, offset by up to 1.1 on x and y and
            // placed at z -0.6, then activated because the template itself is inactive.
            GameObject newxp = Instantiate(xp,new Vector3(pos.x+a,pos.y+b,-0.6f),xp.transform.rotation);
            newxp.SetActive(true);
        }
        for (int i=1;i<=BigCount;i++)
        {
            float a;
            float b;
            a = UnityEngine.Random.Range(-1.1f,1.1f);
            b = UnityEngine.Random.Range(-1.1f,1.1f);
            GameObject newxp = Instantiate(bigxp,new Vector3 (pos.x+a,pos.y+b,-0.6f),bigxp.transform.rotation);
            newxp.SetActive(true);
        }
    } 

    public int regenmultiplier = 1;

    /// <summary>
    /// Adds regenmultiplier health, then waits regenmultiplier / regen seconds, so the rate stays
    /// regen hp/s. With regen 0.8, the player gains 1 hp every 1.25 s. If the wait falls below 0.02
    /// s, the multiplier goes up by 1 so each tick gives more health less often. The coroutine then
    /// starts itself again.
    /// </summary>
    public IEnumerator RegenHealth()
    {
        if (health<maxhealth)
        health += regenmultiplier;
        yield return new WaitForSeconds(1f/regen * regenmultiplier);
        if (1f/regen * regenmultiplier<0.02f) regenmultiplier++;
        StartCoroutine(RegenHealth());
    }

    public static float crit()
    {
        // Random.Range with ints excludes the upper bound, so CR runs from 1 to 100.
        int CR = UnityEngine.Random.Range(1,101);
        if (CR<=critchance)return critmultiplier;
        return 1;
    }

    public static void TakeDamage(float dmg)
    {
        // Defence is subtracted from each hit, and the result is floored at 0 so defence never
        // heals. A hit of 5 against defence 8 does 0 damage.
        health-=Mathf.Max(0,dmg - defence);
    }

    private IEnumerator FPS()
    {
        for (;;)
        {
            // Capture frame-per-second
            count =1f/Time.unscaledDeltaTime;
            FPSDisplay.SetText(decimal.Round((decimal)count, 0)+" fps",true);
            yield return new WaitForSeconds(0.5f);
        }
    }

}
