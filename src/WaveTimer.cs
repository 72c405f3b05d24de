using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The wave HUD: the countdown as m:ss with its bar, its colour (between waves or in a split),
/// the "wave / total" counter and the in-wave icon.
/// </summary>
public class WaveTimer : MonoBehaviour
{
    private static WaveTimer instance;

    [SerializeField] private TextMeshProUGUI timerText;
    [SerializeField] private TextMeshProUGUI waveText;
    [SerializeField] private Image timerBar;
    [SerializeField] private GameObject waveIcon;
    // 0 between waves, 1 while a split comes.
    [SerializeField] private Color[] colors = { Color.white, Color.red };

    private float timerMax;

    #region Accesseurs

    public static WaveTimer Instance { get { return instance; } }

    #endregion

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// A new countdown from timer: the bar is full again.
    /// </summary>
    public void StartNewWave(float timer)
    {
        timerMax = timer;
        SetTimer(timer);
    }

    /// <summary>
    /// Shows the time left as m:ss, rounded up, and the bar as the part of the countdown left.
    /// </summary>
    public void SetTimer(float timer)
    {
        int seconds = Mathf.CeilToInt(Mathf.Max(timer, 0));
        timerText.text = (seconds / 60) + ":" + (seconds % 60).ToString("00");
        timerBar.fillAmount = timerMax > 0 ? timer / timerMax : 0;
    }

    public void SetColor(int colorIndex)
    {
        timerText.color = colors[colorIndex];
        timerBar.color = colors[colorIndex];
    }

    public void SetWave(int currentWave, int waveCount)
    {
        waveText.text = currentWave + " / " + waveCount;
    }

    /// <summary>
    /// The icon is shown while a wave is on.
    /// </summary>
    public void OnVave(bool inWave)
    {
        waveIcon.SetActive(inWave);
    }
}
