/*
 * Each test restarts the game through the base class, steers it only with console lines such as
 * "hold D", "wait 1" and "click Play", then checks scene names, clone counts and component fields.
 * ToHome, Walk and Sail carry the player from Lobby to Home and on to the Game scene. Most checks
 * read values at a chosen moment, so the wait lengths decide which side of a timer or animation
 * each assert lands on. Dispose then requires that no script failed during the test.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job of shared/JOBS.md, in its order.</summary>
public class JobTests : Console_
{
    [Fact]
    public void Lobby_menu_shows_the_book_loads_home_and_exits()
    {
        var lobby = Find<LobbyManager>("LobbyManager");
        Run("click HowToPlay", "wait 0.02");
        Assert.True(lobby.HowToPlayBook.activeSelf);
        Assert.False(lobby.Menu.activeSelf);
        // One click spawns one ClickSound clone, and the 1.04 s wait below outlasts it, so none is
        // left afterwards.
        Assert.Equal(1, Count("ClickSound(Clone)"));
        Run("click Back", "wait 1.04");
        Assert.True(lobby.Menu.activeSelf);
        Assert.Equal(0, Count("ClickSound(Clone)"));
        Run("click Play", "wait 0.04");
        // Right after the click the Play button is still scaled to 1.1, and aiming the pointer
        // away at 10,0 brings it back to 1.
        Assert.Equal(1.1f, Find<Button>("Play").transform.localScale.x);
        Run("aim 10 0", "wait 0.02");
        Assert.Equal(1f, Find<Button>("Play").transform.localScale.x);
        // The fade runs at speed 2. The elapsed time is 0.04 + 0.02 + 0.88 = 0.94 s, so the scene
        // must still be Lobby. After 0.1 s more it must be Home.
        Assert.Equal(("FadeIn", 2f), (lobby.FadeAnimator.state, lobby.FadeAnimator.speed));
        Run("wait 0.88");
        Assert.Equal("Lobby", Engine.scene);
        Run("wait 0.1");
        Assert.Equal("Home", Engine.scene);
        // Loading Home must not add a second AudioManager.
        Assert.Single(GameObject.FindGameObjectsWithTag("AudioManager"));
    }

    [Fact]
    public void Walking_jumping_platform_camera_background_and_cursor()
    {
        ToHome();
        // Holding D for 1 s must leave the player between x 4.7 and 5.1.
        Run("hold D", "wait 1", "release D", "wait 0.04");
        Assert.InRange(At.x, 4.7f, 5.1f);
        Assert.Equal(At.x, GameObject.Find("LookAtThis").transform.position.x, 2);
        // The background moves at half the player's x, so at x 4.9 it sits at 2.45.
        Assert.Equal(At.x * 0.5f, GameObject.Find("Background").transform.position.x, 2);
        // The speed is read 0.3 s into the first jump. A second Space while still above y -6 must
        // not raise it again.
        Run("press Space", "wait 0.3");
        float rising = Manager.GetComponent<Movement>().rb2d.velocity.y;
        Run("press Space");
        Assert.True(At.y > -6 && Manager.GetComponent<Movement>().rb2d.velocity.y < rising);
        Walk(28);
        Run("wait 1", "press Space", "wait 2.5");
        // Jumping at x 28 lands on a platform at y -4.05. Pressing S then drops through to the
        // ground at -7.2.
        Assert.Equal(-4.05f, At.y, 2);
        Run("press S", "wait 1");
        Assert.Equal(-7.2f, At.y, 2);
        Run("aim 3 4", "wait 0.04");
        // The system cursor is hidden, and the Cursor object follows the mouse position exactly.
        Assert.False(UnityEngine.Cursor.visible);
        Assert.Equal(Input.mousePosition, GameObject.Find("Cursor").transform.position);
    }

    [Fact]
    public void Shooting_fires_the_fanned_volley_and_waits_the_firerate()
    {
        ToHome();
        // The gun is handed over directly rather than bought, and Damage 2 yields 3 on each of the
        // five bullets.
        Manager.PickUpGun(Upgrades.Shotgun_);
        Upgrades.Damage = 2;
        Run("aim 10 3", "hold Mouse0", "wait 0.02");
        var volley = Engine.All<Bullet>().Where(b => b.name == "Bullet(Clone)").ToList();
        Assert.Equal(5, volley.Count);
        Assert.All(volley, b => Assert.Equal(3, b.Damage));
        Assert.All(volley, b => Assert.Equal(18, b.GetComponent<Rigidbody2D>().velocity.magnitude, 2));
        Assert.Equal(Manager.BulletHolder, volley[0].transform.parent);
        // An indicator speed of 1/0.9 matches a 0.9 s wait. At 0.02 + 0.86 = 0.88 s only the first
        // volley exists, and by 0.98 s the held button has fired a second.
        Assert.Equal(("Shoot", 1 / 0.9f), (Player.IndicatorAnimator.state, Player.IndicatorAnimator.speed));
        Run("wait 0.86");
        Assert.Equal(5, Count("Bullet(Clone)"));
        Run("wait 0.1", "release Mouse0");
        Assert.Equal(10, Count("Bullet(Clone)"));
        Run("wait 0.92");
        Assert.Equal(("Ready", 1f), (Player.IndicatorAnimator.state, Player.IndicatorAnimator.speed));
        // Holding Mouse1 enables the shield collider under ShootPos. While it is up, holding
        // Mouse0 for 1 s adds no bullets.
        Run("hold Mouse1", "wait 0.04");
        var shield = Player.ShootPos.GetComponentInChildren<BoxCollider2D>();
        Assert.True(shield.enabled);
        Run("hold Mouse0", "wait 1");
        Assert.Equal(10, Count("Bullet(Clone)"));
        Run("release Mouse1", "wait 0.04");
        Assert.False(shield.enabled);
    }

    [Fact]
    public void A_bullet_damages_what_it_enters_and_leaves_its_effect()
    {
        ToHome();
        // Standing at x -12 puts the player in enemy fire. The loop polls for at most 100 × 0.02 =
        // 2 s until the first hit.
        Walk(-12);
        for (int i = 0; i < 100 && Player.Health == 5; i++) Run("wait 0.02");
        Assert.Equal(4, Player.Health);
        Assert.Equal(1, Count("HitEffect(Clone)"));
        // The hit effect is gone 1.02 s later.
        Run("wait 1.02");
        Assert.Equal(0, Count("HitEffect(Clone)"));
        Walk(-5);
        Manager.PickUpGun(Upgrades.Sniper_);
        // The enemy bullet furthest right is picked. Unity's bool conversion on a destroyed object
        // gives false, so the sniper shot toward -30,-7 must destroy it.
        var next = Engine.All<Bullet>().Where(b => b.name == "EnemyBullet(Clone)").OrderBy(b => b.transform.position.x).Last();
        Run("aim -30 -7", "press Mouse0", "wait 2");
        Assert.False(next);
    }

    [Fact]
    public void Player_heals_after_the_cooldown_and_dies_back_to_home()
    {
        ToHome();
        Walk(-12);
        for (int i = 0; i < 100 && Player.Health == 5; i++) Run("wait 0.02");
        // A slider value of 0.8 is 4 of 5 health.
        Assert.Equal(0.8f, Player.HealthSlider.value);
        Walk(-5);
        // Back at x -5, out of range, 4.1 s of no damage restores full health.
        Run("wait 4.1");
        Assert.Equal(5, Player.Health);
        // The old Manager is kept so the test can check that it is destroyed when the scene
        // reloads.
        var old = Manager;
        Walk(-12);
        // This loop polls for up to 500 × 0.02 = 10 s until health reaches zero.
        for (int i = 0; i < 500 && Player.Health > 0; i++) Run("wait 0.02");
        Assert.Equal("Die", Player.GetComponent<Animator>().state);
        Assert.False(old.GetComponent<Movement>().CanMove);
        Assert.Equal("FadeIn", old.FadeAnimator.state);
        Run("wait 2.02");
        Assert.False(old);
        // After 2.02 s Home is loaded again with exactly one Manager, and the player is back at x
        // 0.
        Assert.Equal(("Home", 1), (Engine.scene, Count("Manager")));
        Assert.Equal(0f, At.x, 1);
    }

    [Fact]
    public void Enemy_health_chases_heals_and_dies()
    {
        Sail();
        Manager.PickUpGun(Upgrades.Pistol_);
        // Enemies[2] is the enemy these tests call the golem.
        var golem = UnityEngine.Object.Instantiate(Find<GameManager>("GameManager").Enemies[2], new Vector3(6, -7), Quaternion.identity);
        var data = golem.GetComponent<EnemyData>();
        // One pistol shot brings health to 4, sets Target and shows 4/6 on the slider. After 3.6 s
        // without damage it heals to 5.
        Run("wait 3.2", "aim 6 -7", "press Mouse0", "wait 0.5");
        Assert.Equal(4, data.Health);
        Assert.True(data.Target);
        Assert.Equal(4 / 6f, data.HealthSlider.value, 3);
        Run("wait 3.6");
        Assert.Equal(5, data.Health);
        // Three more shots kill it. It then falls under gravity 1, plays Death, hides its canvas
        // and moves to layer 8, and 0.5 s later it is destroyed.
        for (int i = 0; i < 3; i++) Run("press Mouse0", "wait 0.5");
        Assert.Equal(1f, golem.GetComponent<Rigidbody2D>().gravityScale);
        Assert.Equal("Death", golem.GetComponent<Animator>().state);
        Assert.False(data.Canvas.activeSelf);
        Assert.Equal(8, golem.layer);
        Run("wait 0.5");
        Assert.False(golem);
    }

    [Fact]
    public void Enemies_close_in_and_fire()
    {
        Sail();
        Player.MaxHealth = Player.Health = 100;
        var enemies = Find<GameManager>("GameManager").Enemies;
        var bat = UnityEngine.Object.Instantiate(enemies[0], new Vector3(10, -3), Quaternion.identity);
        var crab = UnityEngine.Object.Instantiate(enemies[1], new Vector3(-6, -7.4f), Quaternion.identity);
        // A blank tile at cell -4,-8 puts a block in the crab's path to the player.
        Find<TerrainGeneration>("GameManager").Talaj.SetTile(new Vector3Int(-4, -8, 0), ScriptableObject.CreateInstance<Tile>());
        var golem = UnityEngine.Object.Instantiate(enemies[2], new Vector3(8, -8), Quaternion.identity).GetComponent<Golem>();
        Run("wait 0.04");
        // The golem at x 8 faces left toward the player and starts with its shield up.
        Assert.Equal((-1f, true), (golem.Test.transform.localScale.x, golem.Shield.activeSelf));
        Assert.Contains(Engine.All<Bullet>(), b => b.transform.position.y > 10);
        // The crab hops the block once, not higher with each frame it sees it; the golem's later volleys aim at the player too.
        float top = crab.transform.position.y;
        // This collects the velocity of every bullet found exactly at the golem's position, that
        // is, just spawned there.
        var aimed = new System.Collections.Generic.List<Vector2>();
        for (int i = 0; i < 155; i++)
        {
            Engine.Frame();
            top = Math.Max(top, crab.transform.position.y);
            aimed.AddRange(Engine.All<Bullet>().Where(b => b.transform.position.Equals(golem.transform.position)).Select(b => b.GetComponent<Rigidbody2D>().velocity));
        }
        // The crab starts at y -7.4, so a top between -6 and -5 means a single hop over the block.
        Assert.InRange(top, -6, -5);
        Assert.All(aimed, v => Assert.True(v.x < -7));
        Assert.NotEmpty(aimed);
        Assert.False(golem.Shield.activeSelf);
        // The bat and the crab must have moved toward the player, and the player must have taken
        // damage.
        Assert.InRange(bat.transform.position.x, -5, 8);
        Assert.InRange(crab.transform.position.x, -2.5f, 2.5f);
        Assert.True(Player.Health < 100);
        Assert.All(Engine.All<Bullet>(), b => Assert.Equal(Manager.BulletHolder, b.transform.parent));
        // 3 damage kills the bat, and it is gone within 3 s.
        bat.GetComponent<EnemyData>().TakeDamage(3);
        Run("wait 3");
        Assert.False(bat);
    }

    [Fact]
    public void Walking_right_builds_the_ground_ahead()
    {
        Sail();
        Player.MaxHealth = Player.Health = 100;
        var terrain = Find<TerrainGeneration>("GameManager");
        Walk(14);
        // Walking to x 14 builds ground columns up to 32 but not 33, and background up to 34 on
        // row -21.
        Assert.True(terrain.Talaj.HasTile(new Vector3Int(32, -11, 0)));
        Assert.False(terrain.Talaj.HasTile(new Vector3Int(33, -11, 0)));
        Assert.True(terrain.Background.HasTile(new Vector3Int(34, -21, 0)));
        Assert.NotEmpty(Engine.All<EnemyData>());
        // Spawned enemies are placed under EnemyHolder, and plants under **Plants**.
        Assert.All(Engine.All<EnemyData>(), e => Assert.Equal("EnemyHolder", e.transform.parent.name));
        Assert.True(GameObject.Find("**Plants**").transform.childCount > 0);
        var built = terrain.Talaj.cellBounds.max;
        float camera = GameObject.Find("LookAtThis").transform.position.x;
        // Walking left for 5 s stops the player about 18 units left of the camera target. The
        // camera stays put, and no more ground is built.
        Run("hold A", "wait 5", "release A");
        Assert.InRange(At.x, camera - 18.2f, camera - 17.9f);
        Assert.Equal(camera, GameObject.Find("LookAtThis").transform.position.x, 2);
        Assert.Equal(built, terrain.Talaj.cellBounds.max);
    }

    [Fact]
    public void Boss_fight_locks_the_camera_and_frees_it_after_the_last_form()
    {
        Sail();
        Player.MaxHealth = Player.Health = 1000;
        Manager.PickUpGun(Upgrades.Sniper_);
        var game = Find<GameManager>("GameManager");
        // Reaching x 51 starts the fight. It locks the camera at x 55 and clears enemies and
        // bullets on the next frame, and the Golem King appears 2 s later.
        Walk(51);
        Assert.True(game.InBossBattle);
        Assert.False(Manager.GetComponent<Movement>().CanMoveCamera);
        Assert.Equal(55, GameObject.Find("LookAtThis").transform.position.x);
        Run("wait 0.04");
        Assert.Equal(0, game.EnemyHolder.transform.childCount);
        Assert.Equal(0, Manager.BulletHolder.childCount);
        Run("wait 2");
        Assert.Equal(1, Count("Golem King(Clone)"));
        // The boss can change form, so it is looked up again on each pass and aimed at 1.5 above
        // its position. The fight is given at most 200 × 0.1 = 20 s.
        for (int i = 0; i < 200 && game.InBossBattle; i++)
        {
            var boss = Engine.All<BossEnemyData>().FirstOrDefault();
            if (boss) Run($"aim {boss.transform.position.x} {boss.transform.position.y + 1.5f}");
            Run("hold Mouse0", "wait 0.1");
        }
        Assert.False(game.InBossBattle);
        Assert.True(Manager.GetComponent<Movement>().CanMoveCamera);
        Assert.Equal(0, Count("Golem King(Clone)"));
    }

    [Fact]
    public void Upgrades_from_the_chest_and_the_merchant()
    {
        ToHome();
        // The chest at x 22 opens the menu, swaps the volume profile to Upgrade and freezes
        // movement.
        Walk(22);
        Run("press E");
        Assert.True(Manager.UpgradeMenu.activeSelf);
        Assert.Equal("Upgrade", Manager.GlobalVolume.profile.name);
        Assert.False(Manager.GetComponent<Movement>().CanMove);
        Assert.All(Upgrades.Buttons, b => Assert.Contains(b.CurrentUpgrade, Upgrades.Upgrades));
        // The offer is fixed to Upgrades[2] so the values asserted after the pick do not depend on
        // the random draw.
        Upgrades.Buttons[1].CurrentUpgrade = Upgrades.Upgrades[2];
        Run("click Upgrade2", "wait 0.04");
        Assert.Equal((1, 1, 5f), (Upgrades.UpgradeCount, Upgrades.Damage, Manager.GetComponent<Movement>().moveSpeed));
        Assert.False(Manager.UpgradeMenu.activeSelf);
        Assert.True(Manager.GetComponent<Movement>().CanMove);
        // A second E at the same chest must not reopen the menu.
        Run("press E");
        Assert.False(Manager.UpgradeMenu.activeSelf);
        Walk(17);
        Run("press E");
        Assert.All(Upgrades.Buttons, b => Assert.Contains(b.CurrentUpgrade, Upgrades.Guns));
        // Guns[4] is the gun the assert below expects, Sniper_.
        Upgrades.Buttons[0].CurrentUpgrade = Upgrades.Guns[4];
        Run("click Upgrade1", "wait 0.04", "press E");
        Assert.Equal(Upgrades.Sniper_, Manager.GetComponent<Shoot>().GunData);
        Assert.False(Manager.UpgradeMenu.activeSelf);
    }

    [Fact]
    public void Pause_stops_time_and_quit_returns_to_an_empty_lobby()
    {
        ToHome();
        Run("press Escape");
        // Escape sets timeScale to 0 and shows the menu. A second Escape or Resume sets it back to
        // 1.
        Assert.Equal((0f, true, "Upgrade"), (Time.timeScale, Manager.Menu.activeSelf, Manager.GlobalVolume.profile.name));
        Run("press Escape");
        Assert.Equal((1f, false), (Time.timeScale, Manager.Menu.activeSelf));
        Run("press Escape", "click Resume");
        Assert.Equal((1f, false), (Time.timeScale, Manager.Menu.activeSelf));
        // Quit returns to Lobby with the Home objects and bullets gone, leaving only one
        // AudioManager.
        Run("press Escape", "click Quit", "wait 2.1");
        Assert.Equal("Lobby", Engine.scene);
        Assert.Empty(Engine.Live().Where(g => g.name is "Manager" or "Player" or "Ground" or "Boat" || g.name.Contains("Bullet")));
        Assert.Single(GameObject.FindGameObjectsWithTag("AudioManager"));
    }

    [Fact]
    public void Home_prompts_sign_monolog_house_and_boat()
    {
        var printed = new StringWriter();
        var console = System.Console.Out;
        // Console output is captured to catch the "Entered House" line. The finally block restores
        // it for later tests.
        System.Console.SetOut(printed);
        try
        {
            ToHome();
            Walk(3);
            Assert.True(Player.Monolog.GetComponent<Animator>().GetBool("InFrontOf"));
            Assert.Equal("What a quiet island.", Player.Monolog.text);
            Walk(7);
            Assert.Equal("Merchant ahead, boat at the end of the pier.", Find<TextMeshProUGUI>("SignLabel").text);
            Walk(12);
            Run("press E");
            Assert.Contains("Entered House", printed.ToString());
            Walk(40);
            Assert.Contains("Boat", Program.Show());
            Assert.Equal("I'm not ready yet!", Player.Monolog.text);
            Run("press E", "wait 1.1");
            Assert.Equal("Home", Engine.scene);
            var manager = Manager;
            // After a gun is given through SendMessage, E freezes movement within 0.5 s. By 1.1 s
            // the Game scene is loaded with the same Manager and the player at x 0.
            manager.gameObject.SendMessage("PickUpGun", Upgrades.Pistol_);
            Run("press E", "wait 0.5");
            Assert.False(manager.GetComponent<Movement>().CanMove);
            Run("wait 0.6");
            Assert.Equal(("Game", manager), (Engine.scene, Manager));
            Assert.Equal(0, At.x, 1);
            manager.gameObject.SendMessage("Monolog", "Off we go.");
            Assert.Equal("Off we go.", Player.Monolog.text);
        }
        finally { System.Console.SetOut(console); }
    }

    [Fact]
    public void Level_popup_shows_the_saved_level()
    {
        ToHome();
        var popup = Engine.Live().First(g => g.name == "LevelPopup");
        Assert.False(popup.activeSelf);
        // With level 3 saved, PoppingUp shows 2 and CurrentLevel shows 3.
        PlayerPrefs.SetInt("Level", 3);
        popup.GetComponent<LevelSystem>().PoppingUp();
        Assert.Equal("2", popup.GetComponent<LevelSystem>().LevelText.text);
        popup.GetComponent<LevelSystem>().CurrentLevel();
        Assert.Equal("3", popup.GetComponent<LevelSystem>().LevelText.text);
    }
}
