/*
 * Keeps an enemy's health and its world-space health bar. Damage restarts a regeneration cooldown,
 * after which Update restores one point every MaxHealRate seconds up to MaxHealth. At zero or
 * below, the body falls under gravity, plays its Death trigger, hides its canvas and switches to
 * layer 8. DestroyThis then runs Rewards and removes the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyData : MonoBehaviour
{
    public int MaxHealth;
    public int Health;
    public float MaxHealCooldown;
    public float MaxHealRate;
    private float HealCooldown;
    private float HealRate;
    public Slider HealthSlider;

    public int XPGain;

    public ItemScriptable[] PossibleLoots;
    public int MinLoot, MaxLoot;
    public GameObject Canvas;
    private Animator Animator;

    [HideInInspector]
    public bool Target;
    // Start is called before the first frame update
    void Start()
    {
        Health = MaxHealth;
        CheckForData();
        Animator = GetComponent<Animator>();
    }

    public void TakeDamage(int DMG)
    {
        // Each hit restarts the full wait before regeneration resumes.
        HealCooldown = MaxHealCooldown;
        Health -= DMG;
        CheckForData();
        // Once set by a hit, Target stays true.
        Target = true;
        if (Health <= 0)
        {
            GetComponent<Rigidbody2D>().gravityScale = 1;
            Animator.SetTrigger("Death");
            Canvas.SetActive(false);
            gameObject.layer = 8;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (HealCooldown <= 0)
        {
            // HealRate starts at zero, so the first point comes as soon as the cooldown ends, then
            // one point per MaxHealRate seconds.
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
        // The bar's width grows with MaxHealth, so 50 gives 5 units. The fill is the health
        // fraction, so 30 of 50 gives 0.6.
        HealthSlider.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(MaxHealth / 10f, 0.25f);
        HealthSlider.value = (float)Health / MaxHealth;
    }

    public void DestroyThis()
    {
        Rewards();
        Destroy(gameObject);
    }

    private void Rewards()
    {

    }
}
