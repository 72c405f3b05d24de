/*
 * Checks of persistence and audio started from the Main Menu scene. One test writes a save holding
 * many value types, overwrites a key and loads the file again. It checks that each type comes back
 * and that keys never added give their default. One checks that repeated button clicks start no
 * more sounds than the UI cap. One sets volumes and a key binding, resets the audio buses as a new
 * process would, and checks that they are read back.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class Systems
    {
        [Fact]
        public void SaveWrittenAndLoadedGivesEveryTypeBackAndMissingKeysTheDefault()
        {
            using (TempAssets assets = new TempAssets())
            {
                new Shell().Start("Main Menu");
                Cell[,] map = new Cell[3, 2];
                // Only cell [2,1] is given values; the other cells keep their defaults, so the
                // comparison covers both kinds.
                map[2, 1] = new Cell { cellType = CellType.AdjScrap, bonusRessources = 0.5f, roomPosPath = new Vector2Int(4, 7), IsDead = true };
                SkillJSON_V2 tree = new SkillJSON_V2();
                tree.entityName.Add("Soldier");
                tree.skills.Add(new TreeStruct { tree = { new SkillData_V2 { id = 3, name = "MK-I Gear", requirements = new List<int> { 1 }, pos = new Vector2(25, 50) } } });

                SaveSystem.AddObjectToSaveable(12, "Int");
                SaveSystem.AddObjectToSaveable(0.1f, "Float");
                SaveSystem.AddObjectToSaveable("Official", "String");
                SaveSystem.AddObjectToSaveable(Factions.ORION, "Faction");
                SaveSystem.AddObjectToSaveable(new[] { 1, 2 }, "Ints");
                SaveSystem.AddObjectToSaveable(new[] { true, false }, "Bools");
                SaveSystem.AddObjectToSaveable(new Vector2(1.5f, -2), "Vector2");
                SaveSystem.AddObjectToSaveable(new Vector3(1, 2, 3.25f), "Vector3");
                SaveSystem.AddObjectToSaveable(map, "Map");
                SaveSystem.AddObjectToSaveable(tree, "SkillTree");
                SaveSystem.Save("Run1");
                // Added after Save, so LoadFile must replace it with the saved 12.
                SaveSystem.AddObjectToSaveable(99, "Int");
                SaveSystem.LoadFile("Run1");

                Assert.True(File.Exists(assets.Path + "/Saves/Classic/Run1.txt"));
                Assert.Equal(12, SaveSystem.GetSaveable<int>("Int"));
                Assert.Equal(0.1f, SaveSystem.GetSaveable<float>("Float"));
                Assert.Equal("Official", SaveSystem.GetSaveable<string>("String"));
                Assert.Equal(Factions.ORION, SaveSystem.GetSaveable<Factions>("Faction"));
                Assert.Equal(new[] { 1, 2 }, SaveSystem.GetSaveable<int[]>("Ints"));
                Assert.Equal(new[] { true, false }, SaveSystem.GetSaveable<bool[]>("Bools"));
                Assert.Equal(new Vector2(1.5f, -2), SaveSystem.GetSaveable<Vector2>("Vector2"));
                Assert.Equal(new Vector3(1, 2, 3.25f), SaveSystem.GetSaveable<Vector3>("Vector3"));
                Cell[,] loadedMap = SaveSystem.GetSaveable<Cell[,]>("Map");
                Assert.Equal(map, loadedMap);
                SkillData_V2 skill = SaveSystem.GetSaveable<SkillJSON_V2>("SkillTree").skills[0].tree[0];
                Assert.Equal((3, "MK-I Gear", 1, new Vector2(25, 50)), (skill.id, skill.name, skill.requirements[0], skill.pos));

                // Keys never added come back as the type's default: 0 for int, null for int[].
                Assert.Equal(0, SaveSystem.GetSaveable<int>("CurrentWave"));
                Assert.Null(SaveSystem.GetSaveable<int[]>("MaxBuildTab"));
            }
        }

        [Fact]
        public void SoundInstancesStopGrowingAtTheirCategoryCap()
        {
            Shell shell = new Shell();
            shell.Start("Main Menu");
            // Stopping and clearing the click sound first means the count starts from no
            // instances.
            SoundsManager.Stop(SoundsName.ButtonOnClick_UI);
            SoundsManager.ClearInstances(SoundsName.ButtonOnClick_UI);

            string output = "";
            for (int i = 0; i < 5; i++) output += shell.Execute("click Play");

            // One start event is expected per allowed instance, so the cap must be at most five
            // for five clicks to reach it.
            Assert.Equal((int)SoundsInstanceMax.UI, Regex.Matches(output, "sound: start event:/UI/ButtonOnClick_UI").Count);
        }

        [Fact]
        public void VolumesAndKeyBindingsWrittenAreReadBackAfterARestart()
        {
            using (new TempAssets())
            {
                new Shell().Start("Main Menu");
                // BGM is set before the key bindings are saved and SFX after, so each volume must
                // be written without relying on SaveKeybinds.
                SoundsManager.SetVolume(VCAType.BGM, 0.25f);
                KeybindsManager keybinds = new GameObject("Keybinds").AddComponent<KeybindsManager>();
                keybinds.keys["Up"] = KeyCode.Z;
                keybinds.SaveKeybinds();
                SoundsManager.SetVolume(VCAType.SFX, 0.5f);

                // A new process starts with every bus at full volume.
                foreach (VCAType vca in new[] { VCAType.Global, VCAType.BGM, VCAType.VFX, VCAType.SFX })
                    FMODUnity.RuntimeManager.GetVCA("vca:/" + vca).setVolume(1);
                new Shell().Start("Main Menu");
                // A new KeybindsManager reads the saved bindings: Up was changed to Z, and Down
                // stays S.
                keybinds = new GameObject("Keybinds").AddComponent<KeybindsManager>();

                Assert.Equal((0.25f, 0.5f, 1f), (SoundsManager.GetVolume(VCAType.BGM), SoundsManager.GetVolume(VCAType.SFX), SoundsManager.GetVolume(VCAType.Global)));
                Assert.Equal((KeyCode.Z, KeyCode.S), (keybinds.keys["Up"], keybinds.keys["Down"]));
            }
            SoundsManager.Init(); // back to the shipped volumes for the tests that follow
        }
    }
}
