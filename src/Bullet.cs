/*
 * Drives a projectile. On trigger contact, if the other object's tag is in DestroyAtTags, the
 * bullet damages that object and removes itself. If the other object's tag is in DestroyTags, it
 * removes that object outright. Each physics step runs an optional effect: "Pull" draws nearby
 * Bullet-tagged bodies toward this bullet, and "Homing" steers this bullet toward bodies tagged
 * FollowTag within radius. Removal, by contact or by the lifetime the shooter sets, spawns
 * DestroyEffect through OnDestroy.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public int Damage;
    public string[] DestroyAtTags;
    public string[] DestroyTags;
    public GameObject DestroyEffect;
    public string effect; //"Pull" or "Homing"
    public int radius;
    public float pullForce;
    public string FollowTag;

    void OnTriggerEnter2D(Collider2D collision)
    {
        for(int i = 0;i < DestroyAtTags.Length; i++)
        {
            if (collision.gameObject.tag == DestroyAtTags[i])
            {
                // A hit object may carry any of the three health components, and each one present
                // takes the same Damage, so one matching tag can hurt an enemy, a boss or the
                // player.
                if (collision.gameObject.TryGetComponent<EnemyData>(out EnemyData Enemy))
                {
                    Enemy.TakeDamage(Damage);
                }

                if (collision.gameObject.TryGetComponent<BossEnemyData>(out BossEnemyData BossEnemy))
                {
                    BossEnemy.TakeDamage(Damage);
                }

                if (collision.gameObject.TryGetComponent<PlayerData>(out PlayerData Player))
                {
                    Player.GetDamage(Damage);
                }

                Destroy(this.gameObject);
            }
        }
        // This check runs whatever the first loop found, so a collider whose tag is in both arrays
        // is both damaged and destroyed.
        for(int i = 0; i < DestroyTags.Length; i++)
        {
            if(collision.gameObject.tag == DestroyTags[i])
            {
                Destroy(collision.gameObject);
            }
        }
    }

    public void OnDestroy()
    {
        // The effect copy is removed one second after it appears, independent of this bullet
        // already being gone.
        Destroy(Instantiate(DestroyEffect, transform.position, Quaternion.identity), 1f);
    }

    private void FixedUpdate()
    {
        if(effect == "Pull")
        {
            Collider2D[] hitColliders = Physics2D.OverlapCircleAll(transform.position, radius);

            // Shoot al vonzás
            foreach (Collider2D collider in hitColliders)
            {
                if (collider != null && collider.tag == "Bullet" && collider.gameObject != this.gameObject
                    && collider.GetComponent<Rigidbody2D>())
                {
                    Vector2 distance = transform.position - collider.transform.position;
                    float distanceMagnitude = distance.magnitude;
                    Vector2 direction = distance.normalized;

                    // Az erő a távolsággal fordítottan arányos
                    float forceMagnitude = pullForce / distanceMagnitude;
                    collider.GetComponent<Rigidbody2D>().velocity += direction * (forceMagnitude * Time.deltaTime);
                }
            }
        }
        if (effect == "Homing")
        {
            Collider2D[] hitColliders = Physics2D.OverlapCircleAll(transform.position, radius);

            // Shoot al vonzás
            foreach (Collider2D collider in hitColliders)
            {
                if (collider != null && collider.tag == FollowTag
                    && collider.GetComponent<Rigidbody2D>())
                {
                    Vector2 distance = collider.transform.position - transform.position;
                    Vector2 direction = distance.normalized;

                    // Only this bullet moves here: its position steps pullForce times the step
                    // length toward the target, so pullForce acts as a speed, not a force.
                    GetComponent<Rigidbody2D>().MovePosition(((Vector2)transform.position + direction * pullForce * Time.deltaTime));
                }
            }
        }
        
    }
}
