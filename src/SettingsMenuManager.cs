/*
 * Switches the settings screen between three pages by name, keeping one of them active. Leaving
 * for the Settings page works only when no keybind is being changed and none conflict. In that
 * case the keybinds are saved.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SettingsMenuManager : MonoBehaviour
{
    [SerializeField] private GameObject menuSettings;
    [SerializeField] private GameObject menuKeybinds;
    [SerializeField] private GameObject menuAudio;
    [SerializeField] private EventSystem eventSystem;

    // Start is called before the first frame update
    void Start()
    {

    }

    /// <summary>
    /// menuName is stored first. A name other than Settings, Keybinds or Audio changes no page, but
    /// the click sound still plays.
    /// </summary>
    public void ChangeMenu(string menuName)
    {
        MenuManager.Instance.MenuSettingsState = menuName;
        if (MenuManager.Instance.MenuSettingsState == "Settings")
        {
            if(!KeybindsManager.Instance.IsChangingKeybind && !KeybindsManager.Instance.HasConflicts)
            {
                menuSettings.SetActive(true);
                menuKeybinds.SetActive(false);
                menuAudio.SetActive(false);

                KeybindsManager.Instance.SaveKeybinds();
            }
            else
            {
                // On refusal the UI selection is cleared, and the keybinds page stays open.
                eventSystem.SetSelectedGameObject(null);
                // Overwrites the Settings value stored above, so the recorded state matches the
                // page that is still shown.
                MenuManager.Instance.MenuSettingsState = "Keybinds";
            }
            
        }
        else if (MenuManager.Instance.MenuSettingsState == "Keybinds")
        {
            menuSettings.SetActive(false);
            menuKeybinds.SetActive(true);
            menuAudio.SetActive(false);
        }
        else if (MenuManager.Instance.MenuSettingsState == "Audio")
        {
            menuSettings.SetActive(false);
            menuKeybinds.SetActive(false);
            menuAudio.SetActive(true);
        }

        SoundsManager.Play(SoundsName.ButtonOnClick_UI);
    }
}
