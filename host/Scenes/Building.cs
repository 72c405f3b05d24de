using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>Build ids (2 corridor, then the room kinds) and trap types (1 EMP, 2
        /// flamethrower, 3 minigun) of the build menu, with their button names.</summary>
        private static readonly string[] RoomButtons = { "", "", "Corridor", "Connector", "Gather", "Barrack", "MedicCenter", "MechaFactory", "Research", "Quarters", "Workshop" };
        private static readonly string[] TrapButtons = { "", "EMP", "FlameThrower", "Minigun" };
        /// <summary>What a room (by build id) and a trap (by type) cost: scrap, crystalline.</summary>
        private static readonly int[][] RoomCosts = { null, null, new[] { 10, 0 }, new[] { 50, 0 }, new[] { 100, 0 }, new[] { 150, 20 }, new[] { 150, 50 },
            new[] { 200, 80 }, new[] { 150, 30 }, new[] { 100, 20 }, new[] { 120, 40 } };

        private static Trap[] trapAssets;
        private static GameObject[] trapPrefabs;

        #region Build menu

        /// <summary>The build menu: a button per room kind and trap choosing what a click places;
        /// research shows the locked ones (TierBuilding, in UpgradeType order from UnlockConnector).</summary>
        private static void BuildMenu(GameObject hud, GameController game, GameObject controller)
        {
            GameObject menu = Make.Ui("BuildMenu", hud.transform);
            Dictionary<string, GameObject> buttons = new Dictionary<string, GameObject>();
            for (int id = 2; id < RoomButtons.Length; id++)
            {
                int room = id;
                buttons[RoomButtons[id]] = Make.Button(RoomButtons[id], menu.transform, () => game.Id_TypeRoom = room, RoomButtons[id]).gameObject;
            }
            for (int type = 1; type < TrapButtons.Length; type++)
            {
                int trap = type;
                buttons[TrapButtons[type]] = Make.Button(TrapButtons[type], menu.transform, () => game.Id_TypeTrap = trap, TrapButtons[type]).gameObject;
            }
            Make.Add<TierBuilding>(controller, ("buildButtons", new[] { buttons["Connector"], buttons["Workshop"], buttons["MedicCenter"],
                buttons["MechaFactory"], buttons["Quarters"], buttons["EMP"], buttons["FlameThrower"], buttons["Minigun"] }));

            // A preview per room kind follows the cell under the pointer; its markers show where it
            // overlaps a room or a corridor.
            GameObject[] previews = new GameObject[roomAssets.Length];
            for (int id = 2; id < previews.Length; id++)
            {
                int cells = id == 2 ? 1 : 3;
                previews[id] = Make.Obj("Preview_" + RoomButtons[id], controller.transform);
                BoxCollider box = previews[id].AddComponent<BoxCollider>();
                box.isTrigger = true;
                box.size = new Vector3(cells * CellScale - 1, CellScale, cells * CellScale - 1);
                Make.Add<LockPlaceActive>(previews[id], ("child", new[] { Marker(previews[id], "OverRoom"), Marker(previews[id], "OverCorridor") }));
                previews[id].SetActive(false);
            }
            Make.Set(game, "roomPreviews", previews);
            Make.Set(game, "traps", TrapAssets());
            Make.Set(game, "trapPrefabs", TrapPrefabs());
        }

        #endregion

        #region Rooms

        /// <summary>A room's selection: its selectable box, its ring and its own buttons, shown while
        /// it is selected (CellStat, on a child: a trap tile's icon in the room is found first).</summary>
        private static GameObject RoomSelection(GameObject room, CellType type)
        {
            GameObject go = Make.Obj("RoomSelection", room.transform);
            go.layer = LayerMask.NameToLayer("Selectable");
            go.AddComponent<BoxCollider>().size = new Vector3(3 * CellScale, CellScale, 3 * CellScale);
            GameObject ui = Make.Ui("RoomUI", go.transform);
            Make.Add<CellStat>(go, ("id", type - CellType.ConnectorRoom + SelectId.Connector),
                ("visualSelection", new[] { Marker(go, "SelectionRing"), ui }));
            ui.SetActive(false);
            return ui;
        }

        /// <summary>The workshop's trap tiles, one in each corner.</summary>
        private static void TrapTiles(GameObject room)
        {
            GameObject aura = Marker(room, "TrapAura");
            Make.Add<LinkAura>(room, ("trapLinkAura", aura));
            for (int i = 0; i < 4; i++)
            {
                GameObject tile = Make.Obj("TrapTile_" + i, room.transform);
                tile.transform.localPosition = new Vector3(i % 2 == 0 ? -CellScale : CellScale, 0, i < 2 ? -CellScale : CellScale);
                tile.layer = LayerMask.NameToLayer("Selectable");
                BoxCollider box = tile.AddComponent<BoxCollider>();
                box.center = new Vector3(0, 6, 0);
                box.size = new Vector3(8, 0.5f, 8);
                GameObject icon = Make.Obj("TrapIcon", tile.transform);
                GameObject selected = Marker(icon, "Selected");
                IconSelection selection = Make.Add<IconSelection>(icon, ("visualSelection", selected));
                Make.Button("DeleteTrap", selected.transform, selection.Delete, "Delete");
                icon.SetActive(false);
                Make.Add<TrapGestion>(tile, ("parent", room), ("iconSelection", selection),
                    ("linkTrap", new[] { Marker(tile, "Free"), Marker(tile, "Cooling") }), ("plane", Make.Obj("Plane", tile.transform).AddComponent<MeshRenderer>()),
                    ("trap", TrapAssets()));
            }
        }

        #endregion

        #region Traps

        /// <summary>A level-1 asset per trap type: its stats, cost and a tile icon per faction.</summary>
        private static Trap[] TrapAssets()
        {
            if (trapAssets != null) return trapAssets;
            Trap Asset(int id, string name, int life, int range, int damage, float cooldown, AtkType type, int[] cost)
            {
                Trap trap = ScriptableObject.CreateInstance<Trap>();
                trap.name = name;
                trap.trapId = id; trap.level = 1; trap.life = life; trap.range = range; trap.damage = damage; trap.cooldown = cooldown;
                trap.atktype = type; trap.cost = cost; trap.icon = Materials(name + "Icon", 5);
                return trap;
            }
            return trapAssets = new[]
            {
                Asset(1, "EMP", 1, 20, 40, 1f, AtkType.AOE, new[] { 60, 20 }),
                Asset(2, "FlameThrower", 150, 40, 5, 0.3f, AtkType.Cone, new[] { 80, 20 }),
                Asset(3, "Minigun", 200, 50, 8, 0.7f, AtkType.Single, new[] { 100, 30 }),
            };
        }

        /// <summary>The placed traps, by type - 1: the EMP mine, the flamethrower and the minigun.</summary>
        private static GameObject[] TrapPrefabs()
        {
            if (trapPrefabs != null && trapPrefabs[0] != null) return trapPrefabs;
            return trapPrefabs = new[]
            {
                Make.Prefab(EmpMine),
                Make.Prefab(() => Turret<FlameThrowerAI>("FlameThrower", 40, 5, 0.1f, 0.2f, AtkType.Cone, SoundsName.FlameThrowerLoop_Battle)),
                Make.Prefab(() => Turret<MinigunAI>("Minigun", 50, 8, 0.2f, 0.5f, AtkType.Single, SoundsName.MinigunShoot_Battle)),
            };
        }

        /// <summary>The EMP mine: it explodes near enemies (its animator plays the explosion).</summary>
        private static GameObject EmpMine()
        {
            GameObject go = Make.Obj("EMP");
            Make.Obj("Model", go.transform).AddComponent<Animator>();
            Make.Add<EmpAI>(go, ("Damage", 40f), ("StunDuration", 3f), ("ExplosionDist", 20f), ("TriggerDist", 10f), ("ExplosionDelay", 1f),
                ("RaycastInterval", 0.25f), ("WallLayerMask", (LayerMask)(1 << LayerMask.NameToLayer("Walls"))), ("TypeAtk", AtkType.AOE),
                ("ExplosionMesh", Make.Obj("ExplosionMesh", go.transform)), ("ExplosionFx", Marker(go, "ExplosionFx")));
            return go;
        }

        /// <summary>A turret: its head turns to its target, its clip shoots and reloads as a unit's.
        /// Its range reaches the enemies that shoot its room from their own range.</summary>
        private static GameObject Turret<T>(string name, float range, float atk, float delay, float reload, AtkType type, SoundsName attack) where T : TrapAI
        {
            GameObject go = Make.Obj(name);
            go.AddComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
            GameObject head = Make.Obj("Head", go.transform);
            CanonTarget canon = head.AddComponent<CanonTarget>();
            GameObject anchor = Make.Obj("WeaponAnchor", head.transform);
            anchor.transform.localPosition = new Vector3(0, 2, 1);
            GameObject model = Make.Obj("Model", go.transform);
            model.AddComponent<Animator>();
            AttackClip(model, delay, reload);
            MeshRenderer body = Body(go, name);
            LifeBar(go);
            GameObject shot = Shot(name);
            Make.Add<T>(go, ("CurrentSide", EntityAI.Side.Ally), ("DetectionRange", range), ("DelayBetweenRaycast", 0.25f), ("Health", 150f),
                ("Atk", atk), ("AtkRange", range), ("AtkSpd", 1f), ("WeaponDelay", delay), ("WeaponReload", reload), ("DeathDelay", 1f),
                ("Proj", shot), ("WeaponAnchor", anchor.transform), ("WallLayerMask", (LayerMask)(1 << LayerMask.NameToLayer("Walls"))),
                ("EntityRenderer", body), ("AttackSound", attack), ("DeathSound", SoundsName.TrapDeath_Battle), ("TypeAtk", type),
                ("CanonTarget", canon), ("skinnedMeshRenderer", body));
            return go;
        }

        #endregion
    }
}
