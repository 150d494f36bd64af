/*
 * Keeps the victory panel hidden until showMenu is called; its buttons return to the start menu or
 * quit the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class WinMenu : MonoBehaviour
{
    public GameObject winMenuUI;

    // Start is called before the first frame update
    void Start()
    {
        winMenuUI.SetActive(false);
    }

    public void showMenu()
    {
        winMenuUI.SetActive(true);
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
