using System.Globalization;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>What the tests of the Game scene share: a streamed-in game, the screen pixel of a
    /// cell, units made by their flocks, serialized fields.</summary>
    internal static class Play
    {
        /// <summary>The Game scene streamed in with these waves (by default one far away, so the
        /// game goes on without enemies).</summary>
        internal static Shell Game(WaveDatabase waves = null)
        {
            Shell shell = new Shell();
            shell.Start("Game");
            // Set after the scene's GameManager loaded the official waves, before the portal starts.
            WaveManager.Data = waves ?? Calm();
            shell.Execute("frames 100");
            Assert.False(Grid.Instance.canLoad);
            return shell;
        }

        internal static WaveDatabase Calm()
        {
            WaveDatabase waves = new WaveDatabase();
            waves.Waves.Add(new Wave { Timer = 600, Splits = { Split(1, Enemies.SOLDIER) } });
            return waves;
        }

        internal static WaveStep Split(float timer, params Enemies[] enemies)
        {
            WaveStep step = new WaveStep { Timer = timer };
            foreach (Enemies enemy in enemies) step.Enemies.Add(new WaveEnemy { Timer = 0.2f, Name = enemy });
            return step;
        }

        /// <summary>The screen pixel above a cell (the camera looks straight down), as "x y".</summary>
        internal static string Pixel(float x, float y)
        {
            Camera cam = Camera.main;
            float k = cam.orthographicSize / 540f, scale = Grid.Instance.GetGridScale();
            return string.Format(CultureInfo.InvariantCulture, "{0} {1}",
                960 + (x * scale - cam.transform.position.x) / k, 540 + (y * scale - cam.transform.position.z) / k);
        }

        /// <summary>A left click over a cell.</summary>
        internal static string Click(Shell shell, float x, float y) { return shell.Execute("mouse 0 " + Pixel(x, y)); }

        /// <summary>A room placed as the player places one: its button, R to turn it, a click on its
        /// cell, a right click to stop placing; its power comes the next frame.</summary>
        internal static T PlaceRoom<T>(Shell shell, string button, int x, int y, int turns) where T : Component
        {
            shell.Execute("click " + button);
            for (int i = 0; i < turns; i++) shell.Execute("key R");
            Play.Click(shell, x, y);
            shell.Execute("mouse 1 " + Play.Pixel(x, y));
            return SaveRoomManager.Instance.gm.FindLast(r => r != null).GetComponent<T>();
        }

        /// <summary>A power cut at a cell, as EventManager makes one, or its end.</summary>
        internal static void Power(int x, int y, bool on)
        {
            Grid.Instance.SetStateElectricity(x, y, on);
            ElectricityManager.Instance.EditElecGrid(x, y, on);
            ElectricityManager.Instance.ConnectedRoom();
        }

        /// <summary>A 3x3 block of plain stone around a cell, then that cell a deposit or zone of
        /// that value (before a room is built on it).</summary>
        internal static void Deposit(int x, int y, int dx, int dy, CellType type, float value)
        {
            Cell[,] cells = Field<Cell[,]>(Grid.Instance, "grid");
            for (int i = -1; i <= 1; i++)
                for (int j = -1; j <= 1; j++) cells[x + i, y + j].cellType = CellType.Stone;
            cells[x + dx, y + dy].cellType = type;
            cells[x + dx, y + dy].bonusRessources = value;
        }

        /// <summary>A unit of the flock's own prefab, placed at a cell.</summary>
        internal static T Spawn<T>(Flock flock, float x, float y) where T : Component
        {
            float scale = Grid.Instance.GetGridScale();
            return flock.InstantiateFlockAgent(Field<GameObject>(flock, "AgentGo"), new Vector3(x * scale, 0, y * scale)).GetComponent<T>();
        }

        /// <summary>The scrap one production tick adds (0 when none comes within 60 frames).</summary>
        internal static int Yield(Shell shell)
        {
            int before = ValueManager.Instance.GetValue(0);
            for (int i = 0; i < 60 && ValueManager.Instance.GetValue(0) == before; i++) shell.Execute("frames 1");
            return ValueManager.Instance.GetValue(0) - before;
        }

        /// <summary>The text of an active object.</summary>
        internal static string Text(string name) { return GameObject.Find(name).GetComponent<TMPro.TMP_Text>().text; }

        /// <summary>A serialized private field, read, or set when a value is given.</summary>
        internal static T Field<T>(object target, string name, object value = null)
        {
            FieldInfo f = null;
            for (System.Type t = target.GetType(); f == null; t = t.BaseType) f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (value != null) f.SetValue(target, value);
            return (T)f.GetValue(target);
        }
    }
}
