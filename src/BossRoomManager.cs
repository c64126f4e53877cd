/*
 * One-time boss room trigger. When the player first enters, it spawns the boss indicator between
 * the two door positions, locks the camera and centres its look target on the indicator. It then
 * flags the boss battle and clears all enemies and bullets.
 */
using UnityEngine;

public class BossRoomManager : MonoBehaviour
{
    GameManager GameManager;
    Manager Manager;

    public int Ajtó1;
    public int Ajtó2;
    /// <summary>
    /// Set on first entry so that re-entering the room starts nothing again.
    /// </summary>
    bool Started;
    // Start is called before the first frame update
    void Start()
    {
        GameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        Manager = GameObject.Find("Manager").GetComponent<Manager>();
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player" && Started == false)
        {
            Started = true;
            // Midpoint between Ajtó1 and Ajtó2 at height -7; dividing by 2f keeps halves, e.g. 10
            // and 41 give 25.5.
            GameObject Indicator = Instantiate(GameManager.BossIndicator, new Vector2(Ajtó2 - (Ajtó2 - Ajtó1) / 2f, -7), Quaternion.identity);
            Manager.GetComponent<Movement>().CanMoveCamera = false;
            Manager.GetComponent<Movement>().LookAtThis.transform.position = new Vector2(Indicator.transform.position.x, Manager.GetComponent<Movement>().LookAtThis.transform.position.y);
            GameManager.InBossBattle = true;
            // Unity defers Destroy to the end of the frame, so childCount and the indices stay
            // stable while these loops run.
            for (int i = 0; i < GameManager.EnemyHolder.transform.childCount; i++)
            {
                Destroy(GameManager.EnemyHolder.transform.GetChild(i).gameObject);
            }
            for (int i = 0; i < Manager.BulletHolder.childCount; i++)
            {
                Destroy(Manager.BulletHolder.GetChild(i).gameObject);
            }
        }
    }
}
