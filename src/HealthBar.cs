/*
 * Wraps a UI slider; SetMaxValue sets the range and fills the bar, and SetValue then moves it.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : MonoBehaviour
{
    [SerializeField]
    private Slider slider;

    public void SetValue (int value)
    {
        slider.value = value;
    }

    public void SetMaxValue (int maxValue)
    {
        slider.maxValue = maxValue;
        slider.value = maxValue;
    }
}
