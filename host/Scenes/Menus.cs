/*
 * Builds the menu scenes in code: main menu, save menu, faction choice and end screen. Each
 * builder first makes a tagged camera, an event system and a root canvas. It then adds the scene's
 * scripts, wires button listeners to their methods and fills their serialized fields through Make.
 * The click effect, wave button and save entry prefabs are cached in static fields, built on first
 * use and reused by later builds. Objects that must start hidden are deactivated only after every
 * reference to them has been set.
 */
using SaveManagerScript;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Null until a builder first needs them; being static, they outlive the scene being built
        /// and are shared by every later build.
        /// </summary>
        private static GameObject clickEffect, saveEntry, waveButton;

        #region Shared

        private static Camera MainCamera()
        {
            GameObject go = Make.Obj("Main Camera");
            // The MainCamera tag is what Camera.main looks up.
            go.tag = "MainCamera";
            go.transform.position = new Vector3(0, 100, 0);
            return go.AddComponent<Camera>();
        }

        private static EventSystem Events()
        {
            return Make.Obj("EventSystem").AddComponent<EventSystem>();
        }

        private static GameObject UiCanvas(string name = "Canvas")
        {
            // A null parent makes the canvas a root object of the scene.
            GameObject canvas = Make.Ui(name, null);
            canvas.AddComponent<Canvas>();
            return canvas;
        }

        /// <summary>The persistent GameManager as the first scene holds it, with its click effect and
        /// the end state it keeps for the end screen.</summary>
        private static GameManager GameManagerObject(Canvas canvas)
        {
            // Built only once; later calls reuse the same prefab, and GameManager receives that
            // prefab's ParticleSystem.
            if (clickEffect == null)
                clickEffect = Make.Prefab(() => { GameObject fx = Make.Obj("ButtonClickFX"); fx.AddComponent<ParticleSystem>(); return fx; });
            GameObject go = Make.Obj("GameManager");
            go.AddComponent<EndGameState>();
            return Make.Add<GameManager>(go, ("RefbuttonClick", clickEffect.GetComponent<ParticleSystem>()), ("canvas", canvas));
        }

        #endregion

        /// <summary>"Main Menu": Play opens the game modes (Tutorial, Campaign), Return closes them.</summary>
        private static void MainMenu()
        {
            MainCamera();
            Events();
            GameObject canvas = UiCanvas();
            // The GameManager is given this scene's canvas, so it must exist before the call.
            GameManagerObject(canvas.GetComponent<Canvas>());
            GameObject menu = Make.Ui("Menu", canvas.transform);
            menu.AddComponent<Animator>();
            PlayMode play = menu.AddComponent<PlayMode>();
            // All four buttons call methods on the same PlayMode instance that sits on the menu
            // object.
            Make.Button("Play", menu.transform, play.ChangeToPlayMode, "Play");
            Make.Button("Return", menu.transform, play.Return, "Return");
            Make.Button("Tutorial", menu.transform, play.Tutorial, "Tutorial");
            Make.Button("Campaign", menu.transform, play.ChangeToSaveMenu, "Campaign");
        }

        /// <summary>"MenuSave": a wave file starts a new game; Load opens the save browser.</summary>
        private static void MenuSave()
        {
            MainCamera();
            EventSystem events = Events();
            GameObject canvas = UiCanvas();
            // This Animator is later handed to WavesChoice as canvasAnimator.
            canvas.AddComponent<Animator>();

            // One object holds Resources, FileManager and LinkButtons. Resources gets its
            // references at the end of this method, once every browser object exists.
            GameObject scripts = Make.Obj("SaveManager");
            Resources resources = scripts.AddComponent<Resources>();
            FileManager files = scripts.AddComponent<FileManager>();
            LinkButtons links = scripts.AddComponent<LinkButtons>();

            GameObject main = Make.Ui("Main", canvas.transform);
            SaveMenu saveMenu = Make.Add<SaveMenu>(canvas, ("Main", main));
            GameObject layout = Make.Ui("Waves", main.transform);
            if (waveButton == null)
                waveButton = Make.Prefab(() => Make.Button("WaveButton", null, null, "").gameObject);
            Make.Add<WavesChoice>(main, ("Prefab", waveButton.GetComponent<Button>()), ("Layout", layout), ("eventSystem", events),
                ("canvasAnimator", canvas.GetComponent<Animator>()));
            Button load = Make.Button("Load", main.transform, saveMenu.ChangeToLoad, "Load");
            // One click runs both listeners: the SaveMenu switches view and the scene's
            // LinkButtons opens the browser.
            load.onClick.AddListener(links.Open_SaveBrowser);

            GameObject browser = Make.Ui("SaveBrowser", canvas.transform);
            GameObject content = Make.Ui("Content", browser.transform);
            TMP_InputField search = Make.Ui("SearchBar", browser.transform).AddComponent<TMP_InputField>();
            // The typed text is discarded; FileManager is only told that the value changed.
            search.onValueChanged.AddListener(_ => files.ValueChanged_SearchBar());
            GameObject scrollBar = Make.Ui("Scrollbar", browser.transform);
            scrollBar.AddComponent<Scrollbar>();
            Make.Ui("Handle", scrollBar.transform).AddComponent<ScrollHandle>();
            // Select and Return sit on the canvas, not inside the browser, so hiding the browser
            // does not hide them; they are hidden separately below.
            Button select = Make.Button("Select", canvas.transform, links.Select_Save, "Select");
            Button back = Make.Button("ReturnToMain", canvas.transform, links.Close_SaveBrowser, "Return");
            back.onClick.AddListener(saveMenu.ChangeToMain);

            if (saveEntry == null) saveEntry = Make.Prefab(SaveEntry);
            resources.SBPrefab = saveEntry.GetComponent<Button>();
            resources.SBRoot = browser;
            resources.SBContent = content;
            resources.SavesSearchBar = search.gameObject;
            resources.SelectButton = select.gameObject;
            resources.ReturnButton = back.gameObject;
            resources.ScrollBar = scrollBar;
            // Deactivated after Resources holds them, so the references stay valid while the
            // objects start hidden.
            browser.SetActive(false);
            select.gameObject.SetActive(false);
            back.gameObject.SetActive(false);
        }

        /// <summary>One save of the browser: its texts, and a delete button wired to the entry's own LinkButtons.</summary>
        private static GameObject SaveEntry()
        {
            // The entry itself gets no listener here; only its Delete child is wired.
            Button entry = Make.Button("SaveEntry", null, null);
            TextMeshProUGUI number = Make.Text("SaveNumber", entry.transform);
            Make.Add<SaveResources>(entry.gameObject, ("SaveNumber", number), ("Branch", Make.Text("Branch", entry.transform)),
                ("Date", Make.Text("Date", entry.transform)), ("Wave", Make.Text("Wave", entry.transform)));
            // Each entry carries its own LinkButtons, so Delete calls that entry's instance, not
            // the one on the scene's SaveManager object.
            LinkButtons links = entry.gameObject.AddComponent<LinkButtons>();
            Make.Button("Delete", entry.transform, links.Delete_Save, "Delete");
            return entry.gameObject;
        }

        /// <summary>"FactionChoice": a faction button shows its description, Choose starts the Game through LoadingGame.</summary>
        private static void FactionChoice()
        {
            MainCamera();
            Events();
            GameObject canvas = UiCanvas();
            canvas.AddComponent<Animator>();
            ChoiceController choice = canvas.AddComponent<ChoiceController>();
            // The object is named for the role, but the label is the enum name: Faction("Farm",
            // Factions.CERES) gives a button named Farm showing "CERES" that calls
            // choice.OnClick((int)Factions.CERES).
            GameObject Faction(string name, Factions faction)
            {
                return Make.Button(name, canvas.transform, () => choice.OnClick((int)faction), faction.ToString()).gameObject;
            }
            Image description = Make.Ui("FactionDescription", canvas.transform).AddComponent<Image>();
            Make.Set(choice, "canvasAnimator", canvas.GetComponent<Animator>());
            // The CanvasGroup is created inline and stored directly in the field.
            Make.Set(choice, "canvasGroup", canvas.AddComponent<CanvasGroup>());
            Make.Set(choice, "Farm", Faction("Farm", Factions.CERES));
            Make.Set(choice, "Heal", Faction("Heal", Factions.ORION));
            Make.Set(choice, "Research", Faction("Research", Factions.HERA));
            Make.Set(choice, "Security", Faction("Security", Factions.MARS));
            Make.Set(choice, "FactionDescription", description);
            Make.Set(choice, "OrionTex", Make.Sprite("OrionDescription"));
            Make.Set(choice, "CeresTex", Make.Sprite("CeresDescription"));
            Make.Set(choice, "MarsTex", Make.Sprite("MarsDescription"));
            Make.Set(choice, "HeraTex", Make.Sprite("HeraDescription"));
            Button choose = Make.Button("Choose", canvas.transform, choice.ChangeScene, "Choose");
            Button back = Make.Button("Back", canvas.transform, choice.ResetFactions, "Back");
            Make.Set(choice, "ChooseButton", choose.gameObject);
            Make.Set(choice, "ReturnButton", back.gameObject);
            Make.Set(choice, "Banner", Make.Ui("Banner", canvas.transform));
            Make.Button("Return", canvas.transform, choice.Return, "Return");
            // The description, Choose and Back start hidden after ChoiceController holds
            // references to them.
            description.gameObject.SetActive(false);
            choose.gameObject.SetActive(false);
            back.gameObject.SetActive(false);
            // LoadingGame sits on its own object, with the target scene name set to "Game".
            Make.Add<LoadingGame>(Make.Obj("LoadingGame"), ("sceneName", "Game"));
        }

        /// <summary>"EndGame": the victory or defeat title, bars and faction logo; Escape goes back to
        /// the Main Menu, Restart reloads the last save. Started here directly, it ends a HERA game.</summary>
        private static void EndGame()
        {
            // GameState runs before the camera and canvas are made.
            GameState();
            MainCamera();
            Events();
            GameObject canvas = UiCanvas();
            // The title text starts empty; EndGameTextEditor receives it through its title field.
            Make.Add<EndGameTextEditor>(canvas, ("title", Make.Text("TitleText", canvas.transform)));
            GameObject Art(string name, string sprite)
            {
                GameObject go = Make.Ui(name, canvas.transform);
                go.AddComponent<Image>().sprite = Make.Sprite(sprite);
                return go;
            }
            // The images start as victory title, Orion logo and blue bars. Quit gets the defeat
            // title, the other three logos and the red bar only as sprites, with no object of
            // their own.
            Make.Add<Quit>(canvas, ("Title", Art("Title", "VictoryTitle")), ("Logo", Art("Logo", "OrionLogo")),
                ("BarUp", Art("BarUp", "BlueBar")), ("BarDown", Art("BarDown", "BlueBar")), ("Defeat", Make.Sprite("DefeatTitle")),
                ("Mars", Make.Sprite("MarsLogo")), ("Hera", Make.Sprite("HeraLogo")), ("Ceres", Make.Sprite("CeresLogo")), ("RedBar", Make.Sprite("RedBar")));
            Restart restart = canvas.AddComponent<Restart>();
            // The button calls ReturnGame on the Restart component on the same canvas.
            Make.Button("Restart", canvas.transform, restart.ReturnGame, "Restart");
        }
    }
}
