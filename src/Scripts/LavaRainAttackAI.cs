/*
 * Lava drop hit logic. On each trigger entry with a tagged target, it subtracts RainDamage from
 * that target's health and starts Movement.DamageTaken. Only SmallEnemy and BigEnemy damage is
 * multiplied by Movement.crit(); the other tags take the flat value. No sound is played.
 */
using UnityEngine;

public class LavaRainAttackAI : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // The damage is small (0.5 by default), but about 40 drops fall per second while the rain
        // is active.
        if (collision.gameObject.tag == "LootBox")
        {
            BarrelAI ennemy = collision.gameObject.GetComponent<BarrelAI>();
            ennemy.health -= AttackController.RainDamage;
            StartCoroutine(Movement.DamageTaken(collision.gameObject));
        }
        else if (collision.gameObject.tag == "BigLootBox")
        {
            RareBarrelAI ennemy = collision.gameObject.GetComponent<RareBarrelAI>();
            ennemy.health -= AttackController.RainDamage;
            StartCoroutine(Movement.DamageTaken(collision.gameObject));
        }
        else if (collision.gameObject.tag == "Enemy")
        {
            BroccoliAI ennemy = collision.gameObject.GetComponent<BroccoliAI>();
            ennemy.health-= AttackController.RainDamage;
            StartCoroutine(Movement.DamageTaken(collision.gameObject));
        }
        else if (collision.gameObject.tag == "SmallEnemy")
        {
            TofuAI ennemy = collision.gameObject.GetComponent<TofuAI>();
            ennemy.health -= AttackController.RainDamage * Movement.crit();
            StartCoroutine(Movement.DamageTaken(collision.gameObject));
        }
        else if (collision.gameObject.tag == "BigEnemy")
        {
            CarrotAI ennemy = collision.gameObject.GetComponent<CarrotAI>();
            ennemy.health -= AttackController.RainDamage * Movement.crit();
            StartCoroutine(Movement.DamageTaken(collision.gameObject));
        }
    }
}
