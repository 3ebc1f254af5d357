/*
 * Enemy with 40 health, raised to 60 when DayNightCycleManager.time is false. At 0 or below, it
 * spawns XP worth 2 and is destroyed.
 */
using UnityEngine;

public class BroccoliAI : MonoBehaviour
{
    public float health = 40f;
    void Start()
    {
        if (DayNightCycleManager.time == false)
        {
            health = health + health/2;
        }
    }
    void Update()
    {
        if (health <= 0)
        {
            Movement.SpawnXP(2, gameObject.transform.position);
            Destroy(gameObject);
        }
    }
}
