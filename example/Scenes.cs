// The host's scenes, built in code as a Unity scene would hold them: only the objects that the scripts look up or are wired to.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

public static partial class Scenes
{
    public const int GroundLayer = 6, PlatformLayer = 7;

    /// <summary>
    /// Engine.Load looks a scene up by one of these names and runs its builder.
    /// </summary>
    public static void Register()
    {
        Engine.Scene("Lobby", Lobby);
        Engine.Scene("Home", Home);
        Engine.Scene("Game", Game);
    }

    /// <summary>
    /// SetParent keeps the world position, so x and y are written afterwards and end up relative to
    /// the parent.
    /// </summary>
    static GameObject Go(string name, float x = 0, float y = 0, GameObject parent = null, string tag = "Untagged", int layer = 0, bool ui = false)
    {
        var g = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        g.tag = tag;
        g.layer = layer;
        if (parent) g.transform.SetParent(parent.transform);
        g.transform.localPosition = new Vector3(x, y);
        return g;
    }

    /// <summary>
    /// A UI object of the given width and height, 300 by 80 unless other values are passed.
    /// </summary>
    static GameObject Ui(string name, float x, float y, GameObject parent, float width = 300, float height = 80)
    {
        var g = Go(name, x, y, parent, ui: true);
        ((RectTransform)g.transform).sizeDelta = new Vector2(width, height);
        return g;
    }

    /// <summary>
    /// While a scene is being built its objects are not live yet, so the Wake inside AddComponent
    /// does nothing and Awake comes only after the builder returns, with the fields set here
    /// already in place.
    /// </summary>
    static T Add<T>(this GameObject g, Action<T> set = null) where T : Component
    {
        var c = g.AddComponent<T>();
        set?.Invoke(c);
        return c;
    }

    static BoxCollider2D Box(GameObject g, float width, float height, bool trigger = false) =>
        g.Add<BoxCollider2D>(b => { b.size = new Vector2(width, height); b.isTrigger = trigger; });

    /// <summary>A screen-space button whose pointer enter and exit call the highlight methods, and whose click runs every action.</summary>
    static Button Btn(string name, GameObject menu, float x, float y, Action<GameObject> enter, Action<GameObject> exit, params Action[] clicks)
    {
        var g = Ui(name, x, y, menu);
        // The click runs the actions in the order given; enter and exit receive the button's
        // GameObject.
        return g.Add<Button>(b => { b.onClick = () => { foreach (var c in clicks) c(); }; b.onEnter = () => enter(g); b.onExit = () => exit(g); });
    }

    static Transform Indicator(GameObject owner)
    {
        // Program.Show looks for the name Indicator.
        var g = Go("Indicator", 0, 2, owner);
        g.Add<Animator>();
        return g.transform;
    }

    /// <summary>A health bar: a canvas holding a RectTransform parent with the slider.</summary>
    static Slider Bar(GameObject owner, float y, out GameObject canvas)
    {
        canvas = Ui("Canvas", 0, y, owner);
        // The slider sits at the end of the chain Canvas, HealthBar, Slider, all at the canvas's
        // place, y above the owner.
        return Ui("Slider", 0, 0, Ui("HealthBar", 0, 0, canvas)).Add<Slider>();
    }

    static T Asset<T>(string name, Action<T> set) where T : ScriptableObject, new()
    {
        var a = ScriptableObject.CreateInstance<T>();
        a.name = name;
        set(a);
        return a;
    }

    /// <summary>
    /// Each argument goes to its same-named field; the name serves as both the asset name and Name.
    /// </summary>
    static GunScriptable Gun(string name, int amount, float eltolás, float szórás, float speed, int damage, float firerate, GameObject bullet) =>
        Asset<GunScriptable>(name, g => { g.Name = name; g.Amount = amount; g.Eltolás = eltolás; g.Szórás = szórás; g.Speed = speed; g.Damage = damage; g.Firerate = firerate; g.BulletType = bullet; });

    static GameObject BulletPrefab(string name, string tag, string[] destroyAt, string[] destroy, string effect = null, int radius = 0, float pullForce = 0, string follow = null)
    {
        // Each bullet type gets its own HitEffect prefab, damage 1, a gravity-free body and a
        // trigger circle of radius 0.2.
        var g = Engine.Prefab(Go(name, tag: tag));
        var hitEffect = Engine.Prefab(Go("HitEffect"));
        g.Add<Bullet>(b => { b.Damage = 1; b.DestroyAtTags = destroyAt; b.DestroyTags = destroy; b.DestroyEffect = hitEffect; b.effect = effect; b.radius = radius; b.pullForce = pullForce; b.FollowTag = follow; });
        g.Add<Rigidbody2D>(r => r.gravityScale = 0);
        g.Add<CircleCollider2D>(c => { c.radius = 0.2f; c.isTrigger = true; });
        return g;
    }

