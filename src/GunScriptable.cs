using UnityEngine;

[CreateAssetMenu(fileName = "New Gun", menuName = "Create New Gun")]
public class GunScriptable : ScriptableObject
{
    public GameObject BulletType;
    public Sprite GunSprite;

    [Space(10)]
    public string Name;

    public int Damage;
    public float Firerate;//how fast it fires
    /// <summary>
    /// Degrees between bullets in one volley; Firerate is seconds between volleys, and Szórás is a
    /// random ± angle.
    /// </summary>
    public float Eltolás;//fire offset
    public int Amount;//how many bullets fire at one time
    public float Speed;//how fast the bullet is
    public float Szórás;//shoot dispersion
}
