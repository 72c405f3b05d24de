using System.IO;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>The map's classes as the Game scene joins them: power, rooms written into the grid,
    /// rooms saved and loaded back.</summary>
    public class Map
    {
        /// <summary>Empties the game's save store (it outlives scenes and tests), as loading an empty
        /// save does.</summary>
        internal static void ClearSaves()
        {
            using (TempAssets assets = new TempAssets())
            {
                File.WriteAllText(assets.Path + "/Saves/Classic/Empty.txt", "{}");
                SaveSystem.LoadFile("Empty");
            }
        }

        /// <summary>A room placed as the game places one: into the grid, then its object.</summary>
        private static GameObject Place(int id, int x, int y, int rotation)
        {
            Build.Instance.EditGrid(id, x, y, CellType.UnRef, rotation);
            MapRead.Instance.GenerateMap(x, y, rotation);
            return SaveRoomManager.Instance.gm.FindLast(n => n != null);
        }

        [Fact]
        public void PowerReachesARoomThroughALinkedCorridorAndStopsAtAnUnpoweredOrDeadCell()
        {
            Play.Game();
            Grid grid = Grid.Instance;
            // A branch off the corridor (x 10) at y 15, then a connector whose door (turned to the
            // west) faces the branch's end.
            Place(2, 11, 15, 0);
            Place(2, 12, 15, 0);
            Structure room = Place(3, 14, 15, 3).GetComponent<Structure>();
            ElectricityManager.Instance.ConnectedRoom();
            Assert.True(grid.GetConnectedRoom(14, 15));
            Assert.True(grid.GetConnectedRoom(15, 16));

            // A power cut in the branch, as EventManager makes one.
            grid.SetStateElectricity(12, 15, false);
            ElectricityManager.Instance.EditElecGrid(12, 15, false);
            ElectricityManager.Instance.ConnectedRoom();
            Assert.True(grid.GetConnectedRoom(11, 15));
            Assert.False(grid.GetConnectedRoom(12, 15));
            Assert.False(grid.GetConnectedRoom(14, 15));

            grid.SetStateElectricity(12, 15, true);
            ElectricityManager.Instance.EditElecGrid(12, 15, true);
            ElectricityManager.Instance.ConnectedRoom();
            Assert.True(grid.GetConnectedRoom(14, 15));

            // The room destroyed by enemies: it is dead and gets no power, the corridor keeps it.
            room.Hurt(10000);
            Assert.True(grid.GetIsdead(14, 15));
            Assert.False(grid.GetConnectedRoom(14, 15));
            Assert.True(grid.GetConnectedRoom(12, 15));
        }

        [Fact]
        public void EditGridWritesARoomsCellsForEachRotation()
        {
            new Shell().Start("Game");
            Grid grid = Grid.Instance;
            // Where the door of a gather room (3x3, door north, walled corners) lands per rotation:
            // a quarter turn clockwise each.
            Vector2Int[] doors = { new Vector2Int(0, 1), new Vector2Int(1, 0), new Vector2Int(0, -1), new Vector2Int(-1, 0) };
            Vector2Int[] origins = { new Vector2Int(4, 13), new Vector2Int(4, 20), new Vector2Int(16, 13), new Vector2Int(16, 20) };
            for (int rotation = 0; rotation < 4; rotation++)
            {
                Vector2Int o = origins[rotation];
                Build.Instance.EditGrid(4, o.x, o.y, CellType.UnRef, rotation);
                Assert.Equal(CellType.GatherRoom, grid.GetCellType(o.x, o.y));
                Assert.Equal(rotation, grid.GetRotationCell(o.x, o.y));
                Assert.True(grid.GetCellRoomAdded(o.x, o.y));
                for (int dx = -1; dx <= 1; dx++)
                    for (int dy = -1; dy <= 1; dy++)
                    {
                        int x = o.x + dx, y = o.y + dy;
                        Assert.Equal(o, grid.GetRoomPosPath(x, y));
                        Assert.Equal(dx == doors[rotation].x && dy == doors[rotation].y, grid.GetCellLink(x, y));
                        if (dx != 0 && dy != 0) Assert.Equal(CellType.NoPath, grid.GetCellType(x, y));
                        else if (dx != 0 || dy != 0) Assert.Equal(CellType.UnRef, grid.GetCellType(x, y));
                    }
            }
        }

        [Fact]
        public void ARoomSavedAndLoadedBackKeepsItsKindCellRotationLifeAndExtract()
        {
            Shell shell = Play.Game();
            GatherRoom room = Place(4, 15, 20, 1).GetComponent<GatherRoom>();
            room.SetBonus(15, 20, 1);
            room.SetExtract(Mineral.Crystaline);
            room.LoadLifeFromFile(123);

            // Saved as the portal autosaves after a wave, then the save is loaded into a new Game.
            Grid.Instance.SaveGrid();
            SaveRoomManager.Instance.SaveFromFile();
            SaveSystem.AddObjectToSaveable(GameObject.Find("SkillTreeManager").GetComponent<SkillTreeManager_V2>().GetData(), "SkillTree");
            GameManager.Instance.ReloadSave = true;
            SceneManager.LoadScene("Game");
            string run = shell.Execute("frames 100");

            Assert.True(!GameManager.Instance.ReloadSave, run);
            Assert.Equal(CellType.GatherRoom, Grid.Instance.GetCellType(15, 20));
            Assert.Equal(1, Grid.Instance.GetRotationCell(15, 20));
            GatherRoom loaded = SaveRoomManager.Instance.gm.Find(n => n != null && n.GetComponent<GatherRoom>() != null).GetComponent<GatherRoom>();
            Assert.Equal(new Vector3(150, 0, 200), loaded.transform.position);
            Assert.Equal(Mineral.Crystaline, loaded.GetExtract());
            Assert.Equal(123f, loaded.SaveLifeFromFile());
            ClearSaves();
        }
    }
}
