using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's key bindings, one per action (the Settings page shows one "&lt;Action&gt;Group" row
/// per entry), kept in the [Keybinds] section of Settings.txt. Keys are QWERTY KeyCodes; the
/// page shows them as AZERTY labels.
/// </summary>
public class KeybindsManager : MonoBehaviour
{
    private static KeybindsManager instance;

    public Dictionary<string, KeyCode> keys = new Dictionary<string, KeyCode>();

    private bool isChangingKeybind;
    private bool hasConflicts;

    // The settings file is shared with SoundsManager: only this section is ours.
    private const string KeybindSection = "Keybinds";

    #region Accesseurs

    public static KeybindsManager Instance { get { return instance; } }
    public bool IsChangingKeybind { get { return isChangingKeybind; } set { isChangingKeybind = value; } }
    public bool HasConflicts { get { return hasConflicts; } set { hasConflicts = value; } }

    #endregion

    private void Awake()
    {
        instance = this;

        // The camera moves, by default on W A S D; a saved binding replaces its default.
        keys = new Dictionary<string, KeyCode>
        {
            { "Up", KeyCode.W },
            { "Left", KeyCode.A },
            { "Down", KeyCode.S },
            { "Right", KeyCode.D },
        };
        foreach (KeyValuePair<string, string> key in SoundsManager.ReadSettings(KeybindSection))
        {
            if (keys.ContainsKey(key.Key) && Enum.TryParse(key.Value, out KeyCode keyCode))
            {
                keys[key.Key] = keyCode;
            }
        }

        isChangingKeybind = false;
        hasConflicts = false;
    }

    #region Settings file

    /// <summary>
    /// Writes the bindings as "Action=KeyCode" lines under [Keybinds], keeping the rest of the
    /// file (the volumes) as it is.
    /// </summary>
    public void SaveKeybinds()
    {
        Dictionary<string, string> values = new Dictionary<string, string>();
        foreach (KeyValuePair<string, KeyCode> key in keys)
        {
            values[key.Key] = key.Value.ToString();
        }
        SoundsManager.WriteSettings(KeybindSection, values);
    }

    #endregion
}
