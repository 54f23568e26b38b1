// Plays the player's part: typed commands stand in for the touch screen and the back key, frames run
// at a fixed step, and the screen is printed as text (scene, panels, texts, buttons, sliders, level
// buttons, inventory, world).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Play
{
    /// <summary>
    /// Holds the state of one finger across commands (whether it is down, whether a drag has begun,
    /// the object that took the press, the last point), so a press, its drags and its release act
    /// as one gesture even though each arrives as a separate command.
    /// </summary>
    public class Player
    {
        /// <summary>
        /// Frame length in seconds, passed to every EngineHost.Frame and EngineHost.Run call in
        /// this class.
        /// </summary>
        public const float Step = 0.02f;
        /// <summary>The inventory is the band along the bottom of the screen; its visible slots sit side by side from the left.</summary>
        public const float InventoryTop = 100f, SlotWidth = 150f;

        /// <summary>
        /// Printed by the help command; the syntax it describes is what Run and PointOf parse.
        /// </summary>
        public const string Help =
            "Commands (screen points are pixels from the bottom-left; the inventory is the band below y=100):\n" +
            "  click <button>         click a button by name, e.g. click Next; click level <n> opens level n of the world shown\n" +
            "  press <x> <y>          touch the screen there (on an inventory slot: take out that item)\n" +
            "  drag <x> <y>           move the finger there (drags the item held, or pans the camera)\n" +
            "  release                lift the finger (drops the item held)\n" +
            "                         press and drag also take a name for the point: an inventory item or a world object\n" +
            "  set <slider> <value>   move a slider, e.g. set Music 0.5\n" +
            "  key escape             press the back key\n" +
            "  wait [seconds]         let the game run (1 s if no number)\n" +
            "  show | help | quit\n";

        /// <summary>
        /// Error and exception log messages collected since the last screen; Screen prints them and
        /// then empties the list, so each problem is shown once.
        /// </summary>
        readonly List<string> problems = new List<string>();
        /// <summary>
        /// The object that took the pointer-down of the current touch; it later gets pointer-up,
        /// begin-drag, drag and end-drag. It stays null when the press hit no slot and no handler.
        /// </summary>
        GameObject pressed;
        /// <summary>
        /// touching is true from press to release. dragging is set on the first drag that has a
        /// pressed object, so begin-drag goes out only once. overInventory is the last inside state
        /// reported, so enter and exit go out only when it changes.
        /// </summary>
        bool touching, dragging, overInventory;
        /// <summary>
        /// The finger's current screen point; Drag measures its delta from it, and every touch and
        /// pointer event built here takes its position from it.
        /// </summary>
        Vector2 point;

        /// <summary>
        /// Set by the quit command, or after any command that ran frames if the engine asked to
        /// quit.
        /// </summary>
        public bool Finished { get; private set; }

        /// <summary>Sets the stand-in up (data folder, screen size), registers the scenes and loads the first one.</summary>
        public static Player Start(string dataFolder, int width = 1280, int height = 720)
        {
            // Resolves a relative folder to an absolute path; CreateDirectory does nothing if the
            // folder already exists.
            string path = Path.GetFullPath(dataFolder);
            Directory.CreateDirectory(path);
            EngineHost.ScreenWidth = width;
            EngineHost.ScreenHeight = height;
            EngineHost.Reset(path);
            Scenes.Register();
            // The player is built before the first scene loads, so its log handler already catches
            // errors raised while that scene starts.
            Player player = new Player();
            EngineHost.LoadScene(Scenes.Init);
            // Lets the first scene run half a second of frames before the first command is read.
            EngineHost.Run(0.5f, Step);
            return player;
        }

        Player()
        {
            // The handler keeps only messages of type Error and Exception; warnings and plain logs
            // are dropped.
            Application.logMessageReceived += (message, stack, type) =>
            {
                if (type == LogType.Error || type == LogType.Exception) problems.Add(type + ": " + message);
            };
        }

        /// <summary>Runs one typed command and returns what to print (the screen after it, or a message).</summary>
        public string Run(string command)
        {
            // Empty entries are dropped, so repeated or trailing spaces add no words: "  set
            // Music 0.5 " gives [set, Music, 0.5].
            string[] words = command.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return "";
            // Everything after the command word, joined back with single spaces; for "click level
            // 3" rest is "level 3", and for a one-word command it is empty.
            string rest = string.Join(" ", words, 1, words.Length - 1);
            Vector2 at;
            // The command word is matched without regard to case.
            switch (words[0].ToLowerInvariant())
            {
                case "help": return Help;
                case "show": return Screen();
                // quit returns no screen and runs no frame.
                case "quit": Finished = true; return "";
                case "wait":
                    // With no number the wait is one second. The invariant culture makes "0.5"
                    // parse the same whatever the machine's locale.
                    float seconds = 1f;
                    if (words.Length > 1 && !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) return "wait takes a number of seconds\n";
                    EngineHost.Run(seconds, Step);
                    break;
                case "click":
                    // A click that finds no target runs no frame and returns a message instead of
                    // the screen.
                    if (!Click(rest)) return "no button \"" + rest + "\" to click\n";
                    break;
                case "press":
                    if (!PointOf(words, out at)) return "press where? give x y or a name\n";
                    Press(at);
                    break;
                case "drag":
                    // A drag needs a touch that is still down; it never starts one.
                    if (!touching) return "press first\n";
                    if (!PointOf(words, out at)) return "drag where? give x y or a name\n";
                    Drag(at);
                    break;
                case "release":
                    if (!touching) return "nothing is pressed\n";
                    Release();
                    break;
                case "set":
                    float value;
                    // With anything other than exactly three words the slider stays null, so the
                    // check below stops before words[2] is read.
                    Slider slider = words.Length == 3 ? Find<Slider>(words[1], s => s.IsInteractable()) : null;
                    if (slider == null || !float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out value)) return "set <slider> <value>, with a slider on screen\n";
                    // One frame runs after the value is set, so anything listening to the slider
                    // can react before the screen is printed.
                    slider.value = value;
                    EngineHost.Frame(Step);
                    break;
                case "key":
                    // The key name is compared without case, so "key ESCAPE" works as well.
                    if (!rest.Equals("escape", StringComparison.OrdinalIgnoreCase)) return "the only key is escape\n";
                    EngineHost.PressKey(KeyCode.Escape);
                    EngineHost.Frame(Step);
                    break;
                default: return "unknown command \"" + words[0] + "\" (type help)\n";
            }
            // Every command that reaches this line ran at least one frame, so a quit request
            // raised during those frames ends the session.
            if (EngineHost.QuitRequested) Finished = true;
            return Screen();
        }

        // ---- input --------------------------------------------------------------------------------

        /// <summary>A click as the event system delivers it: pointer down, up, click, then exit.</summary>
        bool Click(string name)
        {
            GameObject target = null;
            int level;
            // "level n" picks the nth button, counting from 1, among the level buttons of the
            // world panel on screen: "click level 3" takes buttons[2]. An n outside 1..count
            // leaves the target null, and the click fails.
            string[] words = name.Split(' ');
            if (words.Length == 2 && words[0].Equals("level", StringComparison.OrdinalIgnoreCase) && int.TryParse(words[1], out level))
            {
                List<LoadLevelOnClick> buttons = LevelButtons();
                if (level >= 1 && level <= buttons.Count) target = buttons[level - 1].gameObject;
            }
            else
            {
                // Any other name is looked up among interactable, visible buttons that are not
                // level buttons, the same filter Screen uses for its buttons line, so each name
                // listed there can be clicked.
                Button button = Find<Button>(name, b => b.IsInteractable() && b.GetComponent<LoadLevelOnClick>() == null);
                if (button != null) target = button.gameObject;
            }
            if (target == null) return false;
            // The event carries no position; the four events go to the target object itself in the
            // order a real tap produces them.
            PointerEventData data = new PointerEventData();
            ExecuteEvents.Execute<IPointerDownHandler>(target, data, (h, d) => h.OnPointerDown(d));
            ExecuteEvents.Execute<IPointerUpHandler>(target, data, (h, d) => h.OnPointerUp(d));
            ExecuteEvents.Execute<IPointerClickHandler>(target, data, (h, d) => h.OnPointerClick(d));
            ExecuteEvents.Execute<IPointerExitHandler>(target, data, (h, d) => h.OnPointerExit(d));
            // One frame runs after the click, so a handler that waits for the next update takes
            // effect before the screen is printed.
            EngineHost.Frame(Step);
            return true;
        }

        void Press(Vector2 at)
        {
            // A new press while a finger is still down releases the old one first, so its pressed
            // object and drag state do not carry over into the new gesture.
            if (touching) Release();
            point = at;
            touching = true;
            // The touch is in phase Began for exactly one frame and is then held as Stationary
            // until the next drag or release.
            SetTouch(TouchPhase.Began, Vector2.zero);
            PointerEventData data = Data();
            if (OverInventory(at))
            {
                // A press in the inventory band sends pointer-enter to the inventory first, then
                // pointer-down to the slot under x, if there is one.
                EnterInventory(true);
                pressed = SlotAt(at);
                if (pressed != null) ExecuteEvents.Execute<IPointerDownHandler>(pressed, data, (h, d) => h.OnPointerDown(d));
            }
            else
            {
                GameObject target = WorldTarget(at);
                // ExecuteHierarchy sends pointer-down to the first object up the parent chain that
                // handles it and returns that object, or null, which becomes pressed.
                if (target != null) pressed = ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(target, data, (h, d) => h.OnPointerDown(d));
            }
            EngineHost.Frame(Step);
            SetTouch(TouchPhase.Stationary, Vector2.zero);
        }

        void Drag(Vector2 to)
        {
            // Delta from the previous point: moving from (100,50) to (400,300) gives (300,250). It
            // goes into both the touch and the drag event.
            Vector2 delta = to - point;
            point = to;
            SetTouch(TouchPhase.Moved, delta);
            PointerEventData data = Data();
            data.delta = delta;
            data.dragging = true;
            // Begin-drag goes out on the first drag of a gesture only, and only if the press
            // landed on something.
            if (pressed != null && !dragging)
            {
                dragging = true;
                ExecuteEvents.Execute<IBeginDragHandler>(pressed, data, (h, d) => h.OnBeginDrag(d));
            }
            if (pressed != null) ExecuteEvents.Execute<IDragHandler>(pressed, data, (h, d) => h.OnDrag(d));
            // Sends pointer-enter or pointer-exit to the inventory when the finger crosses y=100
            // during the drag.
            EnterInventory(OverInventory(to));
            EngineHost.Frame(Step);
            SetTouch(TouchPhase.Stationary, Vector2.zero);
            // After the drag frame the finger is held Stationary and the game runs 0.3 s more
            // before the screen is printed.
            EngineHost.Run(0.3f, Step);
        }

        /// <summary>The finger leaves the screen: pointer up (and end of drag) to what was pressed, exit from the inventory.</summary>
        void Release()
        {
            // The touch is in phase Ended for one frame; SetTouches with no arguments then leaves
            // no touch at all.
            SetTouch(TouchPhase.Ended, Vector2.zero);
            PointerEventData data = Data();
            if (pressed != null)
            {
                ExecuteEvents.Execute<IPointerUpHandler>(pressed, data, (h, d) => h.OnPointerUp(d));
                // End-drag goes out only when begin-drag was sent in this gesture.
                if (dragging) ExecuteEvents.Execute<IEndDragHandler>(pressed, data, (h, d) => h.OnEndDrag(d));
            }
            // Sends pointer-exit to the inventory if the finger was last reported inside it;
            // otherwise EnterInventory sends nothing.
            EnterInventory(false);
            EngineHost.Frame(Step);
            EngineHost.SetTouches();
            // Clears the gesture, so the next drag or release reports that nothing is pressed.
            touching = dragging = false;
            pressed = null;
            EngineHost.Run(0.1f, Step);
        }

        void SetTouch(TouchPhase phase, Vector2 delta)
        {
            // Finger id 0 is used for each touch, so the game always sees one finger.
            EngineHost.SetTouches(new Touch { fingerId = 0, position = point, deltaPosition = delta, phase = phase });
        }

        /// <summary>
        /// pressPosition is the current point, not where the press began.
        /// </summary>
        PointerEventData Data() { return new PointerEventData { pointerId = 0, position = point, pressPosition = point }; }

        void EnterInventory(bool inside)
        {
            // Nothing is sent when the state has not changed. The flag is updated even when no
            // inventory exists, so enter and exit stay paired once one does.
            if (inside == overInventory) return;
            overInventory = inside;
            if (!Inventory.HasInstance) return;
            if (inside) ExecuteEvents.Execute<IPointerEnterHandler>(Inventory.Instance.gameObject, Data(), (h, d) => h.OnPointerEnter(d));
            else ExecuteEvents.Execute<IPointerExitHandler>(Inventory.Instance.gameObject, Data(), (h, d) => h.OnPointerExit(d));
        }

        /// <summary>
        /// Inside means below y=100 while an inventory exists and is active; the x coordinate does
        /// not matter.
        /// </summary>
        static bool OverInventory(Vector2 at) { return at.y < InventoryTop && Inventory.HasInstance && Inventory.Instance.gameObject.activeInHierarchy; }

        /// <summary>The visible inventory slots, left to right.</summary>
        static List<InventorySlot> Slots()
        {
            // Only active children that carry an InventorySlot count, in child order; with no
            // active inventory the list is empty.
            List<InventorySlot> slots = new List<InventorySlot>();
            if (!Inventory.HasInstance || !Inventory.Instance.gameObject.activeInHierarchy) return slots;
            Transform inventory = Inventory.Instance.transform;
            for (int i = 0; i < inventory.childCount; i++)
            {
                InventorySlot slot = inventory.GetChild(i).GetComponent<InventorySlot>();
                if (slot != null && slot.gameObject.activeInHierarchy) slots.Add(slot);
            }
            return slots;
        }

        /// <summary>
        /// Centre of the slot at that index: index 2 gives (2·150+75, 50) = (375, 50).
        /// </summary>
        static Vector2 SlotPoint(int index) { return new Vector2(SlotWidth * index + SlotWidth / 2f, InventoryTop / 2f); }

        static GameObject SlotAt(Vector2 at)
        {
            List<InventorySlot> slots = Slots();
            // The cast truncates toward zero, so x=320 gives index 2, but any x between -150 and 0
            // would also give 0; the x >= 0 test below rejects those points.
            int index = (int)(at.x / SlotWidth);
            return at.x >= 0f && index < slots.Count ? slots[index].gameObject : null;
        }

        /// <summary>The object under a screen point that takes pointer events, found through its collider.</summary>
        static GameObject WorldTarget(Vector2 at)
        {
            // Without a main camera no world object can be found.
            Camera camera = Camera.main;
            if (camera == null) return null;
            Vector2 world = camera.ScreenToWorldPoint(new Vector3(at.x, at.y, 0f));
            // The screen point becomes a world point and is probed with a 0.05-unit circle. From
            // each collider hit, the search climbs through the parents to the first object that
            // has a pointer-down handler; the first collider in the overlap result that leads to
            // one decides.
            foreach (Collider2D collider in Physics2D.OverlapCircleAll(world, 0.05f))
            {
                for (Transform t = collider.transform; t != null; t = t.parent)
                {
                    if (t.GetComponent<IPointerDownHandler>() != null) return t.gameObject;
                }
            }
            return null;
        }

        /// <summary>A point given as "x y", or the screen point of a named inventory item or world object.</summary>
        static bool PointOf(string[] words, out Vector2 at)
        {
            float x, y;
            // Two numbers after the command word are read as x y. Any other form is taken as a
            // name made of the remaining words.
            if (words.Length == 3 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
            {
                at = new Vector2(x, y);
                return true;
            }
            string name = string.Join(" ", words, 1, words.Length - 1);
            // Inventory items are tried before world things, so a name found in both resolves to
            // the inventory slot's centre.
            List<InventorySlot> slots = Slots();
            for (int i = 0; i < slots.Count; i++)
            {
                if (slots[i].ItemPrefab != null && Same(slots[i].ItemPrefab.name, name)) { at = SlotPoint(i); return true; }
            }
            foreach (KeyValuePair<string, Vector2> thing in WorldThings())
            {
                if (Same(thing.Key, name)) { at = thing.Value; return true; }
            }
            // No match leaves the point at zero and returns false, so the caller prints an error
            // instead of touching the screen.
            at = Vector2.zero;
            return false;
        }

        // ---- the screen ---------------------------------------------------------------------------

        /// <summary>What the screen shows, as text.</summary>
        public string Screen()
        {
            StringBuilder s = new StringBuilder();
            // The header shows the active scene's name and the unscaled game time to two decimals.
            s.Append("--- ").Append(SceneManager.GetActiveScene().name).Append("  t=").Append(Time.unscaledTime.ToString("0.00", CultureInfo.InvariantCulture)).Append("s\n");
            Line(s, "problems", problems);
            problems.Clear();

            List<string> music = new List<string>(), sounds = new List<string>();
            // Music means looping sources that are playing; each clip name is listed once, however
            // many sources play it.
            foreach (AudioSource source in Object.FindObjectsOfType<AudioSource>())
            {
                if (source.loop && source.isPlaying && source.clip != null && !music.Contains(source.clip.name)) music.Add(source.clip.name);
            }
            // Every clip played since the last screen, except the ones already listed as music.
            // The record is cleared afterwards, so each sound shows up on exactly one screen.
            foreach (string played in AudioSource.played) if (!music.Contains(played)) sounds.Add(played);
            AudioSource.played.Clear();
            Line(s, "music", music);
            Line(s, "sounds", sounds);

            List<string> panels = new List<string>(), texts = new List<string>(), buttons = new List<string>(), sliders = new List<string>();
            foreach (GameObject go in Object.FindObjectsOfType<GameObject>())
            {
                // A panel is a visible object whose name ends in "Panel" or that carries
                // ItemDropFailBehaviour; one named just "Panel" is reported by its parent's name
                // instead.
                if ((go.name.EndsWith("Panel") || go.GetComponent<ItemDropFailBehaviour>() != null) && Shown(go)) panels.Add(go.name == "Panel" ? go.transform.parent.name : go.name);
            }
            foreach (Graphic graphic in Object.FindObjectsOfType<Graphic>())
            {
                // Both TextMeshPro and legacy UI texts are read. Texts inside level buttons and
                // inventory slots are skipped because those get lines of their own, and line
                // breaks are escaped so each text stays on one line.
                string text = graphic is TMP_Text tmp ? tmp.text : graphic is Text legacy ? legacy.text : null;
                if (string.IsNullOrEmpty(text) || !graphic.isActiveAndEnabled || !Shown(graphic.gameObject)) continue;
                if (graphic.GetComponentInParent<LoadLevelOnClick>() != null || graphic.GetComponentInParent<InventorySlot>() != null) continue;
                texts.Add(graphic.name + " \"" + text.Replace("\n", "\\n") + "\"");
            }
            foreach (Button button in Object.FindObjectsOfType<Button>())
            {
                if (button.IsInteractable() && Shown(button.gameObject) && button.GetComponent<LoadLevelOnClick>() == null) buttons.Add(button.name);
            }
            foreach (Slider slider in Object.FindObjectsOfType<Slider>())
            {
                // The value is printed with at most two decimals: 0.5 prints as "0.5" and 1 as
                // "1".
                if (slider.IsInteractable() && Shown(slider.gameObject)) sliders.Add(slider.name + " " + slider.value.ToString("0.##", CultureInfo.InvariantCulture));
            }
            foreach (Image image in Object.FindObjectsOfType<Image>())
            {
                // A visible image named "Stars" goes into the texts line with its sprite's name.
                if (image.name == "Stars" && image.sprite != null && Shown(image.gameObject)) texts.Add("Stars [" + image.sprite.name + "]");
            }
            Line(s, "panels", panels);
            Line(s, "texts", texts);
            Line(s, "buttons", buttons);
            Line(s, "sliders", sliders);

            List<string> levels = new List<string>();
            List<LoadLevelOnClick> levelButtons = LevelButtons();
            for (int i = 0; i < levelButtons.Count; i++)
            {
                Sprite sprite = levelButtons[i].GetComponent<Image>().sprite;
                // No sprite prints "?", the Lock sprite prints "#", and any other sprite loses
                // "Stars" and gains "*": "Stars2" prints as "2*".
                string state = sprite == null ? "?" : sprite.name == "Lock" ? "#" : sprite.name.Replace("Stars", "") + "*";
                levels.Add((i + 1) + ":" + state);
            }
            // Level entries are separated by spaces, and the number shown is the one that "click
            // level n" takes.
            Line(s, "levels (n:stars, #: locked)", levels, " ");

            List<string> inventory = new List<string>();
            List<InventorySlot> slots = Slots();
            for (int i = 0; i < slots.Count; i++)
            {
                TMP_Text count = slots[i].GetComponentInChildren<TMP_Text>();
                // Each slot shows the item's prefab name, the text of its count label and the
                // slot's centre point, which a press there would use.
                inventory.Add(slots[i].ItemPrefab.name + " " + (count == null ? "" : count.text) + " " + Show(SlotPoint(i)));
            }
            Line(s, "inventory", inventory);
            List<string> world = new List<string>();
            foreach (KeyValuePair<string, Vector2> thing in WorldThings()) world.Add(thing.Key + " " + Show(thing.Value));
            Line(s, "world", world);
            return s.ToString();
        }

        /// <summary>The breakable blocks and the items in the level, with their screen points.</summary>
        static List<KeyValuePair<string, Vector2>> WorldThings()
        {
            // Screen points come from the main camera; without one the list is empty.
            List<KeyValuePair<string, Vector2>> things = new List<KeyValuePair<string, Vector2>>();
            Camera camera = Camera.main;
            if (camera == null) return things;
            foreach (Destructible block in Object.FindObjectsOfType<Destructible>())
            {
                // Only blocks of type DEFAULT that are not broken are listed, so breakable items
                // such as bombs with a body of their own are not listed twice.
                if (block.Component2DType == Component2DType.DEFAULT && !block.IsBroked) things.Add(new KeyValuePair<string, Vector2>(block.name, camera.WorldToScreenPoint(block.transform.position)));
            }
            foreach (BaseItemBehaviour item in BaseItemBehaviour.ItemInScene)
            {
                // Null and inactive entries in the item list are skipped.
                if (item == null || !item.gameObject.activeInHierarchy) continue;
                // "(Clone)" is removed from the name, and items that have gone off are tagged
                // "(set off)".
                string name = item.name.Replace("(Clone)", "") + (item.IsActivated ? "(set off)" : "");
                things.Add(new KeyValuePair<string, Vector2>(name, camera.WorldToScreenPoint(item.transform.position)));
            }
            return things;
        }

        /// <summary>The level buttons of the world panel shown (the one the menu has slid to).</summary>
        static List<LoadLevelOnClick> LevelButtons()
        {
            List<LoadLevelOnClick> buttons = new List<LoadLevelOnClick>();
            WorldsWiewContentManager content = Object.FindObjectOfType<WorldsWiewContentManager>();
            if (content == null || !Shown(content.gameObject)) return buttons;
            // The private field "position" of the content manager is read by name; it is the index
            // of the world panel the menu currently shows.
            int shown = EngineHost.GetField<int>(content, "position");
            // An index outside the child range gives no buttons.
            if (shown < 0 || shown >= content.transform.childCount) return buttons;
            // The buttons come back in hierarchy order, and that order gives each level its
            // number.
            buttons.AddRange(content.transform.GetChild(shown).GetComponentsInChildren<LoadLevelOnClick>());
            return buttons;
        }

        /// <summary>Active, and not on a world panel the menu has slid away from.</summary>
        static bool Shown(GameObject go)
        {
            // Inactive objects are never shown.
            if (!go.activeInHierarchy) return false;
            // Climbs to the root. Whenever an ancestor sits directly under a world content
            // manager, that ancestor must be the child at the manager's shown index, or the object
            // counts as hidden.
            for (Transform t = go.transform; t.parent != null; t = t.parent)
            {
                WorldsWiewContentManager content = t.parent.GetComponent<WorldsWiewContentManager>();
                if (content != null && t.GetSiblingIndex() != EngineHost.GetField<int>(content, "position")) return false;
            }
            return true;
        }

        static T Find<T>(string name, Predicate<T> usable) where T : Component
        {
            // The first object that matches the name, passes the filter and is shown wins; when
            // several share a name, the order FindObjectsOfType returns decides.
            foreach (T found in Object.FindObjectsOfType<T>())
            {
                if (Same(found.name, name) && usable(found) && Shown(found.gameObject)) return found;
            }
            return null;
        }

        /// <summary>
        /// "(Clone)" is removed from the object's name only, and only the typed name is trimmed;
        /// the comparison ignores case, so "Dynamite(Clone)" matches " dynamite".
        /// </summary>
        static bool Same(string a, string b) { return string.Equals(a.Replace("(Clone)", ""), b.Trim(), StringComparison.OrdinalIgnoreCase); }

        /// <summary>
        /// Rounds each coordinate to a whole pixel: (374.6, 50.2) prints as "(375,50)".
        /// </summary>
        static string Show(Vector2 p) { return "(" + Mathf.RoundToInt(p.x) + "," + Mathf.RoundToInt(p.y) + ")"; }

        /// <summary>Prints "label: a, b x3, c" (repeats counted), or nothing for an empty list.</summary>
        static void Line(StringBuilder s, string label, List<string> items, string separator = ", ")
        {
            // Distinct items keep the order in which they first appear, and repeats are counted:
            // ["a","b","a"] prints as "a x2, b".
            List<string> distinct = new List<string>();
            List<int> counts = new List<int>();
            foreach (string item in items)
            {
                int at = distinct.IndexOf(item);
                if (at < 0) { distinct.Add(item); counts.Add(1); }
                else counts[at]++;
            }
            for (int i = 0; i < distinct.Count; i++) if (counts[i] > 1) distinct[i] += " x" + counts[i];
            if (distinct.Count > 0) s.Append(label).Append(": ").Append(string.Join(separator, distinct)).Append('\n');
        }
    }
}
