// Plain stand-in for the Unity engine: tile maps with cells of size 1 from the tilemap object's position.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Tilemaps
{
    public class TileBase : ScriptableObject { }

    public class Tile : TileBase
    {
        public Sprite sprite;
    }

    /// <summary>Shows its default sprite on every cell.</summary>
    public class RuleTile : TileBase
    {
        public Sprite m_DefaultSprite;
    }

    /// <summary>
    /// Each tile here is a full 1×1 box, unlike Unity, where a tile's collider follows its collider
    /// type, by default the sprite's physics shape.
    /// </summary>
    public class TilemapCollider2D : Collider2D
    {
        internal override Vector2 half => Vector2.zero;
    }

    public class Tilemap : Behaviour
    {
        internal Dictionary<Vector3Int, TileBase> tiles = new Dictionary<Vector3Int, TileBase>();

        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile) tiles[position] = tile; else tiles.Remove(position);
        }
        public TileBase GetTile(Vector3Int position) => tiles.GetValueOrDefault(position);
        public bool HasTile(Vector3Int position) => tiles.ContainsKey(position);
        public Sprite GetSprite(Vector3Int position) => GetTile(position) switch { Tile t => t.sprite, RuleTile r => r.m_DefaultSprite, _ => null };

        public Vector3Int WorldToCell(Vector3 world) => new Vector3Int(Mathf.FloorToInt(world.x - transform.position.x), Mathf.FloorToInt(world.y - transform.position.y), 0);
        public Vector3 CellToWorld(Vector3Int cell) => transform.position + new Vector3(cell.x, cell.y);

        /// <summary>The smallest block of cells that holds every tile.</summary>
        public BoundsInt cellBounds => tiles.Count == 0 ? new BoundsInt() : new BoundsInt
        {
            min = new Vector3Int(tiles.Keys.Min(p => p.x), tiles.Keys.Min(p => p.y), 0),
            max = new Vector3Int(tiles.Keys.Max(p => p.x) + 1, tiles.Keys.Max(p => p.y) + 1, 1),
        };

        internal override void Cloned(Dictionary<Object, Object> map) => tiles = new Dictionary<Vector3Int, TileBase>(tiles);
    }
}
