using UnityEngine;

/// <summary>
/// Remembers which settings page is open: "Settings", "Keybinds" or "Audio".
/// </summary>
public class MenuManager : MonoBehaviour
{
    private static MenuManager instance;

    private string menuSettingsState;

    #region Accesseurs

    public static MenuManager Instance { get { return instance; } }
    public string MenuSettingsState { get { return menuSettingsState; } set { menuSettingsState = value; } }

    #endregion

    private void Awake()
    {
        instance = this;
        // The settings open on their main page.
        menuSettingsState = "Settings";
    }
}
