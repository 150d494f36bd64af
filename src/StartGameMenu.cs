using UnityEngine;
using UnityEngine.SceneManagement;


/// <summary>
/// Freezes time on load until Escape or a button calls Resume.
/// </summary>
public class StartGameMenu : MonoBehaviour
{
    public GameObject startMenuUI;
    /// <summary>
    /// Not read; the shared pause state is PauseMenu.isGamePaused.
    /// </summary>
    public static bool isGamePaused = false;

    // Start is called before the first frame update
    void Start()
    {
        Time.timeScale = 0f;
        PauseMenu.isGamePaused = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Resume();
        }
    }

    public void Resume()
    {
        Time.timeScale = 1f;
        PauseMenu.isGamePaused = false;
        startMenuUI.SetActive(false);
    }
}
