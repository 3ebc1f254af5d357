/*
 * Flips the sprite horizontally to face the player: negative x scale while the player is to the
 * right, positive while to the left.
 */
using UnityEngine;

public class Rotation : MonoBehaviour
{
    public GameObject player;
    // Update is called once per frame
    void Update()
    {
        Vector3 scale = gameObject.transform.localScale;

        // Flipping only when the sign is wrong keeps the scale's size and avoids toggling every
        // frame. Equal x positions leave the scale unchanged.
        if (player.transform.position.x > gameObject.transform.position.x && gameObject.transform.localScale.x > 0)
        {
            scale.x *= -1;
        }
        else if (player.transform.position.x < gameObject.transform.position.x && gameObject.transform.localScale.x < 0)
        {
            scale.x *= -1;
        }
        gameObject.transform.localScale = scale;
    }
}
