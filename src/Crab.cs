/*
 * Ground enemy that walks toward the player, jumps over tiles ahead of it and melees at close
 * range. Check refreshes Target and facing on a cooldown, and Move runs only while the crab is
 * targeted and alive. Attack only starts the Attack animation; DealDamage applies the hit. Death
 * fires a GunData burst aimed at the player.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class Crab : MonoBehaviour
{
    private Manager Manager;
    private GameManager GameManager;
    private TerrainGeneration TerrainGeneration;

    [HideInInspector] public Transform Player;
    private Transform Target;
    private Transform BulletHolder;
    private Rigidbody2D RigidBody2D;
    public Transform Test;
    public Transform ShootPos;

    private Vector2 Localscale;

    public float Speed;
    public float PreferDistance;
    public float JumpForce;
    public int Radius;
    public int Damage;
    public float MaxCheckCooldown;
    public float MaxFirerate;
    private float CheckCooldown;
    private float Firerate;

    public GunScriptable GunData;

    private Animator Animator;

    // Start is called before the first frame update
    void Start()
    {
        Manager = GameObject.Find("Manager").GetComponent<Manager>();
        GameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        TerrainGeneration = GameManager.GetComponent<TerrainGeneration>();
        Animator = GetComponent<Animator>();
        BulletHolder = GameObject.Find("**Bullets**").transform;
        RigidBody2D = GetComponent<Rigidbody2D>();
        Player = Manager.Player.transform;
        Localscale = Test.localScale;
    }

    // Update is called once per frame
    void Update()
    {
        // Feeds the animator horizontal speed, negative when moving left.
        Animator.SetFloat("Velocityx", RigidBody2D.velocity.x);

        if (CheckCooldown <= 0)
        {
            Check();
            CheckCooldown = MaxCheckCooldown;
        }
        else
        {
            CheckCooldown -= Time.deltaTime;
        }

        if (Target || GetComponent<EnemyData>().Target)
        {
            // A dead crab stops steering but keeps its last velocity.
            if (GetComponent<EnemyData>().Health > 0)
            {
                Move();
            }
        }
        // The cooldown keeps decreasing while out of range, so the crab attacks immediately when
        // the player comes within PreferDistance.
        if (Firerate <= 0 && Vector2.Distance(Player.position, transform.position) < PreferDistance)
        {
            Attack();
            Firerate = MaxFirerate;
        }
        else
        {
            Firerate -= Time.deltaTime;
        }
    }

    void Check()
    {
        if (Vector2.Distance(Player.position, transform.position) < Radius)
        {
            Target = Player;
        }
        else
        {
            Target = null;
        }

        if (Target || GetComponent<EnemyData>().Target)
        {
            if (Manager.Player.transform.position.x < transform.position.x)
            {
                // Facing is the reverse of Bat: the unflipped scale is used when the player is to
                // the left.
                Test.transform.localScale = new Vector2(Localscale.x, Localscale.y);
            }
            else
            {
                Test.transform.localScale = new Vector2(-Localscale.x, Localscale.y);
            }
        }
    }

    void Move()
    {
        if (Vector2.Distance(transform.position, Player.position) > PreferDistance)
        {
            if (Manager.Player.transform.position.x < transform.position.x)
            {
                RigidBody2D.velocity = new Vector2(-1 * Speed, RigidBody2D.velocity.y);

                // Probes the Talaj cell one unit ahead and half a unit down; for example, a crab
                // at (5.2, 3.1) walking left checks world point (4.2, 2.6), and any tile there
                // triggers a jump.
                if (TerrainGeneration.Talaj.GetTile(TerrainGeneration.Talaj.WorldToCell(transform.position + new Vector3(-1, -0.5f))))
                {
                    Jump();
                }
            }
            else
            {
                RigidBody2D.velocity = new Vector2(1 * Speed, RigidBody2D.velocity.y);

                if (TerrainGeneration.Talaj.GetTile(TerrainGeneration.Talaj.WorldToCell(transform.position + new Vector3(1, -0.5f))))
                {
                    Jump();
                }
            }
        }
    }
    /// <summary>
    /// On death, fires one spread burst toward the player.
    /// </summary>
    public void Death()
    {
        Shoot();
    }
    void Shoot()
    {
        Vector2 dir = Player.position - ShootPos.transform.position;
        float ang = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        for (int i = 0; i < GunData.Amount; i++)
        {
            // Same centred fan as Bat: Amount 4 with Eltolás 10 gives -15, -5, 5, 15.
            float eltol = 0f - (GunData.Amount / 2 * GunData.Eltolás) + i * GunData.Eltolás;
            if (GunData.Amount % 2 == 0)
            {
                eltol += GunData.Eltolás / 2;
            }

            float Spread = Random.Range(-GunData.Szórás, GunData.Szórás);
            ShootPos.rotation = Quaternion.Euler(0, 0, ang + eltol - 90 + Spread);
            GameObject obj = Instantiate(GunData.BulletType, ShootPos.position, Quaternion.identity);
            obj.GetComponent<Rigidbody2D>().velocity = ShootPos.up * GunData.Speed;
            obj.GetComponent<Bullet>().Damage = GunData.Damage;
            obj.transform.SetParent(BulletHolder);
            Destroy(obj, 20f);
        }
    }
    void Attack()
    {
        Animator.SetTrigger("Attack");
    }
    public void DealDamage()
    {
        // Distance is checked again because the player may have moved away during the attack
        // animation.
        if (Vector2.Distance(Player.position, transform.position) < PreferDistance)
        {
            if (Manager.Player.transform.position.x < transform.position.x)
            {
                Test.transform.localScale = new Vector2(Localscale.x, Localscale.y);
            }
            else
            {
                Test.transform.localScale = new Vector2(-Localscale.x, Localscale.y);
            }

            Player.GetComponent<PlayerData>().GetDamage(Damage);
        }
    }
    void Jump()
    {
        // Sets the vertical speed rather than adding to it, so a block that stays ahead for
        // several frames does not launch the crab higher.
        RigidBody2D.velocity = new Vector2(RigidBody2D.velocity.x, JumpForce);
    }
}
