/*
 * Acts as the shared hub that other scripts look up by the object name Manager. It holds the
 * player and UI references and switches the post-processing profile between the game look and the
 * menu look. Escape opens the pause menu, which sets Time.timeScale to 0. Start caches the Shoot,
 * UpgradeManager and PlayerData components, so upgrade and pickup calls rely on it having run.
 * Quitting fades out, then loads the lobby and removes this object's whole hierarchy.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;

public class Manager : MonoBehaviour
{
    public GameObject Player;
    private Shoot Shoot;
    private PlayerData PlayerData;
    private UpgradeManager UpgradeManager;
    public GameObject Cursor;
    public Animator FadeAnimator;
    public Volume GlobalVolume;
    public GameObject UpgradeMenu;
    public GameObject Menu;
    public VolumeProfile InGame, Upgrade;
    public Transform BulletHolder;
    public GameObject ClickSound;

    public void OpenUpgradeMenu(int Amount, bool IsGuns)
    {
        GlobalVolume.profile = Upgrade;
        UpgradeMenu.SetActive(true);
        // The chest passes 3 and false and the merchant passes 3 and true; both values go to
        // UpgradeManager unchanged.
        UpgradeManager.Feltölteni(Amount, IsGuns);
    }

    public void CloseUpgradeMenu()
    {
        GlobalVolume.profile = InGame;
        UpgradeMenu.SetActive(false);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (Menu.activeSelf)
            {
                CloseMenu();
            }
            else
            {
                OpenMenu();
            }
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        GlobalVolume.profile = InGame;
        Shoot = GetComponent<Shoot>();
        PlayerData = Player.GetComponent<PlayerData>();
        UpgradeManager = GetComponent<UpgradeManager>();
        // Closing both menus here also sets the in-game profile and a time scale of 1 at scene
        // start.
        CloseMenu();
        CloseUpgradeMenu();
        if (!Cursor)
        {
            Cursor = GameObject.Find("Cursor");
        }
    }

    public void PickUpGun(GunScriptable Gun)
    {
        Shoot.GunData = Gun;
    }

    public void Monolog(string Monolog)
    {
        PlayerData.Monolog.text = Monolog;
    }

    public void LoadScene(string Name)
    {
        SceneManager.LoadScene(Name);
    }
    
    public void HighlightButton(GameObject This)
    {
        This.transform.localScale = new Vector2(1.1f, 1.1f);
    }
    
    public void HighlightButtonExit(GameObject This)
    {
        This.transform.localScale = new Vector2(1, 1);
    }

    public void OpenMenu()
    {
        GlobalVolume.profile = Upgrade;
        Menu.SetActive(true);
        // A time scale of 0 freezes physics and scaled timers, and Shoot also checks it to ignore
        // input while paused.
        Time.timeScale = 0;
    }

    public void CloseMenu()
    {
        GlobalVolume.profile = InGame;
        Menu.SetActive(false);
        Time.timeScale = 1;
    }

    public void Quit()
    {
        FadeAnimator.Play("FadeIn");
        // Invoke uses scaled time, so time runs again for the lobby load when quitting from the
        // pause menu.
        Time.timeScale = 1;
        Invoke("LoadLobbyScene", 2f);
    }

    private void LoadLobbyScene()
    {
        LoadScene("Lobby");
        // The scene load is requested first, and the root removal then takes this Manager and
        // everything under its root with it.
        Destroy(transform.root.gameObject);
    }

    public void ClickSound_()
    {
        Destroy(Instantiate(ClickSound), 1f);
    }
}
