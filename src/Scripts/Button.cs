/*
 * Drives the in-game overlay buttons and the end-of-run summary. Each frame it rebuilds the
 * summary text from the static time and wave counters of TimeManager and EnemyManager. It also
 * toggles a stats panel, pauses or resumes the game through Time.timeScale with a sound cue, and
 * returns to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class Button : MonoBehaviour
{
    public GameObject FullStats;
    public GameObject PauseAura;
    public GameObject BackroundBlack;
    public TMP_Text survived;
    public AudioClip Select;
    public AudioClip Unpause;
    /// <summary>
    /// Tracks which branch PauseGame takes next, so one button both pauses and resumes.
    /// </summary>
    bool IsPaused;
    public void Start()
    {
        FullStats.SetActive(false);
        PauseAura.SetActive(false);
    }
    public void Update()
    {
        // The shown wave count is waves minus 1, so waves == 2 is the only case that shows 1 and
        // needs the singular "wave".
        if (EnemyManager.waves != 2)
        {
            survived.SetText("You survived for " + TimeManager.ActualTime + " seconds and " + Mathf.Max(0, EnemyManager.waves - 1) + " waves");
        }
        else
        {
            survived.SetText("You survived for " + TimeManager.ActualTime + " seconds and " + Mathf.Max(0, EnemyManager.waves - 1) + " wave");
        }
    }
    public void ToggleInfo()
    {
        if (FullStats.activeSelf == true)
        {
            FullStats.SetActive(false);
        }
        else
        {
            FullStats.SetActive(true);
        }
    }
    public void CloseGame()
    {
        // Time.timeScale is global and survives scene loads, so it is reset here in case the menu
        // is left while paused.
        Time.timeScale = 1f;
        SceneManager.LoadScene("Main Screen");
    }
    public void PauseGame()
    {
        if (IsPaused == false)
        {
            SoundFXManager.instance.PlaySoundFXClip(Select, this.transform, 0.5f);
            Time.timeScale = 0f;
            IsPaused = true;
            PauseAura.SetActive(true);
            BackroundBlack.SetActive(true);
        }
        else
        {
            SoundFXManager.instance.PlaySoundFXClip(Unpause, this.transform, 0.5f);
            Time.timeScale = 1f;
            IsPaused = false;
            PauseAura.SetActive(false);
            BackroundBlack.SetActive(false);
        }
    }
}
