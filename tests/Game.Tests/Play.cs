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

        /// <summary>A unit of the flock's own prefab, placed at a cell.</summary>
        internal static T Spawn<T>(Flock flock, float x, float y) where T : Component
        {
            float scale = Grid.Instance.GetGridScale();
            return flock.InstantiateFlockAgent(Field<GameObject>(flock, "AgentGo"), new Vector3(x * scale, 0, y * scale)).GetComponent<T>();
        }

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
