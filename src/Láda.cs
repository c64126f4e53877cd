/*
 * Runs a one-time chest. While the player stands in its trigger, E opens the upgrade menu with
 * three choices and false as the IsGuns flag, plays the opening animation and freezes player
 * movement through Movement.CanMove.
 */
using UnityEngine;

public class Láda : MonoBehaviour
{
    private Manager Manager;
    private bool Openable;
    private bool AlreadyOpened;
    private Animator animator;

    public Transform Indicator;
    // Start is called before the first frame update
    void Start()
    {
        Manager = GameObject.Find("Manager").GetComponent<Manager>();
        animator = Indicator.GetComponent<Animator>();
    }

    public void OpenChest()
    {
        Manager.OpenUpgradeMenu(3, false);
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            Openable = true;
            // An opened chest no longer shows its prompt when the player returns.
            if (!AlreadyOpened)
            {
                animator.SetBool("InFrontOf", true);
            }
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
        if (Input.GetKeyDown(KeyCode.E))
        {
            if (Openable)
            {
                if (!AlreadyOpened)
                {
                    OpenChest();
                    // Setting AlreadyOpened here stops later E presses from reopening the menu.
                    AlreadyOpened = true;
                    GetComponent<Animator>().Play("ChestOpen");
                    // Movement checks CanMove every frame and stops the player while it is false.
                    GameObject.Find("Manager").GetComponent<Movement>().CanMove = false;
                }
            }
        }
    }
}
