using UnityEngine;

/// <summary>
/// Keeps the camera's left limit at the furthest x the player has reached, so the view never
/// scrolls back.
/// </summary>
public class GameManager : MonoBehaviour
{
    public GameObject[] Enemies;
    private Manager Manager;
    private Movement Movement;
    private Transform Player;

    public GameObject BossIndicator;
    public GameObject Boss;

    // Minden EnemyData ez alatt van (hátha roomon belül is el kell pusztítani őket)
    public GameObject EnemyHolder;

    public bool InBossBattle = false;
    
    // Start is called before the first frame update
    void Start()
    {
        Manager = GameObject.Find("Manager").GetComponent<Manager>();
        Movement = Manager.GetComponent<Movement>();
        Player = Manager.Player.transform;
        // Reveals the scene by fading the fade overlay out.
        Manager.FadeAnimator.Play("FadeOut");
    }

    private void FixedUpdate()
    {
        if (Player.transform.position.x > Movement.CameraMinX)
        {
            Movement.CameraMinX = Player.transform.position.x;
        }
    }
}
