/*
 * Health pickup consumed when the player collides with it.
 */
using UnityEngine;

public class AppleAI : MonoBehaviour
{
    public AudioClip ApplePickup;

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            SoundFXManager.instance.PlaySoundFXClip(ApplePickup, transform, 0.5f);
            // Heals a tenth of max health, rounded, capped at the maximum. With maxhealth 100,
            // health 85 becomes 95 and health 95 becomes 100.
            if (Movement.health + Mathf.Round(Movement.maxhealth / 10) >= Movement.maxhealth)
            {
                Movement.health = Movement.maxhealth;
            }
            else {Movement.health = Movement.health + Mathf.Round(Movement.maxhealth / 10);}
            Destroy(gameObject);
        }
    }
}
