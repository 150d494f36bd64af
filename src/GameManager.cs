using UnityEngine;
using TMPro;

public class GameManager : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI timer;
    [SerializeField]
    private TextMeshProUGUI objective;
    public bool isOver = false;
    private float time = 0;
    public int phaseLevel = 0;

    private const float timeTillPhaseTwo = 60.0f;
    TimeMachineManager timeMachine;



    void Start()
    {
        timeMachine = FindObjectOfType<TimeMachineManager>();
    }

    void Update()
    {   
        // game is paused 
        if(Time.timeScale == 0)
        {
            return;
        }

        if(phaseLevel == 0)
        {
            // track the time the player spent on phase one
            time += Time.deltaTime;
            // Show user the time 
            timer.text = "Time Left: " + (Mathf.Round((timeTillPhaseTwo - time) * 100f) / 100f).ToString();
            objective.text = "Objective: Gather Energy";
            // Once time passes 60 s the phase goes to 1, and EnemyAI and the Spawner read this
            // value.
            if(time > timeTillPhaseTwo)
            {
                Debug.Log("STARTED");
                phaseLevel += 1;
            }
        }
        else
        {
            // Game time in phase two
            timer.text = "Time Left: " + (Mathf.Round((timeMachine.timeLeftToRepair) * 100f) / 100f).ToString();
            objective.text = "Objective: Defend Time Machine";
        }
    }

    public void EndGame(bool success)
    {   
        // Win or lose play audio, Invoke menus and pauses the game
        if(isOver == true)
            return;
        isOver = true;
        // Setting the time scale to zero pauses gameplay and makes Update skip.
        Time.timeScale = 0.0f;
        if(!success)
        { 
            // Stop music, play defeat song
            FindObjectOfType<AudioManager>().Stop("Music");
            FindObjectOfType<AudioManager>().Play("Defeat");
            FindObjectOfType<LostMenu>().showMenu();

        }
        else
        {
            FindObjectOfType<AudioManager>().Stop("Music");
            FindObjectOfType<AudioManager>().Play("Victory");
            FindObjectOfType<WinMenu>().showMenu();
        }
        Debug.Log("Game Over");
    }
}
