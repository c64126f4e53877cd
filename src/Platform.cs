/*
 * Turns off the parent's box collider while the player is inside this trigger, so the player can
 * pass through the platform, and turns it back on when the player leaves.
 */
using UnityEngine;

public class Platform : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "Player")
        {
            transform.parent.GetComponent<BoxCollider2D>().enabled = false;
        }

    }
    void OnTriggerExit2D(Collider2D collision)
    {
        if(collision.tag == "Player")
        {
            transform.parent.GetComponent<BoxCollider2D>().enabled = true;
        }
    }
}
