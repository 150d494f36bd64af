/*
 * Keeps the defeat panel hidden until showMenu is called, and routes its buttons to scene loads or
 * quitting.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LostMenu : MonoBehaviour
{
    public GameObject lostMenuUI;

    // Start is called before the first frame update
    void Start()
    {
        lostMenuUI.SetActive(false);
    }

    public void showMenu()
    {
        lostMenuUI.SetActive(true);
    }

    public void Restart()
    {
        SceneManager.LoadScene("Map");
        // Time.timeScale persists across scene loads, so it is set back to normal speed here.
        Time.timeScale = 1f;
    }

    public void LoadMenu()
    {
        SceneManager.LoadScene("StartMenu");

    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
