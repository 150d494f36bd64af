/*
 * Drives one Light2D with three effects: a ping-pong day-night tint, bursts of rain around the
 * camera and lightning flashes while it rains. Update advances the weather timers first, then the
 * tint, then rain, then lightning. During a strike the lightning colour, written last, wins that
 * frame. UpdateWeather toggles rain at random intervals and arms thunder bursts with a strike
 * count from the inspector range. UpdateLightning alternates white and black frames until that
 * count is reached, then restores the colour saved when the burst began. The Disable methods
 * change the toggles at runtime.
 */
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;

public class Meteo : MonoBehaviour
{
    #region Thunder
    [Header("LIGHTNING")]
    [SerializeField]
    private int minNumberOfStrikes;
    [SerializeField]
    private int maxNumberOfStrikes;
    [SerializeField]
    private bool disableLightning;

    int numberOfStrikes = 0;
    int striked = 0;

    bool wasWhite = false;
    bool thunder = false;
    Color colorBeforeThunder;
    float thunderTime = 0;
    #endregion

    #region Day and Night
    [Header("DAY & NIGHT")]
    [SerializeField]
    private float dayTime;

    [SerializeField]
    private Color maxDayColor;

    [SerializeField]
    private Color maxNightColor;

    [SerializeField]
    private bool disableDayNight;

    private float currentDayTime = 0;

    private bool isReverse = false;

    #endregion

    #region Rain
    [Header("RAIN")]
    [SerializeField]
    private GameObject objectToSpawn;

    [SerializeField]
    private Camera cam;

    [SerializeField]
    private float timeToSpawn;

    [SerializeField]
    private int numberToSpawn;

    [SerializeField]
    private bool disableRain;

    /// <summary>
    /// Starts true, but rainingTime starts at 0, so the first UpdateWeather flips it and the run
    /// begins dry.
    /// </summary>
    bool isRaining = true;

    float currentTimeToSpawnRain;

    float rainingTime;
    #endregion

    float camHeight;
    float camWidth;

    // Start is called before the first frame update
    void Start()
    {
        // Orthographic size is half the view height; the width follows from the aspect ratio.
        camHeight = 2*cam.orthographicSize;
        camWidth = camHeight * cam.aspect;
        currentTimeToSpawnRain = timeToSpawn;
    }

    // Update is called once per frame
    void Update()
    {
        UpdateWeather();

        if(!disableDayNight)
            UpdateLight();

        if (!disableRain && isRaining)
            UpdateRain();

        if (!disableLightning && isRaining && thunder)
            UpdateLightning();
    }

    private void UpdateWeather()
    {
        if(rainingTime <= 0)
        {
            isRaining = !isRaining;
            // Each dry or rainy spell lasts between 0.4 and 0.4 + 2*dayTime seconds, so with
            // dayTime 30 it lasts up to 60.4 seconds.
            rainingTime = 0.4f + 2 * Random.value * dayTime;
            if (isRaining)
            {
                thunderTime = Random.Range(0.2f, rainingTime - 0.2f);                
            }
        }
        
        // No burst starts in the last 0.4 seconds of rain. Starting one resets thunderTime to the
        // gap before the next burst and saves the current colour for the restore.
        if(thunderTime <= 0 && isRaining && rainingTime > 0.4f)
        {
            thunderTime = Random.Range(0.4f, rainingTime/1.5f + 0.2f);
            thunder = true;
            colorBeforeThunder = GetComponent<Light2D>().color;
            // Integer Random.Range excludes the maximum, so a range of 2 to 5 gives 2, 3 or 4
            // strikes.
            numberOfStrikes = Random.Range(minNumberOfStrikes, maxNumberOfStrikes);
        }
        rainingTime -= Time.deltaTime;
        thunderTime -= Time.deltaTime;

    }

    private void UpdateLightning()
    {
        // Each strike takes two frames: a white frame that plays the sound, then a black frame
        // that counts it. Three strikes take six frames before the restore frame.
        if(striked < numberOfStrikes)
        {
            if (wasWhite)
            {
                striked++;
                // Overwrites the day-night colour until the last strike is over.
                GetComponent<Light2D>().color = Color.black;
                
            }
            else
            {
                
                GetComponent<Light2D>().color = Color.white;
                // Looks up an AudioManager in the scene on every flash.
                Object.FindObjectOfType<AudioManager>().Play("Boom2");
            }
            wasWhite = !wasWhite;
        }        
        else
        {
            // Resets the counter so the next burst starts from zero.
            thunder = false;
            striked = 0;
            GetComponent<Light2D>().color = colorBeforeThunder;
        }
    }

    private void UpdateLight()
    {
        // Same ping-pong tint as DayNight, driven by its own timer.
        currentDayTime = isReverse ? currentDayTime - Time.deltaTime : currentDayTime + Time.deltaTime;
        if (currentDayTime > dayTime)
        {
            isReverse = true;
            currentDayTime = dayTime;
        }
        if (currentDayTime < 0)
        {
            isReverse = false;
            currentDayTime = 0;
        }
        var coeff = currentDayTime / dayTime;

        GetComponent<Light2D>().color = (1 - coeff) * maxDayColor + coeff * maxNightColor;
    }

    private void UpdateRain()
    {
        // Fires on the first frame the timer is at or below 0 and then resets it, so bursts come
        // every timeToSpawn seconds plus up to a frame.
        if(currentTimeToSpawnRain > 0)
        {
            currentTimeToSpawnRain -= Time.deltaTime;
        }
        else
        {
            SpawnParticle();
            currentTimeToSpawnRain = timeToSpawn;
        }
    }


    public void SpawnParticle()
    {
        for (int i = 0; i < numberToSpawn; i++)
        {
            // Positions cover twice the visible half-extent on each side of the camera, at z -20.
            var pos = new Vector3(Random.Range(cam.transform.position.x - camWidth, cam.transform.position.x + camWidth), Random.Range(cam.transform.position.y - camHeight, cam.transform.position.y + camHeight), -20);
            Object.Instantiate(objectToSpawn, pos,Quaternion.identity);
        }
        
    }

    public void DisableDayNight(bool isDisable)
    {
        disableDayNight = isDisable;
    }
    public void DisableRain(bool isDisable)
    {
        disableRain = isDisable;
    }
    public void DisableThunder(bool isDisable)
    {
        disableLightning = isDisable;
    }
}
