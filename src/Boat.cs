/*
 * Sail trigger for leaving to the Game scene. Entering the trigger shows the indicator and, if the
 * player has no gun, a monologue line. Pressing E while inside, grounded and armed starts the sail
 * animation, freezes movement, carries the player along and fades out. SailEvent then loads the
 * scene and places the player at SpawnPos.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class Boat : MonoBehaviour
{
    bool Openable;
    Animator animator;

    public Transform Indicator;

    GameObject Player;

    Manager Manager;

    Animator MonologueAnimator;
    public Vector2 SpawnPos;

    private void Start()
    {
        animator = Indicator.GetComponent<Animator>();
        Manager = GameObject.Find("Manager").GetComponent<Manager>();
        Player = Manager.Player;
        MonologueAnimator = Manager.Player.GetComponent<PlayerData>().Monolog.GetComponent<Animator>();
    }
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            Openable = true;
            animator.SetBool("InFrontOf", true);
            // GunData on Shoot evaluates false when no gun is assigned yet.
            if (Manager.GetComponent<Shoot>().GunData == false)
            {
                MonologueAnimator.SetBool("InFrontOf", true);
                Manager.Player.GetComponent<PlayerData>().Monolog.text = "I'm not ready yet!";
            }
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            Openable = false;
            animator.SetBool("InFrontOf", false);
            if(MonologueAnimator.GetBool("InFrontOf") == true)
            {
                MonologueAnimator.SetBool("InFrontOf", false);
            }
        }
    }
    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.E) && Openable && Manager.GetComponent<Movement>().isGrounded && Manager.GetComponent<Shoot>().GunData)
        {
            GetComponent<Animator>().Play("BoatSail");
            Manager.GetComponent<Movement>().CanMove = false;
            Manager.GetComponent<Movement>().Stop();
            // Parenting makes the player ride along with the BoatSail animation until SailEvent
            // unparents it.
            Player.transform.SetParent(transform);

            Manager.FadeAnimator.Play("FadeIn");
            // Cleared so that holding or repeating E cannot restart the sail while it plays.
            Openable = false;
            animator.SetBool("InFrontOf", false);
        }
    }
    public void SailEvent()
    {
        Player.transform.SetParent(Manager.transform.root);
        SceneManager.LoadScene("Game");
        GameObject.Find("Player").transform.position = SpawnPos; 
    }
}
