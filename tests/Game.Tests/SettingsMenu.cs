/*
 * Drives the Settings and Game scenes through the shell to check page switching, key binding
 * labels and conflicts, the volume sliders and inputs, and the pause menu.
 */
using System.IO;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SettingsMenu
    {
        [Fact]
        public void PagesSwitchAKeyIsBoundWithItsAzertyLabelAndAVolumeFollowsItsSlider()
        {
            using (TempAssets assets = new TempAssets())
            {
                Shell shell = new Shell();
                shell.Start("Settings");
                shell.Execute("click Keybinds");
                Assert.Contains("ChangeKeybind", shell.Execute("show SettingsMenu"));
                shell.Execute("click UpKey");
                // The label shows the typed character as A, while Settings.txt, checked after
                // Back, records Up=Q.
                shell.Execute("text a");
                Assert.Contains("text=\"A\"", shell.Execute("show UpKey"));
                shell.Execute("click Back");
                Assert.Contains("SettingsPage", shell.Execute("show SettingsMenu"));
                Assert.Contains("Up=Q", File.ReadAllText(assets.Path + "/Settings.txt"));

                shell.Execute("click Audio");
                // 0.456 on the slider shows as 46 in its input box, 45.6 percent rounded. Typing
                // 75 goes the other way, to a slider value and SFX volume of 0.75.
                shell.Execute("slide BGMSlider 0.456");
                Assert.Contains("input=\"46\"", shell.Execute("show BGMInput"));
                shell.Execute("type SFXInput 75");
                Assert.Contains("value=0.75", shell.Execute("show SFXSlider"));
                Assert.Equal(0.75f, SoundsManager.GetVolume(VCAType.SFX));
            }
            // Restores the sound setup so the SFX volume changed here does not carry into later
            // tests.
            SoundsManager.Init();
        }

        [Fact]
        public void ClashingKeysTurnRedAndKeepTheKeybindsPageUntilResolved()
        {
            using (new TempAssets())
            {
                Shell shell = new Shell();
                shell.Start("Settings");
                shell.Execute("click Keybinds");
                shell.Execute("click UpKey");
                // Binding Up to d clashes with the Right key: both turn red and Back keeps the
                // Keybinds page open.
                shell.Execute("text d");
                Assert.Contains("color=red", shell.Execute("show UpKey"));
                Assert.Contains("color=red", shell.Execute("show RightKey"));
                shell.Execute("click Back");
                Assert.Contains("KeybindsPage", shell.Execute("show SettingsMenu"));

                shell.Execute("click UpKey");
                shell.Execute("text r");
                // The clash with Right is gone, but HasConflicts still reports one, so the page
                // must stay until a later binding resolves it.
                Assert.True(KeybindsManager.Instance.HasConflicts);
                Assert.DoesNotContain("color=red", shell.Execute("show RightKey"));

                shell.Execute("click UpKey");
                shell.Execute("text ;");
                // ';' is labelled M but stored as KeyCode.Semicolon, and with no conflict left
                // Back returns to the settings page.
                Assert.Contains("text=\"M\"", shell.Execute("show UpKey"));
                Assert.Equal(KeyCode.Semicolon, KeybindsManager.Instance.keys["Up"]);
                shell.Execute("click Back");
                Assert.Contains("SettingsPage", shell.Execute("show SettingsMenu"));
            }
        }
    
        [Fact]
        public void EscapeAfterLoadingPausesTheGameAndResumeRestoresIt()
        {
            Shell shell = new Shell();
            shell.Start("Game");
            shell.Execute("wait 13");
            shell.Execute("key Escape");
            // Pausing sets timeScale to 0, shows the pause canvas with Resume and leaves the main
            // Canvas showing nothing.
            Assert.Equal(0, Time.timeScale);
            Assert.Contains("Resume", shell.Execute("show PauseCanvas"));
            Assert.Equal("", shell.Execute("show Canvas").Trim());

            shell.Execute("click Resume");
            // Resume sets timeScale back to 1; the pause canvas then lists only its own name and
            // the main Canvas shows again.
            Assert.Equal(1, Time.timeScale);
            Assert.Equal("PauseCanvas", shell.Execute("show PauseCanvas").Trim());
            Assert.StartsWith("Canvas", shell.Execute("show Canvas"));
        }
    }
}
