/*
 * Switches between the in-game UI and the pause menu, and between the pause and settings pages.
 * Update watches GameManager's pause flag and opens the menu once per pause. Resume clears that
 * flag, sets time scale back to 1 and shows the in-game UI again.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PauseController : MonoBehaviour
{
    [SerializeField] private GameObject InGameUI;
    [SerializeField] private GameObject GlobalPauseMenu;
    [SerializeField] private GameObject ResumeButton;
    [SerializeField] private GameObject PauseMenu;
    [SerializeField] private GameObject SettingsMenu;
    [SerializeField] private EventSystem myEventSystem;

    /// <summary>
    /// Stays true while the menu is open, so Update does its switch only on the first frame of each
    /// pause.
    /// </summary>
    bool isActivated;

    // Start is called before the first frame update
    void Start()
    {
        isActivated = false;
    }

    // Update is called once per frame
    void Update()
    {
        if(GameManager.Instance.IsPauseActivated && !isActivated)
        {
            isActivated = true;
            InGameUI.SetActive(false);
            GlobalPauseMenu.SetActive(true);
            // Clears the selection so no UI object starts selected when the menu opens.
            myEventSystem.SetSelectedGameObject(null);
        }
    }

    public void Resume()
    {
        SoundsManager.Play(SoundsName.ButtonOnClick_UI);
        Time.timeScale = 1;
        InGameUI.SetActive(true);
        GlobalPauseMenu.SetActive(false);
        GameManager.Instance.IsPauseActivated = false;
        isActivated = false;
    }

    public void Settings()
    {
        SoundsManager.Play(SoundsName.ButtonOnClick_UI);
        PauseMenu.SetActive(false);
        SettingsMenu.SetActive(true);
    }

    public void Return()
    {
        SoundsManager.Play(SoundsName.ButtonOnClick_UI);
        SettingsMenu.SetActive(false);
        PauseMenu.SetActive(true);
    }
}
