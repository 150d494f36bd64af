using System.Linq;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;
using Object = UnityEngine.Object;

public class EnemyTests
{
    [Fact]
    public void EnemiesSpawnAtSpawnPointsInEachPhaseMix()
    {
        Play.Map(spawning: true);
        Assert.Contains("particles SpawnPoint(Clone)", Play.started);
        Play.Do("wait 2.1");
        var points = Object.FindObjectsOfType<SpawnPoint>().Select(p => p.transform.position).ToList();
        var enemy = Object.FindObjectsOfType<Transform>().Single(t => t.name is "Crab(Clone)" or "Sniper(Clone)");
        // A freshly spawned enemy should stand within one unit of some spawn point.
        Assert.Contains(points, p => (p - enemy.position).magnitude < 1);

        var spawner = Object.FindObjectOfType<Spawner>();
        // These are the expected shares of each kind per phase. Phase 0 splits 60/40 between crabs
        // and snipers with no tanks, and phase 1 gives 50/30/20.
        foreach (var (phase, crabs, snipers, tanks) in new[] { (0, 0.6f, 0.4f, 0f), (1, 0.5f, 0.3f, 0.2f) })
        {
            Object.FindObjectOfType<GameManager>().phaseLevel = phase;
            Play.Shares(500, () => { for (int i = 0; i < 500; i++) spawner.SpawnObject(); }, ("Crab(Clone)", crabs), ("Sniper(Clone)", snipers), ("Tank(Clone)", tanks));
        }
    }

    [Fact]
    public void CrabWalksItsPathRoundAWallBitesThePlayerOrTheMachineAndDiesToThreeShots()
    {
        var player = Play.Map();
        var walls = Play.Tiles("Walls");
        var wall = walls.Values.First(t => t.name == "wall");
        // A wall row from x 10 to 18 at y 10 lies between the crab at y 13.5 and the player at y
        // 6.5. The graph is rescanned so that paths see it.
        for (int x = 10; x <= 18; x++) GameObject.Find("Walls").GetComponent<Tilemap>().SetTile(new Vector3Int(x, 10, 0), wall);
        Object.FindObjectOfType<AstarPath>().Scan();
        player.transform.position = new Vector3(14.5f, 6.5f);
        var crab = Play.Spawn(0, 14.5f, 13.5f);
        var bitten = Play.Until(() =>
        {
            // This is checked on every step: the crab never stands in a wall cell.
            Assert.False(walls.ContainsKey(new Vector3Int(Mathf.FloorToInt(crab.transform.position.x), Mathf.FloorToInt(crab.transform.position.y), 0)));
            return player.currentHealth < 100;
        });
        Assert.Contains("sound Boom4", bitten);
        // One bite takes 20 from 100.
        Assert.Equal(80, player.currentHealth);
        Assert.InRange(Vector2.Distance(crab.transform.position, player.transform.position), 0, 1.5f);

        player.transform.position = new Vector3(0.5f, -3.5f);
        crab.transform.position = new Vector3(6.5f, -3.5f);
        Play.Do("mouse 1800 540", "wait 0.1", "press Mouse0", "wait 0.4", "press Mouse0", "wait 0.4");
        // Two shots take 100 down to 32, 34 each, so the third kills.
        Assert.Equal(32, crab.GetComponent<EnemyAI>().currentHealth);
        Play.Do("press Mouse0", "wait 0.4");
        Assert.True(crab == null);

        // This brings the machine's health to the 100 that the checks below count down from.
        Object.FindObjectOfType<TimeMachineManager>().TakeHit(-100);
        Object.FindObjectOfType<GameManager>().phaseLevel = 1;
        // The player is moved far off, so the crab goes for the machine.
        player.transform.position = new Vector3(-15, -15);
        crab = Play.Spawn(0, 5, 2);
        Play.Until(() => Play.Health("MachineHealth") < 100);
        Assert.Equal(80, Play.Health("MachineHealth"));
        Assert.InRange(crab.transform.position.magnitude, 0, 2);
        Object.Destroy(crab);
        // A second crab spawned 1.5 units away bites again, taking the machine from 80 to 60.
        crab = Play.Spawn(0, 1.5f, 0);
        Play.Until(() => Play.Health("MachineHealth") < 80);
        Assert.Equal(60, Play.Health("MachineHealth"));
    }

    [Fact]
    public void DeadEnemiesDropLootByTheirChances()
    {
        Play.Map();
        foreach (var (kind, ammo, medkit, time) in new[] { (0, 0.2f, 0.2f, 0.1f), (1, 0.4f, 0.2f, 0f), (2, 1f, 0.2f, 0f) })
        {
            var enemies = Enumerable.Range(0, 300).Select(i => Object.Instantiate(Play.Prefab(kind), new Vector3(10, 10), Quaternion.identity)).ToList();
            Play.Do("wait 0.02");
            Play.Shares(300, () =>
            {
                foreach (var e in enemies) Host.Set(e.GetComponents<MonoBehaviour>().Last(), "currentHealth", 0);
                Play.Do("wait 0.02");
            }, ("AmmoBox(Clone)", ammo), ("MedkitBox(Clone)", medkit), ("TimeItem(Clone)", time));
            Assert.All(enemies, e => Assert.True(e == null));
        }
    }

