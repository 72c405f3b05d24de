/*
 * Drives a UI Slider as a fill gauge: SetMaxFill sets the range, and SetFill moves the value
 * within it.
 */
using UnityEngine;
using UnityEngine.UI;

public class JaugeSlider : MonoBehaviour
{
    public Slider slider;
    public float gauge;
    public float gaugeMax;

    public void SetMaxFill(float _healthMax)
    {
        slider.maxValue = _healthMax;
        // The value is also set to the maximum, so the gauge starts full.
        slider.value = _healthMax;
    }

    public void SetFill(float _health)
    {
        slider.value = _health;
    }
}