    /// <summary>The enemies' bullets: they hurt the Player and stop on the ground and on a shield.</summary>
    static GameObject EnemyBullet() => BulletPrefab("EnemyBullet", "EnemyBullet", new[] { "Player", "Ground", "Shield" }, new string[0]);

    /// <summary>The player's bullets: they hurt enemies, stop on the ground and on a shield, and remove the enemies' bullets they touch.</summary>
    static GameObject PlayerBullet(string name, string effect = null, int radius = 0, float pullForce = 0, string follow = null) =>
        BulletPrefab(name, "Bullet", new[] { "Enemy", "Ground", "Shield" }, new[] { "EnemyBullet" }, effect, radius, pullForce, follow);

    /// <summary>
    /// x runs from fromX to toX inclusive over rows -11 to -9: Home's -45 to 60 gives 106 columns,
    /// 318 tiles.
    /// </summary>
    static Tilemap Ground(string name, GameObject holder, RuleTile tile, int fromX, int toX)
    {
        var map = holder.Add<Tilemap>();
        holder.Add<TilemapCollider2D>();
        for (int x = fromX; x <= toX; x++)
            for (int y = -11; y < -8; y++) map.SetTile(new Vector3Int(x, y, 0), tile);
        return map;
    }

    /// <summary>
    /// Each call makes a new grass asset, so Home and Game each get their own.
    /// </summary>
    static RuleTile Grass() => Asset<RuleTile>("Grass", r => r.m_DefaultSprite = new Sprite { name = "Grass" });

    /// <summary>
    /// A 40 by 20 sprite at the origin whose Parallax follows the given camera.
    /// </summary>
    static void Background(Camera camera) =>
        Go("Background", 0, 0).Add<SpriteRenderer>(r => r.size = new Vector2(40, 20)).gameObject
            .Add<Parallax>(p => { p.Camera = camera.gameObject; p.parallaxEffect = 0.5f; p.táv = 20; });

    static void Lobby()
    {
        Go("Main Camera").Add<Camera>();
        var lobby = Go("LobbyManager").Add<LobbyManager>();
        lobby.FadeAnimator = Go("Fade").Add<Animator>();
        lobby.Menu = Ui("Menu", 960, 540, null, 1920, 1080);
        lobby.HowToPlayBook = Ui("HowToPlayBook", 960, 540, null, 1920, 1080);
        lobby.AudioManager = Engine.Prefab(Go("AudioManager", tag: "AudioManager"));
        lobby.ClickSound = Engine.Prefab(Go("ClickSound"));
        // Each Lobby button runs its action first, then ClickSound_.
        Btn("Play", lobby.Menu, 960, 700, lobby.HighlightButton, lobby.HighlightButtonExit, lobby.LoadHome, lobby.ClickSound_);
        Btn("HowToPlay", lobby.Menu, 960, 550, lobby.HighlightButton, lobby.HighlightButtonExit, lobby.HowToPlay, lobby.ClickSound_);
        Btn("Exit", lobby.Menu, 960, 400, lobby.HighlightButton, lobby.HighlightButtonExit, lobby.Exit, lobby.ClickSound_);
        Btn("Back", lobby.HowToPlayBook, 960, 200, lobby.HighlightButton, lobby.HighlightButtonExit, lobby.ExitHowToPlay, lobby.ClickSound_);
    }

