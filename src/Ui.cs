/*
 * Provides button handlers that load the start menu, credits or game scene by name, or quit the
 * application; StartGame and RestartGame both load Map.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class Ui : MonoBehaviour
{
    public void StartGame()
    {
        SceneManager.LoadScene("Map");
    }

    public void ToCredit()
    {
        SceneManager.LoadScene("Credit");
    }

    public void ToMenu()
    {
        SceneManager.LoadScene("StartMenu");
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void RestartGame()
    {
        SceneManager.LoadScene("Map");
    }



}
