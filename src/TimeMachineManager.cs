using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;

/// <summary>
/// Counts down the repair once phaseLevel reaches 1 and ends the game on a win or when its health
/// drops below zero.
/// </summary>
public class TimeMachineManager : MonoBehaviour
{   
    // Time left to win before time machine is fully repaired
    public float timeLeftToRepair;

    // To have the global amount remiaining time to be repaired 
    private float totalTimeToRepair = 180f; // 3 minutes
    private float totalHealth = 400f;
    private float currentHealth;

    // Reference to the healtbar
    public HealthBar healthBar;

    // Reference to the animator to change the sprite of the time machine accordin to its health
    public Animator progressAnimator;
    public Animator healthAnimator;

    // Access to the gamer manager to get the level information and test loss and win
    private GameManager gameManager;
    
    private Light2D light;
    private bool startedPhaseTwo = false;

    
    // Start is called before the first frame update
    void Start()
    {
        gameManager = FindObjectOfType<GameManager>();
        // Health starts at zero and only pickups raise it, so any hit before a pickup loses the
        // game.
        currentHealth = 0;

        healthBar.SetMaxValue((int)totalHealth);
        healthBar.SetValue(0);

        light = GetComponent<Light2D>();
        healthAnimator.SetFloat("Health", currentHealth / totalHealth);
    }

    // Update is called once per frame
    void Update()
    {

        // startedPhaseTwo makes this block run once, starting a single 180-second win countdown.
        if (gameManager.phaseLevel == 1 && !startedPhaseTwo)
        {
            SetTime(totalTimeToRepair);
            StartCoroutine(WinCountdown());

            startedPhaseTwo = true;
        }

        if (startedPhaseTwo) 
        {
            // Allow the time to progress over time
            timeLeftToRepair -= Time.deltaTime;

            // To show the changes in the progress bar every X second (animation)
            StartCoroutine(NoticeAnimation());
        }
    }

    IEnumerator NoticeAnimation()
    {
        yield return new WaitForSecondsRealtime(totalTimeToRepair / 50);
        progressAnimator.SetFloat("Progress", 1 - (timeLeftToRepair / totalTimeToRepair));

    }

    IEnumerator WinCountdown()
    {
        // Uses scaled time, so pausing also pauses the win countdown.
        yield return new WaitForSeconds(timeLeftToRepair);
        WinGame();
    }

    public void TakeHit(float damage)
    {
        // Negative damage heals; there is no upper clamp at totalHealth.
        currentHealth -= damage;
        healthBar.SetValue((int)currentHealth);
        healthAnimator.SetFloat("Health", currentHealth / totalHealth);
        StartCoroutine(FlashRed(light));
        // Strictly below zero, so exactly 0 health does not lose.
        if (currentHealth < 0)
        {
            LoseGame();
        }
    }

    IEnumerator FlashRed(Light2D light)
    {
        light.color = Color.red;
        yield return new WaitForSeconds(0.3f);
        light.color = new Color(0, 1, 1);
    }

    private void WinGame()
    {
        FindObjectOfType<GameManager>().EndGame(true);
    }

    private void LoseGame()
    {
        FindObjectOfType<GameManager>().EndGame(false);
    }

    public void SetTime(float time)
    {
        timeLeftToRepair = time;
    }
}
