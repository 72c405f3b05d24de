using TMPro;
using UnityEngine;

/// <summary>
/// The player's resources: index 0 scrap, 1 crystalline, each shown in its HUD text.
/// </summary>
public class ValueManager : MonoBehaviour
{
    private static ValueManager instance;

    // What a new game starts with, scrap then crystalline.
    [SerializeField] private int[] values = new int[2];
    [SerializeField] private TextMeshProUGUI[] valueTexts = new TextMeshProUGUI[0];

    #region Accesseurs

    public static ValueManager Instance { get { return instance; } }

    #endregion

    private void Awake()
    {
        instance = this;
        UpdateTexts();
    }

    public int GetValue(int ressource)
    {
        return values[ressource];
    }

    public void AddValue(int ressource, int amount)
    {
        values[ressource] += amount;
        UpdateTexts();
    }

    /// <summary>
    /// Both amounts at once, as a save holds them.
    /// </summary>
    public void SetValue(int scrap, int crystal)
    {
        values[0] = scrap;
        values[1] = crystal;
        UpdateTexts();
    }

    /// <summary>
    /// Pays a price: both amounts are taken off.
    /// </summary>
    public void UseValue(int scrap, int crystal)
    {
        values[0] -= scrap;
        values[1] -= crystal;
        UpdateTexts();
    }

    private void UpdateTexts()
    {
        for (int i = 0; i < valueTexts.Length && i < values.Length; i++)
        {
            valueTexts[i].text = values[i].ToString();
        }
    }
}
