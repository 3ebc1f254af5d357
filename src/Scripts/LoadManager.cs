/*
 * Runs the loading screen. It plays the Animator at a random speed, cycles the dots on the label
 * every 0.25 s, and then loads the Battle1 scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class LoadManager : MonoBehaviour
{
    private Animator anim;
    public TMP_Text Loading;
    private void Start()
    {
        anim = GetComponent<Animator>();
        StartCoroutine(LoadGame());
        StartCoroutine(ModifyText());
    }
    public IEnumerator LoadGame()
    {
        // Speed is 1.7 to 2.2, or 2.2 to 2.7 in low quality, and the wait is 3 - speed. For
        // example, 2.0 waits 1 s and 2.5 waits 0.5 s, so the wait is always between 0.3 and 1.3 s.
        float speed = Random.Range(1.7f, 2.2f);
        if (MainButtons.LowQuality == true)
        {
            speed += 0.5f;
        }
        anim.speed = speed;
        yield return new WaitForSeconds(3 - speed);
        SceneManager.LoadScene("Battle1", LoadSceneMode.Single);
    }
    /// <summary>
    /// The full text cycle lasts 2.25 s, longer than the longest load wait, so the scene change
    /// normally cuts it off.
    /// </summary>
    public IEnumerator ModifyText()
    {
        yield return new WaitForSeconds(0.25f);
        Loading.SetText("Loading..");
        yield return new WaitForSeconds(0.25f);
        Loading.SetText("Loading...");
        yield return new WaitForSeconds(0.25f);
        Loading.SetText("Loading.");
        yield return new WaitForSeconds(0.25f);
        Loading.SetText("Loading..");
        yield return new WaitForSeconds(0.25f);
        Loading.SetText("Loading...");
        yield return new WaitForSeconds(0.25f);
        Loading.SetText("Loading.");
        yield return new WaitForSeconds(0.25f);
        Loading.SetText("Loading..");
        yield return new WaitForSeconds(0.25f);
        Loading.SetText("Loading...");
        yield return new WaitForSeconds(0.25f);
    }

}
