using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>World units per grid cell (Grid's cellScale).</summary>
        private const int CellScale = 10;
        /// <summary>The faction and wave file of a game started here directly.</summary>
        private const Factions StartFaction = Factions.HERA;
        private const string StartWaves = "Official.txt";

        private static GameObject[] cellPrefabs;
        private static Room[] roomAssets;
        private static GameObject skillTree;
        private static readonly GameObject[] factionLogos = new GameObject[4];

        /// <summary>"Game": the map streamed in behind the loading screen, the game's singletons and
        /// its HUD.</summary>
        private static void Game()
        {
            GameState();

            // Cameras and canvases (SkillTree_V2 finds the cameras and canvases by name).
            GameObject cam = Make.Obj("MainCamera");
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(105, 200, 155);
            cam.AddComponent<Camera>().orthographicSize = 200;
            Make.Obj("MiniMapCam").AddComponent<Camera>();
            Make.Ui("CameraViewPort", null);
            EventSystem events = Events();
            GameObject hud = UiCanvas();
            GameObject selectionCanvas = UiCanvas("CanvasSelection");

            Map();
            Singletons(hud);
            GameObject loading = LoadingScreen();
            Units(cam.GetComponent<Camera>(), selectionCanvas.GetComponent<Canvas>(), loading);
            UnitOrders(cam.GetComponent<Camera>(), selectionCanvas.transform);
            SkillTreeManager(hud);
            FactionHud(hud);
            DialogBox(hud);
            PauseMenu(hud, events);
        }

        #region Game state

        /// <summary>The persistent GameManager and Tutorial. Started here directly, the GameManager is
        /// made as the menus leave it: awake and started in an earlier scene, a faction chosen, a
        /// save name given and the official waves loaded.</summary>
        private static void GameState()
        {
            if (GameManager.Instance == null)
            {
                GameManager manager = GameManagerObject(null);
                Runtime.AwakeOne(manager);
                manager.started = true;
                Runtime.Send(manager, "Start");
                manager.Faction = StartFaction;
                manager.ChangeFaction(StartFaction);
                manager.SaveName = System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");
                // WaveManager is internal to the game's assembly.
                typeof(GameManager).Assembly.GetType("WaveManager").GetMethod("LoadWavesFromTxtFile").Invoke(null, new object[] { StartWaves });
            }
            // A Tutorial kept from an earlier Game scene stays; this one then removes itself.
            Make.Obj("Tutorial").AddComponent<Tutorial>();
        }

        /// <summary>The game's singletons, on one object; the resources and the wave timer show in the HUD.</summary>
        private static void Singletons(GameObject hud)
        {
            GameObject go = Make.Obj("GameController");
            Make.Add<GameController>(go, ("rooms", roomAssets));
            SelectionPanel(hud, go.AddComponent<SelectManager>());
            go.AddComponent<UnitStorage>();
            GameObject waveIcon = Make.Ui("WaveIcon", hud.transform);
            waveIcon.SetActive(false);
            Make.Add<WaveTimer>(go, ("timerText", Make.Text("WaveTimer", hud.transform)), ("waveText", Make.Text("WaveCount", hud.transform)),
                ("timerBar", Make.Ui("WaveBar", hud.transform).AddComponent<Image>()), ("waveIcon", waveIcon));
            go.AddComponent<ObjectifManager>();
            BuildMenu(hud, go.GetComponent<GameController>(), go);
            Make.Add<ValueManager>(go, ("values", new[] { 300, 100 }), ("valueTexts", new TextMeshProUGUI[] { Make.Text("Scrap", hud.transform), Make.Text("Crystaline", hud.transform) }));
        }

        #endregion

        #region Map

        /// <summary>The Grid (a small map that still holds the base, the portal, the corridor between
        /// them, deposits with their bonus zones and the border, streamed in fast) and the managers
        /// that build, link, power and save it.</summary>
        private static void Map()
        {
            if (roomAssets == null) roomAssets = RoomAssets();
            if (cellPrefabs == null || cellPrefabs[(int)CellType.Stone] == null) cellPrefabs = CellPrefabs();

            Make.Add<Grid>(Make.Obj("Grid"),
                ("gridSize", new Vector2Int(21, 31)), ("cellScale", CellScale), ("cellLoadedPerFrame", 8), ("limiteGrid", 2),
                ("pourcentNoise", 20f), ("pourcentSpawn", 50f), ("ressourceExpansion", new Vector2Int(3, 2)));

            GameObject go = Make.Obj("MapManagers");
            Make.Add<MapRead>(go, ("prefabs", cellPrefabs));
            Make.Add<Build>(go, ("rooms", roomAssets));
            Make.Add<ElectricityManager>(go, ("conectorRange", 6f));
            go.AddComponent<Wall_PillarsManager>();
            go.AddComponent<GroundManager>();
            go.AddComponent<BlockManager>();
            go.AddComponent<RoomManager>();
            go.AddComponent<SaveRoomManager>();
            Make.Add<SaveTrapManager>(go, ("traps", TrapPrefabs()));
        }

        /// <summary>One prefab per CellType at the type's value; the cells a room covers besides its
        /// own have none.</summary>
        private static GameObject[] CellPrefabs()
        {
            GameObject[] prefabs = new GameObject[System.Enum.GetValues(typeof(CellType)).Length];
            prefabs[(int)CellType.Stone] = Make.Prefab(() => WildCell("Stone"));
            prefabs[(int)CellType.Scrap] = Make.Prefab(() => WildCell("Scrap"));
            prefabs[(int)CellType.Crystaline] = Make.Prefab(() => WildCell("Crystaline"));
            prefabs[(int)CellType.AdjScrap] = Make.Prefab(() => WildCell("AdjScrap"));
            prefabs[(int)CellType.AdjCrystaline] = Make.Prefab(() => WildCell("AdjCrystaline"));
            prefabs[(int)CellType.Limit] = Make.Prefab(() => { GameObject limit = Make.Obj("Limit"); Make.Obj("Rock", limit.transform); return limit; });
            prefabs[(int)CellType.Path] = Make.Prefab(CorridorCell);
            prefabs[(int)CellType.PlayerBase] = Make.Prefab(PlayerBase);
            prefabs[(int)CellType.EnemiesSpawn] = Make.Prefab(Portal);
            for (CellType type = CellType.ConnectorRoom; type <= CellType.WorkShop; type++)
            {
                CellType kind = type;
                prefabs[(int)type] = Make.Prefab(() => RoomKind(kind));
            }
            return prefabs;
        }

        /// <summary>Rock or a deposit: hidden until a powered room comes near (its child 0), with
        /// two ground variants and their fog.</summary>
        private static GameObject WildCell(string name)
        {
            GameObject go = Make.Obj(name);
            Make.Obj("Rock", go.transform);
            GameObject[] ground = { Make.Obj("Ground_1", go.transform), Make.Obj("Ground_2", go.transform) };
            GameObject[] fog = { Make.Obj("GroundFog_1", go.transform), Make.Obj("GroundFog_2", go.transform) };
            GameObject selection = Make.Obj("Selection", go.transform);
            selection.SetActive(false);
            Make.Add<Block>(go, ("ground", ground), ("groundFog", fog), ("visualSelection", new[] { selection }), ("id", SelectId.Block));
            return go;
        }

        /// <summary>A corridor cell: a wall on each side that opens toward a linked neighbour, pillars
        /// shown while a wall stands, a floor whose four parts follow the links.</summary>
        private static GameObject CorridorCell()
        {
            GameObject go = Make.Obj("Corridor");
            go.AddComponent<Corridor>();
            StructureCollider(go);
            List<GameObject> walls = new List<GameObject>();
            foreach (Direction direction in new[] { Direction.North, Direction.South, Direction.West, Direction.East })
            {
                GameObject link = Make.Obj("Link" + direction, go.transform);
                GameObject wall = Make.Obj("Wall", link.transform);
                walls.Add(wall);
                Make.Add<CorridorLink>(link, ("parent", go.transform), ("directions", (int)direction), ("wall", new[] { wall }),
                    ("wallAura", Make.Obj("WallAura", link.transform)));
            }
            GameObject[] pillars = new GameObject[4];
            for (int i = 0; i < 4; i++) pillars[i] = Make.Obj("Pillar_" + i, go.transform);
            Make.Add<HideCenterPillars>(go, ("wall", walls.ToArray()), ("pillars", pillars));
            Make.Add<LinkGround>(go, ("parent", go), ("mat", Materials("Floor", 15)), ("linkType", 0), ("part", Parts(go.transform, "Floor", 4)));
            GameObject aura = Make.Obj("LinkAura", go.transform);
            aura.SetActive(false);
            Make.Add<LinkAura>(go, ("roomLinkAura", aura));
            return go;
        }

        /// <summary>The player's base, 5x5 with its door north (the corridor starts there); its
        /// Structure is what enemies attack last, within its box.</summary>
        private static GameObject PlayerBase()
        {
            GameObject go = Make.Obj("PlayerBase");
            go.AddComponent<BoxCollider>().size = new Vector3(5 * CellScale, CellScale, 5 * CellScale);
            Structure structure = Make.Add<Structure>(go, ("life", 1000f), ("repairTime", 10f));
            RoomColliders(go, structure, 5);
            Door(go, new Vector3(0, 0, 2 * CellScale), Direction.North, true);
            InfoLogo(go, null);
            RangeCircle(go);
            return go;
        }

        /// <summary>The enemy portal, 3x3 with its door south (where the corridor ends); Enter_Door runs
        /// the waves.</summary>
        private static GameObject Portal()
        {
            GameObject go = Make.Obj("EnemiesSpawn");
            GameObject gate = Make.Obj("PortalGate", go.transform);
            GameObject spawn = Make.Obj("Spawn", go.transform);
            spawn.transform.localPosition = new Vector3(0, 0, CellScale);
            GameObject alert = Make.Obj("Alerte", go.transform);
            alert.SetActive(false);
            GameObject[] units = UnitPrefabs();
            Enter_Door door = Make.Add<Enter_Door>(go, ("prefab", new[] { units[4], units[5], units[6] }), ("enterDoor", gate.AddComponent<Animator>()),
                ("spawn", spawn.transform), ("alerte", alert),
                ("life", 1000f), ("repairTime", 10f));
            RoomColliders(go, door, 3);
            Door(go, new Vector3(0, 0, -CellScale), Direction.South, true);
            return go;
        }

        /// <summary>A room kind, 3x3 with its door north: its lights follow its state, its logos show
        /// its power, a connector shows its range, the others whether they are in one.</summary>
        private static GameObject RoomKind(CellType type)
        {
            GameObject go = Make.Obj(type.ToString());
            // Its box: what the enemies measure their reach to.
            go.AddComponent<BoxCollider>().size = new Vector3(3 * CellScale, CellScale, 3 * CellScale);
            GameObject ui = RoomSelection(go, type);
            GatherRoom gather = null;
            Structure structure;
            if (type == CellType.GatherRoom)
            {
                gather = Make.Add<GatherRoom>(go, ("room", roomAssets[4]), ("attackDetected", Marker(go, "AttackDetected")),
                    ("warning", Marker(go, "Warning")), ("disconnectionDetected", Marker(go, "DisconnectionDetected")),
                    ("destroyDetected", Marker(go, "DestroyDetected")), ("ScrapStruct", Make.Obj("ScrapStruct", go.transform)),
                    ("CrystStruct", Make.Obj("CrystStruct", go.transform)));
                structure = gather;
                Make.Button("ExtractScrap", ui.transform, () => gather.SetExtract(Mineral.Scrap), "Scrap");
                Make.Button("ExtractCrystaline", ui.transform, () => gather.SetExtract(Mineral.Crystaline), "Crystaline");
            }
            else if (type == CellType.HabitationRoom)
            {
                HabitationRoom quarters = Quarters(go);
                structure = quarters;
                Make.Button("BuildQuarters", ui.transform, quarters.CreateHabitation, "Build");
                Make.Button("DestroyQuarters", ui.transform, quarters.DestructHabitation, "Destroy");
            }
            else structure = go.AddComponent<Structure>();
            if (type == CellType.WorkShop) TrapTiles(go);
            Make.Set(structure, "life", 500f);
            Make.Set(structure, "repairTime", 10f);

            RoomColliders(go, structure, 3);
            LinkRoomManager door = Door(go, new Vector3(0, 0, CellScale), Direction.North, false);
            GameObject lights = Make.Obj("Lights", go.transform);
            LinkRoomManager[] gates = { door };
            Make.Add<LightRoomEditor>(lights, ("parent", go), ("part", Parts(lights.transform, "Light", 4, false)),
                ("gate_1", gates), ("gate_2", gates), ("gate_3", gates), ("gate_4", gates));
            InfoLogo info = InfoLogo(go, gather);
            if (gather != null) Make.Set(gather, "info", info);
            if (type == CellType.ConnectorRoom) RangeCircle(go);
            else
            {
                GameObject icons = Make.Obj("PowerIcons", go.transform);
                Make.Add<ElectricityRange>(icons, ("connectLogo", Parts(icons.transform, "PowerIcon", 2)), ("elecLogoTex", Materials("PowerIcon", 8)));
            }
            return go;
        }

        /// <summary>Quarters with four places to build: each with its renders, walls, doors and
        /// habitations for the four rotations, its rock and its button.</summary>
        private static HabitationRoom Quarters(GameObject go)
        {
            const int places = 4;
            HabitationRoom quarters = go.AddComponent<HabitationRoom>();
            GameObject[] Set(string name, bool animated = false)
            {
                GameObject[] set = new GameObject[places];
                for (int i = 0; i < places; i++)
                {
                    set[i] = Make.Obj(name + "_" + i, go.transform);
                    if (animated) Make.Obj("Door", set[i].transform).AddComponent<Animator>();
                }
                return set;
            }
            foreach (string field in new[] { "roomsRender_1", "roomsRender_2", "roomsRender_3", "roomsRender_4", "roomsUI", "rocks",
                                             "wallRender_1", "wallRender_2", "wallRender_3", "wallRender_4",
                                             "habitation_1", "habitation_2", "habitation_3", "habitation_4" })
                Make.Set(quarters, field, Set(field));
            foreach (string field in new[] { "doorRender_1_1", "doorRender_1_2", "doorRender_2_1", "doorRender_2_2",
                                             "doorRender_3_1", "doorRender_3_2", "doorRender_4_1", "doorRender_4_2" })
                Make.Set(quarters, field, Set(field, true));
            Make.Set(quarters, "attackDetected", new[] { Marker(go, "AttackDetected") });
            Make.Set(quarters, "warning", Marker(go, "Warning"));
            Make.Set(quarters, "disconnectionDetected", new[] { Marker(go, "DisconnectionDetected") });
            Make.Set(quarters, "destroyDetected", new[] { Marker(go, "DestroyDetected") });
            return quarters;
        }

        /// <summary>The colliders under a room's "Collision" child: its structure (tagged, what
        /// placement checks meet) and the trigger that counts who is inside.</summary>
        private static void RoomColliders(GameObject room, Structure structure, int cells)
        {
            GameObject collision = StructureCollider(room);
            GameObject inside = Make.Obj("RoomCollision", collision.transform);
            BoxCollider trigger = inside.AddComponent<BoxCollider>();
            trigger.isTrigger = true;
            trigger.size = new Vector3(cells * CellScale, CellScale, cells * CellScale);
            Make.Add<RoomCollision>(inside, ("RCM", structure));
        }

        private static GameObject StructureCollider(GameObject room)
        {
            GameObject collision = Make.Obj("Collision", room.transform);
            GameObject structure = Make.Obj("Structure", collision.transform);
            structure.tag = "Structure";
            structure.AddComponent<BoxCollider>().size = new Vector3(CellScale, CellScale, CellScale);
            return collision;
        }

        /// <summary>A door of the room, at its door cell: closed with its aura while no link faces it,
        /// open once one does. The pad is the room's own cell. Only the exit gates of the base and
        /// the portal, which the corridor always faces, have a gate that animates as it opens.</summary>
        private static LinkRoomManager Door(GameObject room, Vector3 position, Direction direction, bool exitGate)
        {
            GameObject door = Make.Obj("Door", room.transform);
            door.transform.localPosition = position;
            GameObject[] gate = new GameObject[0];
            if (exitGate)
            {
                gate = new[] { Make.Obj("Gate", door.transform) };
                Make.Obj("GateModel", gate[0].transform).AddComponent<Animator>();
            }
            GameObject aura = Make.Obj("RoomAura", door.transform);
            return Make.Add<LinkRoomManager>(door, ("pad", room.transform), ("linkType", direction), ("roomAura", aura),
                ("door", new[] { Make.Obj("DoorModel", door.transform) }), ("gate", gate));
        }

        /// <summary>The room's logos above it: its kind, its power on and off, and the icons of what
        /// it gathers (a gather room's).</summary>
        private static InfoLogo InfoLogo(GameObject room, GatherRoom gather)
        {
            GameObject info = Make.Obj("InfoLogo", room.transform);
            GameObject[] logos = Parts(info.transform, "Logo", 4);
            logos[0].name = "RoomLogo";
            logos[1].name = "ConnectedLogo";
            logos[2].name = "ElecLogo";
            logos[3].name = "NoElecLogo";
            // Start flips the room and power logos, so they are saved hidden.
            logos[0].SetActive(false);
            logos[1].SetActive(false);
            GameObject[] icons = new GameObject[20];
            for (int i = 0; i < icons.Length; i++)
            {
                icons[i] = Make.Obj("ExtractIcon_" + i, info.transform);
                icons[i].SetActive(false);
            }
            return Make.Add<InfoLogo>(info, ("roomLogo", logos[0]), ("connectedLogo", logos[1]), ("elecLogo", logos[2]), ("noElecLogo", logos[3]),
                ("roomLogoTex", Materials("RoomLogo", 4)), ("elecLogoTex", Materials("ElecLogo", 8)), ("strucInfo", room.transform), ("room", gather),
                ("actionRoom", icons), ("actionRoomTex", new[] { Make.Obj("ScrapIcon", info.transform), Make.Obj("CrystalineIcon", info.transform) }),
                ("lifeTime", 1f));
        }

        /// <summary>The range circle of a room that brings power (ElectricityManager's range).</summary>
        private static void RangeCircle(GameObject room)
        {
            GameObject range = Make.Obj("Range", room.transform);
            GameObject circle = Make.Obj("Circle", range.transform);
            Make.Add<DrawCircle>(range, ("parent", room), ("circle", circle), ("circleRenderer", circle.AddComponent<LineRenderer>()),
                ("radius", 6f * CellScale));
        }

        /// <summary>An alert of the room, hidden until its state shows it.</summary>
        private static GameObject Marker(GameObject room, string name)
        {
            GameObject marker = Make.Obj(name, room.transform);
            marker.SetActive(false);
            return marker;
        }

        private static GameObject[] Parts(Transform parent, string name, int count, bool renderer = true)
        {
            GameObject[] parts = new GameObject[count];
            for (int i = 0; i < count; i++)
            {
                parts[i] = Make.Obj(name + "_" + i, parent);
                if (renderer) parts[i].AddComponent<MeshRenderer>();
            }
            return parts;
        }

        private static Material[] Materials(string role, int count)
        {
            Material[] materials = new Material[count];
            for (int i = 0; i < count; i++) materials[i] = new Material((Shader)null) { name = role + "_" + i };
            return materials;
        }

        /// <summary>One Room asset per Build id: its cells as offsets from its own cell, for each of
        /// the four rotations (a quarter turn clockwise each, as MapRead turns the prefab).</summary>
        private static Room[] RoomAssets()
        {
            Room[] rooms = new Room[11];
            rooms[0] = RoomAsset(0, 2, new Vector2(0, 2), false);
            rooms[1] = RoomAsset(1, 1, new Vector2(0, -1), false);
            rooms[2] = RoomAsset(2, 0, Vector2.zero, false);
            for (int id = 3; id < rooms.Length; id++) rooms[id] = RoomAsset(id, 1, new Vector2(0, 1), true);
            return rooms;
        }

        /// <summary>A square room of (2·half+1)² cells with one door cell; a room kind's corners are
        /// walls units cannot cross.</summary>
        private static Room RoomAsset(int id, int half, Vector2 door, bool walledCorners)
        {
            Room room = ScriptableObject.CreateInstance<Room>();
            room.name = "Room_" + id;
            room.roomId = id;
            room.cost = RoomCosts[id] ?? new[] { 0, 0 };
            List<Vector2> cells = new List<Vector2>(), suppr = new List<Vector2>(), corners = new List<Vector2>();
            for (int x = -half; x <= half; x++)
                for (int y = -half; y <= half; y++)
                {
                    cells.Add(new Vector2(x, y));
                    if (x != 0 || y != 0) suppr.Add(new Vector2(x, y));
                    if (walledCorners && x != 0 && y != 0) corners.Add(new Vector2(x, y));
                }
            Vector2[][] Turns(List<Vector2> offsets)
            {
                Vector2[][] turns = new Vector2[4][];
                for (int r = 0; r < 4; r++)
                    turns[r] = offsets.ConvertAll(o => { for (int i = 0; i < r; i++) o = new Vector2(o.y, -o.x); return o; }).ToArray();
                return turns;
            }
            Vector2[][] s = Turns(suppr), l = Turns(new List<Vector2> { door }), p = Turns(cells), u = Turns(corners);
            room.roomSelection_Rotation_1 = p[0]; room.roomSelection_Rotation_2 = p[1]; room.roomSelection_Rotation_3 = p[2]; room.roomSelection_Rotation_4 = p[3];
            room.roomSuppr_Rotation_1 = s[0]; room.roomSuppr_Rotation_2 = s[1]; room.roomSuppr_Rotation_3 = s[2]; room.roomSuppr_Rotation_4 = s[3];
            room.LinkPart_1 = l[0]; room.LinkPart_2 = l[1]; room.LinkPart_3 = l[2]; room.LinkPart_4 = l[3];
            room.RoomPosPart_1 = p[0]; room.RoomPosPart_2 = p[1]; room.RoomPosPart_3 = p[2]; room.RoomPosPart_4 = p[3];
            room.UnPathPart_1 = u[0]; room.UnPathPart_2 = u[1]; room.UnPathPart_3 = u[2]; room.UnPathPart_4 = u[3];
            return room;
        }

        #endregion

        #region Loading screen

        /// <summary>The loading screen: a random background, tip and lore, the faction's banner and
        /// spinning logo, the percentage of the map streamed in; its "Out" animation ends in EndAnim.</summary>
        private static GameObject LoadingScreen()
        {
            GameObject go = UiCanvas("LoadingScreen");
            Animator animator = go.AddComponent<Animator>();
            animator.AddClipEvent("Out", 1f, "EndAnim");
            Image background = Make.Ui("Background", go.transform).AddComponent<Image>();
            Image bar = Make.Ui("LoadingBar", go.transform).AddComponent<Image>();
            TextMeshProUGUI percent = Make.Text("LoadingText", go.transform, "0 %");
            TextMeshProUGUI tip = Make.Text("Tip", go.transform);
            TextMeshProUGUI loreTitle = Make.Text("LoreTitle", go.transform);
            TextMeshProUGUI lore = Make.Text("LoreDescription", go.transform);
            Image banner = Make.Ui("Banner", go.transform).AddComponent<Image>();

            // One spinning logo per faction, in Factions order; the model is its child 0.
            if (factionLogos[0] == null)
                for (int i = 0; i < factionLogos.Length; i++)
                {
                    string name = (Factions)i + "Logo";
                    factionLogos[i] = Make.Prefab(() => { GameObject logo = Make.Obj(name); Make.Obj("Model", logo.transform); return logo; });
                }
            LoadingModelUpdate model = Make.Add<LoadingModelUpdate>(Make.Obj("LoadingModel", go.transform), ("models", new List<GameObject>(factionLogos)), ("speedCoef", 90f));

            Make.Add<LoadingScreenUpdate>(go, ("backgroundI", background), ("loadingBar", bar), ("loadingText", percent), ("tipText", tip),
                ("loreTitle", loreTitle), ("loreDescription", lore), ("bannerI", banner), ("animator", animator),
                ("backgroundList", new List<Sprite> { Make.Sprite("LoadingBackground_1"), Make.Sprite("LoadingBackground_2"), Make.Sprite("LoadingBackground_3") }),
                ("tipsList", new List<string>
                {
                    "Rooms only work while a corridor links them to the base: a cut corridor cuts their power.",
                    "Build gather rooms over a deposit's bonus zone: each cell it covers adds to what it extracts.",
                    "Workers repair a dead or unpowered room, and heal it between waves.",
                }),
                ("titleList", new List<string> { "The Underground", "The Portal" }),
                ("loreList", new List<string>
                {
                    "The surface is lost. What is left of the factions digs down, room by room, toward the scrap and crystal below.",
                    "Each wave comes through the portal at the far end of the corridor. The base must hold until the last one.",
                }),
                ("bannerList", new List<Sprite> { Make.Sprite("HeraBanner"), Make.Sprite("MarsBanner"), Make.Sprite("OrionBanner"), Make.Sprite("CeresBanner") }),
                ("loadingModel", model));
            return go;
        }

        #endregion

        #region Units

        /// <summary>The unit selection and its seven flocks, allies then enemies.</summary>
        private static void Units(Camera cam, Canvas canvas, GameObject loading)
        {
            GameObject go = Make.Obj("UnitSelection");
            GameObject[] prefabs = UnitPrefabs();
            int flocks = 0;
            Flock Flock(string name, string agent, bool ally)
            {
                return Make.Add<Flock>(Make.Obj(name, go.transform), ("AgentName", agent), ("DriveFactor", 10f), ("MaxSpeed", 5f),
                    ("NeighborRadius", 1.5f), ("IsAllyFlock", ally), ("Behavior", FlockBehavior()), ("AgentGo", prefabs[flocks++]));
            }
            UnitSelection selection = Make.Add<UnitSelection>(go, ("UnitAllyLayer", (LayerMask)(1 << LayerMask.NameToLayer("Units"))), ("Cam", cam), ("canvas", canvas),
                ("chargingPanel", loading),
                ("SoldierFlock", Flock("SoldierFlock", "Soldier", true)), ("HealerFlock", Flock("HealerFlock", "Healer", true)),
                ("MechaFlock", Flock("MechaFlock", "Mecha", true)), ("WorkerFlock", Flock("WorkerFlock", "Worker", true)),
                ("AlienFlock", Flock("AlienFlock", "Alien", false)), ("EnemyHealerFlock", Flock("EnemyHealerFlock", "EnemyHealer", false)),
                ("EnemyMechaFlock", Flock("EnemyMechaFlock", "EnemyMecha", false)));

            // The delete commands of the unit panel.
            GameObject commands = Make.Ui("UnitCommands", canvas.transform);
            Make.Button("DeleteUnits", commands.transform, selection.DeleteUnit, "Delete units");
            Make.Button("DeleteEnemies", commands.transform, selection.DeleteEnemyAi, "Delete enemies");
            Make.Button("DeleteAttackers", commands.transform, selection.DeleteEnemyAiAttackOnServ, "Delete attackers");
            Make.Button("DeleteAliens", commands.transform, selection.DeleteEnemySoldier, "Delete aliens");
            Make.Button("DeleteEnemyHealers", commands.transform, selection.DeleteEnemyHealer, "Delete healers");
            Make.Button("DeleteEnemyMechas", commands.transform, selection.DeleteEnemyMecha, "Delete mechas");

            // The shots' pools, by shooter: soldiers, aliens, ally and enemy healers, ally and enemy
            // mechas, miniguns, flamethrowers.
            GameObject pools = Make.Obj("ProjectilePool");
            pools.tag = "ProjectilePool";
            for (int i = 0; i < 8; i++) Make.Obj("Pool_" + i, pools.transform);
        }

        #endregion

        #region Skill tree

        /// <summary>"SkillTreeManager": one hidden tree per entity of SkillTreeBase.txt, made from the
        /// tree prefab; its child 0 is the trees' camera. A research room's page of the selection
        /// panel opens them.</summary>
        private static void SkillTreeManager(GameObject hud)
        {
            if (skillTree == null) skillTree = Make.Prefab(() => SkillTreePrefab(Skill));
            GameObject go = Make.Obj("SkillTreeManager");
            CamMovement_V2 movement = SkillTreeCamera(go);
            GameObject edit = Make.Button("EditMode", go.transform, null, "Edit").gameObject;
            SkillTreeManager_V2 manager = Make.Add<SkillTreeManager_V2>(go, ("treePrefab", skillTree), ("cam", movement),
                ("editButtonI", edit.GetComponent<Image>()), ("editT", edit));
            Transform research = hud.transform.Find("SelectionPanel/" + SelectId.UpgradeRoom);
            foreach (string entity in new[] { "Soldier", "Healer", "Mecha", "Emp", "FlameThrower", "Minigun", "Building" })
                Make.Button(entity + "Tree", research, () => manager.OpenTree(entity), entity);
        }

        /// <summary>The trees' camera, hidden until a tree shows: it pans and zooms the tree.</summary>
        internal static CamMovement_V2 SkillTreeCamera(GameObject manager)
        {
            GameObject cam = Make.Obj("SkillTreeCamera", manager.transform);
            cam.AddComponent<Camera>();
            CamMovement_V2 movement = Make.Add<CamMovement_V2>(cam, ("camCenter", Make.Obj("CamCenter", cam.transform).transform), ("speedCoef", 2000f),
                ("inertiaCoef", 5f), ("boundOffset", 200f), ("zoomMin", 0.5f), ("zoomMax", 2f), ("zoomCoef", 20f));
            cam.SetActive(false);
            return movement;
        }

        /// <summary>A tree: child 0 its interface (title, resources, the skill's card, close), child 1
        /// its skills (made by `skillOf` from the link prefab), a placeholder first, child 2 its
        /// background, child 3 the corners of its bounds that CamMovement_V2 keeps the view in.</summary>
        internal static GameObject SkillTreePrefab(System.Func<GameObject, GameObject> skillOf)
        {
            GameObject link = Make.Prefab(SkillLink);
            GameObject skill = Make.Prefab(() => skillOf(link));
            GameObject tree = Make.Ui("SkillTree", null);
            tree.AddComponent<Canvas>();
            GameObject ui = Make.Ui("TreeUI", tree.transform);
            GameObject skills = Make.Ui("Skills", tree.transform);
            skillOf(link).transform.SetParent(skills.transform, false);

            GameObject card = Make.Ui("DescriptionCard", ui.transform);
            card.AddComponent<Animator>();
            Make.Add<DescriptionCard>(card, ("price", Make.Text("Price", card.transform)), ("title", Make.Text("Title", card.transform)),
                ("description", Make.Text("Description", card.transform)), ("ressourceI", Make.Ui("Ressource", card.transform).AddComponent<Image>()),
                ("coefSpeed", 1f));
            Button close = Make.Button("Close", ui.transform, null, "Close");
            close.onClick.AddListener(close.gameObject.AddComponent<CloseSkillTree>().Close);
            Make.Add<SkillTree_V2>(tree, ("skillPrefab", skill), ("linkPrefab", link), ("card", card.GetComponent<DescriptionCard>()),
                ("title", Make.Text("Title", ui.transform)), ("scrapS", Make.Sprite("ScrapIcon")), ("crystallineS", Make.Sprite("CrystalineIcon")),
                ("scrapT", Make.Text("ScrapValue", ui.transform)), ("crystallineT", Make.Text("CrystalineValue", ui.transform)), ("closeButton", close));
            Make.Ui("Background", tree.transform);
            GameObject bounds = Make.Ui("Bounds", tree.transform);
            Make.Ui("CornerMin", bounds.transform);
            Make.Ui("CornerMax", bounds.transform);
            return tree;
        }

        /// <summary>A skill: child 0 its links to its requirements, its icon ("Sprite", two per
        /// UpgradeType: locked then acquired), fill, selection, button and timer.</summary>
        internal static GameObject Skill(GameObject link)
        {
            GameObject skill = Make.Ui("Skill", null);
            RectTransform links = (RectTransform)Make.Ui("Links", skill.transform).transform;
            GameObject icon = Make.Ui("Sprite", skill.transform);
            icon.AddComponent<Image>();
            GameObject backFill = Make.Ui("BackFill", skill.transform);
            backFill.AddComponent<Image>();
            GameObject selection = Make.Ui("Selection", skill.transform);
            selection.AddComponent<Animator>();
            GameObject button = Make.Ui("Button", skill.transform);
            button.AddComponent<Image>();
            GameObject timer = Make.Ui("Timer", skill.transform);
            Make.Text("TimerText", timer.transform);
            timer.SetActive(false);
            List<Sprite> icons = new List<Sprite>();
            foreach (UpgradeType type in System.Enum.GetValues(typeof(UpgradeType)))
            {
                icons.Add(Make.Sprite(type + "Locked"));
                icons.Add(Make.Sprite(type + "Acquired"));
            }
            Make.Add<Skill_V2>(skill, ("button", button.AddComponent<SkillButton_V2>()), ("illustration", (RectTransform)icon.transform), ("links", links),
                ("backFill", backFill.transform), ("linkCompletedS", Make.Sprite("LinkCompleted")), ("selection", selection.AddComponent<Image>()),
                ("iconesList", icons), ("linkPrefab", link), ("timerT", timer.transform),
                ("illuFill", Make.Ui("IlluFill", skill.transform).AddComponent<Image>()), ("backFX", Make.Ui("BackFX", skill.transform).transform));
            return skill;
        }

        /// <summary>A link between two skills: its fill, its line and its travelling effect.</summary>
        private static GameObject SkillLink()
        {
            GameObject link = Make.Ui("Link", null);
            // A link starts empty: it fills as its skill is bought.
            Make.Ui("Fill", link.transform).AddComponent<Image>().fillAmount = 0;
            Make.Ui("Line", link.transform).AddComponent<Image>();
            GameObject fx = Make.Ui("FX", link.transform);
            Make.Add<LinkUpdate>(link, ("p1", fx.AddComponent<ParticleSystem>()), ("p2", Make.Obj("FX2", fx.transform).AddComponent<ParticleSystem>()));
            return link;
        }

        #endregion

        #region Faction HUD

        /// <summary>The HUD pieces that take the faction's colours, image and flag.</summary>
        private static void FactionHud(GameObject hud)
        {
            Sprite[] Colours(string colour) { return new[] { Make.Sprite(colour + "Frame"), Make.Sprite(colour + "Bar") }; }
            GameObject frame = Make.Ui("Frame", hud.transform);
            frame.AddComponent<Image>();
            GameObject bar = Make.Ui("ResourceBar", hud.transform);
            bar.AddComponent<Image>();
            Make.Add<UiFactionEditor>(hud, ("obj", new[] { frame, bar }), ("sprites_Blue", Colours("Blue")), ("sprites_Orange", Colours("Orange")),
                ("sprites_Violet", Colours("Violet")), ("sprites_Green", Colours("Green")));

            GameObject portrait = Make.Ui("FactionImage", hud.transform);
            Make.Add<EditImage>(portrait, ("image", portrait.AddComponent<Image>()),
                ("sprite", new[] { Make.Sprite("HeraImage"), Make.Sprite("MarsImage"), Make.Sprite("OrionImage"), Make.Sprite("CeresImage") }));

            GameObject flags = Make.Ui("FactionFlag", hud.transform);
            GameObject[] flag = new GameObject[4];
            for (int i = 0; i < flag.Length; i++)
            {
                flag[i] = Make.Ui((Factions)i + "Flag", flags.transform);
                flag[i].SetActive(false);
            }
            Make.Add<FlagLogo>(flags, ("factionFlag", flag));
        }

        #endregion

        #region Pause menu

        /// <summary>The pause menu Escape opens over the game: Resume, and the settings pages.</summary>
        private static void PauseMenu(GameObject hud, EventSystem events)
        {
            GameObject canvas = UiCanvas("PauseCanvas");
            PauseController pause = canvas.AddComponent<PauseController>();
            GameObject menu = Make.Ui("GlobalPauseMenu", canvas.transform);
            GameObject page = Make.Ui("PausePage", menu.transform);
            Button resume = Make.Button("Resume", page.transform, pause.Resume, "Resume");
            Make.Button("Settings", page.transform, pause.Settings, "Settings");
            GameObject settings = SettingsMenu(menu.transform, events);
            Make.Button("ReturnToPause", settings.transform, pause.Return, "Return");
            Make.Set(pause, "InGameUI", hud);
            Make.Set(pause, "GlobalPauseMenu", menu);
            Make.Set(pause, "ResumeButton", resume.gameObject);
            Make.Set(pause, "PauseMenu", page);
            Make.Set(pause, "SettingsMenu", settings);
            Make.Set(pause, "myEventSystem", events);
            settings.SetActive(false);
            menu.SetActive(false);
        }

        #endregion
    }
}
