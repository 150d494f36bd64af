/*
 * Toggles a pause panel with Escape, freezing or restoring game time, and exposes the paused state
 * as a static flag that other scripts can read.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseMenu : MonoBehaviour
{
    public GameObject pauseMenuUI;

    /// <summary>
    /// Starts true, so the first Escape press in a scene calls Resume rather than Pause.
    /// </summary>
    public static bool isGamePaused = true;

    // Start is called before the first frame update
    void Start()
    {
        pauseMenuUI.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape does nothing once the game has ended.
            if (FindObjectOfType<GameManager>().isOver)
            {
                return;
            }

            if (isGamePaused)
            {
                Resume();
            }
            else
            {
                Pause();
            }

        }
    }

    public void Resume()
    {
        pauseMenuUI.SetActive(false);
        Time.timeScale = 1f;
        isGamePaused = false;

    }
    void Pause()
    {
        pauseMenuUI.SetActive(true);
        Time.timeScale = 0f;
        isGamePaused = true;

    }

    public void LoadMenu()
    {
        SceneManager.LoadScene("StartMenu");
        // The flag is static and outlives the scene, so it is set to paused for the next one.
        isGamePaused = true;
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