    static void Home()
    {
        // Kept across scene loads by LevelLoader: the Manager, the Player and the screen.
        var root = Go("Player Hierarchy");
        root.Add<LevelLoader>();
        // Manager, Movement, Shoot and UpgradeManager share one object; Program.Show reads
        // Movement and Shoot from it.
        var managerObject = Go("Manager", 0, 0, root);
        var manager = managerObject.Add<Manager>();
        var movement = managerObject.Add<Movement>();
        var shoot = managerObject.Add<Shoot>();
        var upgrades = managerObject.Add<UpgradeManager>();

        // The player starts at (0, -7), tagged Player.
        var player = Go("Player", 0, -7, root, "Player");
        var data = player.Add<PlayerData>(p => { p.MaxHealth = 5; p.MaxHealCooldown = 3; p.MaxHealRate = 1; });
        player.Add<Rigidbody2D>();
        // The 1.6-tall box is centred, so its bottom lies 0.8 below the player, where
        // GroundChecker sits.
        Box(player, 0.8f, 1.6f);
        player.Add<Animator>();
        data.GroundChecker = Go("GroundChecker", 0, -0.8f, player);
        data.GroundChecker.Add<CircleCollider2D>(c => { c.radius = 0.2f; c.enabled = false; });
        var shootPos = Go("ShootPos", 0, 0, player);
        data.ShootPos = shootPos.transform;
        var shield = Go("Shield", 0, 0, shootPos, "Shield");
        var shieldCollider = Box(shield, 2.4f, 2.6f, true);
        shieldCollider.enabled = false;
        // The shield's trigger is switched on at the start of the Shield state and off at the
        // start of ShieldDown.
        shield.Add<Animator>().On("Shield", 0, shieldCollider, true).On("ShieldDown", 0, shieldCollider, false);
        data.Test = Go("Test", 0, 0, player).transform;
        data.HealthSlider = Bar(player, 1.2f, out _);
        var monolog = Ui("Monolog", 0, 1.8f, player);
        data.Monolog = monolog.Add<TextMeshProUGUI>();
        monolog.Add<Animator>();
        var shotIndicator = Go("ShotIndicator", 0, 1.5f, player);
        // One second into Shoot, ShotIndicator's scripts get Ready.
        data.IndicatorAnimator = shotIndicator.Add<Animator>().On("Shoot", 1, "Ready");
        shotIndicator.Add<ShootIndicator>();

        var lookAtThis = Go("LookAtThis", 0, 0, root);
        // The camera is a child of LookAtThis, and a child's world position is its parent's plus
        // its own, so moving LookAtThis carries the camera with it.
        var camera = Go("Main Camera", 0, 0, lookAtThis).Add<Camera>();
        manager.Player = player;
        manager.FadeAnimator = Go("Fade", 0, 0, root).Add<Animator>();
        manager.GlobalVolume = Go("Global Volume", 0, 0, root).Add<Volume>();
        // Two empty profiles that differ only in their names, which Program.Show prints.
        manager.InGame = Asset<VolumeProfile>("InGame", _ => { });
        manager.Upgrade = Asset<VolumeProfile>("Upgrade", _ => { });
        manager.BulletHolder = Go("**Bullets**", 0, 0, root).transform;
        manager.ClickSound = Engine.Prefab(Go("ClickSound"));
        manager.UpgradeMenu = Ui("UpgradeMenu", 960, 540, root, 1920, 1080);
        // Three upgrade buttons at x 560, 960 and 1360, named Upgrade1 to Upgrade3.
        upgrades.Buttons = new[] { 560, 960, 1360 }.Select((x, i) =>
        {
            var b = Btn($"Upgrade{i + 1}", manager.UpgradeMenu, x, 540, manager.HighlightButton, manager.HighlightButtonExit);
            var u = b.gameObject.Add<UpgradeButton>(u => { u.Image = b.gameObject.Add<Image>(); u.Desc = Ui("Desc", 0, -150, b.gameObject).Add<TextMeshProUGUI>(); });
            // Replaces the empty click that Btn made, so Pressed runs before the menu closes and
            // the sound plays.
            b.onClick = () => { u.Pressed(); manager.CloseUpgradeMenu(); manager.ClickSound_(); };
            return u;
        }).ToArray();
        manager.Menu = Ui("Menu", 960, 540, root, 1920, 1080);
        Btn("Resume", manager.Menu, 960, 600, manager.HighlightButton, manager.HighlightButtonExit, manager.CloseMenu, manager.ClickSound_);
        Btn("Quit", manager.Menu, 960, 450, manager.HighlightButton, manager.HighlightButtonExit, manager.Quit, manager.ClickSound_);
        Ui("Cursor", 0, 0, root, 32, 32).Add<Cursor_>();
        // LevelSystem gets its Manager inside Add, before LevelText is attached.
        var level = Ui("LevelPopup", 960, 900, root).Add<LevelSystem>(l => l.Manager = manager);
        level.LevelText = Ui("LevelText", 0, 0, level.gameObject).Add<TextMeshProUGUI>();

        movement.moveSpeed = 5;
        movement.jumpForce = 12;
        movement.jumpsAmount = 1;
        // (1 << 6) | (1 << 7) = 64 + 128 = 192, which covers both the ground and platform layers.
        movement.GroundLayer = (1 << GroundLayer) | (1 << PlatformLayer);
        movement.LookAtThis = lookAtThis;
        movement.CameraMinX = -20;
        movement.CameraMaxX = 100000;
        shoot.Camera = camera;

        // Pistol, Shotgun and Sniper share this plain bullet; EightWays and Minigun get their own
        // bullets with an effect.
        var bullet = PlayerBullet("Bullet");
        upgrades.Pistol_ = Gun("Pistol", 1, 0, 2, 20, 2, 0.4f, bullet);
        // Eight bullets, Eltolás 45, each a PullBullet with effect Pull, radius 3 and pullForce
        // 10.
        upgrades.EightWays_ = Gun("EightWays", 8, 45, 0, 12, 1, 0.8f, PlayerBullet("PullBullet", "Pull", 3, 10));
        upgrades.Shotgun_ = Gun("Shotgun", 5, 8, 4, 18, 1, 0.9f, bullet);
        // HomingBullet: effect Homing, radius 6, pullForce 15, FollowTag Enemy, fired at firerate
        // 0.1.
        upgrades.Minigun_ = Gun("Minigun", 1, 0, 6, 22, 1, 0.1f, PlayerBullet("HomingBullet", "Homing", 6, 15, "Enemy"));
        upgrades.Sniper_ = Gun("Sniper", 1, 0, 0, 30, 6, 1.2f, bullet);
        // WhatDoesItDo and the asset name are the same string; Desc is the text shown and Icon a
        // blank sprite.
        UpgradeScriptable Up(string method, string desc) => Asset<UpgradeScriptable>(method, u => { u.WhatDoesItDo = method; u.Desc = desc; u.Icon = new Sprite(); });
        upgrades.Guns = new[] { Up("Pistol", "Pistol"), Up("EightWays", "Eight ways"), Up("Shotgun", "Shotgun"), Up("Minigun", "Minigun"), Up("Sniper", "Sniper") };
        upgrades.Upgrades = new[] { Up("HealthBoost", "+1 max health"), Up("SpeedBoost", "+0.1 speed"), Up("DamageBoost", "+1 damage"), Up("AttackSpeedBoost", "+0.01 attack speed") };

        // The island, left to right.
        Ground("Ground", Go("Ground", 0, 0, null, "Ground", GroundLayer), Grass(), -45, 60);
        // The dummy at x -10 faces left with its own enemy bullet prefab; its ShootPos is 0.8 to
        // its left.
        var dummy = Go("Dummy", -10, -7).Add<Dummy>(d => { d.ShootAngle = new Vector2(-1, 0); d.GunData = Gun("DummyGun", 1, 0, 0, 10, 1, 1, EnemyBullet()); });
        dummy.ShootPos = Go("ShootPos", -0.8f, 0, dummy.gameObject).transform;
        var zone = Go("MonologZone", 3, -7).Add<MonologTrigger>(m => m.Monolog = "What a quiet island.");
        // The sign's label is a parentless UI text at (960, 100), outside Player Hierarchy.
        var sign = Go("Sign", 7, -7).Add<Sign>(s => { s.WhatToWrite = "Merchant ahead, boat at the end of the pier."; s.Text = Ui("SignLabel", 960, 100, null).Add<TextMeshProUGUI>(); });
        sign.Indicator = Indicator(sign.gameObject);
        var house = Go("House", 12, -7).Add<House>();
        house.Indicator = Indicator(house.gameObject);
        var merchant = Go("Merchant", 17, -7).Add<Merchant>();
        merchant.Indicator = Indicator(merchant.gameObject);
        var chest = Go("Chest", 22, -7).Add<Láda>();
        chest.Indicator = Indicator(chest.gameObject);
        chest.gameObject.Add<Animator>();
        // The platform is tagged Ground on PlatformLayer; its 3 by 0.3 box spans y -0.15 to 0.15
        // around it.
        var platform = Go("Platform", 28, -5, null, "Ground", PlatformLayer);
        Box(platform, 3, 0.3f);
        // The trigger child sits 0.85 below and is 1.4 tall, so it spans -1.55 to -0.15, just
        // under the solid box.
        Box(Go("PlatformTrigger", 0, -0.85f, platform), 3, 1.4f, true).gameObject.Add<Platform>();
        // SpawnPos (0, -7) is the same point the player starts from here.
        var boat = Go("Boat", 40, -7).Add<Boat>(b => b.SpawnPos = new Vector2(0, -7));
        boat.Indicator = Indicator(boat.gameObject);
        // One second into BoatSail, the boat's scripts get SailEvent.
        boat.gameObject.Add<Animator>().On("BoatSail", 1, "SailEvent");
        // Each of the six spots gets a 3 by 3 trigger centred on it.
        foreach (var spot in new Component[] { zone, sign, house, merchant, chest, boat })
            Box(spot.gameObject, 3, 3, true);
        Background(camera);
    }
}
