/*
 * Moves a background sprite by a fraction of the camera's movement. When the camera gets more than
 * táv away, the sprite jumps by one sprite width, so a repeating background never runs out.
 */
using UnityEngine;

public class Parallax : MonoBehaviour
{
    
    private float length, startpos;
    public GameObject Camera;
    public float parallaxEffect;
    public float táv;

    private void Start()
    {
        startpos = transform.position.x;
        length = GetComponent<SpriteRenderer>().bounds.size.x;
    }

    private void FixedUpdate()
    {
        float temp = Camera.transform.position.x * (1 - parallaxEffect);
        float dist = Camera.transform.position.x * parallaxEffect;

        // Example: parallaxEffect 0.5, camera at 40, startpos 0, táv 15 and width 20. Then temp 20
        // passes 15, so startpos becomes 20 and the sprite sits at 40.
        if (temp > startpos + táv)
        {
            startpos += length;
        }
        else if (temp < startpos - táv)
        {
            startpos -= length;
        }

        transform.position = new Vector3(startpos + dist, transform.position.y, transform.position.z);
    }
}
