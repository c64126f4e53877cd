/*
 * Stationary shielded enemy. Awake faces it toward the player and raises its shield, which is
 * hidden once ShieldCountdown runs out. Each firing period Shoot runs whichever patterns are
 * enabled, a fan from the golem toward the player and a volley dropped from above the player.
 * After each shot Move turns the sprite toward the player again; it never changes position.
 */
using UnityEngine;

public class Golem : MonoBehaviour
{
    EnemyData EnemyData;
    Manager Manager;

    public GunScriptable GunData;
    private float firerate;

    public bool AimFromEnemy;
    public bool AimAbovePlayer;
    public Transform ShootPos;
    public Vector2 ShootAngle;

    Transform BulletHolder;

    public float ShieldCountdown;
    public GameObject Shield;

    public GameObject Test;

    public int AboveGunsCount;
    public int eltolásuk;
    private Vector2 Localscale;

    private void Awake()
    {
        Localscale = Test.transform.localScale;
        EnemyData = GetComponent<EnemyData>();
        Manager = GameObject.Find("Manager").GetComponent<Manager>();
        BulletHolder = GameObject.Find("**Bullets**").transform;
        Move();
        Shield.SetActive(true);
    }

    private void Update()
    {
        // firerate starts at zero, so the first volley fires on the first frame.
        if(firerate <= 0)
        {
            Shoot();
            Move();
        }
        else
        {
            firerate -= Time.deltaTime;
        }

        // The shield is deactivated every frame once the countdown goes negative; nothing here
        // shows it again.
        if (ShieldCountdown >= 0)
        {
            ShieldCountdown -= Time.deltaTime;
        }
        else
        {
            Shield.SetActive(false);
        }

    }

    void Shoot()
    {
        if (AimFromEnemy == true)
        {
            AimFromEnemy_();
        }
        // Both patterns can fire in the same volley when both flags are set.
        if (AimAbovePlayer == true)
        {
            AimAbovePlayer_();
        }
        firerate = GunData.Firerate;
    }
    void Move()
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

    void AimFromEnemy_()
    {
        Vector2 dir = Manager.Player.transform.position - transform.position;
        float ang = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;

        for (int i = 0; i < GunData.Amount; i++)
        {
            // ShootPos is reset to the golem's centre because AimAbovePlayer_ moves it elsewhere.
            ShootPos.transform.position = transform.position;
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

    void AimAbovePlayer_()
    {
        float ang = Mathf.Atan2(ShootAngle.y, ShootAngle.x) * Mathf.Rad2Deg;

        for (int i = 0; i < GunData.Amount; i++)
        {
            // Fires Amount times AboveGunsCount bullets in total; each column reuses the same
            // angular fan.
            for(int g = 0; g < AboveGunsCount; g++)
            {
                float eltol = 0f - (GunData.Amount / 2 * GunData.Eltolás) + i * GunData.Eltolás;
                if (GunData.Amount % 2 == 0)
                {
                    eltol += GunData.Eltolás / 2;
                }

                float Spread = Random.Range(-GunData.Szórás, GunData.Szórás);
                ShootPos.rotation = Quaternion.Euler(0, 0, ang + eltol - 90 + Spread);

                // Horizontal column offsets: 3 guns 4 apart give -4, 0, 4; 2 guns give -4, 0,
                // shifted by 2 to -2, 2.
                float eltol2 = 0f - (AboveGunsCount / 2 * eltolásuk) + g * eltolásuk;
                if (AboveGunsCount % 2 == 0)
                {
                    eltol2 += eltolásuk / 2f;
                }

                // Each shot starts 20 units above the player at its column offset and travels
                // along ShootAngle.
                ShootPos.transform.position = (Vector2)Manager.Player.transform.position + new Vector2(eltol2, 20);
                GameObject obj = Instantiate(GunData.BulletType, ShootPos.position, Quaternion.identity);
                obj.GetComponent<Rigidbody2D>().velocity = ShootPos.up * GunData.Speed;
                obj.GetComponent<Bullet>().Damage = GunData.Damage;
                obj.transform.SetParent(BulletHolder);
                Destroy(obj, 20f);
            }
        }
    }
}
