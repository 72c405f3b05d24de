/*
 * Two end-to-end persistence checks run through the game shell. The first builds a game state and
 * waits for a wave to start. It then clears the enemies so an autosave exists, loses the game,
 * loads that save and restarts. The rebuilt map, resources, wave counter, build tabs, unlocks,
 * skills, rooms, turret and soldier are compared with snapshots taken before the loss. The second
 * writes a map file from the saved grid, one deposit and the placed rooms, then reads it back and
 * checks each part.
 */
using System.Collections.Generic;
using System.IO;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>The autosave after a wave and the game it rebuilds; the map file export.</summary>
    public class Saves
    {
        private static SkillTree_V2 Tree(string entity)
        {
            // Each call does a fresh lookup of the child named after the entity under
            // SkillTreeManager, so after the restart it reads the tree of the rebuilt scene.
            return GameObject.Find("SkillTreeManager").transform.Find(entity).GetComponent<SkillTree_V2>();
        }

        [Fact]
        public void AClearedWaveSavesTheGameAndRestartingRebuildsItAsItWas()
        {
            using (TempAssets assets = new TempAssets())
            {
                WaveDatabase waves = new WaveDatabase();
                // The first wave, on a 3-second timer, is the one the loop below waits for and
                // then clears.
                waves.Waves.Add(new Wave { Timer = 3, Splits = { Play.Split(0.3f, Enemies.SOLDIER) } });
                waves.Waves.Add(new Wave { Timer = 100, Splits = { Play.Split(1, Enemies.SOLDIER) } });
                Shell shell = Play.Game(waves);
                GameManager.Instance.SaveName = "Run";
                ValueManager.Instance.SetValue(1000, 1000);
                foreach (int kind in new[] { 1, 7 }) TierBuilding.Instance.UnlockRoom(kind, true);
                // A scrap deposit under cell (8,15) with a gather room on it, set to extract
                // scrap; its yield of 5 must be the same after the restart.
                Play.Deposit(8, 15, -1, 1, CellType.Scrap, 3);
                Play.PlaceRoom<GatherRoom>(shell, "Gather", 8, 15, 1);
                Play.Click(shell, 8, 15);
                shell.Execute("click ExtractScrap");
                // The build tab state this leaves is snapshotted below and must come back
                // unchanged.
                GameController.Instance.Upgrade(new[] { 1, 0 });
                Play.PlaceRoom<Structure>(shell, "Workshop", 12, 15, 3);
                // After a 1.1 s wait, the Minigun button, a click and a right click on cell
                // (11,14) leave the minigun whose health and trap damage are checked after the
                // load.
                shell.Execute("wait 1.1");
                shell.Execute("click Minigun");
                Play.Click(shell, 11, 14);
                shell.Execute("mouse 1 " + Play.Pixel(11, 14));
                // Stopped and hurt, so its saved position and health are fixed values to compare
                // after the reload.
                SoldierAI soldier = Play.Spawn<SoldierAI>(UnitSelection.Instance.SoldierFlock, 5, 20);
                soldier.StopUnit();
                soldier.Hurt(30);
                // The soldier record holds 0.2 in x; after the load it is expected back as (1.2,
                // 1, 1, 1).
                UpgradeHistory.SetEntityUpgrade(UpgradeHistory.EntityType.Soldier, new Vector4(0.2f, 0, 0, 0));
                UpgradeHistory.SetEntityUpgrade(UpgradeHistory.EntityType.Minigun, new Vector4(0, 0.5f, 0, 0));
                Tree("Soldier").FindSkill(0).GetData().acquired = true;
                int yield = Play.Yield(shell);
                Assert.Equal(5, yield);

                // Waits in half-second steps until enemies exist, at most 20 steps (10 seconds of
                // game time), so the loop ends even if none come.
                for (int i = 0; i < 20 && GameController.Instance.CurrentEnemyCount == 0; i++) shell.Execute("wait 0.5");
                // Clearing the enemies ends the wave, and the next line expects the autosave file
                // to exist by then.
                shell.Execute("click DeleteEnemies");
                Assert.True(File.Exists(assets.Path + "/Saves/Classic/Run.txt"));
                int scrap = ValueManager.Instance.GetValue(0);
                Vector3 soldierAt = soldier.transform.position;
                (float, float) soldierLife = (soldier.Health, soldier.HealthMax);
                string map = shell.Execute("map");
                // Cloned so the later comparison is against the values at save time, not an array
                // the game may still change.
                int[] tabs = (int[])GameController.Instance.GetBuildCurrentTab().Clone();

                // Lost, then restarted from the save file.
                UnitManager.nexus.Hurt(1000000);
                shell.Execute("frames 2");
                // The file is loaded before Restart so the restarted game is built from it; the
                // 100 frames run before any check.
                SaveSystem.LoadFile("Run");
                shell.Execute("click Restart");
                shell.Execute("frames 100");

                // Each check compares with a snapshot from before the loss or with a fixed
                // expected value.
                Assert.Equal(map, shell.Execute("map"));
                Assert.Equal(scrap, ValueManager.Instance.GetValue(0));
                Assert.Equal("2 / 3", Play.Text("WaveCount"));
                Assert.Equal(tabs, GameController.Instance.GetBuildCurrentTab());
                Assert.True(TierBuilding.Instance.Unlock[7]);
                Assert.True(Tree("Soldier").FindSkill(0).GetData().acquired);
                Assert.Equal(Mineral.Scrap, Object.FindObjectOfType<GatherRoom>().GetExtract());
                Assert.Equal(yield, Play.Yield(shell));
                MinigunAI minigun = Object.FindObjectOfType<MinigunAI>();
                Assert.Equal(150, minigun.Health);
                Assert.Equal(12, minigun.GetTrapStat("damage"));
                Assert.Equal(new Vector4(1.2f, 1, 1, 1), UpgradeHistory.GetEntityUpgrade(UpgradeHistory.EntityType.Soldier));
                // The first agent of the soldier flock is the reloaded soldier; its position and
                // (Health, HealthMax) pair must match the snapshot, and its health is also pinned
                // to 84 within three decimals.
                SoldierAI loaded = UnitSelection.Instance.SoldierFlock.agents[0].GetComponent<SoldierAI>();
                Assert.Equal(soldierAt, loaded.transform.position);
                Assert.Equal(soldierLife, (loaded.Health, loaded.HealthMax));
                Assert.Equal(84, loaded.Health, 3);
            }
        }

        [Fact]
        public void TheMapFileHoldsEveryCellTheDepositsAndTheRoomsWithTheBaseAndPortal()
        {
            using (new TempAssets())
            {
                Play.Game();
                // Edits cell (4,15) and generates a map there; the read-back expects that cell as
                // BarrackRoom and a room with id 4 and rIdRoom 2 at (4,15).
                Build.Instance.EditGrid(5, 4, 15, CellType.UnRef, 2);
                MapRead.Instance.GenerateMap(4, 15, 2);
                Grid.Instance.SaveGrid();
                // The grid just saved is read back from the saveable store, so the file is built
                // from the same cells the game holds.
                Cell[,] cells = SaveSystem.GetSaveable<Cell[,]>("Map");
                // Base and portal positions; the file lists them after the placed room, as id -1
                // at (10,7) and id -2 at (10,27).
                MapFile.GetDefaultRoomsPos(new Vector2Int(10, 7), new Vector2Int(10, 27));
                List<RessourcesParameters> deposits = new List<RessourcesParameters> { new RessourcesParameters(new Vector2Int(3, 4), 5, CellType.Scrap) };
                MapFile.SaveMap(cells, deposits, MapFile.GetRoomsForJson(EventManager.GetListOfRoomsInstantied()));

                MapToJson read = MapFile.LoadMap();
                // One mapFile entry per cell: Length counts every element of the 2D array.
                Assert.Equal(cells.Length, read.mapFile.Count);
                MapFileParameters cell = read.mapFile.Find(c => c.pos == new Vector2Int(4, 15));
                Assert.Equal(CellType.BarrackRoom, cell.caseType);
                Assert.Equal((new Vector2Int(3, 4), 5, CellType.Scrap), (read.ressources[0].pos, read.ressources[0].nbRessources, read.ressources[0].ressourceType));
                Assert.Equal(3, read.rooms.Count);
                Assert.Equal((4, new Vector2Int(4, 15), 2), (read.rooms[0].idRoom, read.rooms[0].posRoom, read.rooms[0].rIdRoom));
                Assert.Equal((-1, new Vector2Int(10, 7)), (read.rooms[1].idRoom, read.rooms[1].posRoom));
                Assert.Equal((-2, new Vector2Int(10, 27)), (read.rooms[2].idRoom, read.rooms[2].posRoom));
            }
            Map.ClearSaves();
        }
    }
}
