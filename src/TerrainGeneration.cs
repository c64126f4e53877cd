/*
 * Builds the world one column at a time as the player moves right. Each new player cell on Talaj
 * adds a ground column at PrevXPos + Előre and a background column at PrevXPos + BackgroundElőre.
 * Ground height comes from Perlin noise sorted into three heights. Once every MaxBossCountdown
 * ground calls, the BossRoom tilemap is stamped in and a BossRoomManager is spawned. Plant and
 * enemy cooldowns count down per ground column. Start must run first to find Manager, GameManager
 * and the plants holder.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class TerrainGeneration : MonoBehaviour
{
	Manager Manager;
	GameManager GameManager;
	public Transform PlantsHolder;


    [SerializeField] public Tilemap Talaj;
    [SerializeField] public Tilemap Background;

    [Space(3)]
    [Header("Map Gen:")]
    [Space(3)]
    [SerializeField] public RuleTile RuleTile;
	int PrevXPos;
    [SerializeField] public int Előre;
	[SerializeField] public float PerlisScale;


    [SerializeField] public int BackgroundElőre;
    [SerializeField] public float BackgroundPerlisScale;

    [Space(3)]
	[Header("Plants:")]
	[Space(3)]
    [SerializeField] public PlantsScriptable[] Plants;
    [SerializeField] public int PlanSpawnRate;
    [SerializeField] public int SpawnCooldown;
    private int spawnrate;

    [Space(3)]
	[Header("Enemy:")]
	[Space(3)]
    [SerializeField] public int EnemySpawnRate;
	[SerializeField] public int EnemySpawnCooldown;
	private int e_spawnrate;


	[Space(3)]
	[Header("Boss:")]
	[Space(3)]

	[SerializeField] public Tilemap BossRoom;
	private int BossCountdown;
	[SerializeField] public int MaxBossCountdown;
	[SerializeField] public GameObject BossRoomManager;
	void Start()
    {
		Manager = GameObject.Find("Manager").GetComponent<Manager>();
		GameManager = GameObject.Find("GameManager").GetComponent<GameManager>();

		// Plant cooldown starts full, so the first plant attempt waits SpawnCooldown ground
		// columns.
		spawnrate = SpawnCooldown;

		Manager.GetComponent<Movement>().CanMove = true;


		BossCountdown = MaxBossCountdown;
		PlantsHolder = GameObject.Find("**Plants**").transform;
    }


    void Update()
    {
        int CurrentXPos = Talaj.WorldToCell(Manager.Player.transform.position).x;
        // Only rightward progress generates, and at most one column per frame; walking back
        // generates nothing.
        if (PrevXPos < CurrentXPos)
        {
            PrevXPos = CurrentXPos;
            LoadMap(PrevXPos + Előre);
            LoadBackground(PrevXPos + BackgroundElőre);
        }
    }
    void LoadMap(int x)
    {
       
		// A larger PerlisScale stretches the noise, so heights change more slowly across columns.
		float y = Mathf.PerlinNoise(x / PerlisScale, 0);
		BossCountdown--;
		if(BossCountdown <= 0)
		{
			BossCountdown = MaxBossCountdown;

			// max tracks the rightmost occupied BossRoom column, starting from 0.
			int max = 0;
			foreach (var pos in BossRoom.cellBounds.allPositionsWithin)
			{
				if (BossRoom.HasTile(pos))
				{
					if(max < pos.x)
					{
						max = pos.x;
					}
					Talaj.SetTile(new Vector3Int(x + pos.x, pos.y, 0), BossRoom.GetTile(pos));
				}
			}
			GameObject room = Instantiate(BossRoomManager, Talaj.CellToWorld(new Vector3Int(x, -7, 0)), Quaternion.identity);
			room.GetComponent<BossRoomManager>().Ajtó1 = x + 1;
			// Doors sit just inside the room: with x 100 and rightmost tile at 20, Ajtó1 is 101
			// and Ajtó2 is 119.
			room.GetComponent<BossRoomManager>().Ajtó2 = x + max - 1;
		}

		// A column whose cell at row -9 already holds a tile, such as one from a stamped boss
		// room, gets no ground, plants or enemies.
		if (!Talaj.GetTile(new Vector3Int(x, -9, 0)))
        {
            int min;
            int max;
			// Ground fills from -11 up to max exclusive, giving 4, 3 or 2 tiles; max is the first
			// empty row above the surface.
			if (y > 0.7f)
			{
				min = -11;
				max = -7;
			}
			else if (y > 0.4f)
			{
				min = -11;
				max = -8;
			}
			else
			{
				min = -11;
				max = -9;
			}

            for (int i = min; i < max; i++)
            {
                Talaj.SetTile((Vector3Int)new Vector2Int(x, i), RuleTile);
            }
			//spawn Plants
			spawnrate--;
			// The cooldown resets only when a plant is placed, so after it expires every column
			// rolls a 1 in PlanSpawnRate chance until one succeeds.
			if(spawnrate <= 0)
			{
                int plantIndex = Random.Range(0, Plants.Length);
                Vector2 spawnPos = (Vector2)Talaj.CellToWorld(new Vector3Int(x, max, 0)) + Plants[plantIndex].Offset;
                // The surface sprite is checked one column to the left, at the top ground row
                // max-1.
                if (Random.Range(0, PlanSpawnRate) == 0 && Talaj.GetSprite(new Vector3Int(x - 1, max - 1, 0)) == Plants[plantIndex].CanPlaceOn)
				{
                    GameObject plant = Instantiate(Plants[plantIndex].PlantObject, spawnPos, Quaternion.identity);
                    plant.transform.SetParent(PlantsHolder);

                    // Sets the x scale to exactly -1 or 1, flipping the plant at random.
                    int randomDir = Random.Range(0, 2) == 0 ? -1 : 1;
                    plant.transform.localScale = new Vector2(randomDir, plant.transform.localScale.y);

                    spawnrate = SpawnCooldown;
                }
			}
			
			//spawn Mobs
			e_spawnrate--;
			// e_spawnrate is never set in Start, so the first column past x 10 spawns enemies.
			if(e_spawnrate <= 0 && x > 10)
			{
				int EnemyIndex = Random.Range(0, GameManager.Enemies.Length);
				Vector2 spawnPos = Talaj.CellToWorld(new Vector3Int(x, max + 2, 0));
				// The bound is redrawn each iteration, so the count varies and can be zero; the
				// whole batch shares one enemy type.
				for (int i = 0; i < Random.Range(0, EnemySpawnRate); i++)
				{
					Vector2 RandomPos = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f));

					GameObject Enemy = Instantiate(GameManager.Enemies[EnemyIndex], spawnPos + RandomPos, Quaternion.identity);
					Enemy.transform.SetParent(GameManager.EnemyHolder.transform);
				}
				
				e_spawnrate = EnemySpawnCooldown;
			}

		}
    }

    void LoadBackground(int x)
    {
        float y = Mathf.PerlinNoise(x / BackgroundPerlisScale, 0);
        int minY = -21;
        // maxY equals -11 + round(y*10): with y 0.5, rows -21 through -7 are filled.
        int maxY = -8 + Mathf.RoundToInt(y * 10f) - 3;
        for (int i = minY; i < maxY; i++)
        {
            Background.SetTile((Vector3Int)new Vector2Int(x, i), RuleTile);
        }
    }
}
