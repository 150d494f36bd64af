using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;
using Object = UnityEngine.Object;

public class PlayerTests
{
    [Fact]
    public void PlayerMovesAtItsSpeedAndFacesThePointer()
    {
        var player = Play.Map();
        float x = player.transform.position.x;
        // The extra 0.1 s lets the player settle; 1 s of movement at about 7.5 units per second
        // gives a shift of 7.4–7.6.
        Play.Do("hold d", "wait 1", "release d", "wait 0.1");
        Assert.InRange(player.transform.position.x - x, 7.4f, 7.6f);
        // Screen coordinates start bottom-left: x = 1800 puts the pointer to the right (up faces
        // +x), and y = 100 below (up faces -y).
        Play.Do("mouse 1800 540", "wait 0.1");
        Assert.InRange(player.transform.up.x, 0.99f, 1.01f);
        Play.Do("mouse 960 100", "wait 0.1");
        Assert.InRange(player.transform.up.y, -1.01f, -0.99f);
    }

    [Fact]
    public void CameraAndPlayerLightKeepTheirRotationAsThePlayerTurns()
    {
        var player = Play.Map();
        Play.Do("mouse 1800 540", "wait 0.1", "mouse 960 100", "wait 0.1");
        // Facing -y is a 180° turn about z, so w = cos 90° = 0; camera and light keep w = 1
        // because they do not turn with the player.
        Assert.Equal(0, player.transform.rotation.w, 3);
        Assert.Equal(1, Camera.main.transform.rotation.w, 3);
        Assert.Equal(1, GameObject.Find("PlayerLight").transform.rotation.w, 3);
    }

    [Fact]
    public void WeaponFiresReloadsAndStrikes()
    {
        var player = Play.Map();
        Play.Do("mouse 1800 540", "wait 0.1");
        // 0.5 s of fire gives 4 shots: 15 − 4 = 11 in the magazine; the reload moves 4 from 75,
        // giving 15/71.
        var shots = Play.Do("hold Mouse0", "wait 0.5", "release Mouse0", "wait 0.2");
        Assert.Equal(4, shots.Split("sound Gunshot").Length - 1);
        Assert.Contains("Ammo: 11/75", Play.Do("show"));
        Assert.Contains("sound Reload", Play.Do("press r", "wait 1"));
        Assert.Contains("Ammo: 15/71", Play.Do("show"));

        // Holding 2.5 s empties all 15 rounds and reloads automatically: 71 − 15 = 56.
        var emptied = Play.Do("hold Mouse0", "wait 2.5", "release Mouse0", "wait 1");
        Assert.Equal(15, emptied.Split("sound Gunshot").Length - 1);
        Assert.Contains("sound Reload", emptied);
        Assert.Contains("Ammo: 15/56", Play.Do("show"));
        // With only 3 in reserve, 4 shots and a reload give 11 + 3 = 14/0; emptying that magazine
        // then cannot reload.
        player.ammoTotal = 3;
        Play.Do("hold Mouse0", "wait 0.5", "release Mouse0", "wait 0.2", "press r", "wait 1");
        Assert.Contains("Ammo: 14/0", Play.Do("show"));
        var last = Play.Do("hold Mouse0", "wait 2.5", "release Mouse0", "wait 1");
        Assert.Equal(14, last.Split("sound Gunshot").Length - 1);
        Assert.DoesNotContain("sound Reload", last);
        Assert.Contains("Ammo: 0/0", Play.Do("show"));

        // Each melee target is spawned 0.3 units past the fire point, and the previous one is
        // destroyed so the strike lands only on the newest enemy.
        var crab = Play.Spawn(0, player.firePoint.position.x + 0.3f, player.firePoint.position.y);
        Play.Do("press Mouse1", "wait 0.4");
        Assert.Equal(25, crab.GetComponent<EnemyAI>().currentHealth);
        var tank = Play.Spawn(2, player.firePoint.position.x + 0.3f, player.firePoint.position.y);
        Object.Destroy(crab);
        Play.Do("press Mouse1", "wait 0.4");
        Assert.Equal(75, tank.GetComponent<TankEnemy>().currentHealth);
        var sniper = Play.Spawn(1, player.firePoint.position.x + 0.3f, player.firePoint.position.y);
        Object.Destroy(tank);
        Play.Do("press Mouse1", "wait 0.4");
        Assert.Equal(25, sniper.GetComponent<RangeEnemyAI>().currentHealth);
        // The health bar must match the player's health after taking damage in this test.
        Assert.True(player.currentHealth < 100);
        Assert.Equal(player.currentHealth, Play.Health("PlayerHealth"));
    }

