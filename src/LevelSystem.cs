/*
 * Displays the saved level from PlayerPrefs; the object hides itself on Awake.
 */
using UnityEngine;
using TMPro;

public class LevelSystem : MonoBehaviour
{
    public Manager Manager;
    public TextMeshProUGUI LevelText;

    private void Awake()
    {
        gameObject.SetActive(false);
    }

    public void PoppingUp()
    {
        // GetInt returns 0 when no level is saved, so this shows -1.
        LevelText.text = (PlayerPrefs.GetInt("Level") - 1).ToString();
    }
    public void CurrentLevel()
    {
        LevelText.text = PlayerPrefs.GetInt("Level").ToString();
    }
}
