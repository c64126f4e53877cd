/*
 * Data asset for an item: sprite, name, price, amount and rarity text.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Item", menuName = "Create New Item")]
public class ItemScriptable : ScriptableObject
{
    public Sprite ItemSprite;

    [Space(10)]
    public string Name;
    public int Price;
    public int Amount;

    public string Rarity;
}
