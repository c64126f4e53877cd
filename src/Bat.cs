/*
 * Flying enemy that acts only while its Rigidbody2D has zero gravity: it chases the player, keeps
 * its sprite facing the player and fires bursts described by GunData. Update drives everything.
 * Check refreshes Target and the sprite's facing every MaxCheckCooldown seconds, Move steers
 * through LookDir, and Shoot counts firerate down between bursts. A Target set on the EnemyData of
 * the same object also enables chasing and firing when the player is beyond Radius.
 */
using UnityEngine;

public class Bat : MonoBehaviour
{
    private Manager Manager;

    [HideInInspector] public Transform Player;
    private Transform Target;
    private Transform BulletHolder;
    Rigidbody2D RigidBody2D;
    public Transform Test;
    public Transform LookDir;
    public Transform ShootPos;

    /// <summary>
    /// Scale of Test taken in Start; flipping reuses its magnitude, so only the facing changes and
    /// never the size.
    /// </summary>
    Vector2 Localscale;

    public Vector2 Offset;
    public float RandomNess;
    public int PreferDistance;
    public int Speed;
    public int Radius;
    public float MaxCheckCooldown;
    private float CheckCooldown;
    private float firerate;

    public GunScriptable GunData;

    // Start is called before the first frame update
    void Start()
    {
        Manager = GameObject.Find("Manager").GetComponent<Manager>();
        BulletHolder = GameObject.Find("**Bullets**").transform;
        RigidBody2D = GetComponent<Rigidbody2D>();
        Player = Manager.Player.transform;
        firerate = GunData.Firerate;
        Localscale = Test.localScale;
    }

    // Update is called once per frame
    void Update()
    {
        // Any other gravity scale stops all checking, moving and firing.
        if(RigidBody2D.gravityScale == 0)
        {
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
                Move();
            }
            // firerate starts at GunData.Firerate, so the first burst waits one full period; after
            // reaching zero it stays there and fires the moment a target exists.
            if (firerate <= 0)
            {
                if (Target || GetComponent<EnemyData>().Target)
                {
                    Shoot();
                }
            }
            else
            {
                firerate -= Time.deltaTime;
            }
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

        if(Target || GetComponent<EnemyData>().Target)
        {
            if (Manager.Player.transform.position.x < transform.position.x)
            {
                Test.transform.localScale = new Vector2(-Localscale.x, Localscale.y);
            }
            else
            {
                Test.transform.localScale = new Vector2(Localscale.x, Localscale.y);
            }
        }
    }

    void Move()
    {
        // Aims at a point recomputed every frame, up to 2 units left or right of the player and
        // Offset.y plus up to 2 units above; inside PreferDistance the velocity is left as last
        // set.
        Vector2 difference = Player.position + new Vector3(Random.Range(-2f, 2f), Offset.y + Random.Range(0f, 2f)) - transform.position;
        if (difference.magnitude > PreferDistance)
        {
            float angle = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg;
            // Subtracting 90 turns LookDir.up, the unrotated direction, onto the computed angle;
            // RandomNess adds a fixed angular skew.
            LookDir.rotation = Quaternion.Euler(0, 0, angle + RandomNess - 90);
            RigidBody2D.velocity = LookDir.up * Speed;
        }
    }
    void Shoot()
    {
        Vector2 dir = Player.position - ShootPos.transform.position;
        float ang = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        for (int i = 0; i < GunData.Amount; i++)
        {
            // Amount / 2 is integer division, so the fan stays centred: Amount 3 with Eltolás 10
            // gives -10, 0, 10, and Amount 4 gives -20, -10, 0, 10, shifted by 5 to -15, -5, 5,
            // 15.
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
        firerate = GunData.Firerate;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.tag == "Ground" && GetComponent<EnemyData>().Health <= 0)
        {
            GetComponent<Animator>().SetTrigger("Grounded");
            Test.localPosition = new Vector2(0, 0.5f);
        }
    }
}
