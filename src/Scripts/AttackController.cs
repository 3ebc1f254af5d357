/*
 * Drives the player's automatic weapons. Update refreshes the orbiting orbs and the pulse ring
 * every frame, while three coroutines started in Start keep throwing daggers, firing shots and
 * spawning lava drops. Each weapon copies an inactive template, places and activates the copy, and
 * hands it to a mover coroutine that restarts itself until a timed DestroyObj removes the copy.
 * Weapon stats are public static fields that these coroutines and the separate hit scripts read
 * each time they use them, so a changed stat applies from the next shot or hit. Patterns and orb
 * choice come from Upgrading.upg.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AttackController : MonoBehaviour
{
    public GameObject player;
    public GameObject dagger;
    public GameObject shot;
    public GameObject pulse;
    public GameObject Orb1;
    public GameObject Orb2;
    public GameObject Orb3;
    public int drops;
    public GameObject LavaRain;

    /// <summary>
    /// These statics are shared by every instance and read live: loop counts, cooldowns and speeds
    /// are re-read on each pass, and damage values are read by the hit scripts at the moment of
    /// contact.
    /// </summary>
    public static int DaggerLevel = 0; //depends on upgrade level
    public static float DaggerDamage = 3;
    public static float DaggerAmount = 3; //daggers that spawn
    public static float DaggerCooldown = 2.5f; //delay between throwing
    public static float DaggerSpeed = 16f; //speed of throwing
    public static float DaggerDirection = 0; //daggers that fly at one time changed
    public static float OrbitDamage = 10;
    public static float OrbitSpeed = 4.5f;
    public static int ShotLevel = 0;
    public static float ShotDamage = 28;
    public static float ShotAmount = 1;
    public static float ShotCooldown = 8;
    public static float ShotSpeed = 22f;
    public static int RainLevel = 0;
    public static float RainDamage = 0.5f;
    public static float RainSpeed = 15;
    public static float RainPower = 4;
    public static int PulseLevel = 0;
    public static float FirePulseDamage = 1.5f;
    public static float FirePulsePower = 0.2f;

    // Update is called once per frame
    public void Update()
    {
        // Both calls run every frame, so the orb level and the pulse on/off state follow the
        // upgrade values as soon as they change.
        BaseAttack();
        PulseAttack();
    }

    private void Start()
    {
        // Templates are kept inactive so that copies made by Instantiate also start inactive and
        // are only switched on after being positioned.
        shot.SetActive(false);
        LavaRain.SetActive(false);
        // The three weapon loops run independently of each other for as long as this component is
        // alive.
        StartCoroutine(DaggerAttack());
        StartCoroutine(ShotAttack());
        StartCoroutine(RainAttack());
    }

    public IEnumerator DaggerAttack()
    {
        yield return new WaitForSeconds(0.5f);
        // When the level is 0, a fresh copy of this coroutine starts and the current one ends, so
        // the level is checked again every 0.5 s until it is nonzero. Once the loop below is
        // entered, the level is never checked again.
        if (DaggerLevel != 0)
        {
            while (true)
            {
                // With the defaults (3 rounds, 0.08 s apart, then 2.5 s cooldown) one cycle lasts
                // about 3 × 0.08 + 2.5 = 2.74 s. DaggerAmount is re-read on every pass.
                for (int i = 1; i <= DaggerAmount; i++)
                {
                    // The value at upg[3, 5] picks the spread: 0 gives 1 dagger, 1 gives 2, 2
                    // gives 3, 3 gives 4 and 4 gives 8. Any other value fires nothing, but the
                    // round delays still pass.
                    if (Upgrading.upg[3, 5] == 0)
                    {
                        DaggerDirection = 1;
                        DaggerGo(dagger, 1, 0);
                    }
                    else if (Upgrading.upg[3, 5] == 1)
                    {
                        DaggerDirection = 2;
                        DaggerGo(dagger, 1, 0);
                        DaggerGo(dagger, -1, 0);
                    }
                    else if (Upgrading.upg[3, 5] == 2)
                    {
                        DaggerDirection = 3;
                        DaggerGo(dagger, 0.75f, -1);
                        DaggerGo(dagger, -0.75f, -1);
                        DaggerGo(dagger, 0, 1);
                    }
                    else if (Upgrading.upg[3, 5] == 3)
                    {
                        DaggerDirection = 4;
                        DaggerGo(dagger, 1, 0);
                        DaggerGo(dagger, -1, 0);
                        DaggerGo(dagger, 0, 1);
                        DaggerGo(dagger, 0, -1);
                    }
                    else if (Upgrading.upg[3, 5] == 4)
                    {
                        DaggerDirection = 8;
                        DaggerGo(dagger, 1, 0);
                        DaggerGo(dagger, -1, 0);
                        DaggerGo(dagger, 0, 1);
                        DaggerGo(dagger, 0, -1);
                        DaggerGo(dagger, 1, 1);
                        DaggerGo(dagger, -1, -1);
                        DaggerGo(dagger, -1, 1);
                        DaggerGo(dagger, 1, -1);
                    }
                    yield return new WaitForSeconds(0.08f);
                }
                yield return new WaitForSeconds(DaggerCooldown);
            }
        } else
        {
            StartCoroutine(DaggerAttack());
        }
    }

    /// <summary>
    /// Spawns one dagger heading along (x, y). The 1 s destroy timer starts here, so a dagger lives
    /// 1 s whatever happens to it after that.
    /// </summary>
    public void DaggerGo(GameObject obj, float x, float y)
    {
        GameObject dagobj = Instantiate(obj);
        dagobj = RotateDagger(dagobj, x, y);
        StartCoroutine(DestroyObj(dagobj, 1));
        StartDagger(dagobj, x, y);
    }

    /// <summary>
    /// Turns the sprite to match its heading. For the axis and diagonal directions, the angle is
    /// the heading's angle minus 45°. For example, (0, 1) is 90° and gets 45, and (1, -1) is 315°
    /// and gets 270.
    /// </summary>
    public GameObject RotateDagger(GameObject obj, float x, float y)
    {
        Vector3 rotation = obj.transform.rotation.eulerAngles;
        if (x == 1 && y == 0)
        {
            rotation.z = -45;
        }
        else if (x == -1 && y == 0)
        {
            rotation.z = 135;
        }
        else if (x == 0 && y == 1)
        {
            rotation.z = 45;
        }
        else if (x == 0 && y == -1)
        {
            rotation.z = -135;
        }
        else if (x == 1 && y == -1)
        {
            rotation.z = 270;
        }
        else if (x == -1 && y == -1)
        {
            rotation.z = 180;
        }
        else if (x == 1 && y == 1)
        {
            rotation.z = 0;
        }
        else if (x == -1 && y == 1)
        {
            rotation.z = 90;
        }
        else if (x == 0.75f && y == -1)
        {
            rotation.z = 240;
        }
        else if (x == -0.75f && y == -1)
        {
            rotation.z = 180;
        }
        // A direction matching no branch keeps the template's existing z rotation.
        obj.transform.rotation = Quaternion.Euler(rotation);
        return obj;
    }

    /// <summary>
    /// Places the dagger 1.3 units from the player along (x, y) without normalising. A diagonal (1,
    /// 1) therefore starts about 1.3 × 1.41 ≈ 1.84 units away.
    /// </summary>
    public void StartDagger(GameObject obj, float x, float y)
    {
        Vector3 position = player.transform.position;
        position.x += x * 1.3f;
        position.y += y * 1.3f;
        position.z = -0.6f;
        obj.transform.position = position;
        obj.SetActive(true);
        StartCoroutine(DaggerMove(obj, x, y));
    }

    /// <summary>
    /// Moves by DaggerSpeed × deltaTime × (x, y), yields, then starts a new copy of itself. The
    /// chain stops once the destroyed dagger compares equal to null. Because (x, y) is not
    /// normalised, diagonals travel about 16 × 1.41 ≈ 22.6 units per second.
    /// </summary>
    public IEnumerator DaggerMove(GameObject obj, float x, float y)
    {
        if (obj != null)
        {
            Vector3 position = obj.transform.position;
            position.x += DaggerSpeed * Time.deltaTime * x;
            position.y += DaggerSpeed * Time.deltaTime * y;
            obj.transform.position = position;
            yield return new WaitForSeconds(0.001f);
            StartCoroutine(DaggerMove(obj, x, y));
        }
    }

    /// <summary>
    /// The value at upg[2, 4] picks the orb: 0 uses Orb1, 1 uses Orb2 and hides Orb1, 2 uses Orb3
    /// and hides Orb2. Any other value leaves the orbs untouched for that frame.
    /// </summary>
    public void BaseAttack()
    {
        if (Upgrading.upg[2, 4] == 0)
        {
            OrbRotating(Orb1);
            Orb1.SetActive(true);
        }
        else if (Upgrading.upg[2, 4] == 1)
        {
            OrbRotating(Orb2);
            Orb2.SetActive(true);
            Orb1.SetActive(false);
        }
        else if (Upgrading.upg[2, 4] == 2)
        {
            OrbRotating(Orb3);
            Orb3.SetActive(true);
            Orb2.SetActive(false);
        }
    }

    /// <summary>
    /// Keeps the orb centred 0.5 units above the player and adds spin on top of its current
    /// rotation. With OrbitSpeed 4.5 that is 60 × 4.5 = 270° per second.
    /// </summary>
    private void OrbRotating(GameObject obj)
    {
        Vector3 position = player.transform.position;
        position.y += 0.5f;
        obj.transform.position = position;
        obj.transform.rotation *= Quaternion.Euler(0, 0, 60 * OrbitSpeed * Time.deltaTime);
    }

    /// <summary>
    /// Uses the same half-second polling as DaggerAttack while ShotLevel is 0. Each volley fires
    /// ShotAmount shots, each in a random direction, then waits ShotCooldown (8 s by default).
    /// </summary>
    public IEnumerator ShotAttack()
    {
        yield return new WaitForSeconds(0.5f);
        if (ShotLevel != 0)
        {
            while (true)
            {
                for (int i = 1; i <= ShotAmount; i++)
                {
                    GameObject attack = Instantiate(shot);
                    attack.transform.position = player.transform.position;
                    float angleZ = Random.Range(0f, 360f);
                    Quaternion rotation = Quaternion.Euler(0, 0, angleZ);
                    attack.transform.rotation = rotation;
                    attack.SetActive(true);
                    // With a 1 s lifetime at ShotSpeed 22, a shot covers roughly 22 units before
                    // it is destroyed.
                    StartCoroutine(DestroyObj(attack, 1));
                    StartCoroutine(MoveShot(attack));
                }
                yield return new WaitForSeconds(ShotCooldown);
            }
        }
        else
        {
            StartCoroutine(ShotAttack());
        }
    }

    /// <summary>
    /// Moves along the shot's own up axis, which carries the random heading set at spawn. The null
    /// check comes after the wait, so the chain ends on the first step after the shot is destroyed.
    /// </summary>
    public IEnumerator MoveShot(GameObject obj)
    {
        Vector3 position = obj.transform.position;
        position += obj.transform.up * ShotSpeed * Time.deltaTime;
        obj.transform.position = position;
        yield return new WaitForSeconds(0.001f);
        if (obj != null)
        {
            StartCoroutine(MoveShot(obj));
        }
    }

    /// <summary>
    /// After the same polling while RainLevel is 0, the loop spawns RainPower drops every 0.1 s.
    /// With the default of 4, that is about 40 drops per second.
    /// </summary>
    public IEnumerator RainAttack()
    {
        yield return new WaitForSeconds(0.5f);
        if (RainLevel != 0)
        {
            while (true)
            {
                yield return new WaitForSeconds(0.1f);
                for (int i = 0; i < RainPower; i++)
                {

                    GameObject attack = Instantiate(LavaRain);
                    // drops goes up here and comes down in DecreaseDrops after the same random
                    // lifetime used for DestroyObj, so it counts the drops currently alive.
                    drops++;
                    float offsetX = Random.Range(-17f, 30f);
                    float offsetY = Random.Range(10f, 12f);
                    Vector3 position = attack.transform.position;
                    position.x = player.transform.position.x + offsetX;
                    position.y = player.transform.position.y + offsetY;
                    attack.transform.position = position;
                    // An angle of about 160° points the drop's up axis down and to the left,
                    // roughly (-0.34, -0.94). Over a 1–2.5 s life at speed 15, a drop moves
                    // 15–37.5 units, drifting left by about 5–13 units.
                    float angleZ = Random.Range(157.5f, 162.5f);
                    Quaternion rotation = Quaternion.Euler(0, 0, angleZ);
                    attack.transform.rotation = rotation;
                    attack.SetActive(true);
                    float time = Random.Range(1f, 2.5f);
                    StartCoroutine(DestroyObj(attack, time));
                    StartCoroutine(DecreaseDrops(time));
                    StartCoroutine(MoveRain(attack));
                }
            }
        }
        else
        {
            StartCoroutine(RainAttack());
        }
    }

    public IEnumerator MoveRain(GameObject obj)
    {
        Vector3 position = obj.transform.position;
        position += obj.transform.up * RainSpeed * Time.deltaTime;
        obj.transform.position = position;
        yield return new WaitForSeconds(0.001f);
        if (obj != null)
        {
            StartCoroutine(MoveRain(obj));
        }
    }

    /// <summary>
    /// Paired with the DestroyObj call for the same drop, so the counter falls when that drop
    /// disappears.
    /// </summary>
    public IEnumerator DecreaseDrops(float time)
    {
        yield return new WaitForSeconds(time);
        drops--;
    }

    /// <summary>
    /// Shared lifetime timer for every spawned dagger, shot and drop.
    /// </summary>
    public IEnumerator DestroyObj(GameObject obj, float time)
    {
        yield return new WaitForSeconds(time);
        Destroy(obj);
    }

    /// <summary>
    /// Runs every frame, so the pulse object is shown exactly while PulseLevel is nonzero.
    /// </summary>
    public void PulseAttack()
    {
        if (PulseLevel != 0)
        {
            pulse.SetActive(true);
        }
        else
        {
            pulse.SetActive(false);
        }
    }
}
