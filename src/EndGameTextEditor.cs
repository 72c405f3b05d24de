/*
 * Sets the end screen title to Victory or Defeat from the shared end-game flag.
 */
using UnityEngine;
using UnityEngine.UI;
using FMODUnity;
using TMPro;

public class EndGameTextEditor : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI title;
    // Start is called before the first frame update
    private bool startMusic = false;
    void Start()
    {
        // The time scale is set back to 1 so time-based code in this scene runs at normal speed.
        Time.timeScale = 1.0f;
        if (EndGameState.Instance.State)
        {
            title.text = "Victory";
        }
        else
        {
            title.text = "Defeat";
        }
    }
}
