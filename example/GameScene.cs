// The host's Game scene: the endless level's generator, its enemy, boss and room prefabs.
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Builds the Game scene: one object carries GameManager and TerrainGeneration, the terrain
    /// gets its tilemaps, plant and boss-room prefabs, and GameManager gets three enemy prefabs,
    /// the boss indicator and a two-form boss, all shooting one shared enemy bullet prefab.
    /// </summary>
    static void Game()
    {
        var holder = Go("GameManager");
        var game = holder.Add<GameManager>();
        var terrain = holder.Add<TerrainGeneration>();
        // The same grass tile fills the starting strip and the boss room, and the Bush's
        // CanPlaceOn is this tile's own default sprite.
        var grass = Grass();
        terrain.RuleTile = grass;
        terrain.Előre = 18;
        terrain.PerlisScale = 8;
        terrain.BackgroundElőre = 20;
        terrain.BackgroundPerlisScale = 12;
        // The starting strip around the boat's SpawnPos; columns further right are built as the player walks.
        terrain.Talaj = Ground("Talaj", Go("Talaj", 0, 0, null, "Ground", GroundLayer), grass, -25, terrain.Előre);
        terrain.Background = Go("Background Tiles").Add<Tilemap>();
        // A prefab, kept out of the live scene until Instantiate copies it.
        terrain.BossRoom = Engine.Prefab(Go("BossRoom")).Add<Tilemap>();
        // x 0 to 14 over rows -11 to -9, the rows Ground also uses: 45 tiles.
        for (int x = 0; x < 15; x++)
            for (int y = -11; y < -8; y++) terrain.BossRoom.SetTile(new Vector3Int(x, y, 0), grass);
        terrain.Plants = new[] { Asset<PlantsScriptable>("Bush", p => { p.PlantObject = Engine.Prefab(Go("Bush")); p.CanPlaceOn = grass.m_DefaultSprite; p.Offset = new Vector2(0.5f, 0.5f); }) };
        terrain.PlanSpawnRate = 2;
        terrain.SpawnCooldown = 3;
        terrain.EnemySpawnRate = 3;
        terrain.EnemySpawnCooldown = 12;
        terrain.MaxBossCountdown = 30;
        var room = Engine.Prefab(Go("BossRoomManager"));
        room.Add<BossRoomManager>();
        // A 13 by 8 trigger offset by (7.5, 2) covers x 1 to 14 and y -2 to 6 from the copy's
        // position.
        Box(room, 13, 8, true).offset = new Vector2(7.5f, 2);
        terrain.BossRoomManager = room;
        Go("**Plants**");
        game.EnemyHolder = Go("EnemyHolder");

        // All enemy and boss guns share this bullet prefab.
        var bullet = EnemyBullet();
        game.Enemies = new[] { Bat(bullet), Crab(bullet), Golem(bullet) };
        var indicator = Engine.Prefab(Go("BossIndicator"));
        indicator.Add<BossIndicator>();
        // Two seconds into Summon, SummonBoss is sent to this object's scripts; playing Summon on
        // the prefab starts each copy in that state.
        indicator.Add<Animator>().On("Summon", 2, "SummonBoss").Play("Summon");
        game.BossIndicator = indicator;
        // The inner call builds the last form first (30 health, no next form), which the 20-health
        // Golem King then takes as NextForm.
        game.Boss = Boss("Golem King", 20, Boss("Golem King II", 30, null, bullet), bullet);
        Background(Camera.main);
    }

    /// <summary>An enemy's prefab: tagged Enemy, with a body, a collider standing on its lower edge, an animator and a health bar.</summary>
    static GameObject Body(string name, float width, float height, float gravity, out Slider bar, out GameObject canvas)
    {
        var g = Engine.Prefab(Go(name, tag: "Enemy"));
        g.Add<Rigidbody2D>(r => r.gravityScale = gravity);
        // Using half the height as the offset puts the box's bottom on the origin: the Golem's box
        // spans y 0 to 2.
        Box(g, width, height).offset = new Vector2(0, height / 2);
        g.Add<Animator>();
        // The bar sits 0.4 above the box's top: 1.2 up for the Bat.
        bar = Bar(g, height + 0.4f, out canvas);
        return g;
    }

    static GameObject Enemy(string name, int health, float width, float height, float gravity)
    {
        var g = Body(name, width, height, gravity, out var bar, out var canvas);
        g.Add<EnemyData>(d => { d.MaxHealth = health; d.MaxHealCooldown = 3; d.MaxHealRate = 1; d.HealthSlider = bar; d.Canvas = canvas; });
        return g;
    }

    static GameObject Bat(GameObject bullet)
    {
        var g = Enemy("Bat", 3, 0.8f, 0.8f, 0);
        g.GetComponent<Animator>().On("Grounded", 0.5f, "DestroyThis");
        g.Add<Bat>(b =>
        {
            b.Test = Go("Test", 0, 0, g).transform;
            b.LookDir = Go("LookDir", 0, 0, g).transform;
            b.ShootPos = Go("ShootPos", 0, 0.4f, g).transform;
            b.Offset = new Vector2(0, 3); b.RandomNess = 10; b.PreferDistance = 5; b.Speed = 3; b.Radius = 12; b.MaxCheckCooldown = 0.2f;
            // Gun takes amount, Eltolás, Szórás, speed, damage and firerate in that order: here
            // one bullet, Szórás 3, speed 8, firerate 1.5.
            b.GunData = Gun("BatGun", 1, 0, 3, 8, 1, 1.5f, bullet);
        });
        return g;
    }

    static GameObject Crab(GameObject bullet)
    {
        var g = Enemy("Crab", 4, 1, 1.2f, 1);
        // Centred, so Crab's look half a unit below its position is at foot height.
        g.GetComponent<BoxCollider2D>().offset = Vector2.zero;
        // Death sends Death at its start and DestroyThis at 0.5 s; Attack sends DealDamage at 0.3
        // s.
        g.GetComponent<Animator>().On("Attack", 0.3f, "DealDamage").On("Death", 0, "Death").On("Death", 0.5f, "DestroyThis");
        g.Add<Crab>(c =>
        {
            c.Test = Go("Test", 0, 0, g).transform;
            // The centred 1.2-tall box has its top edge at 0.6.
            c.ShootPos = Go("ShootPos", 0, 0.6f, g).transform;
            c.Speed = 2; c.PreferDistance = 1.5f; c.JumpForce = 5; c.Radius = 10; c.Damage = 1; c.MaxCheckCooldown = 0.2f; c.MaxFirerate = 1.5f;
            c.GunData = Gun("CrabGun", 3, 20, 0, 8, 1, 1, bullet);
        });
        return g;
    }

    static GameObject Golem(GameObject bullet)
    {
        var g = Enemy("Golem", 6, 1.2f, 2, 1);
        g.GetComponent<Animator>().On("Death", 0.5f, "DestroyThis");
        GolemAttack(g, 2, Gun("GolemGun", 1, 0, 2, 8, 1, 2, bullet));
        return g;
    }

    /// <summary>Fires from the golem and drops bullets above the player; its shield is up for the first seconds.</summary>
    static void GolemAttack(GameObject g, float height, GunScriptable gun)
    {
        // Tagged Shield, a tag both the enemy and the player bullets stop at, and centred at half
        // height.
        var shield = Go("Shield", 0, height / 2, g, "Shield");
        // A square of side height + 1: 3 for the 2-tall Golem, 4 for a 3-tall boss.
        Box(shield, height + 1, height + 1, true);
        shield.SetActive(false);
        g.Add<Golem>(x =>
        {
            x.Test = Go("Test", 0, 0, g);
            x.ShootPos = Go("ShootPos", 0, height / 2, g).transform;
            x.Shield = shield; x.GunData = gun; x.ShieldCountdown = 3;
            x.AimFromEnemy = true; x.AimAbovePlayer = true; x.AboveGunsCount = 2; x.eltolásuk = 4; x.ShootAngle = new Vector2(0, -1);
        });
    }

    static GameObject Boss(string name, int health, GameObject nextForm, GameObject bullet)
    {
        var g = Body(name, 2, 3, 1, out var bar, out _);
        g.Add<BossEnemyData>(b => { b.MaxHealth = health; b.MaxHealCooldown = 4; b.MaxHealRate = 0.5f; b.HealthSlider = bar; b.NextForm = nextForm; });
        // A set NextForm sends Upgrade 0.5 s into Death; the last form gets DestroyThis instead.
        g.GetComponent<Animator>().On("Death", 0.5f, nextForm ? "Upgrade" : "DestroyThis");
        GolemAttack(g, 3, Gun("BossGun", 3, 15, 2, 9, 1, 1.5f, bullet));
        return g;
    }
}
