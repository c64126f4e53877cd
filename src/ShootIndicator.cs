/*
 * Resets the indicator animator to normal speed and plays its Ready state.
 */
using UnityEngine;

public class ShootIndicator : MonoBehaviour
{
    public void Ready()
    {
        GetComponent<Animator>().speed = 1;
        GetComponent<Animator>().Play("Ready");
    }
}
