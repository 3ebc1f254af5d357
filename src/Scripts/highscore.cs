/*
 * Each frame, reads the saved high score and replaces it with completed waves (EnemyManager.waves
 * − 1) if that is higher, then writes it back to PlayerPrefs.
 */
using TMPro;
using UnityEngine;

public class highscore : MonoBehaviour
{
    public TMP_Text hiscore;

    // Update is called once per frame
    void Update()
    {
        int highscore = PlayerPrefs.GetInt("highscore", 0);
        if (EnemyManager.waves - 1 > highscore)
        {
            highscore = EnemyManager.waves - 1;
        }
        PlayerPrefs.SetInt("highscore", highscore);
        // The label is only set once MainButtons.plays is above 0. It uses the singular "wave"
        // only when the score is exactly 1.
        if (MainButtons.plays > 0)
        {
            if (highscore != 1) { hiscore.SetText("High Score: " + highscore.ToString() + " waves"); }
            else { hiscore.SetText("High Score: " + highscore.ToString() + " wave"); }
        }
    }
}
