/*
 * Tests for both skill tree systems, run through the shell: SkillTree_V2 trees opened from a
 * research room in a game, the SkillTree_V2 editor scene, and the older SkillTree editor. Skills
 * are bought by holding the mouse on their button for a set time. The in-game tests check the
 * resources taken and the unit stats, unlocks, base life and upgrade records that follow. The
 * editor tests add, move, link, delete, reset and save skills, then reload the scene or file to
 * check what was written. The last checks that building and clearing the old tree writes its file
 * back unchanged.
 */
using System.IO;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The skill trees in the Game and their editors: "SkillTree_V2" and the old "SkillTree".</summary>
    public class SkillTrees
    {
        private static string Run(Shell shell, params string[] commands)
        {
            string output = "";
            foreach (string command in commands) output += shell.Execute(command);
            Assert.DoesNotMatch("error|failed", output);
            return output;
        }

        /// <summary>
        /// The ?. gives null when FindSkill finds nothing, which is how a deleted skill is
        /// asserted.
        /// </summary>
        private static SkillData_V2 Data(int id) { return GameObject.Find("Soldier").GetComponent<SkillTree_V2>().FindSkill(id)?.GetData(); }

        /// <summary>A skill of the old tree under the pointer: its pixel on screen.</summary>
        private static string At(string skill)
        {
            Vector3 p = GameObject.Find("SkillTreeCamera").GetComponent<Camera>().WorldToScreenPoint(GameObject.Find(skill).transform.position);
            // Projects with the tree's own camera, not the main one, and rounds to whole pixels
            // for the shell's pointer commands.
            return Mathf.RoundToInt(p.x) + " " + Mathf.RoundToInt(p.y);
        }

        /// <summary>A research room's tree opened in a game where a soldier stands.</summary>
        private static SoldierAI OpenTree(Shell shell, string tree)
        {
            // The research room goes on cell (8,15) and the soldier at (3,15), stopped so it stays
            // put. Clicking the room and then the tree's button opens that tree, and the soldier
            // is returned so stat changes can be checked.
            Play.PlaceRoom<Structure>(shell, "Research", 8, 15, 1);
            SoldierAI soldier = Play.Spawn<SoldierAI>(UnitSelection.Instance.SoldierFlock, 3, 15);
            soldier.StopUnit();
            Play.Click(shell, 8, 15);
            Run(shell, "click " + tree);
            return soldier;
        }

        [Fact]
        public void AResearchRoomOpensATreeWhereAHeldSkillIsBoughtForItsEffectAndCloseReturnsToTheGame()
        {
            Shell shell = Play.Game();
            SoldierAI soldier = OpenTree(shell, "SoldierTree");
            // An open tree hides MainCamera and sets SkilTreeOpen; Close restores both.
            Assert.Null(GameObject.Find("MainCamera"));
            Assert.True(GameController.Instance.SkilTreeOpen);

            // Kevlar Plates is held the full second but stays unbought, and becomes unlocked only
            // after MK-I Gear is acquired. A 0.3 s hold on MK-I Gear does not buy it, while a 1 s
            // hold does.
            Run(shell, "hold Mouse0 \"Kevlar Plates/Button\"", "wait 1", "release Mouse0");
            Assert.Equal("Kevlar Plates", GameObject.Find("DescriptionCard").transform.Find("Title").GetComponent<TMPro.TMP_Text>().text);
            Assert.False(Data(1).acquired);
            Run(shell, "hold Mouse0 \"MK-I Gear/Button\"", "wait 0.3", "release Mouse0");
            Assert.False(Data(0).acquired);
            Run(shell, "hold Mouse0 \"MK-I Gear/Button\"", "wait 1", "release Mouse0");
            Assert.True(Data(0).acquired && Data(1).unlocked);
            // Buying MK-I Gear takes resource 0 from 150 to 100, and the soldier's damage then
            // reads 11.
            Assert.Equal(150 - 50, ValueManager.Instance.GetValue(0));
            Assert.Equal(11, soldier.GetUnitStat("damage"), 3);

            Run(shell, "click Close");
            Assert.NotNull(GameObject.Find("MainCamera"));
            Assert.False(GameController.Instance.SkilTreeOpen);
            // Bedding sets Unlock[4]. With resource 0 set to 0, the Workshop hold leaves Unlock[1]
            // false.
            Run(shell, "click BuildingTree", "hold Mouse0 \"Bedding/Button\"", "wait 1", "release Mouse0");
            Assert.True(TierBuilding.Instance.Unlock[4]);
            ValueManager.Instance.SetValue(0, 0);
            Run(shell, "hold Mouse0 \"Workshop/Button\"", "wait 1.5", "release Mouse0");
            Assert.False(TierBuilding.Instance.Unlock[1]);

            // A timed skill takes effect once its timer has run out.
            ValueManager.Instance.SetValue(1000, 1000);
            // structLife is read from the nexus through Play.Field.
            StructLife life = Play.Field<StructLife>(UnitManager.nexus, "structLife");
            // The base's life is still 1000 after the purchase and 20 seconds, and reads 1200
            // after 10 seconds more.
            Run(shell, "hold Mouse0 \"Power Core/Button\"", "wait 1.5", "release Mouse0", "wait 20");
            Assert.Equal(1000, life.GetLife());
            Run(shell, "wait 10");
            Assert.Equal(1200, life.GetLife());
        }

        [Fact]
        public void AUnitSkillBoughtWithAWorkerOnTheFieldUpgradesTheUnitsAndIsRecorded()
        {
            Shell shell = Play.Game();
            // With a worker on the field too, MK-I Gear must still raise the soldier's damage to
            // 11 and store 1.1 in y of the Soldier upgrade record.
            Play.Spawn<WorkerAI>(UnitSelection.Instance.WorkerFlock, 3, 17);
            SoldierAI soldier = OpenTree(shell, "SoldierTree");
            Run(shell, "hold Mouse0 \"MK-I Gear/Button\"", "wait 1", "release Mouse0");
            Assert.Equal(11, soldier.GetUnitStat("damage"), 3);
            Assert.Equal(1.1f, UpgradeHistory.GetEntityUpgrade(UpgradeHistory.EntityType.Soldier).y, 3);
        }

        [Fact]
        public void AHealthSkillRaisesALivingUnitsMaximumWithItsHealth()
        {
            Shell shell = Play.Game();
            SoldierAI soldier = OpenTree(shell, "MechaTree");
            Run(shell, "hold Mouse0 \"Hydraulic Legs/Button\"", "wait 1", "release Mouse0");
            // Hydraulic Legs lifts the soldier's maximum to 115 and its current health with it, so
            // it stays at full health.
            Assert.Equal(115, soldier.HealthMax, 3);
            Assert.Equal(soldier.HealthMax, soldier.Health);
        }

        [Fact]
        public void TheEditorBuysAndRResetsAddsDragsAndLinksSkillsThatSWritesAndEditModeDeletes()
        {
            using (TempAssets assets = new TempAssets())
            {
                // The shipped file's second tree as JSON, taken before any edit so the save below
                // can be checked to leave it as it was.
                string healer = JsonUtility.ToJson(JsonUtility.FromJson<SkillJSON_V2>(File.ReadAllText(assets.Path + "/SkillTreeBase.txt")).skills[1]);
                Shell shell = new Shell();
                shell.Start("SkillTree_V2");
                string[] buyBoth = { "hold Mouse0 \"MK-I Gear/Button\"", "wait 1", "release Mouse0", "hold Mouse0 \"Kevlar Plates/Button\"", "wait 1.5", "release Mouse0" };
                Run(shell, "key C");
                Run(shell, buyBoth);
                Assert.True(Data(0).acquired && Data(1).acquired);
                // R resets: both skills lose acquired, and Kevlar Plates also loses unlocked.
                Run(shell, "key R");
                Assert.False(Data(0).acquired || Data(1).acquired || Data(1).unlocked);
                Run(shell, buyBoth);
                // Edit mode is toggled on and a skill is added from MK-I Gear, addressed as MK-I
                // Gear#2. It is renamed Heavy Gear and dragged to (-112,263), then edit mode is
                // toggled off. Kevlar Plates is linked to it, and S writes the tree.
                Run(shell, "click EditMode", "click \"MK-I Gear/Add\"", "set \"MK-I Gear#2\" Skill_V2.data.name \"Heavy Gear\"",
                    "hold Mouse0 \"MK-I Gear#2/Button\"", "hold Mouse0 -112 263", "release Mouse0", "click EditMode",
                    "click \"Kevlar Plates/Link\"", "click \"MK-I Gear#2/Sprite\"", "key S");

                // Read back: the other entities' trees are kept as they were.
                SkillJSON_V2 file = JsonUtility.FromJson<SkillJSON_V2>(File.ReadAllText(assets.Path + "/SkillTreeBase.txt"));
                // The file still holds 7 entity names and the second tree's JSON as it was.
                Assert.Equal((7, healer), (file.entityName.Count, JsonUtility.ToJson(file.skills[1])));
                // The restarted scene reads the written file: Heavy Gear at (-100,250) with one
                // requirement, Kevlar Plates requiring skills 0 and 2, and both bought skills
                // still acquired.
                shell.Start("SkillTree_V2");
                Run(shell, "key C");
                Assert.Equal(("Heavy Gear", new Vector2(-100, 250), 1), (Data(2).name, Data(2).pos, Data(2).requirements.Count));
                Assert.Equal(new[] { 0, 2 }, Data(1).requirements);
                Assert.True(Data(0).acquired && Data(1).acquired);
                Transform kevlar = GameObject.Find("Kevlar Plates").transform;
                // Each link under Kevlar Plates' first child has its fill image at 1.
                foreach (Transform link in kevlar.GetChild(0)) Assert.Equal(1f, link.GetChild(0).GetComponent<Image>().fillAmount);

                // In edit mode, the right mouse key while Heavy Gear is held deletes it: the skill
                // is gone, Kevlar Plates' requirement on it is dropped and one link remains.
                Run(shell, "click EditMode", "hold Mouse0 \"Heavy Gear/Button\"", "key Mouse1", "release Mouse0", "click EditMode");
                Assert.Null(Data(2));
                Assert.Equal(new[] { 0 }, Data(1).requirements);
                Assert.Equal(1, kevlar.GetChild(0).childCount);
            }
        }

        [Fact]
        public void TheOldEditorLaysOutBuysAddsDeletesPansZoomsDescribesAndClearSavesTheTree()
        {
            using (TempAssets assets = new TempAssets())
            {
                Shell shell = new Shell();
                shell.Start("SkillTree");
                // Setting create builds the old tree; after three frames Training is at the
                // origin, with Armor and Reload 100 to either side and 200 above, all at z -50.
                Run(shell, "set SkillTreeManager SkillTreeManager.create true", "frames 3");
                Assert.Equal(new Vector3(0, 0, -50), GameObject.Find("Training").transform.position);
                Assert.Equal(new Vector3(-100, 200, -50), GameObject.Find("Armor").transform.position);
                Assert.Equal(new Vector3(100, 200, -50), GameObject.Find("Reload").transform.position);

                // A left click on Training shows its title in DescriptionPanel.
                Assert.Contains("Title text=\"Training\"", Run(shell, "mouse left " + At("Training"), "frames 1", "show DescriptionPanel"));
                // A 1.2 s hold buys Training and AddAfter on Armor adds SubArmor at (0,400); a
                // right click on Reload deletes it.
                Run(shell, "hold Mouse0 " + At("Training"), "wait 1.2", "release Mouse0", "click Armor/AddAfter", "frames 3");
                Run(shell, "mouse right " + At("Reload"), "frames 2");
                Assert.Null(GameObject.Find("Reload"));
                Assert.Equal(new Vector3(0, 400, -50), GameObject.Find("SubArmor").transform.position);

                Camera cam = GameObject.Find("SkillTreeCamera").GetComponent<Camera>();
                // Three scroll steps bring orthographicSize to about 450, and a drag to the right
                // lowers the camera's x.
                Run(shell, "scroll 3", "wait 0.5");
                Assert.InRange(cam.orthographicSize, 449, 451);
                float x = cam.transform.position.x;
                Run(shell, "drag left 400 300 600 300");
                Assert.True(cam.transform.position.x < x);

                // Clear then create rebuilds the tree: Reload stays deleted, SubArmor keeps id 3,
                // requirement 1 and depth 2, and Training stays acquired.
                Run(shell, "set SkillTreeManager SkillTreeManager.clear true", "frames 1", "set SkillTreeManager SkillTreeManager.create true", "frames 3");
                Assert.Null(GameObject.Find("Reload"));
                global::Skill subArmor = GameObject.Find("SubArmor").GetComponent<global::Skill>();
                Assert.Equal((3, 1, 2), (subArmor.info.id, subArmor.info.requirements[0], subArmor.info.depth));
                Assert.True(GameObject.Find("Training").GetComponent<global::Skill>().Acquired);
            }
        }

        [Fact]
        public void TheOldEditorWritesBackTheShippedFileUnchanged()
        {
            using (TempAssets assets = new TempAssets())
            {
                string shipped = File.ReadAllText(assets.Path + "/Test_Skills.txt");
                Shell shell = new Shell();
                shell.Start("SkillTree");
                // Create then clear with no edits between must leave Test_Skills.txt equal to the
                // text read before.
                Run(shell, "set SkillTreeManager SkillTreeManager.create true", "frames 3", "set SkillTreeManager SkillTreeManager.clear true", "frames 1");
                Assert.Equal(shipped, File.ReadAllText(assets.Path + "/Test_Skills.txt"));
            }
        }
    }
}
