/*
 * Builds the settings screen, as the "Settings" scene on its own or, by its summary, inside the
 * pause menu. SettingsMenu makes one root carrying the menu, keybind and page managers, with three
 * child pages: settings, keybinds and audio. Each button switches pages through ChangeMenu with a
 * page name. The page objects and the event system are then handed to SettingsMenuManager through
 * its named fields, and only the settings page is left showing.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>"Settings": the settings pages on their own.</summary>
        private static void Settings()
        {
            MainCamera();
            // The event system is made first because SettingsMenu stores it in the page manager's
            // "eventSystem" field.
            EventSystem events = Events();
            SettingsMenu(UiCanvas().transform, events);
        }

        /// <summary>The three settings pages (also the pause menu's): buttons to the key bindings and
        /// the volumes, a row per action and one per sound bus.</summary>
        private static GameObject SettingsMenu(Transform parent, EventSystem events)
        {
            GameObject root = Make.Ui("SettingsMenu", parent);
            root.AddComponent<MenuManager>();
            root.AddComponent<KeybindsManager>();
            SettingsMenuManager pages = root.AddComponent<SettingsMenuManager>();

            GameObject settings = Make.Ui("SettingsPage", root.transform);
            Make.Button("Keybinds", settings.transform, () => pages.ChangeMenu("Keybinds"), "Keybinds");
            Make.Button("Audio", settings.transform, () => pages.ChangeMenu("Audio"), "Audio");

            GameObject keybinds = Make.Ui("KeybindsPage", root.transform);
            GameObject rows = Make.Ui("ChangeKeybind", keybinds.transform);
            ChangeKeybind change = Make.Add<ChangeKeybind>(rows, ("color", Color.white));
            // Every action row's key button calls the same ChangeKeybind.ChangeKeyBind, so the one
            // component serves all four rows.
            foreach (string action in new[] { "Up", "Left", "Down", "Right" })
            {
                GameObject row = Make.Ui(action + "Group", rows.transform);
                Make.Text("Action", row.transform, action);
                Make.Button(action + "Key", row.transform, change.ChangeKeyBind, "").gameObject.AddComponent<Animator>();
            }
            Make.Button("Back", keybinds.transform, () => pages.ChangeMenu("Settings"), "Back");

            GameObject audio = Make.Ui("AudioPage", root.transform);
            ChangeVolume volumes = audio.AddComponent<ChangeVolume>();
            foreach (string bus in new[] { "Global", "BGM", "VFX", "SFX" })
            {
                GameObject row = Make.Ui(bus, audio.transform);
                Slider slider = Make.Ui(bus + "Slider", row.transform).AddComponent<Slider>();
                // The listeners drop the new value and pass only a fixed argument: 0 from a
                // slider, 1 from an input field.
                slider.onValueChanged.AddListener(_ => volumes.ChangeVolumes(0));
                TMP_InputField field = Make.Ui(bus + "Input", row.transform).AddComponent<TMP_InputField>();
                field.onEndEdit.AddListener(_ => volumes.ChangeVolumes(1));
                Make.Ui("Feedback", row.transform).AddComponent<Animator>();
                // The Global slider goes into "globalSlider" (lower case); the others follow bus +
                // "Slider", so "SFX" fills "SFXSlider" and "SFXInput".
                Make.Set(volumes, bus == "Global" ? "globalSlider" : bus + "Slider", slider.gameObject);
                Make.Set(volumes, bus + "Input", field.gameObject);
            }
            Make.Button("Back", audio.transform, () => pages.ChangeMenu("Settings"), "Back");

            Make.Set(pages, "menuSettings", settings);
            Make.Set(pages, "menuKeybinds", keybinds);
            Make.Set(pages, "menuAudio", audio);
            Make.Set(pages, "eventSystem", events);
            // Both sub-pages are hidden only after wiring, so the settings page is the one seen
            // first.
            keybinds.SetActive(false);
            audio.SetActive(false);
            return root;
        }
    }
}
