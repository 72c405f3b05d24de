using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The four prototype scenes, each run as a player would.</summary>
    public class Prototypes
    {
        /// <summary>Runs frames until the projectile in flight is gone: it was last seen within one
        /// frame's flight (60 units a second) of the point.</summary>
        private static void Lands(Shell shell, Vector3 point)
        {
            Transform shot = GameObject.Find("Projectile(Clone)").transform;
            Vector3 last = shot.position;
            for (int i = 0; i < 100 && shot != null; i++)
            {
                last = shot.position;
                shell.Execute("frames 1");
            }
            Assert.True(shot == null);
            Assert.True(Vector3.Distance(last, point) <= 1.21f, last.ToString());
        }

        [Fact]
        public void ProjTestFiresAtTheClickedPointAndSpaceRaisesTheAim()
        {
            Shell shell = new Shell();
            shell.Start("ProjTest");
            // The camera is at (0, 50, 0), 30 units to 540 pixels: pixel (1140, 720) is (10, 0, 10).
            shell.Execute("mouse left 1140 720");
            Assert.Equal(new Vector3(10, 0, 10), GameObject.Find("Marker(Clone)").transform.position);
            Lands(shell, new Vector3(10, 0, 10));

            shell.Execute("key Space");
            shell.Execute("mouse left 960 540");
            Lands(shell, new Vector3(0, 5, 0));
        }

        [Fact]
        public void FlockTestAgentsSpreadOutAndFollowARightClick()
        {
            Shell shell = new Shell();
            shell.Start("FlockTest");
            List<Transform> agents = Object.FindObjectOfType<FlockTemp>().Flock.agents.ConvertAll(a => a.transform);
            float Closest() { return agents.Min(a => agents.Where(b => b != a).Min(b => Vector3.Distance(a.position, b.position))); }
            Assert.True(Closest() < 1.5f);
            shell.Execute("wait 3");
            Assert.True(Closest() > 2);

            shell.Execute("mouse right 1500 540");
            shell.Execute("wait 15");
            Vector3 centre = agents.Aggregate(Vector3.zero, (sum, a) => sum + a.position) / agents.Count;
            Assert.True(Vector3.Distance(centre, new Vector3(30, 0, 0)) < 3, centre.ToString());
            Assert.True(Closest() > 2);
        }

        [Fact]
        public void GridGenerationDrawsAPathFromPortalToStartOnEscape()
        {
            Shell shell = new Shell();
            shell.Start("GridGeneration");
            Assert.Empty(shell.Execute("map").Trim());
            shell.Execute("key Escape");
            string[] rows = shell.Execute("map").TrimEnd().Split('\n').Select(r => r.TrimEnd('\r')).ToArray();

            // From the portal over the path and the cells the two cover, the start is reached.
            int width = rows[0].Length;
            int portal = string.Concat(rows).IndexOf('P');
            HashSet<int> seen = new HashSet<int> { portal };
            Queue<int> next = new Queue<int>(seen);
            bool reached = false;
            while (next.Count > 0 && !reached)
            {
                int at = next.Dequeue();
                reached = rows[at / width][at % width] == 'B';
                foreach (int to in new[] { at - width, at + width, at % width > 0 ? at - 1 : -1, at % width < width - 1 ? at + 1 : -1 })
                    if (to >= 0 && to < width * rows.Length && "HPpBb".IndexOf(rows[to / width][to % width]) >= 0 && seen.Add(to)) next.Enqueue(to);
            }
            Assert.True(reached);

            shell.Execute("key Escape");
            Assert.Equal(string.Join("\n", rows), shell.Execute("map").TrimEnd().Replace("\r", ""));
            Assert.Equal(1, global::GridGeneration.Instance.transform.childCount);
        }

        [Fact]
        public void DefensesAndTheOldRobotShootEachOtherUntilDeathAtZeroLife()
        {
            Shell shell = new Shell();
            shell.Start("Defenses");
            // The robot's range finds the EMP mine first and takes its 20 life in two shots of 10.
            for (int i = 0; i < 20 && Object.FindObjectOfType<EMP>().GetState() != Defense.DefensesState.Dead; i++) shell.Execute("wait 0.5");
            Assert.Equal("EMP EMP.life = 0", shell.Execute("get EMP EMP.life").Trim());

            // Further on, the minigun and the flamethrower detect it; it kills the minigun and dies.
            Minigun minigun = Object.FindObjectOfType<Minigun>();
            Mecha_T robot = Object.FindObjectOfType<Mecha_T>();
            for (int i = 0; i < 30 && robot != null; i++) shell.Execute("wait 0.5");
            Assert.True(robot == null);
            Assert.True(minigun == null);
            Assert.NotNull(Object.FindObjectOfType<FlameThrower>());
        }
    }
}
