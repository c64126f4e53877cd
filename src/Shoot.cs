/*
 * Handles the player's aiming, shield and firing from the Manager object. Each frame ShootPos
 * turns toward the mouse. Once the cooldown has run out, holding the right button raises the
 * shield and releasing it lowers it. The left button fires a spread of GunData.Amount bullets
 * unless the player is shielding, dead, paused or without a gun. Bullet damage and cooldown
 * include UpgradeManager's Damage and AttackSpeed, and the shoot indicator animation is sped up to
 * last the cooldown.
 */
using UnityEngine;

public class Shoot : MonoBehaviour
{
    public GunScriptable GunData;
    private Transform ShootPos;
    private PlayerData playerData;
    private UpgradeManager UpgradeManager;
    private Manager Manager;

    private Transform Player;
    private float firerate;

    public Camera Camera;

    private bool IsShielding;

    // Start is called before the first frame update
    void Start()
    {
        Manager = GetComponent<Manager>();
        UpgradeManager = GetComponent<UpgradeManager>();
        Player = Manager.Player.transform;
        ShootPos = Player.GetComponent<PlayerData>().ShootPos;
        playerData = Player.gameObject.GetComponent<PlayerData>();
    }

    // Update is called once per frame
    void Update()
    {
        // The mouse position is turned into world space and measured from the player, so aiming
        // works wherever the camera is.
        Vector2 direction = (Vector2)Camera.ScreenToWorldPoint(Input.mousePosition) - (Vector2)Player.position;
        float rotationZ = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        ShootPos.rotation = Quaternion.Euler(0.0f, 0.0f, rotationZ - 90);
        
            // Shield input and firing are only read while the cooldown is at zero or below.
            if (firerate <= 0)
            {
                if (Input.GetMouseButton(1) && !IsShielding && Time.timeScale != 0)
                {
                    // Shield On
                    IsShielding = true;
                    ShootPos.GetComponentInChildren<Animator>().Play("Shield");
                }
                if(Input.GetMouseButtonUp(1) && Time.timeScale != 0)
                {
                    // Shield Down
                    IsShielding = false;
                    ShootPos.GetComponentInChildren<Animator>().Play("ShieldDown");
                }


                if (Input.GetMouseButton(0) && GunData && !IsShielding && playerData.Health > 0 && Time.timeScale != 0)
                {
                    // Shoot logic
                    for (int i = 0; i < GunData.Amount; i++)
                    {
                        // Same symmetric spread as Dummy: Amount 2 with Eltolás 10 gives -10 and
                        // 0, and the even-count half step shifts them to -5 and 5.
                        float Eltolás = 0 - GunData.Amount / 2 * GunData.Eltolás + i * GunData.Eltolás;
                        if (GunData.Amount % 2 == 0)
                        {
                            Eltolás += GunData.Eltolás / 2;
                        }

                        float Random = UnityEngine.Random.Range(-GunData.Szórás, GunData.Szórás);

                        ShootPos.rotation = Quaternion.Euler(0.0f, 0.0f, rotationZ + Eltolás - 90 + Random);
                        GameObject CreatedBullet = Instantiate(GunData.BulletType, ShootPos.position, Quaternion.identity);
                        CreatedBullet.GetComponent<Rigidbody2D>().velocity = ShootPos.up * GunData.Speed;
                        // Example: gun Damage 3 and an upgrade of 2 give each bullet 5.
                        CreatedBullet.GetComponent<Bullet>().Damage = GunData.Damage + UpgradeManager.Damage;
                        CreatedBullet.transform.SetParent(Manager.BulletHolder);
                        Destroy(CreatedBullet, 20f);
                    }
                    // Example: Firerate 0.6 with AttackSpeed 0.1 leaves 0.5 seconds, so the
                    // indicator plays at speed 2.
                    firerate = GunData.Firerate - UpgradeManager.AttackSpeed;
                    // The spread loop left ShootPos turned to the last shot; this puts it back on
                    // the aim line.
                    ShootPos.rotation = Quaternion.Euler(0.0f, 0.0f, rotationZ - 90);
                    playerData.IndicatorAnimator.Play("Shoot");
                    // The indicator runs for the real cooldown, upgrade included.
                    playerData.IndicatorAnimator.speed = 1f / firerate;
                }
            }
            else
            {
                firerate -= Time.deltaTime;
            }
    }
}
