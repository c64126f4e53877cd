using UnityEngine;

/// <summary>
/// Software cursor object that follows the mouse in screen space.
/// </summary>
public class Cursor_ : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        Cursor.visible = false;
    }

    // Update is called once per frame
    void Update()
    {
        transform.position = Input.mousePosition;
        // Clicking hides the system cursor again in case something made it visible.
        if(Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
        {
            Cursor.visible = false;
        }
    }
}
