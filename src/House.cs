/*
 * Lets the player stand in front of a house. Entering the trigger shows the indicator animation
 * and arms the E key, which prints a message; leaving hides the indicator and disarms the key.
 */
using UnityEngine;

public class House : MonoBehaviour
{
    bool Openable;
    private Animator animator;

    public Transform Indicator;
    // Start is called before the first frame update
    void Start()
    {
        animator = Indicator.GetComponent<Animator>();
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            Openable = true;
            animator.SetBool("InFrontOf", true);
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            Openable = false;
            animator.SetBool("InFrontOf", false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // E only counts while the player is inside the trigger.
        if (Input.GetKeyDown(KeyCode.E)) {
            if (Openable)
            {
                print("Entered House");
            }
        }
    }
}
