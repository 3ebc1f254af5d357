/*
 * Dagger counterpart of the orb hit logic. On each trigger entry with a tagged target, it plays a
 * hit sound and subtracts DaggerDamage × Movement.crit() from the matching component's health. It
 * then starts Movement.DamageTaken on the target.
 */
using UnityEngine;

public class DaggerAttackAI : MonoBehaviour
{
    public AudioClip LootBoxDamage;
    public AudioClip BigLootBoxDamage;
    public AudioClip EnemyHurt;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Barrels and rare barrels get their own sounds at volumes 1.5 and 0.5. All three enemy
        // tags share EnemyHurt at 0.1.
        if (collision.gameObject.tag == "LootBox")
        {
            SoundFXManager.instance.PlaySoundFXClip(LootBoxDamage, transform, 1.5f);
            BarrelAI ennemy = collision.gameObject.GetComponent<BarrelAI>();
            ennemy.health -= AttackController.DaggerDamage * Movement.crit();
            StartCoroutine(Movement.DamageTaken(collision.gameObject));
        }
        else if (collision.gameObject.tag == "BigLootBox")
        {
            SoundFXManager.instance.PlaySoundFXClip(BigLootBoxDamage, transform, 0.5f);
            RareBarrelAI ennemy = collision.gameObject.GetComponent<RareBarrelAI>();
            ennemy.health -= AttackController.DaggerDamage * Movement.crit();
            StartCoroutine(Movement.DamageTaken(collision.gameObject));
        }
        else if (collision.gameObject.tag == "Enemy")
        {
            SoundFXManager.instance.PlaySoundFXClip(EnemyHurt, transform, 0.1f);
            BroccoliAI ennemy = collision.gameObject.GetComponent<BroccoliAI>();
            ennemy.health -= AttackController.DaggerDamage * Movement.crit();
            StartCoroutine(Movement.DamageTaken(collision.gameObject));
        }
        else if (collision.gameObject.tag == "SmallEnemy")
        {
            SoundFXManager.instance.PlaySoundFXClip(EnemyHurt, transform, 0.1f);
            TofuAI ennemy = collision.gameObject.GetComponent<TofuAI>();
            ennemy.health -= AttackController.DaggerDamage * Movement.crit();
            StartCoroutine(Movement.DamageTaken(collision.gameObject));
        }
        else if (collision.gameObject.tag == "BigEnemy")
        {
            SoundFXManager.instance.PlaySoundFXClip(EnemyHurt, transform, 0.1f);
            CarrotAI ennemy = collision.gameObject.GetComponent<CarrotAI>();
            ennemy.health -= AttackController.DaggerDamage * Movement.crit();
            StartCoroutine(Movement.DamageTaken(collision.gameObject));
        }
    }
}
