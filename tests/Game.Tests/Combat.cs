/*
 * Drives the Game scene through Play.Game, which streams a map in under a calm wave set, and then
 * acts on it by simulated clicks, direct calls on singletons and shell commands such as "frames"
 * and "wait". The tests then check grid cells, resource amounts, unit health and the active scene.
 * The placement test rewrites the cost of room 4 and picks its cells with FreeCell. The shot test
 * spawns units through their flocks and fires a hand-made Projectile. The end test swaps in a
 * one-wave database, then starts a second game to check defeat.
 */
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Building, shots and the end of a game, in the Game scene.</summary>
    public class Combat
    {
        /// <summary>
        /// The room to build; its build tab index is taken as this id minus 3, so room 4 uses tab
        /// 1.
        /// </summary>
        private const int GatherRoomId = 4;

        /// <summary>A cell whose 3x3 block is all stone, deposit or bonus zone, away from other picks.</summary>
        private static Vector2Int FreeCell(params Vector2Int[] taken)
        {
            // Scans column by column from (1, 1) and stops one short of each edge, so every 3x3
            // block read stays inside the grid; the first fitting cell wins, so the pick is fixed
            // for a given map.
            Vector2Int size = Grid.Instance.GetGridSize();
            for (int x = 1; x < size.x - 1; x++)
                for (int y = 1; y < size.y - 1; y++)
                {
                    // A candidate must be more than 2 away on x or on y from each taken cell, so
                    // the two 3x3 blocks cannot overlap: with (5, 5) taken, (7, 5) is refused and
                    // (8, 5) accepted. With nothing taken, TrueForAll over the empty array gives
                    // true.
                    bool free = System.Array.TrueForAll(taken, t => Mathf.Abs(t.x - x) > 2 || Mathf.Abs(t.y - y) > 2);
                    for (int dx = -1; dx <= 1 && free; dx++)
                        for (int dy = -1; dy <= 1 && free; dy++)
                            free = Grid.Instance.GetCellType(x + dx, y + dy) <= CellType.AdjCrystaline;
                    if (free) return new Vector2Int(x, y);
                }
            // No fitting cell on the map fails the test instead of returning a default.
            throw new System.Exception("no free cell");
        }

        [Fact]
        public void PlacementIsRefusedWhenUnaffordableWhenTheTabIsFullAndOnATakenCell()
        {
            Shell shell = Play.Game();
            GameController game = GameController.Instance;
            foreach (Room asset in Play.Field<Room[]>(game, "rooms"))
                if (asset.roomId == GatherRoomId) asset.cost = new[] { 100, 0 };
            Vector2Int first = FreeCell();
            Vector2Int second = FreeCell(first);
            int tab = GatherRoomId - 3;
            // The tab's build count before any placement, so each later check is relative to it.
            int built = game.GetBuildCurrentTab()[tab];
            // Chooses the room to place through the shell's set command on GameController's
            // Id_TypeRoom, in place of a build button.
            shell.Execute("set GameController GameController.Id_TypeRoom " + GatherRoomId);

            // 99 is one short of the cost, so the click must leave the cell unbuilt and the amount
            // untouched.
            ValueManager.Instance.SetValue(99, 0);
            Play.Click(shell, first.x, first.y);
            Assert.NotEqual(CellType.GatherRoom, Grid.Instance.GetCellType(first.x, first.y));
            Assert.Equal(99, ValueManager.Instance.GetValue(0));

            ValueManager.Instance.SetValue(250, 0);
            Play.Click(shell, first.x, first.y);
            Assert.Equal(CellType.GatherRoom, Grid.Instance.GetCellType(first.x, first.y));
            Assert.Equal(built + 1, game.GetBuildCurrentTab()[tab]);

            // A click on the cell just built must neither charge nor count another build.
            Play.Click(shell, first.x, first.y);
            Assert.Equal(150, ValueManager.Instance.GetValue(0));
            Assert.Equal(built + 1, game.GetBuildCurrentTab()[tab]);

            // Capping the tab at its current count makes the next placement fail on the limit
            // alone, while 150 still affords it.
            game.GetBuildMaxTab()[tab] = built + 1;
            Play.Click(shell, second.x, second.y);
            Assert.NotEqual(CellType.GatherRoom, Grid.Instance.GetCellType(second.x, second.y));
            Assert.Equal(150, ValueManager.Instance.GetValue(0));

            // Raising the cap by one lets the same click through, taking 150 down to 50.
            game.UpgradeBuildTabValue(tab, 1);
            Play.Click(shell, second.x, second.y);
            Assert.Equal(CellType.GatherRoom, Grid.Instance.GetCellType(second.x, second.y));
            Assert.Equal(50, ValueManager.Instance.GetValue(0));
        }

        [Fact]
        public void AShotHurtsTheEnemyPastAnAllyAndAHealersShotHealsTheAllyPastTheEnemy()
        {
            Shell shell = Play.Game();
            // The pool's first child serves as the soldier pool and its third as the healer pool;
            // a landed projectile is expected to move under the pool it was given and deactivate.
            Transform pools = GameObject.FindGameObjectWithTag("ProjectilePool").transform;
            SoldierAI enemy = Play.Spawn<SoldierAI>(UnitSelection.Instance.AlienFlock, 6, 6);
            SoldierAI ally = Play.Spawn<SoldierAI>(UnitSelection.Instance.SoldierFlock, 6, 9);
            // Stopped units keep their cells, so the shot's path is fixed; two frames let them
            // settle before firing.
            enemy.StopUnit();
            ally.StopUnit();
            shell.Execute("frames 2");

            GameObject bullet = new GameObject("Bullet");
            Projectile shot = bullet.AddComponent<Projectile>();
            GameObject soldierPool = pools.GetChild(0).gameObject;
            shot.Initialize(30, new Vector3(60, 1.5f, 100), enemy.transform.position + new Vector3(0, 2, 0), null, 11, soldierPool);
            shell.Execute("wait 1");
            // The enemy drops from 100 to 70, the 30 given first, while the ally it passed stays
            // whole.
            Assert.Equal(70, enemy.Health);
            Assert.Equal(100, ally.Health);
            Assert.Equal(soldierPool.transform, bullet.transform.parent);
            Assert.False(bullet.activeSelf);

            // Taking the ally to 50 makes the heal of 20 show as 70; the bullet is detached and
            // reactivated so the same object can fly again.
            ally.Hurt(50);
            GameObject healerPool = pools.GetChild(2).gameObject;
            bullet.transform.SetParent(null);
            bullet.SetActive(true);
            shot.Initialize(20, new Vector3(60, 1.5f, 50), ally.transform.position + new Vector3(0, 2, 0), null, 11, healerPool);
            shell.Execute("wait 1");
            Assert.Equal(70, ally.Health);
            Assert.Equal(70, enemy.Health);
            Assert.Equal(healerPool.transform, bullet.transform.parent);
        }

        [Fact]
        public void TheFinalWavesLastEnemyDyingWinsAndTheBaseDyingLoses()
        {
            // One wave with a single soldier, so that soldier is the final wave's last enemy.
            WaveDatabase waves = new WaveDatabase();
            waves.Waves.Add(new Wave { Timer = 3, Splits = { new WaveStep { Timer = 0.2f, Enemies = { new WaveEnemy { Timer = 0.1f, Name = Enemies.SOLDIER } } } } });
            Shell shell = Play.Game(waves);
            // Polls in half-second steps, at most ten, until the soldier exists, then lets one
            // more second pass.
            for (int i = 0; i < 10 && GameController.Instance.CurrentEnemyCount == 0; i++) shell.Execute("wait 0.5");
            shell.Execute("wait 1");
            Assert.Equal(1, GameController.Instance.CurrentEnemyCount);
            Assert.Equal("Game", shell.Execute("scene").Trim());

            // Removing the enemy AI empties the final wave; two frames later EndGame is loaded
            // with State true.
            UnitSelection.Instance.DeleteEnemyAi();
            shell.Execute("frames 2");
            Assert.Equal("EndGame", shell.Execute("scene").Trim());
            Assert.True(EndGameState.Instance.State);

            // A fresh game on the calm default waves; the nexus hurt far past its life loads
            // EndGame with State false.
            shell = Play.Game();
            shell.Execute("wait 1");
            Assert.Equal("Game", shell.Execute("scene").Trim());
            UnitManager.nexus.Hurt(1000000);
            shell.Execute("frames 2");
            Assert.Equal("EndGame", shell.Execute("scene").Trim());
            Assert.False(EndGameState.Instance.State);
        }
    }
}
