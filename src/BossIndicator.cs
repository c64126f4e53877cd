/*
 * Spawns the GameManager's boss at this marker's position, then removes the marker.
 */
using UnityEngine;

public class BossIndicator : MonoBehaviour
{
    public void SummonBoss()
    {
        Instantiate(GameObject.Find("GameManager").GetComponent<GameManager>().Boss, transform.position, Quaternion.identity);
        Destroy(gameObject);
    }
}
