/*
 * Lobby menu controls: button hover scaling, switching between the menu and the how-to-play book,
 * quitting, click sounds, and a faded transition to the Home scene. Start ensures a single
 * persistent audio manager exists.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LobbyManager : MonoBehaviour
{
    public Animator FadeAnimator;
    public GameObject Menu;
    public GameObject HowToPlayBook;
    public GameObject AudioManager;
    public GameObject ClickSound;

    // Start is called before the first frame update
    void Start()
    {
        HowToPlayBook.SetActive(false);
        Menu.SetActive(true);
        // Creates one only when none tagged AudioManager exists, so returning to the lobby does
        // not duplicate the persistent copy.
        if(GameObject.FindGameObjectsWithTag("AudioManager").Length == 0)
        {
            DontDestroyOnLoad(Instantiate(AudioManager));
        }
    }

    public void HighlightButton(GameObject This)
    {
        This.transform.localScale = new Vector2(1.1f, 1.1f);
    }
    public void HighlightButtonExit(GameObject This)
    {
        This.transform.localScale = new Vector2(1, 1);
    }

    public void LoadHome()
    {
        FadeAnimator.speed = 2;
        FadeAnimator.Play("FadeIn");
        // The fade runs at double speed; LoadScene resets the speed to 1 and loads Home one second
        // later.
        Invoke("LoadScene", 1);
    }
    public void Exit()
    {
        Application.Quit();
    }

    void LoadScene()
    {
        FadeAnimator.speed = 1;
        SceneManager.LoadScene("Home");
    }
    public void HowToPlay()
    {
        HowToPlayBook.SetActive(true);
        Menu.SetActive(false);
    }
    public void ExitHowToPlay()
    {
        HowToPlayBook.SetActive(false);
        Menu.SetActive(true);
    }

    public void ClickSound_()
    {
        // Each click spawns its own sound object and removes it after one second.
        Destroy(Instantiate(ClickSound), 1f);
    }
}
