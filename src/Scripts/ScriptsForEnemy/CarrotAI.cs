/*
 * Enemy with 60 health, raised to 90 when DayNightCycleManager.time is false, protected by a
 * one-time shield.
 */
using UnityEngine;

public class CarrotAI : MonoBehaviour
{
    public float health = 60f;
    private bool has_shield = true;
    void Start()
    {
        if (DayNightCycleManager.time == false)
        {
            health = health + health/2;
        }
    }
    void Update()
    {
        // The first time health falls below 50, it is reset to 60. From 90, two 28-damage shots
        // give 62 and then 34, which becomes 60. Because this check runs before the death check,
        // the shield also absorbs a killing blow.
        if (has_shield && health < 50f)
        {
            health = 60f;
            has_shield = false;
        }
        if (health <= 0)
        {
            Movement.SpawnXP(3, gameObject.transform.position);
            Destroy(gameObject);
        }
    }
}
