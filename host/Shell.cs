/*
 * Runs a text-command session over the game. Start resets the Runtime, registers the scene
 * builders, loads a scene and runs one frame. Execute splits a line, dispatches it through Run,
 * and gives one more frame when the command loaded a scene. Capture wraps both: it gathers the
 * game's console output, turns exceptions into a "failed:" line and appends the Runtime errors not
 * yet printed, tracked by errorsSeen. Input commands set Input and EventSystem state and step
 * frames; inspector commands find objects by name and read or write their members by reflection.
 * The `held` object links a hold on a UI object to the release that follows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The player's side of the host: each typed command drives the engine stand-in (frames, input,
    /// UI events) or reads and sets what an inspector would, and returns what it printed and did.
    /// </summary>
    public class Shell
    {
        /// <summary>
        /// Every number is parsed and printed in the invariant culture, so "0.5" means the same on
        /// any machine locale.
        /// </summary>
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        /// <summary>
        /// Index into Runtime.errors of the first error not yet printed; Start sets it back to zero
        /// along with Runtime.Reset.
        /// </summary>
        private int errorsSeen;
        /// <summary>
        /// The UI object a `hold Mouse0 NAME` pressed; Release sends it pointer-up and then clears
        /// it.
        /// </summary>
        private GameObject held;

        /// <summary>Resets the engine, loads the first scene and runs its first frame.</summary>
        public string Start(string scene)
        {
            return Capture(() =>
            {
                Runtime.Reset();
                errorsSeen = 0;
                Scenes.Register();
                Runtime.LoadNow(scene);
                // One frame, so the scene's start-up has run before the first command reads it.
                Runtime.Frame();
                return "scene: " + SceneManager.GetActiveScene().name;
            });
        }

        public string Execute(string line)
        {
            List<string> args = Split(line);
            // A blank line returns "" without Capture: no frame runs and no errors are flushed.
            if (args.Count == 0) return "";
            return Capture(() =>
            {
                // The load counter is read before the command; a different value afterwards means
                // the command loaded a scene.
                int loads = Runtime.loads;
                string result = Run(args[0], args.GetRange(1, args.Count - 1));
                // A scene loaded by the command gets its first frame, as the player would see it.
                if (Runtime.loads != loads) Runtime.Frame();
                return result;
            });
        }

        /// <summary>Runs a command with the game's own output (logs, sounds) and new errors gathered.</summary>
        private string Capture(Func<string> command)
        {
            TextWriter was = Console.Out;
            StringWriter output = new StringWriter();
            // The game's Console writes go into this buffer while the command runs; the finally
            // puts the previous writer back even if the command throws.
            Console.SetOut(output);
            string result;
            // A bad command (a missing argument, an unparsable number) becomes "failed: message"
            // instead of ending the session.
            try { result = command(); }
            catch (Exception e) { result = "failed: " + e.Message; }
            finally { Console.SetOut(was); }
            StringBuilder text = new StringBuilder(output.ToString());
            if (!string.IsNullOrEmpty(result)) text.AppendLine(result);
            // Advancing errorsSeen to the list's count prints each error once, with the command
            // during which it was first seen.
            for (; errorsSeen < Runtime.errors.Count; errorsSeen++) text.AppendLine("error: " + Runtime.errors[errorsSeen]);
            return text.ToString();
        }

        private string Run(string command, List<string> a)
        {
            switch (command)
            {
                case "frames": return Frames(int.Parse(a[0]));
                // Seconds become whole frames by rounding up; the 1e-4 absorbs float error, so
                // with a step of 0.02 s a quotient a hair over 5 for 0.1 s gives 5 frames, not 6.
                case "wait": return Frames((int)Math.Ceiling(float.Parse(a[0], Inv) / Runtime.Step - 1e-4));
                case "scene": return SceneManager.GetActiveScene().name;
                case "click": return Click(a[0]);
                case "type": return Type(a[0], a.Count > 1 ? a[1] : "");
                case "slide": return Slide(a[0], float.Parse(a[1], Inv));
                // Press, frame, release, frame: scripts see the key down and up in separate
                // frames. Key names are case-insensitive.
                case "key": Input.PressKey(Key(a[0])); Runtime.Frame(); Input.ReleaseKey(Key(a[0])); Runtime.Frame(); return "key " + a[0];
                case "hold":
                    if (a.Count > 1) return Hold(Key(a[0]), a.GetRange(1, a.Count - 1));
                    // Without a position the key stays down across later commands until `release`.
                    Input.PressKey(Key(a[0])); Runtime.Frame(); return "holding " + a[0];
                case "release": Release(Key(a[0])); Runtime.Frame(); return "released " + a[0];
                case "text": return Text(string.Join(" ", a));
                case "mouse": return Mouse(Button(a[0]), Num(a[1]), Num(a[2]));
                case "drag": return Drag(Button(a[0]), Num(a[1]), Num(a[2]), Num(a[3]), Num(a[4]));
                case "scroll": Input.SetScroll(Num(a[0])); Runtime.Frame(); return "scrolled " + a[0];
                // Without a name every root object is listed; with one, inactive objects are found
                // too, though ShowTree prints nothing for them.
                case "show": return a.Count == 0 ? Show(null) : Show(Find(a[0], false) ?? throw new ArgumentException("no object " + a[0]));
                case "get": return Get(a[0], a[1]);
                case "map": return Map();
                // The rest of the line is joined with spaces, so a value may contain spaces
                // without quotes.
                case "set": return SetMember(a[0], a[1], string.Join(" ", a.GetRange(2, a.Count - 2)));
                default: return "unknown command: " + command;
            }
        }

        private static string Frames(int count)
        {
            for (int i = 0; i < count; i++) Runtime.Frame();
            // Unscaled time keeps the reported clock moving even when the game's time scale is
            // zero.
            return "ran " + count + " frames, t=" + Time.unscaledTime.ToString("0.00", Inv) + "s, scene " + SceneManager.GetActiveScene().name;
        }

        #region Input

        private static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }
        private static float Num(string s) { return float.Parse(s, Inv); }
        private static int Button(string s)
        {
            // The names map to Unity's button numbers 0, 1 and 2; anything else must be a number.
            switch (s.ToLowerInvariant()) { case "left": return 0; case "right": return 1; case "middle": return 2; default: return int.Parse(s); }
        }

        /// <summary>The pointer presses and releases a UI object: it becomes the selected object,
        /// its pointer handlers run, a Button fires onClick.</summary>
        private string Click(string name)
        {
            // An active object of that name comes first, then a selectable whose caption reads the
            // name, so a button can be clicked by its text.
            GameObject go = Find(name, true) ?? Labelled(name) ?? throw new ArgumentException("no active object " + name);
            // These make the EventSystem report the pointer over this one object through both
            // frames of the click.
            EventSystem.pointerOverUI = true;
            EventSystem.pointerHits.Clear();
            EventSystem.pointerHits.Add(go);
            // The object's own x and y serve as the pointer's screen position.
            Input.SetMousePosition(new Vector3(go.transform.position.x, go.transform.position.y, 0));
            EventSystem.current?.SetSelectedGameObject(go);
            PointerEventData data = new PointerEventData(EventSystem.current) { position = Input.mousePosition };
            // Pointer-down runs before the press frame; pointer-up, pointer-click and onClick run
            // after it, before the release frame.
            foreach (IPointerDownHandler h in go.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
            Input.PressMouse(0);
            Runtime.Frame();
            foreach (IPointerUpHandler h in go.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
            foreach (IPointerClickHandler h in go.GetComponents<IPointerClickHandler>()) h.OnPointerClick(data);
            Selectable selectable = go.GetComponent<Selectable>();
            bool fired = false;
            // onClick fires only when the button is interactable; otherwise the result notes "(not
            // interactable)" when the object has a Selectable.
            if (go.GetComponent<UnityEngine.UI.Button>() is UnityEngine.UI.Button button && button.interactable) { button.onClick.Invoke(); fired = true; }
            Input.ReleaseMouse(0);
            Runtime.Frame();
            EventSystem.pointerOverUI = false;
            EventSystem.pointerHits.Clear();
            return "clicked " + name + (fired ? "" : selectable != null && !selectable.interactable ? " (not interactable)" : "");
        }

        private static string Type(string name, string text)
        {
            // The field must be active and hold a TMP_InputField.
            TMP_InputField field = Find(name, true)?.GetComponent<TMP_InputField>() ?? throw new ArgumentException("no input field " + name);
            EventSystem.current?.SetSelectedGameObject(field.gameObject);
            field.text = text;
            // onEndEdit is invoked by hand with the text, as if the player had finished editing.
            field.onEndEdit.Invoke(text);
            Runtime.Frame();
            return "typed \"" + text + "\" into " + name;
        }

        private static string Slide(string name, float value)
        {
            GameObject go = Find(name, true) ?? throw new ArgumentException("no active object " + name);
            EventSystem.current?.SetSelectedGameObject(go);
            // A Slider is tried before a Scrollbar; anything else is an error.
            if (go.GetComponent<Slider>() is Slider slider) slider.value = value;
            else if (go.GetComponent<Scrollbar>() is Scrollbar bar) bar.value = value;
            else throw new ArgumentException(name + " is not a slider");
            Runtime.Frame();
            return "slid " + name + " to " + value.ToString(Inv);
        }

        /// <summary>A mouse button held on a UI object (`hold Mouse0 NAME`: it is under the pointer,
        /// its pointer-down handlers run) or at a screen pixel (`hold Mouse0 X Y`: the pointer moves
        /// there, still on the object it went down on).</summary>
        private string Hold(KeyCode button, List<string> at)
        {
            // One argument is an object name; two are pixel coordinates. The pixel form leaves
            // `held` as it is, so a press on an object followed by a move still releases on that
            // object.
            if (at.Count == 1)
            {
                held = Find(at[0], true) ?? throw new ArgumentException("no active object " + at[0]);
                EventSystem.pointerOverUI = true;
                EventSystem.pointerHits.Clear();
                EventSystem.pointerHits.Add(held);
                Input.SetMousePosition(new Vector3(held.transform.position.x, held.transform.position.y, 0));
                // Only pointer-down runs here; pointer-up waits for Release.
                foreach (IPointerDownHandler h in held.GetComponents<IPointerDownHandler>()) h.OnPointerDown(new PointerEventData(EventSystem.current) { position = Input.mousePosition });
            }
            else Input.SetMousePosition(new Vector3(Num(at[0]), Num(at[1]), 0));
            Input.PressKey(button);
            Runtime.Frame();
            return "holding " + button + (at.Count == 1 ? " on " + at[0] : " at " + at[0] + "," + at[1]);
        }

        /// <summary>Lets a key go; a mouse button let go over a UI object runs its pointer-up handlers.</summary>
        private void Release(KeyCode key)
        {
            // Mouse0 to Mouse6 are the mouse buttons; keyboard keys skip the UI part.
            if (key >= KeyCode.Mouse0 && key <= KeyCode.Mouse6)
            {
                // An object the press deleted gets no pointer-up.
                if (held != null)
                    foreach (IPointerUpHandler h in held.GetComponents<IPointerUpHandler>()) h.OnPointerUp(new PointerEventData(EventSystem.current) { position = Input.mousePosition });
                // Cleared in every case, so a later release sends nothing to this object again.
                held = null;
                EventSystem.pointerOverUI = false;
                EventSystem.pointerHits.Clear();
            }
            Input.ReleaseKey(key);
        }

        /// <summary>Typed characters: the keys go down in one frame with the characters as inputString.</summary>
        private static string Text(string chars)
        {
            List<KeyCode> keys = new List<KeyCode>();
            foreach (char c in chars)
                if (c >= 32 && c < 127 && Enum.IsDefined(typeof(KeyCode), (int)char.ToLowerInvariant(c))) keys.Add((KeyCode)char.ToLowerInvariant(c));
            foreach (KeyCode k in keys) Input.PressKey(k);
            // The whole string, characters without a key included, goes to inputString.
            Input.AddText(chars);
            Runtime.Frame();
            foreach (KeyCode k in keys) Input.ReleaseKey(k);
            Runtime.Frame();
            return "typed " + chars;
        }

        /// <summary>A press and release over the world at a screen pixel: nothing of the UI is under it.</summary>
        private static string Mouse(int button, float x, float y)
        {
            // Clearing the selection leaves no UI object selected during a click on the world.
            EventSystem.current?.SetSelectedGameObject(null);
            Input.SetMousePosition(new Vector3(x, y, 0));
            Input.PressMouse(button);
            Runtime.Frame();
            Input.ReleaseMouse(button);
            Runtime.Frame();
            return "mouse " + button + " at " + x.ToString(Inv) + "," + y.ToString(Inv);
        }

        private static string Drag(int button, float x1, float y1, float x2, float y2)
        {
            EventSystem.current?.SetSelectedGameObject(null);
            Input.SetMousePosition(new Vector3(x1, y1, 0));
            Input.PressMouse(button);
            Runtime.Frame();
            // The pointer moves in five equal steps, one frame each: a drag from 0,0 to 100,50
            // passes 20,10, 40,20 and so on up to 100,50, where the button is released.
            for (int i = 1; i <= 5; i++)
            {
                Input.SetMousePosition(new Vector3(x1 + (x2 - x1) * i / 5f, y1 + (y2 - y1) * i / 5f, 0));
                Runtime.Frame();
            }
            Input.ReleaseMouse(button);
            Runtime.Frame();
            return "dragged " + button + " from " + x1.ToString(Inv) + "," + y1.ToString(Inv) + " to " + x2.ToString(Inv) + "," + y2.ToString(Inv);
        }

        #endregion

        /// <summary>The map from above, north up, one character per cell: its type, upper case when
        /// the room is powered or the wild cell revealed (the README has the legend).</summary>
        private static string Map()
        {
            // A scene with only the prototype generator is drawn by PrototypeMap; the game's Grid
            // takes precedence when both exist.
            if (global::Grid.Instance == null && GridGeneration.Instance != null) return PrototypeMap(GridGeneration.Instance);
            global::Grid grid = global::Grid.Instance ?? throw new ArgumentException("no map in this scene");
            // Wild types below Limit index `wild`; room types index `rooms` counted from Path.
            const string wild = "osczx", rooms = "HBPEGRMFUQW";
            Dictionary<Vector2Int, bool> revealed = new Dictionary<Vector2Int, bool>();
            // Cells with a Block are keyed by world x and z over the grid scale, rounded: with a
            // scale of 10, a cell at 30,0,50 is 3,5. The value is true when its first child sits
            // on the Wilderness layer.
            foreach (Transform cell in grid.transform)
                if (cell.GetComponent<Block>() != null)
                    revealed[new Vector2Int(Mathf.RoundToInt(cell.position.x / grid.GetGridScale()), Mathf.RoundToInt(cell.position.z / grid.GetGridScale()))] =
                        cell.GetChild(0).gameObject.layer == LayerMask.NameToLayer("Wilderness");
            StringBuilder text = new StringBuilder();
            // Rows run from the highest y down, so north is up; x runs left to right.
            for (int y = grid.GetGridSize().y - 1; y >= 0; y--)
            {
                for (int x = 0; x < grid.GetGridSize().x; x++)
                {
                    CellType type = grid.GetCellType(x, y);
                    // A cell a room covers shows that room.
                    if (type >= CellType.UnRefPortal) type = grid.GetCellType(grid.GetRoomPosPath(x, y).x, grid.GetRoomPosPath(x, y).y);
                    char c;
                    if (type == CellType.Limit) c = '#';
                    else if (type < CellType.Limit) c = wild[(int)type];
                    else c = rooms[type - CellType.Path];
                    // Wild cells are upper case only when the revealed map says so (missing
                    // entries count as hidden); room cells when GetConnectedRoom is true.
                    bool on = type < CellType.Limit ? revealed.TryGetValue(new Vector2Int(x, y), out bool shown) && shown : grid.GetConnectedRoom(x, y);
                    text.Append(on ? char.ToUpperInvariant(c) : char.ToLowerInvariant(c));
                }
                text.AppendLine();
            }
            // TrimEnd drops the last line's newline.
            return text.ToString().TrimEnd();
        }

        /// <summary>The prototype map (GridGeneration) as drawn, north up, one character per cell
        /// drawn by its type (the README has the legend), blank where none is drawn.</summary>
        private static string PrototypeMap(GridGeneration grid)
        {
            // Indexed by the CellTypeGeneration value; a cell still 0 was not drawn and prints as
            // a space.
            const string types = "owigdHBPTpbu";
            int size = grid.GetGridSize();
            char[,] cells = new char[size, size];
            // Cells are two levels down, under each drawn child of the generator; only names that
            // parse as a CellTypeGeneration count, and a later cell at the same spot overwrites an
            // earlier one.
            foreach (Transform drawn in grid.transform)
                foreach (Transform cell in drawn)
                    if (Enum.TryParse(cell.name, out CellTypeGeneration type))
                        cells[Mathf.RoundToInt(cell.position.x / grid.GetGridScale()), Mathf.RoundToInt(cell.position.z / grid.GetGridScale())] = types[(int)type];
            StringBuilder text = new StringBuilder();
            for (int y = size - 1; y >= 0; y--)
            {
                for (int x = 0; x < size; x++) text.Append(cells[x, y] == 0 ? ' ' : cells[x, y]);
                text.AppendLine();
            }
            return text.ToString().TrimEnd();
        }

        #region Inspector

        /// <summary>The scene object of that name: an active one first, else (for the inspector) any.</summary>
        internal static GameObject Find(string name, bool activeOnly)
        {
            // "A/B/C" finds A by name, then hands "B/C" to Transform.Find; with activeOnly the
            // child must be active in the hierarchy.
            int slash = name.IndexOf('/');
            if (slash > 0)
            {
                GameObject parent = Find(name.Substring(0, slash), activeOnly);
                GameObject child = parent?.transform.Find(name.Substring(slash + 1))?.gameObject;
                return child != null && (child.activeInHierarchy || !activeOnly) ? child : null;
            }
            // NAME#N: the N-th active object of that name (copies of one prefab share a name).
            int hash = name.LastIndexOf('#');
            // Counts from 1: "Button#2" is the second active "Button" in scene order. With #0 or a
            // negative number n never reaches zero, so the result is null; a suffix that is not a
            // number is matched as part of the name.
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out int n))
            {
                foreach (GameObject go in Runtime.SceneObjects())
                    if (go.name == name.Substring(0, hash) && go.activeInHierarchy && --n == 0) return go;
                return null;
            }
            // The first active match wins; the first inactive one is kept as a fallback, returned
            // only when inactive objects are allowed.
            GameObject inactive = null;
            foreach (GameObject go in Runtime.SceneObjects())
            {
                if (go.name != name) continue;
                if (go.activeInHierarchy) return go;
                inactive = inactive ?? go;
            }
            return activeOnly ? null : inactive;
        }

        /// <summary>An active button or field whose label reads NAME (copies of one prefab share a name).</summary>
        private static GameObject Labelled(string name)
        {
            // The first active Selectable whose first TMP_Text below it reads exactly NAME.
            foreach (GameObject go in Runtime.SceneObjects())
                if (go.activeInHierarchy && go.GetComponent<Selectable>() != null && go.GetComponentInChildren<TMP_Text>()?.text == name) return go;
            return null;
        }

        private static string Show(GameObject root)
        {
            StringBuilder text = new StringBuilder();
            // Without a root, every object without a parent is listed.
            if (root != null) ShowTree(root, 0, text);
            else
                foreach (GameObject go in Runtime.SceneObjects())
                    if (go.transform.parent == null) ShowTree(go, 0, text);
            return text.ToString().TrimEnd();
        }

        private static void ShowTree(GameObject go, int depth, StringBuilder text)
        {
            // An inactive object hides its whole subtree.
            if (!go.activeInHierarchy) return;
            text.Append(' ', depth * 2).Append(go.name);
            // The layer is shown only when it is not 0.
            if (go.layer != 0) text.Append(" layer=").Append(go.layer);
            if (go.GetComponent<TMP_Text>() is TMP_Text label)
            {
                text.Append(" text=\"").Append(Visible(label)).Append('"');
                // Colour is shown only when not white; red is named, others print as their values.
                if (label.color != Color.white) text.Append(" color=").Append(label.color == Color.red ? "red" : label.color.ToString());
            }
            if (go.GetComponent<TMP_InputField>() is TMP_InputField field) text.Append(" input=\"").Append(field.text).Append('"');
            if (go.GetComponent<Slider>() is Slider slider) text.Append(" value=").Append(slider.value.ToString(Inv));
            if (go.GetComponent<Image>() is Image image && image.sprite != null) text.Append(" sprite=").Append(image.sprite.name);
            if (go.GetComponent<Animator>() is Animator animator) text.Append(" animator[").Append(string.Join(" ", animator.DescribeParameters())).Append(']');
            if (go.GetComponent<ParticleSystem>() is ParticleSystem particles && particles.isPlaying) text.Append(" playing");
            text.AppendLine();
            foreach (Transform child in go.transform) ShowTree(child.gameObject, depth + 1, text);
        }

        /// <summary>The part of a text on show: its page, up to its last visible character.</summary>
        private static string Visible(TMP_Text label)
        {
            if (string.IsNullOrEmpty(label.text)) return label.text;
            // The page number is clamped to 1..pageCount and made 0-based.
            TMP_PageInfo page = label.textInfo.pageInfo[Math.Min(Math.Max(label.pageToDisplay, 1), label.textInfo.pageCount) - 1];
            // The end is capped by maxVisibleCharacters: "Hello world" on one page with 5 visible
            // characters shows "Hello".
            int end = Math.Min(label.maxVisibleCharacters, page.lastCharacterIndex + 1);
            return end <= page.firstCharacterIndex ? "" : label.text.Substring(page.firstCharacterIndex, end - page.firstCharacterIndex);
        }

        private static string Get(string name, string path)
        {
            GameObject go = Find(name, false) ?? throw new ArgumentException("no object " + name);
            string[] parts = path.Split('.');
            // The first part names a component type (or GameObject); each further part is a field
            // or property read from the value before, as in "Slider.value".
            object value = Component(go, parts[0]);
            for (int i = 1; i < parts.Length; i++) value = Member(value, parts[i], out _);
            return name + " " + path + " = " + Format(value);
        }

        private static string SetMember(string name, string path, string text)
        {
            GameObject go = Find(name, false) ?? throw new ArgumentException("no object " + name);
            string[] parts = path.Split('.');
            SetPath(Component(go, parts[0]), parts, 1, text);
            // The value is read back after the write; for a nested path this prints the top
            // member, not the leaf.
            return name + " " + path + " = " + Format(Member(Component(go, parts[0]), parts[1], out _));
        }

        /// <summary>
        /// For a nested path the intermediate value is read, its deeper member set, and the value
        /// written back; for a struct such as a Vector3 field, the write-back is what stores the
        /// changed boxed copy.
        /// </summary>
        private static void SetPath(object target, string[] parts, int index, string text)
        {
            Member(target, parts[index], out MemberInfo member);
            Type type = member is FieldInfo f ? f.FieldType : ((PropertyInfo)member).PropertyType;
            object value;
            if (index == parts.Length - 1) value = Parse(text, type);
            else
            {
                value = Member(target, parts[index], out _);
                SetPath(value, parts, index + 1, text);
            }
            if (member is FieldInfo field) field.SetValue(target, value);
            else ((PropertyInfo)member).SetValue(target, value);
        }

        private static object Component(GameObject go, string typeName)
        {
            // Otherwise the first component whose type or any base type has that simple name, so
            // "Selectable" also finds a Button.
            if (typeName == "GameObject") return go;
            foreach (Component c in go.GetComponents<Component>())
                for (Type t = c.GetType(); t != null; t = t.BaseType)
                    if (t.Name == typeName) return c;
            throw new ArgumentException(go.name + " has no " + typeName);
        }

        private static object Member(object target, string name, out MemberInfo member)
        {
            // DeclaredOnly with the walk up the base types reaches private members of base
            // classes; at each level a field is tried before a property.
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                if (t.GetField(name, all) is FieldInfo f) { member = f; return f.GetValue(target); }
                if (t.GetProperty(name, all) is PropertyInfo p) { member = p; return p.GetValue(target); }
            }
            throw new ArgumentException(target.GetType().Name + " has no member " + name);
        }

        private static object Parse(string text, Type type)
        {
            if (type == typeof(string)) return text;
            // Enum names are case-insensitive.
            if (type.IsEnum) return Enum.Parse(type, text, true);
            if (type == typeof(Vector3) || type == typeof(Vector2) || type == typeof(Vector2Int))
            {
                // Vectors are comma-separated: a Vector3 takes z as 0 when given two numbers, and
                // a Vector2Int truncates.
                float[] n = Array.ConvertAll(text.Split(','), s => float.Parse(s, Inv));
                if (type == typeof(Vector2Int)) return new Vector2Int((int)n[0], (int)n[1]);
                if (type == typeof(Vector2)) return new Vector2(n[0], n[1]);
                return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0);
            }
            if (typeof(UnityEngine.Object).IsAssignableFrom(type))
            {
                // Unity objects are named by scene object ("null" clears the member); for a
                // component type the found object's component of that type is taken.
                GameObject go = text == "null" ? null : Find(text, false);
                return type == typeof(GameObject) ? go : go?.GetComponent(type);
            }
            return Convert.ChangeType(text, type, Inv);
        }

        internal static string Format(object value)
        {
            switch (value)
            {
                case null: return "null";
                // A destroyed Unity object compares equal to null here and prints "null";
                // otherwise its name is printed.
                case UnityEngine.Object o: return o == null ? "null" : o.name;
                // A string is caught before IEnumerable, so it is not printed as a list of
                // characters.
                case string s: return s;
                case float f: return f.ToString(Inv);
                case double d: return d.ToString(Inv);
                // Collections are formatted item by item, recursively, as "[1, 2]".
                case IEnumerable list:
                    List<string> items = new List<string>();
                    foreach (object item in list) items.Add(Format(item));
                    return "[" + string.Join(", ", items) + "]";
                default: return Convert.ToString(value, Inv);
            }
        }

        #endregion

        /// <summary>Splits a command line at spaces, keeping "quoted parts" whole.</summary>
        private static List<string> Split(string line)
        {
            List<string> parts = new List<string>();
            StringBuilder current = null;
            bool quoted = false;
            foreach (char c in line.Trim())
            {
                // A quote toggles quoting and starts a part, so `type Field ""` passes an empty
                // text as its second argument.
                if (c == '"') { quoted = !quoted; current = current ?? new StringBuilder(); continue; }
                // An unquoted space ends the current part; repeated spaces make no empty parts.
                if (c == ' ' && !quoted) { if (current != null) parts.Add(current.ToString()); current = null; continue; }
                (current = current ?? new StringBuilder()).Append(c);
            }
            if (current != null) parts.Add(current.ToString());
            return parts;
        }
    }
}
