/*
 * XP orb that flies toward the player once within Movement.xprange and is collected on trigger
 * contact. Orbs whose x + y is at most 500 when Start runs remove themselves after 30 s if they
 * have not been collected.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class XpAI : MonoBehaviour
{
    public AudioClip XpPickup;
    public GameObject player;
    public static float xpspeed = 10.0f;

    public void Start()
    {
        gameObject.SetActive(true);
        if (gameObject.transform.position.x + gameObject.transform.position.y <= 500)
        {
            StartCoroutine(Destroy(30f));
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Vector2.Distance(player.transform.position, gameObject.transform.position) < Movement.xprange)
        {
            Vector3 targetPosition = new Vector3(player.transform.position.x, player.transform.position.y, player.transform.position.z);
            transform.position =
                Vector3.MoveTowards(transform.position, targetPosition,
                xpspeed * Time.deltaTime);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        int multiplier = 1;
        // Unity names instantiated copies "<prefab>(Clone)", so only copies of a prefab named
        // bigxp are worth five times as much.
        if (gameObject.name == "bigxp(Clone)")
        {
            multiplier = 5;
        }
        if (collision.gameObject.tag == "Player")
        {
            SoundFXManager.instance.PlaySoundFXClip(XpPickup, transform, 0.2f);
            // The gain is MainButtons.difficulty × multiplier. With difficulty 2, a big orb adds
            // 10.
            Movement.xpcount = Movement.xpcount + (MainButtons.difficulty * multiplier);
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// The 30 s self-removal skips orbs that are inactive at that moment.
    /// </summary>
    private IEnumerator Destroy(float time)
    {
        yield return new WaitForSeconds(time);
        if (gameObject != null)
        {
            if (gameObject.activeSelf)
            {
                Destroy(gameObject);
            }
        }
    }
}
