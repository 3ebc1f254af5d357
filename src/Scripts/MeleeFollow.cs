/*
 * Melee enemy that walks toward the player and strikes when close. Its stats are recomputed every
 * frame from EnemyManager.waves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MeleeFollow : MonoBehaviour
{
    public GameObject player;
    public float speed = 6.0f;
    public float atkspeed = 1.0f;
    public float dmg = 10.0f;
    public float range = 1.0f;
    private bool IsAttacking;
    private int DidDamage;

    // Update is called once per frame
    void Update()
    {
        // waves is an integer, so these divisions truncate. At wave 25, speed is 6 + 2 = 8, dmg is
        // 10 + 2 × 5 = 20 and range is 1 + 0.02 × 5 = 1.1. atkspeed stays 1 below wave 100, then
        // drops to the 0.2 floor.
        speed = 6 + EnemyManager.waves/10;
        atkspeed = Mathf.Max(0.2f, 1-(EnemyManager.waves/10/10));
        dmg = 10.0f + 2 * (EnemyManager.waves/5);
        range = 1.0f + 0.02f * (EnemyManager.waves / 5);
        // While an attack is pending, the enemy stands still even if the player has moved out of
        // range.
        if (Vector3.Distance(player.transform.position, this.gameObject.transform.position) > range && !IsAttacking)
        {
            DidDamage = 0;
            Vector3 targetPosition = new Vector3(player.transform.position.x, player.transform.position.y,
            this.gameObject.transform.position.z);
            gameObject.transform.position =
                Vector3.MoveTowards(gameObject.transform.position, targetPosition,
                speed * Time.deltaTime);
        }
        else
        {
            if (!IsAttacking)
            {
                // The first strike after closing in comes after 0.3 × atkspeed. Later strikes
                // without leaving range come after the full atkspeed.
                if (DidDamage == 0)
                    StartCoroutine(DoDamage(0.3f));
                else
                    StartCoroutine(DoDamage(1.0f));
                IsAttacking = true;
                DidDamage++;
            }
        }
    }

    /// <summary>
    /// Damage lands only if the player is still within range when the wait ends. IsAttacking is
    /// cleared either way, so Update can schedule the next strike.
    /// </summary>
    public IEnumerator DoDamage(float atkmultiplier)
    {
        yield return new WaitForSeconds(atkspeed * atkmultiplier);
        if (Vector3.Distance(player.transform.position, this.gameObject.transform.position) <= range)
        {
            Movement.TakeDamage(dmg);
        }
        IsAttacking = false;
    }
}
