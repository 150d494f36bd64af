using System.Linq;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using Xunit;
using Object = UnityEngine.Object;

public class WeatherTests
{
    /// <summary>
    /// Colours are compared as strings, so float noise below the printed precision still matches.
    /// </summary>
    static string Day => new Color(1, 0.95f, 0.85f).ToString();
    static string Night => new Color(0.15f, 0.2f, 0.4f).ToString();

    [Fact]
    public void MeteoAlternatesRainAndDryWithLightningAndDayNightUntilDisabled()
    {
        Play.Map();
        var meteo = Object.FindObjectOfType<Meteo>();
        var light = meteo.GetComponent<Light2D>();
        bool day = false, night = false, lightning = false, rained = false;
        int dryFrames = 0;
        // 7500 steps of 0.02 s is 150 s of play.
        for (int i = 0; i < 7500; i++)
        {
            var output = Play.Do("wait 0.02");
            string color = light.color.ToString();
            day |= color == Day;
            night |= color == Night;
            // Lightning is white on the frame the thunder sounds and black 0.02 s later.
            if (output.Contains("sound Boom2"))
            {
                Assert.Equal(Color.white.ToString(), color);
                Play.Do("wait 0.02");
                Assert.Equal(Color.black.ToString(), light.color.ToString());
                lightning = true;
            }
            dryFrames = Play.Field<bool>(meteo, "isRaining") ? 0 : dryFrames + 1;
            rained |= dryFrames == 0 && Play.Count("Drop(Clone)") > 0;
            // More than 75 dry frames (1.5 s) after rain stops, every drop must be gone.
            if (dryFrames > 75) Assert.Equal(0, Play.Count("Drop(Clone)"));
        }
        Assert.True(day && night && lightning && rained);

        // The 1.5 s wait lets the remaining drops clear before checking that nothing changes for
        // 40 s.
        Play.Do("click Meteo.DisableRain true", "click Meteo.DisableThunder true", "click Meteo.DisableDayNight true", "wait 1.5");
        string still = light.color.ToString();
        var quiet = Play.Do("wait 40");
        Assert.DoesNotContain("sound Boom2", quiet);
        Assert.Equal(still, light.color.ToString());
        Assert.Equal(0, Play.Count("Drop(Clone)"));

        Play.Map();
        light = Object.FindObjectOfType<Meteo>().GetComponent<Light2D>();
        // With only day/night disabled, thunder still sounds, but the light must return to its
        // fixed colour within 0.2 s.
        Play.Do("click Meteo.DisableDayNight true");
        string kept = light.color.ToString();
        string heard = "";
        for (int i = 0; i < 7500 && !heard.Contains("sound Boom2"); i++) heard += Play.Do("wait 0.02");
        Assert.Contains("sound Boom2", heard);
        Play.Do("wait 0.2");
        Assert.Equal(kept, light.color.ToString());
    }

    [Fact]
    public void StartMenuBackdropSwingsItsLightAndDropsFallFadeAndVanish()
    {
        Play.Load("StartMenu");
        var light = GameObject.Find("Global Light").GetComponent<Light2D>();
        // The backdrop light is at night colour after 10 s and back at day colour after 20 s.
        Play.Do("wait 10");
        Assert.Equal(Night, light.color.ToString());
        Play.Do("wait 10");
        Assert.Equal(Day, light.color.ToString());

        Transform drop;
        while ((drop = Object.FindObjectsOfType<DropFromTheTop>().Select(d => d.transform).FirstOrDefault(t => t.position.z == -20)) == null) Play.Do("wait 0.02");
        Play.Do("wait 0.3");
        Assert.InRange(drop.position.z, -16, -10);
        Assert.InRange(drop.localScale.x, 0.1f, 1.3f);
        Assert.InRange(drop.GetComponent<SpriteRenderer>().color.a, 0.001f, 0.01f);
        Assert.True(Play.Count("Drop(Clone)") > 1);
        Play.Do("wait 1.5");
        // Each drop is gone within 1.8 s of spawning.
        Assert.True(drop == null);
    }
}
