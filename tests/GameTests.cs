using System.Linq;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using Xunit;
using Object = UnityEngine.Object;

public class GameTests
{
    [Fact]
    public void TurretSwitchesOnThroughItsAnimationShootsCrabsNotTanksAndSwitchesOff()
    {
        var player = Play.Map();
        var turret = Object.FindObjectOfType<TurrelShooter>();
        var at = turret.transform.position;
        var walls = Play.Tiles("Walls");
        // Clear every wall within 15 units of the turret so walls do not block its shots; the
        // rescan on the next line makes pathfinding see the cleared cells.
        foreach (var cell in walls.Keys.Where(c => (new Vector3(c.x, c.y) - at).magnitude < 15).ToList()) walls.Remove(cell);
        Object.FindObjectOfType<AstarPath>().Scan();
        var way = new Vector3(0, 1);
        var light = turret.GetComponent<Light2D>();
        // With way = (0, 1) the crab starts 12 units straight below the turret, and the tank 4
        // units to its right.
        var crab = Play.Spawn(0, at.x - way.x * 12, at.y - way.y * 12);
        Play.Spawn(2, at.x + way.y * 4, at.y + way.x * 4);

        // At 3.5 units the press must leave the outer radius at 3, while the press at 2.5 units
        // switches the turret on.
        player.transform.position = at + way * 3.5f;
        Play.Do("press e", "wait 0.6");
        Assert.Equal(3f, light.pointLightOuterRadius);
        player.transform.position = at + way * 2.5f;
        Play.Do("press e");
        Assert.Equal((1f, 1f, 1f, 10f), (light.color.r, light.color.g, light.color.b, light.pointLightOuterRadius));
        // The crab must be shot within 2.5 s; the silent second after that shows the tank, still 4
        // units away, draws no fire.
        var output = Play.Do("wait 2.5");
        Assert.Contains("sound Turret", output);
        Assert.True(crab == null);
        Assert.DoesNotContain("sound Turret", Play.Do("wait 1"));

        // A further press switches the turret off (red light); a crab spawned afterwards must not
        // draw fire.
        Play.Do("press e");
        Assert.Equal(new Color(0.8f, 0.05f, 0.05f).ToString(), light.color.ToString());
        Play.Do("wait 0.6");
        Play.Spawn(0, at.x - way.x * 12, at.y - way.y * 12);
        Assert.DoesNotContain("sound Turret", Play.Do("wait 1"));
    }

    [Fact]
    public void PhasesRunToAWinOrALossWithTheirPanels()
    {
        Play.Map();
        var progress = GameObject.Find("Progress").GetComponent<Animator>();
        // 29.96 s in, the timer still reads 30, so the gathering phase lasts about 60 s and the
        // extra 30.1 s passes its end.
        Assert.Contains("Time Left: 30", Play.Do("wait 29.96", "show"));
        Assert.Contains("Objective: Gather Energy", Play.Do("show"));
        Assert.Contains("STARTED", Play.Do("wait 30.1"));
        Assert.Contains("Objective: Defend Time Machine", Play.Do("wait 10", "show"));
        // About 10 s into the defence phase 170 s remain, so the phase lasts 180 s; 10/180 ≈ 0.056
        // fits the progress range below.
        Assert.InRange(Object.FindObjectOfType<TimeMachineManager>().timeLeftToRepair, 169.5f, 170.5f);
        Assert.InRange(progress.floats["Progress"], 0.02f, 0.06f);
        // 171 s covers the remaining ~170 s, which must end in a win with music stopped and time
        // frozen.
        var end = Play.Do("wait 171");
        Assert.Contains("stop Music", end);
        Assert.Contains("sound Victory", end);
        Assert.Equal(0, Time.timeScale);
        // After a win, Escape must not open the pause menu over the win panel.
        Assert.Contains("WinMenuUI", Play.Do("press Escape", "show"));
        Assert.DoesNotContain("PauseMenuUI", Play.Do("show"));
        Play.Do("click WinMenu.QuitGame");
        Assert.True(Host.quitRequested);
        Assert.Contains("scene StartMenu", Play.Do("click WinMenu.LoadMenu", "show"));

        Play.Map();
        // A zero-damage hit must not end the game; the hit of 1 below must.
        Object.FindObjectOfType<TimeMachineManager>().TakeHit(0);
        Assert.DoesNotContain("LostMenuUI", Play.Do("show"));
        var lost = Play.Do("click TimeMachineManager.TakeHit 1", "show");
        Assert.Contains("sound Defeat", lost);
        Assert.Contains("LostMenuUI", lost);
        var restarted = Play.Do("click LostMenu.Restart", "show");
        Assert.Contains("StartMenuUI", restarted);
        Assert.DoesNotContain("LostMenuUI", restarted);

        var player = Play.Map();
        // 100 damage takes the player from full health to a loss.
        player.takeHit(100);
        Assert.Contains("LostMenuUI", Play.Do("show"));
        Play.Do("click LostMenu.QuitGame");
        Assert.True(Host.quitRequested);
        Assert.Contains("scene StartMenu", Play.Do("click LostMenu.LoadMenu", "show"));
    }
}
