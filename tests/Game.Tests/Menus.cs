/*
 * Walks the menu scenes with shell clicks, keys and mouse commands. It covers the main menu's
 * animator and click effect, the end screen's result and reset, the campaign path into a new game
 * with a chosen faction, each faction button, and the save browser. The assembly attribute turns
 * off xUnit's parallel runs, since the tests share singletons such as GameManager and the save
 * store. SaveGame makes real saves: it starts a Game, sets the faction, writes grid, rooms, wave
 * and skill tree, then saves under a name. The browser test runs inside TempAssets and clears the
 * saves afterwards.
 */
using System.IO;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test starts its own Shell on a named scene and reads the UI back through the shell's
    /// show and scene commands.
    /// </summary>
    public class Menus
    {
        /// <summary>
        /// The first line of the show output is the object's own line, where its animator
        /// parameters are printed as Name=Value.
        /// </summary>
        private static string Animator(Shell shell, string name) => shell.Execute("show " + name).Split('\n')[0];

        [Fact]
        public void MainMenuFlipsTheAnimatorAndPlaysTheClickEffectAlsoAfterComingBack()
        {
            Shell shell = new Shell();
            shell.Start("Main Menu");
            // Play must set Click and clear Return; Return must do the reverse.
            shell.Execute("click Play");
            Assert.Contains("Click=True Return=False", Animator(shell, "Menu"));
            shell.Execute("click Return");
            Assert.Contains("Click=False Return=True", Animator(shell, "Menu"));

            // Back to the Main Menu from the end screen, as a finished game comes back.
            SceneManager.LoadScene("EndGame");
            shell.Execute("frames 2");
            shell.Execute("key Escape");
            Assert.Equal("Main Menu", shell.Execute("scene").Trim());
            // A left click at pixel (1060, 540); its output must hold no "error", and the first
            // child of GameManager, the click effect, must play at that point's world position at
            // depth 99.
            string output = shell.Execute("mouse 0 1060 540");

            Assert.DoesNotContain("error", output);
            Transform effect = GameManager.Instance.transform.GetChild(0);
            Assert.True(effect.GetComponent<ParticleSystem>().isPlaying);
            Assert.Equal(Camera.main.ScreenToWorldPoint(new Vector3(1060, 540, 99)), effect.position);
        }

        [Fact]
        public void EndScreenShowsTheResultAndEscapeResetsTheGameForTheMainMenu()
        {
            Shell shell = new Shell();
            shell.Start("EndGame");
            string screen = shell.Execute("show Canvas");
            // With State left false the end screen shows Defeat with the red bar.
            Assert.Contains("text=\"Defeat\"", screen);
            Assert.Contains("BarUp sprite=RedBar", screen);
            Assert.Contains("Logo sprite=HeraLogo", screen);

            // Setting State true and reloading gives Victory; Escape then returns to the Main Menu
            // with the faction reset to NONE and the loading flag cleared, so a later game starts
            // fresh.
            EndGameState.Instance.State = true;
            SceneManager.LoadScene("EndGame");
            shell.Execute("frames 1");
            Assert.Contains("text=\"Victory\"", shell.Execute("show Canvas"));
            shell.Execute("key Escape");
            Assert.Equal("Main Menu", shell.Execute("scene").Trim());
            Assert.Equal(Factions.NONE, GameManager.Instance.Faction);
            Assert.False(GameManager.Instance.LoadingScreenFinished);
        }

        [Fact]
        public void NewGameGoesThroughTheMenusToTheGameWithTheChosenFactionAndASaveName()
        {
            Shell shell = new Shell();
            shell.Start("Main Menu");
            shell.Execute("click Campaign");
            shell.Execute("click Official");
            Assert.Equal("FactionChoice", shell.Execute("scene").Trim());
            // Picking Heal and backing out must bring the faction list back, Security included.
            shell.Execute("click Heal");
            shell.Execute("click Back");
            Assert.Contains("Security", shell.Execute("show Canvas"));
            shell.Execute("click Security");
            shell.Execute("click Choose");
            // Two frames let the Game scene finish loading.
            shell.Execute("frames 2");

            Assert.Equal("Game", shell.Execute("scene").Trim());
            Assert.Equal(Factions.MARS, GameManager.Instance.Faction);
            Assert.Equal(1.1f, GameManager.Instance.FactionStats.Damage);
            // The official wave file must have been loaded in full, wave for wave.
            Assert.Equal(WaveManager.GetWavesFromTxtFile("Official.txt").Waves.Count, WaveManager.Data.Waves.Count);
            Assert.NotEmpty(GameManager.Instance.SaveName);
        }

        [Fact]
        public void EachFactionButtonShowsItsDescriptionAndAppliesItsOwnStatsAlone()
        {
            Shell shell = new Shell();
            shell.Start("Main Menu");
            SceneManager.LoadScene("FactionChoice");
            shell.Execute("frames 2");
            // Each tuple is a button, the faction it must select and the sprite prefix of its
            // description.
            foreach (var (button, faction, sprite) in new[] { ("Farm", Factions.CERES, "Ceres"), ("Heal", Factions.ORION, "Orion"), ("Research", Factions.HERA, "Hera"), ("Security", Factions.MARS, "Mars") })
            {
                shell.Execute("click " + button);
                Assert.Equal(faction, GameManager.Instance.Faction);
                Assert.Contains("sprite=" + sprite + "Description", shell.Execute("show FactionDescription"));
                shell.Execute("click Back");
            }
            // The last pick, MARS, keeps none of the others' stats.
            FactionsStats stats = GameManager.Instance.FactionStats;
            // All five stats compared as one tuple; only Damage, MARS's own bonus, differs from 1.
            Assert.Equal((1f, 1f, 1f, 1.1f, 1f), (stats.PopBonus, stats.UnitHPBuff, stats.UnitSpeed, stats.Damage, stats.ResearchSpeed));
            // Back clears the faction, while the stats of the last pick stay.
            Assert.Equal(Factions.NONE, GameManager.Instance.Faction);
        }
    
        /// <summary>A game of that faction saved as the portal autosaves it after a cleared wave.</summary>
        private static void SaveGame(string name, Factions faction, int wave)
        {
            Shell shell = new Shell();
            shell.Start("Game");
            // 100 frames let the map stream in before its grid and rooms are saved.
            shell.Execute("frames 100");
            GameManager.Instance.Faction = faction;
            Grid.Instance.SaveGrid();
            SaveRoomManager.Instance.SaveFromFile();
            // The wave stored is 2; the browser lists it as "Wave : 3", one higher.
            SaveSystem.AddObjectToSaveable(wave, "CurrentWave");
            SaveSystem.AddObjectToSaveable(GameObject.Find("SkillTreeManager").GetComponent<SkillTreeManager_V2>().GetData(), "SkillTree");
            SaveSystem.Save(name);
        }

        [Fact]
        public void SaveBrowserListsFiltersDeletesAndLoadsTheSelectedSave()
        {
            using (TempAssets assets = new TempAssets())
            {
                SaveGame("RunA", Factions.MARS, 2);
                SaveGame("RunB", Factions.ORION, 0);
                Shell shell = new Shell();
                shell.Start("Main Menu");
                shell.Execute("click Campaign");
                shell.Execute("click Load");
                string list = shell.Execute("show Content");
                Assert.Contains("text=\"MARS\"", list);
                Assert.Contains("text=\"Wave : 3\"", list);
                Assert.Contains("text=\"ORION\"", list);
                // Only day and month are checked, unpadded, as the list shows them.
                Assert.Contains("text=\"" + System.DateTime.Now.Day + "." + System.DateTime.Now.Month + ".", list);

                // The filter "mar" hides ORION, and an empty filter brings it back.
                shell.Execute("type SearchBar mar");
                Assert.DoesNotContain("ORION", shell.Execute("show Content"));
                shell.Execute("type SearchBar \"\"");
                Assert.Contains("ORION", shell.Execute("show Content"));

                // The list order is not assumed: the first entry's name is read and the other save
                // taken from it.
                string first = GameObject.Find("File_0").GetComponentInChildren<TMPro.TextMeshProUGUI>().text;
                string other = first == "RunA" ? "RunB" : "RunA";
                // Deleting the selected save takes the choice and the select button away.
                shell.Execute("click " + first);
                Assert.True(GameObject.Find("Select").activeSelf);
                shell.Execute("click File_0/Delete");
                SaveManagerScript.Resources resources = Object.FindObjectOfType<SaveManagerScript.Resources>();
                // After the delete the selection is empty, the select button hidden and the file
                // gone from disk.
                Assert.Equal("", resources.SelectedFile);
                Assert.False(resources.SelectButton.activeSelf);
                Assert.False(File.Exists(assets.Path + "/Saves/Classic/" + first + ".txt"));
                list = shell.Execute("show Content");
                Assert.DoesNotContain(first, list);
                Assert.Contains(other, list);

                shell.Execute("click " + other);
                // The output of the click and of the frames is kept as run, used as the failure
                // message and searched for "error".
                string run = shell.Execute("click Select") + shell.Execute("frames 100");
                Assert.Equal("Game", shell.Execute("scene").Trim());
                Assert.Equal((other, other == "RunA" ? Factions.MARS : Factions.ORION), (GameManager.Instance.SaveName, GameManager.Instance.Faction));
                // Each faction's own bonus is applied alone: MARS raises damage to 1.1, ORION
                // raises room HP to 1.1.
                Assert.Equal(other == "RunA" ? (1.1f, 1f) : (1f, 1.1f), (GameManager.Instance.FactionStats.Damage, GameManager.Instance.FactionStats.RoomHPBuff));
                Assert.False(GameManager.Instance.ReloadSave, run);
                Assert.DoesNotContain("error", run);
            }
            // Run after TempAssets is left, since the save store outlives tests.
            Map.ClearSaves();
        }
    }
}
