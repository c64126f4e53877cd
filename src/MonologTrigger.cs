/*
 * Shows a line of text in the player's monolog box when the player walks into this trigger, and
 * hides the box on exit. It does this through the box's animator, which every such trigger shares.
 */
using UnityEngine;

public class MonologTrigger : MonoBehaviour
{

    private Animator animator;
    private Manager Manager;

    public string Monolog;

    private void Start()
    {
        Manager = GameObject.Find("Manager").GetComponent<Manager>();
        animator = Manager.Player.GetComponent<PlayerData>().Monolog.GetComponent<Animator>();
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "Player")
        {
            animator.SetBool("InFrontOf", true);
            Manager.Player.GetComponent<PlayerData>().Monolog.text = Monolog;
        }
    }
    void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            // Setting the flag again on each step keeps the box open if an overlapping trigger's
            // exit has just turned it off.
            animator.SetBool("InFrontOf", true);
        }
    }
    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            animator.SetBool("InFrontOf", false);
        }
    }
}
