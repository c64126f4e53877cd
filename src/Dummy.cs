/*
 * Fires the gun described by GunData on a fixed timer in the fixed direction ShootAngle, with no
 * player input. Its bullets go under the object found by name in Start and keep the Damage set on
 * their prefab.
 */
using UnityEngine;

public class Dummy : MonoBehaviour
{
    private float Firerate;
    public GunScriptable GunData;
    public Transform ShootPos;
    public Vector2 ShootAngle;
    private Transform BulletHolder;

    void Start()
    {
        BulletHolder = GameObject.Find("**Bullets**").transform;
    }

    // Update is called once per frame
    void Update()
    {
        // Firerate starts at zero, so the first volley leaves on the first frame.
        if (Firerate <= 0)
        {
            Firerate = GunData.Firerate;
            Shoot();
        }
        else
        {
            Firerate -= Time.deltaTime;
        }
    }

    private void Shoot()
    {
        float rotationZ = Mathf.Atan2(ShootAngle.y, ShootAngle.x) * Mathf.Rad2Deg;

        for (int i = 0; i < GunData.Amount; i++)
        {
            // Shots spread symmetrically around the aim. Example: Amount 4 and Eltolás 10 give
            // -20, -10, 0 and 10, and the even-count half step of 5 shifts them to -15, -5, 5 and
            // 15.
            float Eltolás = 0 - GunData.Amount / 2 * GunData.Eltolás + i * GunData.Eltolás;
            if (GunData.Amount % 2 == 0)
            {
                Eltolás += GunData.Eltolás / 2;
            }

            float Random = UnityEngine.Random.Range(-GunData.Szórás, GunData.Szórás);

            // Subtracting 90 turns ShootPos so its up axis points along the aim; ShootAngle (1, 0)
            // gives rotationZ 0 and up along +x.
            ShootPos.rotation = Quaternion.Euler(0.0f, 0.0f, rotationZ + Eltolás - 90 + Random);
            GameObject CreatedBullet = Instantiate(GunData.BulletType, ShootPos.position, Quaternion.identity);
            CreatedBullet.GetComponent<Rigidbody2D>().velocity = ShootPos.up * GunData.Speed;
            CreatedBullet.transform.SetParent(BulletHolder);
            Destroy(CreatedBullet, 20f);
        }
    }
}
