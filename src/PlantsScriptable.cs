/*
 * Data asset linking a plant prefab to the sprite it can be placed on.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Item", menuName = "Create New Plant")]
public class PlantsScriptable : ScriptableObject
{
    public GameObject PlantObject;
    public Sprite CanPlaceOn;
    public Vector2 Offset;
}
