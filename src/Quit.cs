/*
 * Styles the end screen and returns to the main menu on Escape. Start swaps in the defeat title
 * and red bars when the victory flag is false, then sets the logo for the player's faction. Update
 * resets the game and tutorial singletons before loading the menu scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Quit : MonoBehaviour
{
    [SerializeField] private GameObject Title;
    [SerializeField] private GameObject Logo;
    [SerializeField] private GameObject BarUp;
    [SerializeField] private GameObject BarDown;
    [SerializeField] private Sprite Defeat;

    [SerializeField] private Sprite Mars;
    [SerializeField] private Sprite Hera;
    [SerializeField] private Sprite Ceres;
    [SerializeField] private Sprite RedBar;
    void Start()
    {
        // On victory the sprites already assigned to these Images are kept.
        if (!EndGameState.Instance.State)
        {
            Title.GetComponent<Image>().sprite = Defeat;
            BarDown.GetComponent<Image>().sprite = RedBar;
            BarUp.GetComponent<Image>().sprite = RedBar;
        }

        // Factions other than these three leave the logo sprite unchanged.
        switch(GameManager.Instance.Faction)
        {
            case Factions.HERA:
                Logo.GetComponent<Image>().sprite = Hera;
                break;
            case Factions.MARS:
                Logo.GetComponent<Image>().sprite = Mars;
                break;
            case Factions.CERES:
                Logo.GetComponent<Image>().sprite = Ceres;
                break;
        }
    }

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Both singletons are reset and tutorial mode is turned off before LoadScene, so the
            // menu starts without the finished run's state.
            GameManager.Instance.Reset();
            Tutorial.Instance.Reset();
            GameManager.Instance.IsInTutorial = false;
            SceneManager.LoadScene("Main Menu");
        }
    }
}