    [Fact]
    public void SniperStopsWithinTenUnitsAndFiresLasers()
    {
        var player = Play.Map();
        var sniper = Play.Spawn(1, 0, -18);
        var output = Play.Until(() => player.currentHealth < 100);
        // The sniper stops between 8 and 10 units away and hits from there.
        Assert.InRange(Vector2.Distance(sniper.transform.position, player.transform.position), 8, 10);
        Assert.Contains("sound Laser", output);
        Assert.Equal(80, player.currentHealth);
    }

    [Fact]
    public void TankWalksToTheMachineAndEachAttackClipHitsIt()
    {
        Play.Map();
        Object.FindObjectOfType<TimeMachineManager>().TakeHit(-100);
        var tank = Play.Spawn(2, 6, 0);
        Play.Do("wait 4");
        Assert.InRange(tank.transform.position.magnitude, 0, 2.1f);
        float health = Play.Health("MachineHealth");
        // A multiple of 20 below 100 means only whole hits landed. One more hit follows within a
        // second.
        Assert.True(health < 100 && health % 20 == 0);
        Play.Do("wait 1");
        Assert.Equal(health - 20, Play.Health("MachineHealth"));
    }

    [Fact]
    public void PickupsGiveAmmoHealthAndMachineHealthToThePlayerOnly()
    {
        var player = Play.Map();
        var crab = Play.Prefab(0).GetComponent<EnemyAI>();
        GameObject Box(GameObject prefab) => Object.Instantiate(prefab, player.transform.position + new Vector3(1.5f, 0), Quaternion.identity);

        var ammo = Box(crab.ammoBox);
        // A bullet fired up through the box must leave the box in place.
        var bullet = Object.Instantiate(player.bullet, ammo.transform.position + new Vector3(0, -1), Quaternion.identity);
        bullet.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 10);
        Play.Do("wait 0.3");
        Assert.True(ammo != null);
        Assert.Contains("sound Pickup", Play.Do("hold d", "wait 0.3", "release d"));
        Assert.True(ammo == null);
        Assert.Equal(105, player.ammoTotal);

        // A medkit adds 25 but stops at 100: 50 gives 75, and 90 gives 100.
        foreach (var (from, to) in new[] { (50, 75), (90, 100) })
        {
            player.currentHealth = from;
            Box(crab.medkitBox);
            Play.Do("hold d", "wait 0.3", "release d");
            Assert.Equal(to, player.currentHealth);
        }

        var item = Box(crab.timeObject);
        Play.Do("hold d", "wait 0.3", "release d");
        Assert.True(item == null);
        Assert.Equal(15, Play.Health("MachineHealth"));
    }

    [Fact]
    public void ThePlayerOrACrabSetsOffAMineThatHurtsEveryoneInRange()
    {
        var player = Play.Map();
        var mine = GameObject.Find("Mine");
        var at = mine.transform.position;
        var near = Play.Spawn(0, at.x + 2, at.y);
        var sniper = Play.Spawn(1, at.x - 2, at.y);
        // This sniper sits about 11.3 units off (8 across, 8 down), outside the blast. The player
        // and the two enemies 2 units off each lose 30.
        var far = Play.Spawn(1, at.x + 8, at.y - 8);
        player.transform.position = at + new Vector3(0, 2);
        Play.Do("hold s", "wait 0.3", "release s");
        Assert.True(mine == null);
        Assert.Equal(70, player.currentHealth);
        Assert.Equal(70, near.GetComponent<EnemyAI>().currentHealth);
        Assert.Equal(70, sniper.GetComponent<RangeEnemyAI>().currentHealth);
        Assert.Equal(100, far.GetComponent<RangeEnemyAI>().currentHealth);

        Object.Destroy(near);
        Object.Destroy(sniper);
        Object.Destroy(far);
        mine = GameObject.Find("Mine");
        at = mine.transform.position;
        // The player at 4 units keeps the 70 left by the first blast, while the crab at 3 units
        // loses 30. So this blast reaches 3 units but not 4.
        player.transform.position = at + new Vector3(-4, 0);
        var crab = Play.Spawn(0, at.x + 3, at.y);
        Play.Do("wait 1");
        Assert.True(mine == null);
        Assert.Equal(70, crab.GetComponent<EnemyAI>().currentHealth);
        Assert.Equal(70, player.currentHealth);
    }

    [Fact]
    public void EnemyHealthBarsStayUprightAboveTheirEnemy()
    {
        Play.Map();
        foreach (var kind in new[] { 0, 1, 2 })
        {
            var enemy = Play.Spawn(kind, 12, 3);
            Play.Do("wait 0.5");
            var bar = enemy.transform.GetChild(0);
            // The enemy has turned, while its bar keeps no rotation and sits one unit above it.
            Assert.NotEqual(1, enemy.transform.rotation.w, 3);
            Assert.Equal(1, bar.rotation.w, 3);
            Assert.Equal(enemy.transform.position.x, bar.position.x, 3);
            Assert.Equal(enemy.transform.position.y + 1, bar.position.y, 3);
            Object.Destroy(enemy);
        }
    }
}
