using System.Globalization;
using System.Reflection;
using Host;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Building, shots and the end of a game, in the Game scene.</summary>
    public class Combat
    {
        private const int GatherRoomId = 4;

        private static Shell LoadedGame(System.Action beforeLoading = null)
        {
            Shell shell = new Shell();
            shell.Start("Game");
            beforeLoading?.Invoke();
            for (int i = 0; i < 20 && Grid.Instance.canLoad; i++) shell.Execute("wait 0.5");
            Assert.False(Grid.Instance.canLoad);
            return shell;
        }

        /// <summary>A left click on the screen pixel above a cell (the camera looks straight down).</summary>
        private static void ClickCell(Shell shell, Vector2Int cell)
        {
            Camera cam = Camera.main;
            float k = cam.orthographicSize / 540f, scale = Grid.Instance.GetGridScale();
            float sx = 960 + (cell.x * scale - cam.transform.position.x) / k;
            float sy = 540 + (cell.y * scale - cam.transform.position.z) / k;
            shell.Execute(string.Format(CultureInfo.InvariantCulture, "mouse 0 {0} {1}", sx, sy));
        }

        /// <summary>A cell whose 3x3 block is all stone, deposit or bonus zone, away from other picks.</summary>
        private static Vector2Int FreeCell(params Vector2Int[] taken)
        {
            Vector2Int size = Grid.Instance.GetGridSize();
            for (int x = 1; x < size.x - 1; x++)
                for (int y = 1; y < size.y - 1; y++)
                {
                    bool free = System.Array.TrueForAll(taken, t => Mathf.Abs(t.x - x) > 2 || Mathf.Abs(t.y - y) > 2);
                    for (int dx = -1; dx <= 1 && free; dx++)
                        for (int dy = -1; dy <= 1 && free; dy++)
                            free = Grid.Instance.GetCellType(x + dx, y + dy) <= CellType.AdjCrystaline;
                    if (free) return new Vector2Int(x, y);
                }
            throw new System.Exception("no free cell");
        }

        /// <summary>A serialized private field, read, or set when a value is given.</summary>
        private static T Field<T>(object target, string name, object value = null)
        {
            FieldInfo f = null;
            for (System.Type t = target.GetType(); f == null; t = t.BaseType) f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (value != null) f.SetValue(target, value);
            return (T)f.GetValue(target);
        }

        [Fact]
        public void PlacementIsRefusedWhenUnaffordableWhenTheTabIsFullAndOnATakenCell()
        {
            Shell shell = LoadedGame();
            GameController game = GameController.Instance;
            foreach (Room asset in Field<Room[]>(game, "rooms"))
                if (asset.roomId == GatherRoomId) asset.cost = new[] { 100, 0 };
            Vector2Int first = FreeCell();
            Vector2Int second = FreeCell(first);
            int tab = GatherRoomId - 3;
            int built = game.GetBuildCurrentTab()[tab];
            shell.Execute("set GameController GameController.Id_TypeRoom " + GatherRoomId);

            ValueManager.Instance.SetValue(99, 0);
            ClickCell(shell, first);
            Assert.NotEqual(CellType.GatherRoom, Grid.Instance.GetCellType(first.x, first.y));
            Assert.Equal(99, ValueManager.Instance.GetValue(0));

            ValueManager.Instance.SetValue(250, 0);
            ClickCell(shell, first);
            Assert.Equal(CellType.GatherRoom, Grid.Instance.GetCellType(first.x, first.y));
            Assert.Equal(built + 1, game.GetBuildCurrentTab()[tab]);

            ClickCell(shell, first);
            Assert.Equal(150, ValueManager.Instance.GetValue(0));
            Assert.Equal(built + 1, game.GetBuildCurrentTab()[tab]);

            game.GetBuildMaxTab()[tab] = built + 1;
            ClickCell(shell, second);
            Assert.NotEqual(CellType.GatherRoom, Grid.Instance.GetCellType(second.x, second.y));
            Assert.Equal(150, ValueManager.Instance.GetValue(0));

            game.UpgradeBuildTabValue(tab, 1);
            ClickCell(shell, second);
            Assert.Equal(CellType.GatherRoom, Grid.Instance.GetCellType(second.x, second.y));
            Assert.Equal(50, ValueManager.Instance.GetValue(0));
        }

        /// <summary>A soldier, its body from the ground to 2 units up; in the scene it stands still
        /// (no target search).</summary>
        private static SoldierAI Soldier(EntityAI.Side side, int layer, Vector3 position, bool inScene = true)
        {
            GameObject go = new GameObject(side.ToString());
            go.SetActive(false);
            go.layer = layer;
            go.transform.position = position;
            go.AddComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
            go.AddComponent<NavMeshAgent>();
            go.AddComponent<FlockAgent>();
            MeshRenderer body = go.AddComponent<MeshRenderer>();
            body.material = new Material((Shader)null);
            GameObject bar = new GameObject("HealthBar");
            bar.transform.SetParent(go.transform);
            Field<Image>(bar.AddComponent<HealthBar>(), "fill", bar.AddComponent<Image>());
            SoldierAI soldier = go.AddComponent<SoldierAI>();
            soldier.CurrentSide = side;
            soldier.Health = 100;
            Field<Renderer>(soldier, "EntityRenderer", body);
            go.SetActive(true);
            if (inScene) soldier.StopUnit();
            return soldier;
        }

        [Fact]
        public void AShotHurtsTheEnemyPastAnAllyAndAHealersShotHealsTheAllyPastTheEnemy()
        {
            Shell shell = LoadedGame();
            Transform pools = GameObject.FindGameObjectWithTag("ProjectilePool").transform;
            SoldierAI enemy = Soldier(EntityAI.Side.Enemy, 9, new Vector3(60, 0, 60));
            SoldierAI ally = Soldier(EntityAI.Side.Ally, 11, new Vector3(60, 0, 90));
            shell.Execute("frames 2");

            GameObject bullet = new GameObject("Bullet");
            Projectile shot = bullet.AddComponent<Projectile>();
            GameObject soldierPool = pools.GetChild(0).gameObject;
            shot.Initialize(30, new Vector3(60, 1.5f, 100), enemy.transform.position + new Vector3(0, 2, 0), null, 11, soldierPool);
            shell.Execute("wait 1");
            Assert.Equal(70, enemy.Health);
            Assert.Equal(100, ally.Health);
            Assert.Equal(soldierPool.transform, bullet.transform.parent);
            Assert.False(bullet.activeSelf);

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
            WaveDatabase waves = new WaveDatabase();
            waves.Waves.Add(new Wave { Timer = 3, Splits = { new WaveStep { Timer = 0.2f, Enemies = { new WaveEnemy { Timer = 0.1f, Name = Enemies.SOLDIER } } } } });
            Shell shell = LoadedGame(() => typeof(GameController).Assembly.GetType("WaveManager").GetProperty("Data").SetValue(null, waves));
            Enter_Door door = Object.FindObjectOfType<Enter_Door>();
            if (Field<GameObject[]>(door, "prefab").Length == 0)
            {
                GameObject alien = Runtime.Prefab(() => Soldier(EntityAI.Side.Enemy, 9, Vector3.zero, false).gameObject);
                Field<GameObject[]>(door, "prefab", new[] { alien, alien, alien });
            }
            for (int i = 0; i < 10 && GameController.Instance.CurrentEnemyCount == 0; i++) shell.Execute("wait 0.5");
            shell.Execute("wait 1");
            Assert.Equal(1, GameController.Instance.CurrentEnemyCount);
            Assert.Equal("Game", shell.Execute("scene").Trim());

            UnitSelection.Instance.DeleteEnemyAi();
            shell.Execute("frames 2");
            Assert.Equal("EndGame", shell.Execute("scene").Trim());
            Assert.True(EndGameState.Instance.State);

            shell = LoadedGame();
            shell.Execute("wait 1");
            Assert.Equal("Game", shell.Execute("scene").Trim());
            UnitManager.nexus.Hurt(1000000);
            shell.Execute("frames 2");
            Assert.Equal("EndGame", shell.Execute("scene").Trim());
            Assert.False(EndGameState.Instance.State);
        }
    }
}
