/*
 * Shows a row of attack icons with their upgrade counts. Start finds the icons by name and hides
 * all but the orb. Every frame, the totals of each attack's row in Upgrading.upg are written to
 * the text fields. When a total reaches 1 and the icon is still hidden, LoadIcon places it in the
 * next slot to the right of the orb icon and shows it, so icons line up in the order they are
 * unlocked.
 */
using UnityEngine;
using TMPro;

public class IconManager : MonoBehaviour
{
    /// <summary>
    /// Filled by GameObject.Find in Start, which finds only active objects, so these icons must be
    /// active when the scene starts.
    /// </summary>
    public static GameObject OrbIcon;
    public static GameObject DaggerIcon;
    public static GameObject ShotIcon;
    public static GameObject LavaRainIcon;
    public static GameObject FireRingIcon;

    public TMP_Text OrbText;
    public TMP_Text DaggerText;
    public TMP_Text ShotText;
    public TMP_Text LavaRainText;
    public TMP_Text FireRingText;

    /// <summary>
    /// Index of the next free slot; 1 is the first position right of the orb.
    /// </summary>
    public int AttackNumber = 1;
    private void Start()
    {
        OrbIcon = GameObject.Find("OrbIcon");
        DaggerIcon = GameObject.Find("DaggerIcon");
        DaggerIcon.SetActive(false);
        ShotIcon = GameObject.Find("ShotIcon");
        ShotIcon.SetActive(false);
        LavaRainIcon = GameObject.Find("LavaRainIcon");
        LavaRainIcon.SetActive(false);
        FireRingIcon = GameObject.Find("FireRingIcon");
        FireRingIcon.SetActive(false);
    }
    public void Update()
    {
        SetDisplayIcons();
    }
    public void LoadIcon(GameObject icon)
    {
        Vector3 iconpos = OrbIcon.transform.position;
        // Each slot is Screen.width/25.5 pixels further right: about 75.3 px on a 1920-wide
        // screen, so slot 2 sits near +150.6.
        iconpos.x += (Screen.width/25.5f) * AttackNumber;
        icon.transform.position = iconpos;
        icon.SetActive(true);
        AttackNumber++;
    }
    public void SetDisplayIcons()
    {
        // This sets up the icon display things for the corners
        int Orb = Upgrading.upg[2, 1] + Upgrading.upg[2, 2] + Upgrading.upg[2, 3] + Upgrading.upg[2, 4] + 1;
        // The orb sum above adds 1, so the orb shows level 1 before any upgrade; the other attacks
        // start at 0.
        int Dagger = Upgrading.upg[3, 1] + Upgrading.upg[3, 2] + Upgrading.upg[3, 3] + Upgrading.upg[3, 4] + Upgrading.upg[3, 5];
        int Shot = Upgrading.upg[4, 1] + Upgrading.upg[4, 2] + Upgrading.upg[4, 3] + Upgrading.upg[4, 4] + Upgrading.upg[4, 5];
        int LavaRain = Upgrading.upg[5, 1] + Upgrading.upg[5, 2] + Upgrading.upg[5, 3] + Upgrading.upg[5, 4];
        int FireRing = Upgrading.upg[7, 1] + Upgrading.upg[7, 2] + Upgrading.upg[7, 3] + Upgrading.upg[7, 4];
        // The activeSelf check places each icon only once; after that, only its count text
        // updates.
        if (Dagger == 1 && DaggerIcon.activeSelf == false)
        {
            LoadIcon(DaggerIcon);
        }
        if (Shot == 1 && ShotIcon.activeSelf == false)
        {
            LoadIcon(ShotIcon);
        }
        if (LavaRain == 1 && LavaRainIcon.activeSelf == false)
        {
            LoadIcon(LavaRainIcon);
        }
        if (FireRing == 1 && FireRingIcon.activeSelf == false)
        {
            LoadIcon(FireRingIcon);
        }
        OrbText.SetText(Orb.ToString());
        DaggerText.SetText(Dagger.ToString());
        ShotText.SetText(Shot.ToString());
        LavaRainText.SetText(LavaRain.ToString());
        FireRingText.SetText(FireRing.ToString());
    }
}
