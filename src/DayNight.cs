/*
 * Tints a Light2D between a day colour and a night colour each frame. A timer ping-pongs between 0
 * and dayTime and mixes the two colours.
 */
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;

public class DayNight : MonoBehaviour
{
    [SerializeField]
    private float dayTime;

    [SerializeField]
    private Color maxDayColor;

    [SerializeField]
    private Color maxNightColor;

    private float currentTime = 0;

    private bool isReverse = false;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Timer runs forward to dayTime, clamps and turns back, then runs down to 0 and turns
        // again.
        currentTime = isReverse ? currentTime - Time.deltaTime : currentTime + Time.deltaTime;
        if (currentTime > dayTime)
        {
            isReverse = true;
            currentTime = dayTime;
        }
        if (currentTime < 0)
        {
            isReverse = false;
            currentTime = 0;
        }
        // 0 is full day and 1 is full night; with dayTime 10 and currentTime 2.5 the light is 75%
        // day colour and 25% night colour.
        var coeff = currentTime / dayTime;

        GetComponent<Light2D>().color = (1 - coeff) * maxDayColor + coeff * maxNightColor;
    }
}
