using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>The units' prefabs in the flocks' order: the player's soldier, healer, mecha and
        /// worker, then the enemies' soldier (the alien), healer and mecha.</summary>
        private static GameObject[] unitPrefabs;
        private static FlockBehavior flockBehavior;

        private static GameObject[] UnitPrefabs()
        {
            if (unitPrefabs != null && unitPrefabs[0] != null) return unitPrefabs;
            int allies = LayerMask.NameToLayer("Units"), enemies = LayerMask.NameToLayer("Enemies");
            unitPrefabs = new GameObject[7];
            for (int side = 0; side < 2; side++)
            {
                int layer = side == 0 ? allies : enemies;
                EntityAI.Side team = side == 0 ? EntityAI.Side.Ally : EntityAI.Side.Enemy;
                string prefix = side == 0 ? "" : "Enemy";
                unitPrefabs[side * 4] = Make.Prefab(() => Unit<SoldierAI>(side == 0 ? "Soldier" : "Alien", team, layer, 100, 10, 8, 0.5f, 1.5f,
                    side == 0 ? SoundsName.HumainShoot_Battle : SoundsName.AlienShoot_Battle, side == 0 ? SoundsName.HumainDeath_Battle : SoundsName.AlienDeath_Battle));
                unitPrefabs[side * 4 + 1] = Make.Prefab(() => Unit<HealerAI>(prefix + "Healer", team, layer, 80, 15, 6, 0.5f, 2f,
                    SoundsName.HealerHeal_Battle, side == 0 ? SoundsName.HumainDeath_Battle : SoundsName.AlienDeath_Battle));
                unitPrefabs[side * 4 + 2] = Make.Prefab(() => Unit<MechaAI>(prefix + "Mecha", team, layer, 400, 30, 10, 1f, 2f,
                    SoundsName.RobotShoot_Battle, SoundsName.MechaDeath_Battle));
            }
            unitPrefabs[3] = Make.Prefab(Worker);
            return unitPrefabs;
        }

        /// <summary>A unit's body: its capsule from the ground up, its flocking agent, a selection
        /// circle, a model whose animator holds the clips' events, a renderer with its material and
        /// a life bar (kept active: the unit finds it, then hides it).</summary>
        private static GameObject UnitBody(string name, int layer)
        {
            GameObject go = Make.Obj(name);
            go.layer = layer;
            go.AddComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
            go.AddComponent<NavMeshAgent>();
            go.AddComponent<FlockAgent>();
            Make.Obj("Model", go.transform).AddComponent<Animator>();
            Body(go, name);
            LifeBar(go);
            GameObject selection = Make.Obj("Selection", go.transform);
            selection.SetActive(false);
            Make.Obj("Shadow", go.transform);
            return go;
        }

        /// <summary>A fighting unit: its stats, its weapon and shot, and the "Attack" clip that
        /// shoots after the weapon's delay and finishes after its reload, looping while it attacks.</summary>
        private static GameObject Unit<T>(string name, EntityAI.Side side, int layer, float health, float atk, float range,
            float delay, float reload, SoundsName attack, SoundsName death) where T : UnitAI
        {
            GameObject go = UnitBody(name, layer);
            AttackClip(go.transform.Find("Model").gameObject, delay, reload);
            GameObject anchor = Make.Obj("WeaponAnchor", go.transform);
            anchor.transform.localPosition = new Vector3(0, 1.5f, 0.5f);
            GameObject shot = Shot(name);
            T unit = Make.Add<T>(go, ("CurrentSide", side), ("DetectionRange", 40f), ("DelayBetweenRaycast", 0.5f), ("NotifyAlliesDistance", 15f),
                ("Health", health), ("Atk", atk), ("AtkRange", range), ("AtkSpd", 1f), ("WeaponDelay", delay), ("WeaponReload", reload),
                ("DeathDelay", 2f), ("SelectGo", go.transform.Find("Selection").gameObject), ("Proj", shot), ("WeaponAnchor", anchor.transform),
                ("WallLayerMask", (LayerMask)(1 << LayerMask.NameToLayer("Walls"))), ("EntityRenderer", go.transform.Find("Body").GetComponent<Renderer>()),
                ("Shadow", go.transform.Find("Shadow").gameObject), ("AttackSound", attack), ("DeathSound", death), ("UpdateTargetPosition", 0.5f));
            return go;
        }

        /// <summary>A renderer with its own material, as the dying dissolve needs.</summary>
        private static MeshRenderer Body(GameObject go, string name)
        {
            MeshRenderer body = Make.Obj("Body", go.transform).AddComponent<MeshRenderer>();
            body.material = new Material((Shader)null) { name = name + "Material" };
            return body;
        }

        /// <summary>The life bar, kept active: the unit or turret finds it, then hides it.</summary>
        private static void LifeBar(GameObject go)
        {
            GameObject bar = Make.Obj("HealthBar", go.transform);
            Make.Add<HealthBar>(bar, ("fill", Make.Obj("Fill", bar.transform).AddComponent<Image>()));
        }

        /// <summary>The model's "Attack" clip: it shoots after the weapon's delay and finishes after
        /// its reload, looping while the attack goes on; its events reach the AI above.</summary>
        private static void AttackClip(GameObject model, float delay, float reload)
        {
            model.AddComponent<AnimatorEventHelper>();
            Animator animator = model.GetComponent<Animator>();
            animator.AddClipEvent("Attack", delay, "Shoot", delay + reload);
            animator.AddClipEvent("Attack", delay + reload, "FinishShoot");
        }

        /// <summary>The prefab of a weapon's shot.</summary>
        private static GameObject Shot(string name)
        {
            return Make.Prefab(() => { GameObject bullet = Make.Obj(name + "Shot"); bullet.AddComponent<Projectile>(); return bullet; });
        }

        /// <summary>The worker: no weapon, it repairs the rooms it stands in.</summary>
        private static GameObject Worker()
        {
            GameObject go = UnitBody("Worker", LayerMask.NameToLayer("Units"));
            Make.Add<WorkerAI>(go, ("NotifyAlliesDistance", 15f), ("Health", 60f), ("DeathDelay", 2f),
                ("SelectGo", go.transform.Find("Selection").gameObject), ("WallLayerMask", (LayerMask)(1 << LayerMask.NameToLayer("Walls"))),
                ("Shadow", go.transform.Find("Shadow").gameObject));
            return go;
        }

        /// <summary>The orders to the player's units: the drag box and its visual, the right click's
        /// marker, and the ground under the whole map that the clicks meet (tagged "Ground", on the
        /// floor layer; its top at y 0).</summary>
        private static void UnitOrders(Camera cam, Transform canvas)
        {
            Vector2Int size = Object.FindObjectOfType<Grid>().GetGridSize();
            Ground(LayerMask.NameToLayer("Floor"), new Vector3((size.x - 1) * CellScale / 2f, 0, (size.y - 1) * CellScale / 2f),
                size.x * CellScale, size.y * CellScale);

            GameObject box = Make.Ui("SelectionBox", canvas);
            box.AddComponent<Image>();
            Make.Add<Sandbox.Teldavik.Scripts.DrawBox>(Make.Obj("DrawBox"), ("BoxVisual", (RectTransform)box.transform), ("Cam", cam));
            GameObject marker = Make.Obj("RightClick");
            marker.SetActive(false);
            Make.Add<UnitManager>(Make.Obj("UnitManager"), ("RightClick", marker));
        }

        /// <summary>How every flock moves: toward its destination, away from its neighbours.</summary>
        private static FlockBehavior FlockBehavior()
        {
            if (flockBehavior != null) return flockBehavior;
            CompositeBehavior composite = ScriptableObject.CreateInstance<CompositeBehavior>();
            AvoidanceBehavior avoidance = ScriptableObject.CreateInstance<AvoidanceBehavior>();
            Make.Set(avoidance, "AgentSmoothTime", 0.5f);
            Make.Set(composite, "Behaviors", new FlockBehavior[] { ScriptableObject.CreateInstance<DestinationBehavior>(), avoidance });
            Make.Set(composite, "Weights", new[] { 1f, 1f });
            return flockBehavior = composite;
        }
    }
}
