using Proj;
using UnityEngine;
using UnityEngine.AI;

namespace Host
{
    public static partial class Scenes
    {
        private static GameObject projectile, projMarker, flockWorker, gridHolder, gridCell, bullet, flame;

        #region Shared

        /// <summary>A camera looking down from 50 units over 60 by 106 units of ground.</summary>
        private static Camera PrototypeCamera()
        {
            Camera cam = MainCamera();
            cam.transform.position = new Vector3(0, 50, 0);
            cam.orthographicSize = 30;
            return cam;
        }

        /// <summary>The ground (tagged "Ground"), its top at height 0, around a point.</summary>
        private static GameObject Ground(int layer = 0, Vector3 centre = default, float width = 200, float depth = 200)
        {
            GameObject ground = Make.Obj("Ground");
            ground.tag = "Ground";
            ground.layer = layer;
            ground.transform.position = centre;
            BoxCollider box = ground.AddComponent<BoxCollider>();
            box.size = new Vector3(width, 1, depth);
            box.center = new Vector3(0, -0.5f, 0);
            return ground;
        }

        #endregion

        /// <summary>"ProjTest": a left click fires a projectile from Origin at the clicked ground and
        /// leaves a marker there; Space raises the aim.</summary>
        private static void ProjTest()
        {
            if (projectile == null)
            {
                projectile = Make.Prefab(() => Make.Obj("Projectile", null, typeof(Projectile)));
                projMarker = Make.Prefab(() => Make.Obj("Marker"));
            }
            PrototypeCamera();
            Ground();
            GameObject origin = Make.Obj("Origin");
            origin.transform.position = new Vector3(0, 2, -20);
            Make.Add<ProjTest>(Make.Obj("ProjTest"), ("Proj", projectile), ("Origin", origin), ("TargetGO", projMarker));
        }

        /// <summary>"FlockTest": FlockTemp spawns ten workers into its flock (destination and avoidance
        /// behaviours); a right click on the ground (layer 14) sends them there. The agents register
        /// with a UnitSelection, which the Flock asks for neighbours.</summary>
        private static void FlockTest()
        {
            if (flockWorker == null) flockWorker = Make.Prefab(FlockWorker);
            if (GameManager.Instance == null) GameManagerObject(null);
            Camera cam = PrototypeCamera();
            Events();
            GameObject canvas = UiCanvas();
            GameObject loading = Make.Ui("LoadingScreen", canvas.transform);
            loading.SetActive(false);
            Make.Add<UnitSelection>(Make.Obj("UnitSelection"), ("UnitAllyLayer", (LayerMask)(1 << LayerMask.NameToLayer("Units"))), ("Cam", cam),
                ("canvas", canvas.GetComponent<Canvas>()), ("chargingPanel", loading));
            Ground(14);

            AvoidanceBehavior avoidance = ScriptableObject.CreateInstance<AvoidanceBehavior>();
            Make.Set(avoidance, "AgentSmoothTime", 0.02f);
            CompositeBehavior behavior = ScriptableObject.CreateInstance<CompositeBehavior>();
            Make.Set(behavior, "Behaviors", new FlockBehavior[] { ScriptableObject.CreateInstance<DestinationBehavior>(), avoidance });
            Make.Set(behavior, "Weights", new[] { 1f, 1f });
            GameObject go = Make.Obj("FlockTemp");
            Flock flock = Make.Add<Flock>(Make.Obj("WorkerFlock", go.transform), ("AgentName", "Worker"), ("Behavior", behavior), ("AgentGo", flockWorker),
                ("DriveFactor", 10f), ("MaxSpeed", 5f), ("NeighborRadius", 1.5f), ("IsAllyFlock", true));
            Make.Add<FlockTemp>(go, ("Flock", flock), ("Agent", flockWorker), ("Nb", 10));
        }

        /// <summary>A worker as a flock agent: its body, its navigation agent, its AI.</summary>
        private static GameObject FlockWorker()
        {
            GameObject go = Make.Obj("Worker", null, typeof(CapsuleCollider), typeof(NavMeshAgent), typeof(FlockAgent), typeof(WorkerAI));
            go.layer = LayerMask.NameToLayer("Units");
            return go;
        }

