using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void MenusNavigateAndLabelsTurnRedOnHover()
    {
        Play.Load("StartMenu");
        // Hovering turns the label red; leaving restores white.
        Assert.Contains("Text \"Start\" RGBA(1.00, 0.00, 0.00", Play.Do("hover Start", "show"));
        Assert.Contains("Text \"Start\" RGBA(1.00, 1.00, 1.00", Play.Do("leave Start", "show"));
        Assert.Contains("scene Credit", Play.Do("click Ui.ToCredit", "show"));
        Assert.Contains("scene StartMenu", Play.Do("click Ui.ToMenu", "show"));
        Assert.Contains("scene Map", Play.Do("click Ui.StartGame", "show"));
        // LoadMenu returns to the start menu, whose RestartGame loads the map again.
        Assert.Contains("scene Map", Play.Do("click PauseMenu.LoadMenu", "click Ui.RestartGame", "show"));
        Play.Load("StartMenu");
        Play.Do("click Ui.QuitGame");
        Assert.True(Host.quitRequested);
    }

    [Fact]
    public void MapOpensFrozenUntilEscapeOrResume()
    {
        Play.Load("Map");
        // A directly loaded map opens frozen behind the start panel; here Escape resumes play
        // instead of opening the pause menu.
        Assert.Equal(0, Time.timeScale);
        Assert.True(GameObject.Find("StartMenuUI") != null);
        Play.Do("press Escape");
        Assert.Equal(1, Time.timeScale);
        Assert.True(GameObject.Find("StartMenuUI") == null);
        Assert.True(GameObject.Find("PauseMenuUI") == null);

        // Reload so that the Resume button is tested from the same frozen state.
        Play.Load("Map");
        Play.Do("click StartGameMenu.Resume");
        Assert.Equal(1, Time.timeScale);
        Assert.True(GameObject.Find("StartMenuUI") == null);
    }

    [Fact]
    public void EscapePausesAndResumesUntilTheGameIsOver()
    {
        Play.Map();
        Assert.Contains("PauseMenuUI", Play.Do("press Escape", "show"));
        Assert.Equal(0, Time.timeScale);
        Assert.DoesNotContain("PauseMenuUI", Play.Do("press Escape", "show"));
        Assert.Equal(1, Time.timeScale);

        // Once the game has ended, Escape must no longer open the pause menu.
        Object.FindObjectOfType<GameManager>().EndGame(true);
        Assert.DoesNotContain("PauseMenuUI", Play.Do("press Escape", "show"));

        Play.Map();
        Play.Do("press Escape", "click PauseMenu.QuitGame");
        Assert.True(Host.quitRequested);
        Assert.Contains("scene StartMenu", Play.Do("click PauseMenu.LoadMenu", "show"));
    }

    [Fact]
    public void EachSoundPlaysByNameAndAnUnknownOneWarns()
    {
        Play.Load("StartMenu");
        Assert.Contains("sound Music", Play.Do("click Ui.StartGame"));
        // An unknown name logs a warning rather than throwing.
        Assert.Contains("warning: Sound not found", Play.Do("click AudioManager.Play Nope"));
        Assert.Contains("sound Hit", Play.Do("click AudioManager.Play Hit"));
        Assert.Contains("stop Music", Play.Do("click AudioManager.Stop Music"));
    }
}
