using System;
using System.Linq;
using Assets.Scripts;
using UnityEngine;
using Xunit;

public class WorldTests
{
    [Fact]
    public void MapBuildsGroundWallsObjectsGridAndShadowCasters()
    {
        Play.Map();
        var map = UnityEngine.Object.FindObjectOfType<Map>();
        var ground = Play.Tiles("Ground");
        // The ground covers a 100 × 100 grid; above 0.5 is grass, above 0.4 transition, otherwise
        // future.
        Assert.Equal(10000, ground.Count);
        foreach (var (cell, tile) in ground)
        {
            float v = map.GetTileValue(cell.x, cell.y);
            Assert.Equal(v > 0.5f ? "grass" : v > 0.4f ? "transition" : "future", tile.name);
        }

        var walls = Play.Tiles("Walls");
        Assert.Contains(walls.Values, t => t.name == "border");
        Assert.Contains(walls.Values, t => t.name == "wall");
        // No wall lies within Manhattan distance 30 of the origin.
        Assert.DoesNotContain(walls.Keys, c => Math.Abs(c.x) + Math.Abs(c.y) < 30);
        foreach (var name in new[] { "Turret(Clone)", "SpawnPoint(Clone)", "TimeItem(Clone)" }) Assert.True(Play.Count(name) > 0, name);

        Assert.Equal(walls.Count, Play.Count("ShadowCaster(Clone)"));
        Assert.Equal(walls.Count, DataModel.Shadow.hits.Cast<bool>().Count(h => h));
        var shadows = UnityEngine.Object.FindObjectOfType<ShadowCasterCollider>();
        // Generating again must not duplicate shadow casters.
        shadows.Generate();
        Assert.Equal(walls.Count, Play.Count("ShadowCaster(Clone)"));
        Assert.Equal(walls.Count, shadows.positions.Count);
        var astar = UnityEngine.Object.FindObjectOfType<AstarPath>();
        for (int x = 0; x < 100; x++)
            for (int y = 0; y < 100; y++)
                Assert.Equal(!walls.ContainsKey(new Vector3Int(x - 50, y - 50, 0)), astar.walkable[x, y]);
    }
}
