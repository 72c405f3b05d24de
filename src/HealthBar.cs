using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The life bar over a unit: shown while the unit is wounded, its fill the part of life left.
/// </summary>
public class HealthBar : MonoBehaviour
{
    [SerializeField] private Image fill;

    public void UpdateHealthBar(float health, float healthMax)
    {
        // A unit at full life (as at its spawn) keeps its bar hidden.
        gameObject.SetActive(health < healthMax);
        fill.fillAmount = healthMax > 0 ? Mathf.Clamp01(health / healthMax) : 0;
    }
}