        /// <summary>"GridGeneration": the prototype map of 100 by 100 cells of 10 units, its start and
        /// portal written through Build (ids 0 and 1); Escape redraws it.</summary>
        private static void GridGeneration()
        {
            if (gridHolder == null)
            {
                gridHolder = Make.Prefab(() => Make.Obj("Grid"));
                gridCell = Make.Prefab(() =>
                {
                    GameObject cell = Make.Obj("Cell", null, typeof(MeshRenderer));
                    cell.AddComponent<BoxCollider>().size = new Vector3(10, 10, 10);
                    return cell;
                });
            }
            if (roomAssets == null) roomAssets = RoomAssets();
            Make.Add<Build>(Make.Obj("Build"), ("rooms", roomAssets));
            Make.Add<global::GridGeneration>(Make.Obj("GridGeneration"), ("prefab", new[] { gridHolder, gridCell }),
                ("materials", Materials("Cell", System.Enum.GetValues(typeof(CellTypeGeneration)).Length)), ("size", 100), ("scaleRoom", 10));
        }

        /// <summary>"Defenses": the old robot walks its route past an EMP mine, then between a minigun
        /// and a flamethrower; its range finds the defenses, their detection finds it, and they shoot
        /// each other.</summary>
        private static void Defenses()
        {
            if (bullet == null)
            {
                bullet = Make.Prefab(() => Make.Obj("Bullet"));
                flame = Make.Prefab(() => Make.Obj("Flame"));
            }

            Transform[] route = new Transform[3];
            for (int i = 0; i < route.Length; i++)
            {
                route[i] = Make.Obj("Route_" + i).transform;
                route[i].position = new Vector3(-30 + 30 * i, 1, 0);
            }
            GameObject robot = Body("Mecha_T", "Enemies", LayerMask.NameToLayer("Enemies"), route[0].position);
            robot.AddComponent<NavMeshAgent>();
            Mecha_T mecha = Make.Add<Mecha_T>(robot, ("canon", Canon(robot)), ("route", route));
            GameObject range = Make.Obj("TargetRange", robot.transform);
            SphereCollider sphere = range.AddComponent<SphereCollider>();
            sphere.isTrigger = true;
            sphere.radius = 10;
            Make.Add<TargetRange>(range, ("enemy", mecha));

            Defense<EMP>("EMP", new Vector3(-15, 1, 5), "empUpgrade", TrapLevel(2, 20, 4, 5, 1f), false);
            Defense<Minigun>("Minigun", new Vector3(0, 1, 8), "minigunUpgrade", TrapLevel(0, 20, 12, 5, 1f), true);
            Defense<FlameThrower>("FlameThrower", new Vector3(0, 1, -8), "flamethrowerUpgrade", TrapLevel(1, 20, 10, 1, 0.25f), true);
        }

        /// <summary>A fighter's body: a 2-unit box around its pivot, tagged for the shots and the
        /// detections.</summary>
        private static GameObject Body(string name, string tag, int layer, Vector3 position)
        {
            GameObject go = Make.Obj(name);
            go.tag = tag;
            go.layer = layer;
            go.transform.position = position;
            go.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
            return go;
        }

        /// <summary>The canon, at its owner's pivot: shots start inside the owner's own body.</summary>
        private static GameObject Canon(GameObject owner)
        {
            GameObject canon = Make.Obj("Canon", owner.transform);
            Make.Add<Fire>(canon, ("shotVisuals", new[] { bullet, flame }));
            return canon;
        }

        /// <summary>A defense on the player's layer with its detection sphere (the level's range)
        /// and, for a turret, its canon.</summary>
        private static void Defense<T>(string name, Vector3 position, string levels, Trap level, bool turret) where T : Defense
        {
            GameObject go = Body(name, "Defenses", LayerMask.NameToLayer("Units"), position);
            T defense = go.AddComponent<T>();
            Make.Set(defense, levels, new[] { level });
            if (turret) Make.Set(defense, "canon", Canon(go));
            GameObject detection = Make.Obj("Detection", go.transform);
            detection.AddComponent<SphereCollider>().isTrigger = true;
            Make.Set(defense, "targetDetec", Make.Add<TargetDetection>(detection, ("defense", defense)));
        }

        private static Trap TrapLevel(int id, int life, int range, int damage, float cooldown)
        {
            Trap trap = ScriptableObject.CreateInstance<Trap>();
            trap.name = "Trap_" + id + "_0";
            trap.trapId = id;
            trap.life = life;
            trap.range = range;
            trap.damage = damage;
            trap.cooldown = cooldown;
            return trap;
        }
    }
}
