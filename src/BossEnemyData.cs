/*
 * Boss health with delayed regeneration and a world-space health bar. TakeDamage restarts the heal
 * delay and fires the Death animation trigger at zero health. Once the delay runs out, health
 * rises by one every MaxHealRate seconds up to MaxHealth. Upgrade replaces the boss with NextForm,
 * and DestroyThis ends the battle and frees the camera.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossEnemyData : MonoBehaviour
{
    private Manager Manager;
    private GameManager GameManager;

    public int MaxHealth;
    public int Health;
    public float MaxHealCooldown;
    public float MaxHealRate;
    private float HealCooldown;
    private float HealRate;
    public Slider HealthSlider;

    public GameObject Chest;

    private Animator Animator;

    public GameObject NextForm;

    // Start is called before the first frame update
    void Start()
    {
        Health = MaxHealth;
        CheckForData();
        Animator = GetComponent<Animator>();
        Manager = GameObject.Find("Manager").GetComponent<Manager>();
        GameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    public void TakeDamage(int DMG)
    {
        // Every hit restarts the full wait before regeneration resumes.
        HealCooldown = MaxHealCooldown;
        Health -= DMG;
        CheckForData();
        if (Health <= 0)
        {
            Animator.SetTrigger("Death");
        }
    }

    private void Update()
    {
        if (HealCooldown <= 0)
        {
            // Example: with MaxHealRate 0.5, health climbs 2 points per second once HealCooldown
            // is used up.
            if (HealRate <= 0)
            {
                Health++;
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
        // Bar width scales with MaxHealth, so 300 gives a bar 30 units wide and 0.25 high.
        HealthSlider.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(MaxHealth / 10f, 0.25f);
        // The float cast avoids integer division, so 150 of 300 gives 0.5 instead of 0.
        HealthSlider.value = (float)Health / MaxHealth;
    }

    public void Upgrade()
    {
        Instantiate(NextForm, transform.position, Quaternion.identity);
        Destroy(gameObject);
    }

    public void DestroyThis()
    {
        Rewards();
        Destroy(gameObject);
    }

    private void Rewards()
    {
        Manager.GetComponent<Movement>().CanMoveCamera = true;
        GameManager.InBossBattle = false;
    }
}
