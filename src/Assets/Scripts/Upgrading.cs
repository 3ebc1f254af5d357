/*
 * Drives one of three upgrade choice buttons. Each frame, Update reads the category and type
 * offered for this button's tag from Movement's static fields, and ShowText writes the matching
 * title and description. When the choice is confirmed, Ugrade dispatches on the category to one of
 * seven Upgrade methods, which raise static stats on Movement, AttackController or XpAI or enlarge
 * object scales. It then counts the pick in the shared upg table and closes the upgrade screen.
 * All state that outlives a pick is static, so every button instance shares upg and ringoffset,
 * and MakeArrayZero clears the table.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;






public class Upgrading : MonoBehaviour
{
    /// <summary>
    /// The orb-scale upgrade overwrites the localScale of all three orbs with Orb1's enlarged
    /// scale.
    /// </summary>
    public GameObject Orb1, Orb2, Orb3, Upgrade;
    /// <summary>
    /// The shot-size, rain-size and ring-size upgrades grow these objects' localScale in place.
    /// </summary>
    public GameObject shot, rain, pulse;
    /// <summary>
    /// Once a choice is applied, these three panels and BackgroundBlack are hidden and pause is
    /// shown again.
    /// </summary>
    public GameObject Upgrade1, Upgrade2, Upgrade3;
    public TMP_Text UpTitle, UpDesc;
    public GameObject BackgroundBlack;
    public GameObject pause;
    /// <summary>
    /// Update copies these from Movement every frame; together they choose both the text shown and
    /// the effect applied.
    /// </summary>
    public int UpgradeCategory,UpgradeType;

    /// <summary>
    /// Pick counts indexed as [category, type] and shared by every instance. Valid indices are 0 to
    /// 104, so a category or type outside that range makes the increment in Ugrade throw
    /// IndexOutOfRangeException.
    /// </summary>
    public static int[,] upg=new int[105,105];

    /// <summary>
    /// The fire-ring size upgrade raises this shared value by 0.11 per pick, e.g. 0.45 becomes 0.56
    /// after one pick.
    /// </summary>
    public static float ringoffset = 0.45f;

    /// <summary>
    /// Resets all 105x105 pick counts to zero; being static, it can be called without any instance
    /// of this component.
    /// </summary>
    public static void MakeArrayZero()
    {
        for(int i=0;i<105;i++)
        {
            for(int j=0;j<105;j++)
            {
                upg[i, j] = 0;
            }

        }
    }

    // Update is called once per frame
    public void Update()
    {
        //Declaring which upgrade depends on the tag of every button
        if (gameObject.tag == "Upgrade1")
        {
            UpgradeCategory = Movement.UpgradeCategory1;
            UpgradeType = Movement.UpgradeType1;
        }
        if (gameObject.tag == "Upgrade2")
        {
            UpgradeCategory = Movement.UpgradeCategory2;
            UpgradeType = Movement.UpgradeType2;
        }
        if (gameObject.tag == "Upgrade3")
        {
            UpgradeCategory = Movement.UpgradeCategory3;
            UpgradeType = Movement.UpgradeType3;
        }

        // Refreshing the text every frame keeps the labels in step when Movement's offered values
        // change. If the tag matches none of the three, both fields keep their last values.
        ShowText();
    }

    public void ShowText()
    {
        // Each category from 1 to 7 maps a type number to fixed text. A category or type with no
        // case leaves both labels as they were, and with the initial zeros nothing is written.
        if(UpgradeCategory==1)
        {
            switch(UpgradeType)
            {
                case (1):
                    {
                        UpTitle.SetText("Max Health");
                        UpDesc.SetText("Increases your health by 10%");
                        break;
                    }
                    case (2):
                    {
                        UpTitle.SetText("Speed");
                        UpDesc.SetText("Increases your speed by 0.2 m/s");
                        break;
                    }
                    case (3):
                    {
                        UpTitle.SetText("Health Regen");
                        UpDesc.SetText("Increases your health regeneration by 10%");
                        break;
                    }
                    case (4):
                    {
                        UpTitle.SetText("Crit Hit Rate");
                        UpDesc.SetText("Increases your critical hit chance by 1%");
                        break;
                    }
                    case (5):
                    {
                        UpTitle.SetText("Crit Hit Damage");
                        UpDesc.SetText("Increases your critical hit damage multiplier by 0.1x");
                        break;
                    }
                    case (6):
                    {
                        UpTitle.SetText("Defense");
                        UpDesc.SetText("Increases your defense by 3");
                        break;
                    }
                    case (7):
                    {
                        UpTitle.SetText("Magnetism");
                        UpDesc.SetText("Increases your Magnetism by 0.25 m");
                        break;
                    }
            }
        }
        else if(UpgradeCategory==2)
        {
            switch(UpgradeType)
            {
                    case (1):
                    {
                        UpTitle.SetText("Orb Damage");
                        UpDesc.SetText("Your orb's damage is increased by 2");
                        break;
                    }
                    case (2):
                    {
                        UpTitle.SetText("Orb Speed");
                        UpDesc.SetText("Your orb's speed is increased by 0.5 m/s");
                        break;
                    }
                    case (3):
                    {
                        UpTitle.SetText("Orb Scale");
                        UpDesc.SetText("Your orb's scale is increased by 0.15 on both axis");
                        break;
                    }
                    case (4):
                    {
                        UpTitle.SetText("Number of Orbs");
                        UpDesc.SetText("You now have one more orb");
                        break;
                    }
                }
            }else if (UpgradeCategory == 3)
            {
            switch (UpgradeType)
            {
                case (1):
                    {
                        // Type 1 in categories 3, 4, 5 and 7 is the unlock entry for that attack;
                        // the matching Upgrade method raises that attack's level by one.
                        UpTitle.SetText("UNLOCK DAGGERS");
                        UpDesc.SetText("New attack: Daggers");
                        break;
                    }
                case (2):
                    {
                        UpTitle.SetText("Dagger Damage");
                        UpDesc.SetText("Increases each dagger's damage by 1");
                        break;
                    }
                case (3):
                    {
                        UpTitle.SetText("Dagger Pulses");
                        UpDesc.SetText("Increases the number of daggers per pulse by 1");
                        break;
                    }
                case (4):
                    {
                        UpTitle.SetText("Dagger Cooldown");
                        UpDesc.SetText("Daggers fire 0.3 seconds faster");
                        break;
                    }
                case (5):
                    {
                        UpTitle.SetText("Number of Directions");
                        UpDesc.SetText("Adds more Dagger Waves in different directions");
                        break;
                    }
            }

        }else if(UpgradeCategory==4)
            {
               switch (UpgradeType)
            {
                case (1):
                    {
                        UpTitle.SetText("UNLOCK POWERSHOT");
                        UpDesc.SetText("New attack: PowerShot");
                        break;
                    }
                case (2):
                    {
                        UpTitle.SetText("Shot Size");
                        UpDesc.SetText("Increases shot's size by 1 on both axis");
                        break;
                    }
                case (3):
                    {
                        UpTitle.SetText("Shot Damage");
                        UpDesc.SetText("Increases the shot's damage by 3");
                        break;
                    }
                case (4):
                    {
                        UpTitle.SetText("Shot Cooldown");
                        UpDesc.SetText("The PowerShot fires 1 seconds faster");
                        break;
                    }
                case (5):
                    {
                        UpTitle.SetText("Shot Amount");
                        UpDesc.SetText("The PowerShot fires one more time in a random direction");
                        break;
                    }
               }
            }
        else if (UpgradeCategory == 5)
            {
            switch (UpgradeType)
            {
                case (1):
                    {
                        UpTitle.SetText("UNLOCK LAVA RAIN");
                        UpDesc.SetText("New attack: Lava Rain");
                        break;
                    }
                case (2):
                    {
                        UpTitle.SetText("Rain Damage");
                        UpDesc.SetText("Increases the damage of each drop by 0.25");
                        break;
                    }
                case (3):
                    {
                        UpTitle.SetText("Rain Intensity");
                        UpDesc.SetText("Increases the rain's intensity by 10 drops/second");
                        break;
                    }
                case (4):
                    {
                        UpTitle.SetText("Rain Size");
                        UpDesc.SetText("Increases size of each drop by 1 on both axis");
                        break;
                    }
            }
            }
            else if (UpgradeCategory == 6)
            {
            switch (UpgradeType)
            {
                case (1):
                    {
                        UpTitle.SetText("Dash Cooldown");
                        UpDesc.SetText("Decreases Dash cooldown by 0.5s");
                        break;
                    }
                case (2):
                    {
                        UpTitle.SetText("Dash Length");
                        UpDesc.SetText("Increases Dash efficiency by 12.5% of original power");
                        break;
                    }
                case (3):
                    {
                        UpTitle.SetText("Health Gain strength");
                        UpDesc.SetText("Increases Health Gain strength");
                        break;
                    }
                case (4):
                    {
                        UpTitle.SetText("Health Gain Cooldown");
                        UpDesc.SetText("Decreases Health Gain cooldown by 2s");
                        break;
                    }

                }
            }
          else if (UpgradeCategory == 7)
            {
            switch (UpgradeType)
            {
                case (1):
                    {
                        UpTitle.SetText("UNLOCK FIRE RING");
                        UpDesc.SetText("New attack: Fire Ring");
                        break;
                    }
                case (2):
                    {
                        UpTitle.SetText("Fire Ring Size");
                        UpDesc.SetText("Increases the ring's size by 0.5m");
                        break;
                    }
                case (3):
                    {
                        UpTitle.SetText("Fire Ring Damage");
                        UpDesc.SetText("Increases Fire Ring's damage by 0.25/interval");
                        break;
                    }
                case (4):
                    {
                        UpTitle.SetText("Fire Ring Cooldown");
                        UpDesc.SetText("Enemies damage interval is decreased by 0.02s");
                        break;
                    }

                }
            }
    }

    /// <summary>
    /// Applies the choice currently shown: the category selects the method, which then branches on
    /// UpgradeType. A category outside 1 to 7 applies nothing but is still counted in upg.
    /// </summary>
    public void Ugrade()
    {
        //Sorting Upgrades by category

        if (UpgradeCategory == 1)
        {
            UpgradeMain();
        }
        else if (UpgradeCategory == 2)
        {
            UpgradeBaseAttack();
        }
        else if (UpgradeCategory == 3)
        {
            UpgradeDaggers();
        }
        else if (UpgradeCategory == 4)
        {
            UpgradeShot(); 
        }
        else if (UpgradeCategory == 5)
        {
            UpgradeRain();
        }
        else if (UpgradeCategory == 6)
        {
            UpgradeActives();
        }
        else if (UpgradeCategory == 7)
        {
            UpgradePulse();
        }
        //The upgrade was completed, mark it so it will not be used again
        upg[UpgradeCategory, UpgradeType]++;

        //Continue the game - reset variables
       Upgrade1.SetActive(false);
       Upgrade2.SetActive(false);
       Upgrade3.SetActive(false);
       BackgroundBlack.SetActive(false);
        pause.SetActive(true);
        // Sets time back to normal speed, so scaled movement and WaitForSeconds timers run at full
        // rate. This runs after the stat change, so play resumes with the new values already in
        // place.
        Time.timeScale = 1f;
        Movement.IsUpgrading = false;
        }

    /// <summary>
    /// Category 1 raises general player stats on Movement, and also XpAI for magnetism.
    /// </summary>
    public void UpgradeMain()
    {
        if (UpgradeType == 1)
        {
            // Adds a tenth of the current value, rounded by Mathf.Round, which sends .5 to the
            // even neighbour. So 150 gains 15 and becomes 165, while 125 gains 12 (12.5 rounds
            // down) and becomes 137. The gain compounds on each pick.
            Movement.maxhealth += Mathf.Round((Movement.maxhealth) / 10);
        }
        else if (UpgradeType == 2)
        {
            Movement.speed += 0.2f;
        }
        else if (UpgradeType == 3)
        {
            // Adds a tenth of the current regen, rounded to two decimals through decimal, whose
            // default rounding goes to even. So 1.5 gains 0.15 and becomes 1.65, while 0.05 gains
            // 0.005, which rounds to 0.00, so a regen that small does not grow.
            Movement.regen += (float)decimal.Round(((decimal)Movement.regen) / 10, 2);
        }
        else if (UpgradeType == 4)
        {
            Movement.critchance += 1;
        }
        else if (UpgradeType == 5)
        {
            Movement.critmultiplier += 0.1f;
        }
        else if (UpgradeType == 6)
        {
            Movement.defence += 3;
        }
        else if (UpgradeType == 7)
        {
            // One magnetism pick raises both the pickup range and XpAI.xpspeed.
            Movement.xprange += 0.25f;
            XpAI.xpspeed += 0.5f;
        }
    }

    public void UpgradeBaseAttack()
    {
        if (UpgradeType == 1)
        {
            AttackController.OrbitDamage += 2;
        }
        else if (UpgradeType == 2)
        {
            AttackController.OrbitSpeed += 0.5f;
        }
        else if (UpgradeType == 3)
        {
            // Only Orb1's scale is read, so Orb2 and Orb3 take Orb1's new size even if theirs
            // differed. Z is left unchanged; e.g. an x,y of 1,1 becomes 1.15,1.15.
            Vector3 scal = Orb1.transform.localScale;
            scal.x += 0.15f;
            scal.y += 0.15f;
            Orb1.transform.localScale = scal;
            Orb2.transform.localScale = scal;
            Orb3.transform.localScale = scal;
        }
    }

    public void UpgradeDaggers()
    {
        if (UpgradeType == 1)
        {
            AttackController.DaggerLevel += 1;
        }
        else if (UpgradeType == 2)
        {
             AttackController.DaggerDamage += 1;
        }else if (UpgradeType == 3)
        {
            // One pick adds a dagger per pulse and also raises DaggerSpeed by 3.
            AttackController.DaggerAmount += 1;
            AttackController.DaggerSpeed += 3;
        }else if (UpgradeType == 4)
        {
            // Lowers the cooldown by a flat 0.3 per pick, e.g. 1.5 becomes 1.2 after one pick and
            // 0.9 after two.
            AttackController.DaggerCooldown -= 0.3f;
        }
    }

    public void UpgradeShot()
    {
        if (UpgradeType == 1)
        {
            AttackController.ShotLevel += 1;
        }
        else if (UpgradeType == 2)
        {
            // Grows the x and y scale of the object held in shot by 1 each; z is untouched.
            Vector3 scal = shot.transform.localScale;
            scal.x += 1;
            scal.y += 1;
            shot.transform.localScale = scal;
        }
        else if (UpgradeType == 3)
        {
            AttackController.ShotDamage += 3;
        }else if (UpgradeType == 4)
        {
            // Cuts the cooldown by a flat 1 per pick, matching the one second given in the text.
            AttackController.ShotCooldown -= 1;
        }else if (UpgradeType == 5)
        {
            AttackController.ShotAmount += 1;
        }
    }

    public void UpgradeRain()
    {
        if (UpgradeType == 1)
        {
            AttackController.RainLevel += 1;
        }
        else if (UpgradeType == 2)
        {
            AttackController.RainDamage += 0.25f;
        }
        else if (UpgradeType == 3)
        {
            // One intensity pick raises RainPower by 1 and RainSpeed by 1.2 together.
            AttackController.RainPower += 1;
            AttackController.RainSpeed += 1.2f;
        }
        else if (UpgradeType == 4)
        {
            // Grows the rain object's x and y scale by 1 each; z is untouched.
            Vector3 scal = rain.transform.localScale;
            scal.x += 1;
            scal.y += 1;
            rain.transform.localScale = scal;
        }
    }

    public void UpgradeActives()
    {
        if (UpgradeType == 1)
        {
            Movement.DashCooldown -= 0.5f;
        }
        else if (UpgradeType == 2)
        {
            // Dash length comes from two fields raised together: DashSpeed by 0.25 and
            // DashDuration by 0.025 per pick.
            Movement.DashSpeed += 0.25f;
            Movement.DashDuration += 0.025f;
        }
        else if (UpgradeType == 3)
        {
            // In the same pick, Health Gain strength raises HealthPulses by 5 and lowers
            // HealthTicks by 0.02.
            Movement.HealthPulses += 5;
            Movement.HealthTicks -= 0.02f;
        }
        else if (UpgradeType == 4)
        {
            // Cuts the health gain cooldown by a flat 2 per pick.
            Movement.HealthCooldown -= 2f;
        }

    }

    public void UpgradePulse()
    {
        if (UpgradeType == 1)
        {
            AttackController.PulseLevel += 1;
        }
        else if (UpgradeType == 2)
        {
            // Ring scale grows by 0.5 on x and y while the shared ringoffset grows by 0.11, so the
            // two stay in step across picks; after two picks the offset is 0.67.
            Vector3 scal = pulse.transform.localScale;
            scal.x += 0.5f; scal.y += 0.5f;
            ringoffset += 0.11f;
            pulse.transform.localScale = scal;

        }
        else if (UpgradeType == 3)
        {
            AttackController.FirePulseDamage += 0.25f;
        }
        else if (UpgradeType == 4)
        {
            // Lowers FirePulsePower by 0.02 per pick, which the text shows as a shorter damage
            // interval.
            AttackController.FirePulsePower -= 0.02f;
        }
    }

    }
