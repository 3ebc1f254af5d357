/*
 * Enemy with 20 health, raised to 30 when DayNightCycleManager.time is false. At 0 or below, it
 * spawns XP worth 1 and is destroyed.
 */
using UnityEngine;

public class TofuAI : MonoBehaviour
{
    public float health = 20f;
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
            Movement.SpawnXP(1, gameObject.transform.position);
            Destroy(gameObject);
        }
    }
}
