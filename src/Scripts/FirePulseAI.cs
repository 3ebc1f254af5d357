/*
 * Damages everything inside a ring that follows the player. Trigger enter and exit keep a list of
 * tagged targets currently overlapping. Update starts one damage pass at a time, and the pass
 * re-enables the next one after waiting FirePulsePower seconds. With the defaults (1.5 damage
 * every 0.2 s), each target loses about 7.5 health per second before crits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FirePulseAI : MonoBehaviour
{
    public GameObject player;
    /// <summary>
    /// Gate that keeps a single DoDamage pass running. Update closes it and DoDamage reopens it
    /// after its wait.
    /// </summary>
    private bool CanDamage = true;
    public List<GameObject> enemies = new List<GameObject>();

    private void Update()
    {
        if (CanDamage)
        {
            CanDamage = false;
            StartCoroutine(DoDamage());
        }
        
        Vector3 position = player.transform.position;
        // The ring sits Upgrading.ringoffset below the player and nudged 0.05 right. A small
        // positive z sets its depth.
        position.y -= Upgrading.ringoffset;
        position.x += 0.05f;
        position.z = 0.01f;
        transform.position = position;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "LootBox" || collision.gameObject.tag == "BigLootBox" || collision.gameObject.tag == "Enemy" || collision.gameObject.tag == "SmallEnemy" || collision.gameObject.tag == "BigEnemy")
        {
            enemies.Add(collision.gameObject);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "LootBox" || collision.gameObject.tag == "BigLootBox" || collision.gameObject.tag == "Enemy" || collision.gameObject.tag == "SmallEnemy" || collision.gameObject.tag == "BigEnemy")
        {
            enemies.Remove(collision.gameObject);
        }
    }

    private IEnumerator DoDamage()
    {
        // Hits every listed target immediately, then waits. Only SmallEnemy and BigEnemy damage is
        // multiplied by Movement.crit(); the other tags take flat FirePulseDamage.
        foreach (GameObject enemy in enemies)
        {
            if (enemy.gameObject.tag == "LootBox")
            {
                BarrelAI ennemy = enemy.gameObject.GetComponent<BarrelAI>();
                ennemy.health -= AttackController.FirePulseDamage;
                StartCoroutine(Movement.DamageTaken(enemy.gameObject));
            }
            else if (enemy.gameObject.tag == "BigLootBox")
            {
                RareBarrelAI ennemy = enemy.gameObject.GetComponent<RareBarrelAI>();
                ennemy.health -= AttackController.FirePulseDamage;
                StartCoroutine(Movement.DamageTaken(enemy.gameObject));
            }
            else if (enemy.gameObject.tag == "Enemy")
            {
                BroccoliAI ennemy = enemy.gameObject.GetComponent<BroccoliAI>();
                ennemy.health -= AttackController.FirePulseDamage;
                StartCoroutine(Movement.DamageTaken(enemy.gameObject));
            }
            else if (enemy.gameObject.tag == "SmallEnemy")
            {
                TofuAI ennemy = enemy.gameObject.GetComponent<TofuAI>();
                ennemy.health -= AttackController.FirePulseDamage * Movement.crit();
                StartCoroutine(Movement.DamageTaken(enemy.gameObject));
            }
            else if (enemy.gameObject.tag == "BigEnemy")
            {
                CarrotAI ennemy = enemy.gameObject.GetComponent<CarrotAI>();
                ennemy.health -= AttackController.FirePulseDamage * Movement.crit();
                StartCoroutine(Movement.DamageTaken(enemy.gameObject));
            }
        }
        yield return new WaitForSeconds(AttackController.FirePulsePower);
        CanDamage = true;
    }
}
