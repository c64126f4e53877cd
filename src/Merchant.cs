/*
 * Runs a one-time merchant. While the player is in its trigger, E opens the upgrade menu with
 * three choices and true as the IsGuns flag, and freezes player movement. After one use the prompt
 * stays hidden and further presses do nothing.
 */
using UnityEngine;

public class Merchant : MonoBehaviour
{
    bool Openable;
    bool AlreadyOpened;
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
                    AlreadyOpened = true;
                    // The Manager is looked up by name on each use rather than cached.
                    GameObject.Find("Manager").GetComponent<Manager>().OpenUpgradeMenu(3, true);
                    GameObject.Find("Manager").GetComponent<Movement>().CanMove = false;
                }
            }
        }
    }
}
