/*
 * These tests check the smaller rules that the jobs depend on: how volleys fan out, what blocks
 * firing, how the shield, healing and crab attacks work, how upgrades apply, and how terrain
 * heights follow the noise. Each test starts a fresh game through the base class and uses Spawn to
 * place enemy prefabs by index. Timed waits put each assert on a known side of a cooldown.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and mistakes that the jobs rest on.</summary>
public class RuleTests : Console_
{
    /// <summary>
    /// This instantiates GameManager.Enemies[enemy] at x,y. The tests use index 1 for the crab and
    /// index 2 for the golem.
    /// </summary>
    static GameObject Spawn(int enemy, float x, float y) =>
        Object.Instantiate(Find<GameManager>("GameManager").Enemies[enemy], new Vector3(x, y), Quaternion.identity);

    [Fact]
    public void An_even_volley_fans_around_the_aim_and_attack_speed_shortens_the_wait()
    {
        ToHome();
        Manager.PickUpGun(Upgrades.EightWays_);
        Run("wait 0.5", "aim 10 -7.2", "press Mouse0");
        // The angles are doubled before rounding so that half-degree directions become whole
        // numbers. A bullet at -157.5° reads as -315.
        var angles = Engine.All<Bullet>().Where(b => b.name == "PullBullet(Clone)")
            .Select(b => Mathf.RoundToInt(2 * Mathf.Rad2Deg * Mathf.Atan2(b.GetComponent<Rigidbody2D>().velocity.y, b.GetComponent<Rigidbody2D>().velocity.x)));
        // Aimed straight right, eight bullets sit at ±22.5, ±67.5, ±112.5 and ±157.5°, with none
        // on the aim itself.
        Assert.Equal(new[] { -315, -225, -135, -45, 45, 135, 225, 315 }, angles.OrderBy(a => a));
        Manager.PickUpGun(Upgrades.Shotgun_);
        // With AttackSpeed 0.3 the second volley arrives between 0.56 and 0.66 s instead of after
        // 0.9 s.
        Upgrades.AttackSpeed = 0.3f;
        Run("wait 1", "aim 0 10", "hold Mouse0", "wait 0.56");
        Assert.Equal(5, Count("Bullet(Clone)"));
        Run("wait 0.1");
        Assert.Equal(10, Count("Bullet(Clone)"));
    }

    [Fact]
    public void No_volley_without_a_gun_while_paused_or_while_dead()
    {
        ToHome();
        Run("aim 10 3", "hold Mouse0", "wait 0.1");
        Manager.PickUpGun(Upgrades.Pistol_);
        // Neither holding the button with no gun nor holding it while paused may fire.
        Run("release Mouse0", "press Escape", "hold Mouse0", "wait 0.1", "release Mouse0", "press Escape");
        Assert.Equal(0, Count("Bullet(Clone)"));
        // Damage equal to the current health kills the player, and a dead player cannot fire.
        Player.GetDamage(Player.Health);
        Run("hold Mouse0", "wait 0.1");
        Assert.Equal(0, Count("Bullet(Clone)"));
    }

    [Fact]
    public void The_shield_stops_the_enemy_bullets()
    {
        ToHome();
        Run("hold Mouse1");
        Walk(-12);
        // Holding Mouse1 in the fire at x -12 keeps health at 5, while the hits still leave
        // effects.
        Run("wait 3");
        Assert.Equal(5, Player.Health);
        Assert.True(Count("HitEffect(Clone)") > 0);
    }

    [Fact]
    public void The_menu_offers_the_buttons_asked_for_and_each_boost_applies()
    {
        ToHome();
        Manager.OpenUpgradeMenu(0, true);
        Assert.Equal(new[] { true, false, false }, Upgrades.Buttons.Select(b => b.gameObject.activeSelf));
        foreach (var boost in Upgrades.Upgrades)
        {
            Manager.OpenUpgradeMenu(3, false);
            Assert.All(Upgrades.Buttons, b => Assert.True(b.gameObject.activeSelf));
            Upgrades.Buttons[2].CurrentUpgrade = boost;
            Run("click Upgrade3", "wait 0.04");
        }
        // After each boost is bought once, the counters read: 4 upgrades, max health 6, move speed
        // 0.1, damage 1 and attack speed 0.01. The walk then reaches slightly further than in the
        // job test.
        Assert.Equal((4, 6, 0.1f, 1, 0.01f), (Upgrades.UpgradeCount, Player.MaxHealth, Upgrades.MoveSpeed, Upgrades.Damage, Upgrades.AttackSpeed));
        Run("hold D", "wait 1", "release D", "wait 0.04");
        Assert.InRange(At.x, 4.8f, 5.2f);
    }

    [Fact]
    public void Homing_bullets_steer_to_enemies_and_pull_bullets_draw_each_other()
    {
        Sail();
        Player.MaxHealth = Player.Health = 100;
        var golem = Spawn(2, 8, -8);
        Manager.PickUpGun(Upgrades.Minigun_);
        // The shot aims 6 units above the golem yet still costs it one health, so the bullet must
        // have steered.
        Run("wait 3.2", "aim 8 -2", "press Mouse0", "wait 1");
        Assert.Equal(5, golem.GetComponent<EnemyData>().Health);
        Manager.PickUpGun(Upgrades.EightWays_);
        Run("aim 0 10", "press Mouse0", "wait 0.1");
        // The pull bullets draw on each other, which keeps each one below 11.9 in speed.
        Assert.All(Engine.All<Bullet>().Where(b => b.name == "PullBullet(Clone)"), b => Assert.True(b.GetComponent<Rigidbody2D>().velocity.magnitude < 11.9f));
    }

    [Fact]
    public void Enemies_heal_only_after_their_cooldown()
    {
        Sail();
        var crab = Spawn(1, 20, -8).GetComponent<EnemyData>();
        Run("wait 0.02");
        // 2 damage leaves the crab at 2. No heal comes by 3.9 s, one comes by 4.2 s, and the next
        // falls between 4.9 and 5.2 s.
        crab.TakeDamage(2);
        Run("wait 3.9");
        Assert.Equal(2, crab.Health);
        Run("wait 0.3");
        Assert.Equal(3, crab.Health);
        Run("wait 0.7");
        Assert.Equal(3, crab.Health);
        Run("wait 0.3");
        Assert.Equal(4, crab.Health);
    }

    [Fact]
    public void The_crab_hurts_only_a_player_still_close_when_its_attack_lands()
    {
        Sail();
        var crab = Spawn(1, 1.2f, -8);
        // The player walks into the crab's reach and stops. The attack is playing but has not hurt
        // the player yet, and within 3 s it has.
        Run("wait 0.1", "hold A", "wait 0.4", "release A", "wait 0.1");
        Assert.Equal("Attack", crab.GetComponent<Animator>().state);
        Assert.Equal(5, Player.Health);
        Run("wait 3");
        Assert.True(Player.Health < 5);
        int before = Count("EnemyBullet(Clone)");
        // 4 damage makes three more enemy bullets appear within 0.04 s.
        crab.GetComponent<EnemyData>().TakeDamage(4);
        Run("wait 0.04");
        Assert.Equal(before + 3, Count("EnemyBullet(Clone)"));
    }

    [Fact]
    public void Columns_follow_the_noise_and_the_boss_room_takes_its_columns_and_starts_once()
    {
        Sail();
        Player.MaxHealth = Player.Health = 1000;
        var terrain = Find<TerrainGeneration>("GameManager");
        Walk(46);
        // This counts the ground tiles in rows -11 to -4 of column x.
        int Height(int x) => Enumerable.Range(-11, 8).Count(y => terrain.Talaj.HasTile(new Vector3Int(x, y, 0)));
        for (int x = 19; x < 48; x++)
        {
            float noise = Mathf.PerlinNoise(x / terrain.PerlisScale, 0);
            // Noise above 0.7 gives 4 tiles, above 0.4 gives 3, and anything else gives 2. For
            // example, noise of 0.5 gives 3.
            Assert.Equal(noise > 0.7f ? 4 : noise > 0.4f ? 3 : 2, Height(x));
        }
        // Columns 48 to 62 belong to the boss room, which sits at x 48 with Ajtó1 at 49 and Ajtó2
        // at 61. Each of these columns is 3 tiles high.
        Assert.All(Enumerable.Range(48, 15), x => Assert.Equal(3, Height(x)));
        var room = Engine.All<BossRoomManager>().Single();
        Assert.Equal((48f, 49, 61), (room.transform.position.x, room.Ajtó1, room.Ajtó2));
        Walk(51);
        Run("wait 2.1");
        // Leaving to x 44 and entering again must not start a second fight. Exactly one boss
        // remains, and no indicator is left.
        Walk(44);
        Walk(51);
        Run("wait 2.1");
        Assert.Equal(0, Count("BossIndicator(Clone)"));
        Assert.Equal(1, Engine.All<BossEnemyData>().Count);
    }
}
