/*
 * Shows a sign's text. Entering the trigger writes WhatToWrite into the shared Text box and shows
 * the indicator. Leaving only hides the indicator, so the text stays until another sign replaces
 * it.
 */
using TMPro;
using UnityEngine;

public class Sign : MonoBehaviour
{
    public string WhatToWrite;
    public TextMeshProUGUI Text;
    private Animator animator;

    public Transform Indicator;
    // Start is called before the first frame update
    void Start()
    {
        animator = Indicator.GetComponent<Animator>();
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            animator.SetBool("InFrontOf", true);
            Text.text = WhatToWrite;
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
