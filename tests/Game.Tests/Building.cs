/*
 * Each test starts from Play.Game(), drives the game through Shell text commands (key, click,
 * frames, wait, mouse, map) and Play helpers that place rooms, click cells, cut power and spawn
 * units, then checks the game's singletons and named scene objects. Steps whose effect needs the
 * game to run are followed by a frames or wait command before the asserts read the result.
 */
using Host;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Building, gathering, quarters, room life and traps.</summary>
    public class Building
    {
        /// <summary>
        /// An aid, alert or light counts as shown when GameObject.Find returns an object of that
        /// name.
        /// </summary>
        private static bool Shown(string name) { return GameObject.Find(name) != null; }
        /// <summary>
        /// A missing parent, child or TMP_Text component ends the test with a null reference error
        /// rather than an assert message.
        /// </summary>
        private static string Text(string parent, string name) { return GameObject.Find(parent).transform.Find(name).GetComponent<TMP_Text>().text; }

        [Fact]
        public void ChoosingARoomShowsTheAidsAndAClickPlacesItPaidIntoTheGridAndThePower()
        {
            Shell shell = Play.Game();
            // The link aura only appears once a room type is chosen, so none is found before the
            // Gather click.
            Assert.False(Shown("LinkAura"));
            // Left Alt shows the base's range circle, and hides it again.
            shell.Execute("key LeftAlt");
            Assert.True(Shown("Circle"));
            shell.Execute("key LeftAlt");
            Assert.False(Shown("Circle"));
            shell.Execute("click Gather");
            Assert.True(Shown("LinkAura"));
            Assert.True(Shown("Circle"));
            // One press of R turns the preview once, which the rotation check of 1 below reads
            // back from the grid.
            shell.Execute("key R");
            Play.Click(shell, 8, 15);

            Assert.Equal(CellType.GatherRoom, Grid.Instance.GetCellType(8, 15));
            Assert.Equal(1, Grid.Instance.GetRotationCell(8, 15));
            Assert.Equal("200", Text("Canvas", "Scrap"));
            // Entry 1 of the build tab counts is expected to read 1 after this single placement.
            Assert.Equal(1, GameController.Instance.GetBuildCurrentTab()[1]);
            Assert.True(Grid.Instance.GetConnectedRoom(8, 15));
            // The preview stays under the pointer: it now overlaps the room just built.
            shell.Execute("frames 1");
            Assert.True(Shown("OverRoom"));
            Assert.Contains("GGGH", shell.Execute("map"));
        }

        [Fact]
        public void AGatherRoomYieldsEverySecondItsDepositsBonusPlusTheResearchBonusOnlyWhileConnected()
        {
            Shell shell = Play.Game();
            Play.Deposit(8, 15, -1, -1, CellType.AdjScrap, 1.5f);
            Cell[,] cells = Play.Field<Cell[,]>(Grid.Instance, "grid");
            cells[7, 16].cellType = CellType.Scrap;
            cells[7, 16].bonusRessources = 2;
            cells[9, 16].cellType = CellType.AdjCrystaline;
            cells[9, 16].bonusRessources = 4;
            Play.PlaceRoom<GatherRoom>(shell, "Gather", 8, 15, 1);
            Play.Click(shell, 8, 15);
            shell.Execute("click ExtractScrap");

            // 1 + 1.5 + 2, rounded up; the crystalline zone does not count for scrap.
            Play.Yield(shell);
            Assert.Equal(5, Play.Yield(shell));
            // The research upgrade raises the same room's yield from 5 to 7.
            GameController.Instance.Upgrade(new[] { 2, 0 });
            Assert.Equal(7, Play.Yield(shell));

            // With the cell unpowered the room yields nothing, which is the only-while-connected
            // part of the name.
            Play.Power(8, 15, false);
            Assert.Equal(0, Play.Yield(shell));
        }

        [Fact]
        public void AGatherRoomsBonusIsThatOfTheChosenMineralsCellsAloneInWhateverOrderTheButtonsAreClicked()
        {
            Shell shell = Play.Game();
            Play.Deposit(8, 15, -1, 1, CellType.Scrap, 3);
            Play.PlaceRoom<GatherRoom>(shell, "Gather", 8, 15, 1);
            Play.Click(shell, 8, 15);
            foreach (string button in new[] { "ExtractScrap", "ExtractCrystaline", "ExtractScrap", "ExtractScrap" }) shell.Execute("click " + button);
            // Base 1 plus the scrap deposit's 3 gives 4: neither the crystalline click in between
            // nor the repeated scrap clicks may add or drop a bonus.
            Play.Yield(shell);
            Assert.Equal(4, Play.Yield(shell));
        }

        [Fact]
        public void QuartersAddTenPlacesEachWhileConnectedUpToTheCapAndLoseThemUntilReconnected()
        {
            Shell shell = Play.Game();
            TierBuilding.Instance.UnlockRoom(4, true);
            Play.PlaceRoom<HabitationRoom>(shell, "Quarters", 8, 15, 1);
            Play.Click(shell, 8, 15);
            shell.Execute("click BuildQuarters");
            shell.Execute("click BuildQuarters");
            // Two builds at 10 places each give 20.
            Assert.Equal(20, UnitStorage.Instance.GetSize());

            Play.Power(8, 15, false);
            shell.Execute("click BuildQuarters");
            // Cutting power takes every place away, and the build made while unpowered adds none.
            Assert.Equal(0, UnitStorage.Instance.GetSize());
            shell.Execute("click DestroyQuarters");
            // A destroy at 0 leaves the count at 0, not below it.
            Assert.Equal(0, UnitStorage.Instance.GetSize());
            Play.Power(8, 15, true);
            // After the build and destroy made while unpowered, reconnecting brings back 10
            // places, not the earlier 20.
            shell.Execute("frames 1");
            Assert.Equal(10, UnitStorage.Instance.GetSize());

            shell.Execute("click BuildQuarters");
            shell.Execute("click DestroyQuarters");
            Assert.Equal(10, UnitStorage.Instance.GetSize());
            // After EditStorageSize(true, 190), one more quarters must leave the count at 200, the
            // cap the test name refers to.
            UnitStorage.Instance.EditStorageSize(true, 190);
            shell.Execute("click BuildQuarters");
            Assert.Equal(200, UnitStorage.Instance.GetSize());
        }

        [Fact]
        public void AnEnemyInsideSetsOffTheAlertsAndLightsAndAWorkerInsideRepairsAnOutageThenHealsTheRoom()
        {
            Shell shell = Play.Game();
            GatherRoom room = Play.PlaceRoom<GatherRoom>(shell, "Gather", 8, 15, 1);
            UnitSelection units = UnitSelection.Instance;
            SoldierAI alien = Play.Spawn<SoldierAI>(units.AlienFlock, 8, 15);
            // StopUnit keeps the alien on the room's cell so that two frames are enough for the
            // room to list it.
            alien.StopUnit();
            shell.Execute("frames 2");
            Assert.Equal(1, room.GetListCountEnemies());
            Assert.True(Shown("Warning"));
            Assert.True(Shown("Light_1"));
            alien.Hurt(1000);
            // The kill removes the alien from the room's enemy list at once, with no frame in
            // between.
            Assert.Equal(0, room.GetListCountEnemies());

            Play.Spawn<WorkerAI>(units.WorkerFlock, 8, 15);
            Play.Power(8, 15, false);
            // The repair takes the room's repair time (10 s, HERA repairs at 0.9) of one worker's work.
            shell.Execute("wait 10.5");
            Assert.False(Grid.Instance.GetStateElectricity(8, 15));
            shell.Execute("wait 1");
            Assert.True(Grid.Instance.GetStateElectricity(8, 15));
            Assert.True(Grid.Instance.GetConnectedRoom(8, 15));

            room.Hurt(100);
            shell.Execute("wait 5");
            // The room has to heal within 5 s after losing 100; the range leaves room for frame
            // timing.
            Assert.InRange(room.SaveLifeFromFile(), 404, 406);
        }

        [Fact]
        public void AWorkerInsideRepairsARoomKilledByEnemiesWhichGetsItsPowerPlacesAndLightBack()
        {
            Shell shell = Play.Game();
            TierBuilding.Instance.UnlockRoom(4, true);
            HabitationRoom room = Play.PlaceRoom<HabitationRoom>(shell, "Quarters", 8, 15, 1);
            Play.Click(shell, 8, 15);
            shell.Execute("click BuildQuarters");
            Play.Spawn<WorkerAI>(UnitSelection.Instance.WorkerFlock, 8, 15);
            shell.Execute("frames 2");
            // The hit far exceeds any room's life, so the room dies and its 10 places and power go
            // at once.
            room.Hurt(100000);
            shell.Execute("frames 1");
            Assert.Equal(0, UnitStorage.Instance.GetSize());
            Assert.True(Shown("Light_3"));

            // The same repair time as above, about 11.1 s, is done by 11.5 s.
            shell.Execute("wait 11.5");
            Assert.False(Grid.Instance.GetIsdead(8, 15));
            Assert.True(Grid.Instance.GetConnectedRoom(8, 15));
            Assert.Equal(10, UnitStorage.Instance.GetSize());
            Assert.False(Shown("Light_3"));
        }

        [Fact]
        public void APowerOutageCutsOneRoomAMinuteAfterARoomDiedAndNeverTheSameRoomTwice()
        {
            Shell shell = Play.Game();
            Structure[] rooms = new Structure[4];
            for (int i = 0; i < rooms.Length; i++)
            {
                // Rooms are written straight into the grid at rows 4, 8, 12 and 16 of column 4,
                // without the build menu or payment.
                Build.Instance.EditGrid(5, 4, 4 + 4 * i, CellType.UnRef, 0);
                MapRead.Instance.GenerateMap(4, 4 + 4 * i, 0);
                // The room just generated is taken as the last non-null entry of the save
                // manager's list.
                rooms[i] = SaveRoomManager.Instance.gm.FindLast(r => r != null).GetComponent<Structure>();
            }
            // A minute with no dead room must leave all four rooms powered.
            shell.Execute("wait 61");
            // GetStateElectricity takes cell coordinates while the room's position is in world
            // units; the test expects ten units a cell, so row 8 sits at z 80.
            Assert.All(rooms, r => Assert.True(Grid.Instance.GetStateElectricity(4, (int)r.transform.position.z / 10)));

            rooms[0].Hurt(100000);
            shell.Execute("wait 61");
            // The dead room has no power either; the outage cuts one room, perhaps that one.
            EventManager.RoomParam cut = Assert.Single(EventManager.GetListOfRoomsInstantied().FindAll(r => r.hasAlreadyAnEvent));
            // Every room is expected to stay powered except the dead one and the single room whose
            // event position matches the cut.
            Assert.All(rooms, r => Assert.Equal(r != rooms[0] && (int)r.transform.position.z != (int)cut.pos.z, Grid.Instance.GetStateElectricity(4, (int)r.transform.position.z / 10)));
        }

        [Fact]
        public void ATrapOnAPoweredTileFiresTheEmpStunsThePanelShowsItAndDeleteFreesTheTile()
        {
            Shell shell = Play.Game();
            foreach (int kind in new[] { 1, 5, 7 }) TierBuilding.Instance.UnlockRoom(kind, true);
            Structure workshop = Play.PlaceRoom<Structure>(shell, "Workshop", 12, 15, 3);
            // The wait before choosing the Minigun lets the new workshop settle before traps are
            // placed on it.
            shell.Execute("wait 1.1");
            shell.Execute("click Minigun");
            Play.Click(shell, 11, 14);
            shell.Execute("click EMP");
            Play.Click(shell, 13, 16);
            shell.Execute("mouse 1 " + Play.Pixel(13, 16));
            MinigunAI minigun = Object.FindObjectOfType<MinigunAI>();
            Assert.NotNull(minigun);
            Assert.NotNull(Object.FindObjectOfType<EmpAI>());

            UnitSelection units = UnitSelection.Instance;
            SoldierAI target = Play.Spawn<SoldierAI>(units.AlienFlock, 12, 12.5f);
            target.StopUnit();
            shell.Execute("wait 2");
            // The target stands inside the turret's reach, so two seconds of fire lower its health
            // below the full 100.
            Assert.True(target.Health < 100);

            SoldierAI killed = Play.Spawn<SoldierAI>(units.AlienFlock, 13.5f, 16);
            killed.Health = 30;
            SoldierAI stunned = Play.Spawn<SoldierAI>(units.AlienFlock, 13.5f, 16);
            shell.Execute("wait 1.2");
            Assert.True(killed.IsDead);
            Assert.Equal(EntityAI.State.Stun, stunned.StateMachine);
            // From full health 100 the EMP leaves 60, a hit of 40, which is also why the unit set
            // to 30 dies.
            Assert.Equal(60, stunned.Health);
            shell.Execute("wait 2.5");
            // The EMP trap is gone 2.5 s after firing.
            Assert.Null(Object.FindObjectOfType<EmpAI>());

            Play.Click(shell, 11, 14);
            Assert.Equal("8", Text("TrapDetails", "Damage"));
            Assert.Equal("500", Text("TrapDetails", "Range"));
            shell.Execute("click DeleteTrap");
            shell.Execute("wait 1.2");
            // Assert.True with == rather than Assert.Null, because Unity's equality operator
            // reports a destroyed object as null while the reference itself remains.
            Assert.True(minigun == null);
            // Both trap tiles, the minigun's deleted one and the spent EMP's, must accept a new
            // trap again.
            Assert.All(workshop.GetComponentsInChildren<TrapGestion>(), t => Assert.True(t.PlacementPossible()));
        }

        [Fact]
        public void AUnitArrivingNextToATurretStopsItsFlockAsAnywhere()
        {
            Shell shell = Play.Game();
            foreach (int kind in new[] { 1, 7 }) TierBuilding.Instance.UnlockRoom(kind, true);
            Play.PlaceRoom<Structure>(shell, "Workshop", 12, 15, 3);
            shell.Execute("wait 1.1");
            shell.Execute("click Minigun");
            Play.Click(shell, 11, 14);
            SoldierAI soldier = Play.Spawn<SoldierAI>(UnitSelection.Instance.SoldierFlock, 10.2f, 14);
            SoldierAI follower = Play.Spawn<SoldierAI>(UnitSelection.Instance.SoldierFlock, 10, 14);
            shell.Execute("frames 2");
            // The destination is in world units, cell (10.8, 14) at ten units a cell, right beside
            // the turret at (11, 14).
            soldier.Move(new Vector3(108, 0.5f, 140));
            follower.Move(new Vector3(108, 0.5f, 140));
            string output = shell.Execute("wait 2");
            // Arriving next to the turret must not log an error to the shell output.
            Assert.DoesNotContain("error", output);
            // A zero destination on the follower means the soldier's arrival stopped the whole
            // flock.
            Assert.Equal(Vector3.zero, follower.GetComponent<FlockAgent>().Destination);
        }

        [Fact]
        public void AnUnpoweredTurretStaysStill()
        {
            Shell shell = Play.Game();
            foreach (int kind in new[] { 1, 7 }) TierBuilding.Instance.UnlockRoom(kind, true);
            Play.PlaceRoom<Structure>(shell, "Workshop", 12, 15, 3);
            // Power is cut before the turret is placed, so it is unpowered from the start.
            Play.Power(12, 15, false);
            shell.Execute("wait 1.1");
            shell.Execute("click Minigun");
            Play.Click(shell, 11, 14);
            SoldierAI target = Play.Spawn<SoldierAI>(UnitSelection.Instance.AlienFlock, 12, 12.5f);
            target.StopUnit();
            shell.Execute("wait 2");
            Assert.Equal(EntityAI.State.None, Object.FindObjectOfType<MinigunAI>().StateMachine);
            // The target keeps its full 100 health because the unpowered turret never fires.
            Assert.Equal(100, target.Health);
        }
    }
}
