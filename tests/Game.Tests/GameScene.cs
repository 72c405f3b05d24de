/*
 * Loads the Game scene and checks three things: the loading screen's texts and timing, the
 * cell-by-cell streaming of the grid, and the generated map. The map is read both as the shell's
 * "map" printout and as the Cell data written to the save store. TutorialMap sets the tutorial
 * flag and reloads the scene, so two maps from the same fixed seed can be compared. The printout
 * is read top down from y 30, so a cell at y sits in row 30 - y. The last test writes the grid to
 * the save store and empties it afterwards with Map.ClearSaves, since that store outlives scenes.
 */
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>The Game scene: its loading screen and a new map.</summary>
    public class GameScene
    {
        /// <summary>A new Game with the tutorial's fixed seed, streamed in; its map as printed.</summary>
        private static string TutorialMap(Shell shell)
        {
            // Set before the load so the new scene sees it; 100 frames cover the streaming, which
            // the streaming test shows done within 99.
            GameManager.Instance.IsInTutorial = true;
            SceneManager.LoadScene("Game");
            shell.Execute("frames 100");
            return shell.Execute("map");
        }

        [Fact]
        public void LoadingScreenShowsTipLoreAndBannerFollowsTheLoadingThenPlaysOut()
        {
            Shell shell = new Shell();
            shell.Start("Game");
            string screen = shell.Execute("show LoadingScreen");
            // Each pattern needs a non-empty quoted text.
            Assert.Matches("Tip text=\".+\"", screen);
            Assert.Matches("LoreTitle text=\".+\"", screen);
            Assert.Matches("LoreDescription text=\".+\"", screen);
            Assert.Contains("Banner sprite=HeraBanner", screen);

            shell.Execute("frames 40");
            // The label reads as a number, a space and "%"; after 40 frames that number must lie
            // from 1 to 99, so loading is mid-way.
            int percent = int.Parse(Play.Text("LoadingText").Split(' ')[0]);
            Assert.InRange(percent, 1, 99);

            // The map is in long before, but the screen stays 10 s, then its "Out" animation plays.
            shell.Execute("wait 10");
            Assert.Equal("100 %", Play.Text("LoadingText"));
            // Still false at the 10 s mark; 1.5 s later the closing animation is over and the
            // screen object is gone.
            Assert.False(GameManager.Instance.LoadingScreenFinished);
            shell.Execute("wait 1.5");
            Assert.True(GameManager.Instance.LoadingScreenFinished);
            Assert.Null(GameObject.Find("LoadingScreen"));
        }

        [Fact]
        public void StreamingBuildsEachCellOnceAndItsProgressReachesOne()
        {
            Shell shell = new Shell();
            shell.Start("Game");
            Vector2Int size = Grid.Instance.GetGridSize();
            // 8 cells a frame, the first frame included.
            shell.Execute("frames 9");
            // Compared to 5 decimal places so float rounding of the ratio cannot fail it.
            Assert.Equal(80f / (size.x * size.y), Grid.Instance.GetProgressionLoading(), 5);

            shell.Execute("frames 90");
            // After 99 frames in all, streaming has stopped and progress is exactly 1, while the
            // label still shows 99 %; 100 % only appears during the 10 s hold.
            Assert.False(Grid.Instance.canLoad);
            Assert.Equal(1f, Grid.Instance.GetProgressionLoading());
            Assert.Equal("99 %", Play.Text("LoadingText"));
            // Every cell but those a room covers besides its own has its object.
            int built = 0;
            for (int x = 0; x < size.x; x++)
                for (int y = 0; y < size.y; y++)
                    if (Grid.Instance.GetCellType(x, y) < CellType.UnRefPortal) built++;
            Assert.Equal(built, Grid.Instance.transform.childCount);
        }

        [Fact]
        public void ANewMapHasItsBaseAndPortalJoinedByAPoweredCorridorDepositsBonusZonesAndBorderTheSameForTheSameSeed()
        {
            Shell shell = new Shell();
            shell.Start("Game");
            string map = TutorialMap(shell);
            // Two generations under the tutorial seed must print identically.
            Assert.Equal(map, TutorialMap(shell));

            // North up: row 0 is y 30; the base is 5x5 around (10, 7), the portal 3x3 around (10, 27).
            string[] rows = map.Trim().Split('\n').Select(r => r.TrimEnd('\r')).ToArray();
            // 31 rows; rows 0, 1, 29 and 30 are all border and every row opens with two border
            // characters.
            Assert.Equal(31, rows.Length);
            foreach (int row in new[] { 0, 1, 29, 30 }) Assert.Equal(new string('#', 21), rows[row]);
            Assert.All(rows, r => Assert.Equal("##", r.Substring(0, 2)));
            // y 5 to 9 are rows 25 to 21; columns 8 to 12 hold the 5x5 base.
            for (int y = 5; y <= 9; y++) Assert.Equal("BBBBB", rows[30 - y].Substring(8, 5));
            // Column 10 from y 10 to 25 is the corridor joining the base's top to the portal's
            // bottom.
            for (int y = 10; y <= 25; y++) Assert.Equal('H', rows[30 - y][10]);
            for (int y = 26; y <= 28; y++) Assert.Equal("PPP", rows[30 - y].Substring(9, 3));
            // At least one deposit letter and one bonus-zone letter must appear, in either case.
            Assert.Matches("[sScC]", map);
            Assert.Matches("[zZxX]", map);
            // Wild cells near the powered rooms are revealed, those far away still hidden.
            Assert.Matches("[OSCZX]", map);
            Assert.Matches("[osczx]", map);
        }

        [Fact]
        public void GenerationKeepsTheBorderBaseAndPortalAndPutsBonusZonesOnlyOnPlainStone()
        {
            Shell shell = new Shell();
            shell.Start("Game");
            TutorialMap(shell);
            // The get command prints "name = value"; the part after '=' is parsed with the
            // invariant culture so the decimal point reads the same under any locale.
            float pourcentNoise = float.Parse(shell.Execute("get Grid Grid.pourcentNoise").Split('=')[1], System.Globalization.CultureInfo.InvariantCulture);
            Grid.Instance.SaveGrid();
            // SaveGrid stores the cell array under "Map", read back here whole.
            Cell[,] cells = SaveSystem.GetSaveable<Cell[,]>("Map");
            Vector2Int size = Grid.Instance.GetGridSize();
            int border = Grid.Instance.GetLimitGrid(), zones = 0;

            // The base centre is 5 cells in from the bottom border on the middle column, the
            // portal 2 in from the top; with a border of 2 on a 21 by 31 grid these are (10, 7)
            // and (10, 27), as the printed map shows.
            Assert.Equal(CellType.PlayerBase, cells[size.x / 2, border + 5].cellType);
            Assert.Equal(CellType.EnemiesSpawn, cells[size.x / 2, size.y - border - 2].cellType);
            for (int x = 0; x < size.x; x++)
                for (int y = 0; y < size.y; y++)
                {
                    Cell cell = cells[x, y];
                    // A cell is an edge when it lies within the border on any side, and Limit must
                    // mark exactly those cells, both ways.
                    bool edge = x < border || y < border || x >= size.x - border || y >= size.y - border;
                    Assert.Equal(edge, cell.cellType == CellType.Limit);
                    if (cell.cellType == CellType.AdjScrap || cell.cellType == CellType.AdjCrystaline)
                    {
                        // A bonus zone was stone, not a deposit rolled by the noise.
                        Assert.True(cell.noiseValue * 100 >= pourcentNoise);
                        Assert.True(cell.bonusRessources > 0);
                        zones++;
                    }
                    else if (!edge && cell.cellType < CellType.Limit && cell.noiseValue * 100 < pourcentNoise)
                    {
                        Assert.True(cell.cellType == CellType.Scrap || cell.cellType == CellType.Crystaline);
                    }
                }
            // At least one bonus zone must have been made.
            Assert.True(zones > 0);
            Map.ClearSaves();
        }
    }
}
