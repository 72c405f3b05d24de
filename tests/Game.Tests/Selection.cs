/*
 * Unit selection tests that drive the Game scene with shell mouse and key commands. Units are
 * spawned from each flock's own prefab at world points, and those points are turned into screen
 * pixels for clicks and drag boxes. The first test saves and reloads a squad. It then checks a
 * single click, a box selection, a right-click move, an attack order on an enemy and deleting the
 * selection. The second checks shift-click toggling, which unit the panel shows and clearing by a
 * click on empty ground.
 */
using System.Globalization;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>Selecting and ordering the player's units, in the Game scene.</summary>
    public class Selection
    {
        /// <summary>A unit of the flock's own prefab at a world point.</summary>
        private static Transform Spawn(Flock flock, float x, float z)
        {
            // The prefab comes from the flock's AgentGo field, read through Play.Field, so the
            // spawned unit is the same kind the flock itself makes.
            return flock.InstantiateFlockAgent(Play.Field<GameObject>(flock, "AgentGo"), new Vector3(x, 0, z)).transform;
        }

        /// <summary>The screen pixel above a world point, as "X Y".</summary>
        private static string At(Vector3 point)
        {
            Vector3 pixel = Camera.main.WorldToScreenPoint(point);
            // Invariant culture keeps the decimal point a '.', so the shell command reads the same
            // numbers whatever the machine's locale.
            return string.Format(CultureInfo.InvariantCulture, "{0} {1}", pixel.x, pixel.y);
        }

        [Fact]
        public void FromASaveClicksAndADragSelectARightClickMovesOrAttacksAndDeleteKillsTheSelected()
        {
            using (new TempAssets())
            {
                Shell shell = Play.Game();
                UnitSelection units = UnitSelection.Instance;
                Flock[] allies = { units.SoldierFlock, units.HealerFlock, units.MechaFlock, units.WorkerFlock };
                // i % 3 and i / 3 lay the four units out as soldier (90,120), healer (100,120),
                // mecha (110,120) and worker (90,130). The drag box below spans z 115 to 125,
                // which takes the first three and leaves the worker out.
                for (int i = 0; i < allies.Length; i++) Spawn(allies[i], 90 + 10 * (i % 3), 120 + 10 * (i / 3));
                // Saved as the portal autosaves, loaded into a new Game as the save browser does.
                Grid.Instance.SaveGrid();
                SaveSystem.AddObjectToSaveable(GameObject.Find("SkillTreeManager").GetComponent<SkillTreeManager_V2>().GetData(), "SkillTree");
                foreach (Flock flock in allies) flock.SaveFlock();
                SaveSystem.Save("Squad");
                SaveSystem.LoadFile("Squad");
                // ReloadSave is set before the scene loads so the new Game scene is built from the
                // loaded save; the 100 frames run before any unit is looked up.
                GameManager.Instance.ReloadSave = true;
                SceneManager.LoadScene("Game");
                shell.Execute("frames 100");
                // Re-read so the checks use the UnitSelection of the newly loaded scene.
                units = UnitSelection.Instance;
                Transform soldier = units.SoldierFlock.agents[0].transform, worker = units.WorkerFlock.agents[0].transform;
                Assert.Equal(4, units.UnitAllyList.Count);

                // A plain click selects only the soldier and opens its panel with its stats and a
                // full life bar.
                shell.Execute("mouse 0 " + At(soldier.position));
                Assert.Equal(new[] { soldier }, units.UnitsSelected);
                Assert.NotNull(GameObject.Find("Soldier"));
                Assert.Equal(("10", "80", "2"), (Play.Text("Damage"), Play.Text("Range"), Play.Text("Cooldown")));
                Assert.Equal(100, GameObject.Find("Life").GetComponent<UnityEngine.UI.Slider>().value);

                shell.Execute("drag 0 " + At(new Vector3(85, 0, 115)) + " " + At(new Vector3(115, 0, 125)));
                Assert.Equal(3, units.UnitsSelected.Count);
                Assert.DoesNotContain(worker, units.UnitsSelected);

                // A right click on the ground shows the marker. After 20 seconds each selected
                // unit must be within 8 of the point and the marker must be gone.
                shell.Execute("mouse 1 " + At(new Vector3(100, 0, 200)));
                Assert.True(GameObject.Find("RightClick").activeSelf);
                shell.Execute("wait 20");
                foreach (Transform unit in units.UnitsSelected) Assert.InRange(Vector3.Distance(unit.position, new Vector3(100, 0.5f, 200)), 0, 8);
                Assert.Null(GameObject.Find("RightClick"));

                // An enemy standing still out of the units' sight: a right click on it sends them.
                Transform alien = Spawn(units.AlienFlock, 100, 260);
                // Stopped so it stays at (100,260) and the right click below lands on it.
                alien.GetComponent<UnitAI>().StopUnit();
                shell.Execute("frames 2");
                shell.Execute("mouse 1 " + At(alien.position));
                Assert.Equal(EntityAI.State.Attack, soldier.GetComponent<UnitAI>().StateMachine);

                // The worker first, then, shift held, the others by a box from the ground order to the enemy.
                shell.Execute("mouse 0 " + At(worker.position));
                shell.Execute("hold LeftShift");
                // The box covers the units near (100,200) and the enemy at (100,260). With shift
                // held they are appended after the worker, and the count of 4 shows the enemy is
                // not selected.
                shell.Execute("drag 0 " + At(new Vector3(80, 0, 190)) + " " + At(new Vector3(120, 0, 270)));
                shell.Execute("release LeftShift");
                Assert.Equal(worker, units.UnitsSelected[0]);
                Assert.Equal(4, units.UnitsSelected.Count);
                // Deleting kills every selected unit, here all four allies, so both lists end
                // empty and the selection panel is gone.
                shell.Execute("click DeleteUnits");
                Assert.Empty(units.UnitsSelected);
                Assert.Empty(units.UnitAllyList);
                Assert.Null(GameObject.Find("SelectionPanel"));
                Map.ClearSaves();
            }
        }

        [Fact]
        public void ShiftClickTogglesThePanelFollowsTheFirstSelectedAndAnEmptyClickClears()
        {
            Shell shell = Play.Game();
            UnitSelection units = UnitSelection.Instance;
            // Soldier at (90,120), mecha at (110,120), worker at (100,130); two frames run before
            // the first click.
            Transform soldier = Spawn(units.SoldierFlock, 90, 120), mecha = Spawn(units.MechaFlock, 110, 120), worker = Spawn(units.WorkerFlock, 100, 130);
            shell.Execute("frames 2");

            shell.Execute("mouse 0 " + At(soldier.position));
            // Kept now because GameObject.Find returns only active objects, and the panel is
            // checked again after it is deactivated.
            GameObject panel = GameObject.Find("SelectionPanel");
            shell.Execute("hold LeftShift");
            shell.Execute("mouse 0 " + At(worker.position));
            shell.Execute("mouse 0 " + At(mecha.position));
            // Shift-clicks append in click order, and the panel follows the first selected unit,
            // here the soldier.
            Assert.Equal(new[] { soldier, worker, mecha }, units.UnitsSelected);
            Assert.NotNull(GameObject.Find("Soldier"));
            Assert.Equal("10", Play.Text("Damage"));

            // A shift-click on a selected unit removes it; the panel moves to the new first unit,
            // the worker, whose panel has no UnitDetails.
            shell.Execute("mouse 0 " + At(soldier.position));
            Assert.Equal(new[] { worker, mecha }, units.UnitsSelected);
            Assert.NotNull(GameObject.Find("Worker"));
            Assert.Null(GameObject.Find("UnitDetails"));
            shell.Execute("mouse 0 " + At(worker.position));
            Assert.Equal(new[] { mecha }, units.UnitsSelected);
            // With only the mecha left, the panel shows its damage, 30.
            Assert.Equal("30", Play.Text("Damage"));

            // Shift held, a click on the ground keeps the selection; without, it clears it.
            shell.Execute("mouse 0 " + At(new Vector3(150, 0, 200)));
            Assert.Equal(new[] { mecha }, units.UnitsSelected);
            Assert.True(panel.activeSelf);
            shell.Execute("release LeftShift");
            shell.Execute("mouse 0 " + At(new Vector3(150, 0, 200)));
            Assert.Empty(units.UnitsSelected);
            Assert.False(panel.activeSelf);
            // Clearing also turns off each unit's Selection child marker.
            Assert.False(mecha.Find("Selection").gameObject.activeSelf);
        }
    }
}
