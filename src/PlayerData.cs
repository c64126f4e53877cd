/*
 * Holds the player's health, UI references and death handling. Damage restarts a regeneration
 * cooldown, after which Heal restores one point every MaxHealRate seconds up to MaxHealth, and the
 * health bar is redrawn on each change. At zero health the player plays the Die animation,
 * movement is frozen and the screen fades. Two seconds later the Home scene loads and the
 * Manager's hierarchy is removed.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerData : MonoBehaviour
{
    public GameObject GroundChecker;
    public Transform ShootPos;
    public Slider HealthSlider;
    public Animator IndicatorAnimator;
    public TextMeshProUGUI Monolog;
    public Transform Test;
    private Manager Manager;

    public int Health;
    public int MaxHealth;
    public float MaxHealCooldown;
    public float MaxHealRate;
    private float HealRate;
    private float HealCooldown;

    private Vector2 StartPos;

    private void Start()
    {
        Manager = GameObject.Find("Manager").GetComponent<Manager>();
        Health = MaxHealth;
        CheckForData();
        StartPos = transform.position;
    }

    private void Update()
    {
        Heal();
    }

    public void GetDamage(int DMG)
    {
        Health -= DMG;
        HealCooldown = MaxHealCooldown;
        if(Health <= 0)
        {
            // Die runs before the bar update, so the bar still shows the final value.
            Die();
        }
        CheckForData();
        
    }

    public void Heal()
    {
        if (HealCooldown <= 0)
        {
            if (HealRate <= 0)
            {
                Health += 1;
                if (Health >= MaxHealth)
                {
                    Health = MaxHealth;
                }
                CheckForData();
                HealRate = MaxHealRate;
            }
            else
            {
                HealRate -= Time.deltaTime;
            }
        }
        else
        {
            HealCooldown -= Time.deltaTime;
        }
    }

    private void CheckForData()
    {
        // MaxHealth 100 gives a bar 10 units wide, and 40 health then fills it to 0.4.
        HealthSlider.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(MaxHealth / 10f, 0.25f);
        HealthSlider.value = (float)Health / MaxHealth;
    }

    private void Die()
    {
        GetComponent<Animator>().Play("Die");
        FadeOut();
        Manager.GetComponent<Movement>().CanMove = false;
    }

    public void FadeOut()
    {
        Manager.FadeAnimator.Play("FadeIn");
        // Invoke counts scaled time, so the load waits two seconds of unpaused play.
        Invoke("LoadScene", 2f);
    }

    private void LoadScene()
    {
        CheckForData();
        Manager.LoadScene("Home");
        Destroy(Manager.transform.root.gameObject);
    }
}