    [Fact]
    public void BulletsHurtThePlayerAndVanishAfterThreeSeconds()
    {
        var player = Play.Map();
        // One bullet lies still to measure its lifetime: present at 2.9 s, gone by 3.1 s.
        var still = Object.Instantiate(player.bullet, new Vector3(10, -4, 0), Quaternion.identity);
        var shot = Object.Instantiate(player.bullet, new Vector3(3, -4, 0), Quaternion.identity);
        // This bullet must hit the player within 0.5 s: 100 − 20 = 80, the bullet is destroyed and
        // blood particles appear.
        shot.GetComponent<Rigidbody2D>().velocity = new Vector2(-10, 0);
        Assert.Contains("particles Blood(Clone)", Play.Do("wait 0.5"));
        Assert.Equal(80, player.currentHealth);
        Assert.True(shot == null);
        Play.Do("wait 2.4");
        Assert.True(still != null);
        Play.Do("wait 0.2");
        Assert.True(still == null);

        var sniper = Play.Spawn(1, 12, 10);
        var tank = Play.Spawn(2, -12, 10);
        foreach (var enemy in new[] { sniper, tank })
            Object.Instantiate(player.bullet, enemy.transform.position + new Vector3(0, -1.5f), Quaternion.identity).GetComponent<Rigidbody2D>().velocity = new Vector2(0, 10);
        Play.Do("wait 0.3");
        Assert.Equal(66, sniper.GetComponent<RangeEnemyAI>().currentHealth);
        Assert.Equal(95, tank.GetComponent<TankEnemy>().currentHealth);
    }

    [Fact]
    public void BarrierWallsWearAndBreakButBorderTilesHold()
    {
        var player = Play.Map();
        var walls = Play.Tiles("Walls");
        // Picks a tile of this name with four open cells below it, so a player standing 3.5 cells
        // below has a clear shot upward.
        Vector3Int Target(string name) => walls.First(w => w.Value.name == name && Enumerable.Range(1, 4).All(d => !walls.ContainsKey(new Vector3Int(w.Key.x, w.Key.y - d, 0)))).Key;

        var cell = Target("wall");
        int casters = Play.Count("ShadowCaster(Clone)");
        player.transform.position = new Vector3(cell.x + 0.5f, cell.y - 3.5f, 0);
        // The pointer high on screen aims straight up; each hit moves a wall tile from wall to
        // cracked, broken, then removed, along with its shadow caster.
        Play.Do("mouse 960 1000", "wait 0.1", "press Mouse0", "wait 0.4");
        Assert.Equal("wall cracked", walls[cell].name);
        Play.Do("press Mouse0", "wait 0.4");
        Assert.Equal("wall broken", walls[cell].name);
        Play.Do("press Mouse0", "wait 0.4");
        Assert.False(walls.ContainsKey(cell));
        Assert.Equal(casters - 1, Play.Count("ShadowCaster(Clone)"));
        cell = Target("wall");
        player.transform.position = new Vector3(cell.x + 0.5f, cell.y - 3.5f, 0);
        Play.Do("wait 0.1", "press Mouse0", "wait 0.4", "press Mouse0", "wait 0.4");
        Assert.Equal("wall broken", walls[cell].name);

        cell = Target("border");
        player.transform.position = new Vector3(cell.x + 0.5f, cell.y - 3.5f, 0);
        // Border tiles stay unchanged after three hits, and no shadow caster is lost.
        Play.Do("wait 0.1", "press Mouse0", "wait 0.4", "press Mouse0", "wait 0.4", "press Mouse0", "wait 0.4");
        Assert.Equal("border", walls[cell].name);
        Assert.Equal(casters - 1, Play.Count("ShadowCaster(Clone)"));

        var tilemap = GameObject.Find("Walls").GetComponent<Tilemap>();
        var pair = new List<Vector3Int>();
        while (pair.Count < 2) { pair.Add(Target("wall")); tilemap.SetTile(pair[^1], Object.FindObjectOfType<TileSet>().GetWallTile()[0]); }
        // Bullets are spawned in a fixed row-then-column order, and neither cell may keep a shadow
        // caster afterwards.
        foreach (var c in pair.OrderBy(c => c.y).ThenBy(c => c.x))
            Object.Instantiate(player.bullet, new Vector3(c.x + 0.5f, c.y - 1.5f), Quaternion.identity).GetComponent<Rigidbody2D>().velocity = new Vector2(0, 10);
        Play.Do("wait 0.3");
        Assert.DoesNotContain(Object.FindObjectsOfType<Transform>(), t => t.name == "ShadowCaster(Clone)" && pair.Contains(new Vector3Int(Mathf.FloorToInt(t.position.x), Mathf.FloorToInt(t.position.y), 0)));
    }
}
