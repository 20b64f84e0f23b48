/*
 * Reads typed command lines and drives the game as a player would. UI commands find one active
 * component by name or path, change or invoke it inside Call so listener exceptions are logged,
 * and advance a frame. Input commands tell Input to hold a key, touch, drag or axis value for some
 * frames, then step that many frames. Step paces frames against a stopwatch. Screen walks the
 * active hierarchy and prints the UI, the current menu, the player and the hotbar as text. Bad
 * arguments throw FormatException, which Run prints; failed lookups print their own error and
 * change nothing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using CraftingDead;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>The typed commands: each acts as the player's finger, key or stick would, then advances
    /// the frames it names. Unknown commands or names print a one-line error.</summary>
    public static class Commands
    {
        /// <summary>
        /// At the default 30 fps, a move lasts one second, a key is held one frame and a touch two
        /// frames.
        /// </summary>
        const int DefaultMoveFrames = 30;
        const int DefaultKeyFrames = 1;
        const int DefaultTouchFrames = 2;
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        /// <summary>
        /// nextFrame is the stopwatch time the next frame may start; it begins at 0, so the first
        /// frame runs at once.
        /// </summary>
        static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        static double nextFrame;

        /// <summary>Real time a frame lasts at least (Unity's 30 fps), so work the game hands to other threads
        /// (the save writer) keeps pace with the frames as on a device; 0 runs frames back to back.</summary>
        public static double FrameSeconds = 1.0 / 30;

        /// <summary>Advances the game by frames, each lasting at least FrameSeconds.</summary>
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                // With FrameSeconds 1/30 and an Engine.Step that took 0.01 s, the next frame
                // sleeps about 0.023 s. When behind, the wait is negative and there is no sleep.
                double wait = nextFrame - clock.Elapsed.TotalSeconds;
                if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
                // The deadline is set before Engine.Step, so the step's own time counts toward the
                // frame. It is measured from now, not from the last deadline, so late frames are
                // not made up later.
                nextFrame = clock.Elapsed.TotalSeconds + FrameSeconds;
                Engine.Step();
            }
        }

        /// <summary>Runs one command line; returns false for quit.</summary>
        public static bool Run(string line, TextWriter output)
        {
            // Null input, blank lines and lines starting with '#' do nothing and keep the loop
            // going.
            line = line == null ? "" : line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return true;
            string rest;
            // Only the verb is lower-cased; the rest keeps its case, because object names are
            // matched exactly.
            string verb = Split(line, out rest).ToLowerInvariant();
            try
            {
                switch (verb)
                {
                    case "quit":
                        return false;
                    case "click":
                        Click(rest, output);
                        break;
                    case "type":
                        Type(rest, output);
                        break;
                    case "slide":
                        Slide(rest, output);
                        break;
                    case "toggle":
                        SetToggle(rest, output);
                        break;
                    case "key":
                        Key(rest, output);
                        break;
                    case "touch":
                        Touch(rest, output);
                        break;
                    case "look":
                        Look(rest, output);
                        break;
                    case "move":
                        Move(rest, output);
                        break;
                    case "wheel":
                        Wheel(rest, output);
                        break;
                    case "wait":
                        Wait(rest, output);
                        break;
                    case "screen":
                        Screen(output);
                        break;
                    default:
                        output.WriteLine("error: unknown command '" + verb + "' (click, type, slide, toggle, key, touch, look, move, wheel, wait, screen, quit)");
                        break;
                }
            }
            catch (FormatException e)
            {
                output.WriteLine("error: " + e.Message);
            }
            return true;
        }

        // --- commands ---

        static void Click(string name, TextWriter output)
        {
            var button = Find<Button>(name, "button", output);
            if (button == null) return;
            // A disabled button prints an error and advances no frame.
            if (!button.interactable)
            {
                output.WriteLine("error: button '" + name + "' is not interactable");
                return;
            }
            // The click listeners are invoked directly, not through a pointer event, then one
            // frame runs.
            Call(() => button.onClick.Invoke());
            Step();
        }

        static void Type(string args, TextWriter output)
        {
            string text;
            // The first word is the field name and everything after it, spaces included, is the
            // text. "type Name" with nothing after it sets an empty text.
            string name = Split(args, out text);
            var field = Find<InputField>(name, "input field", output);
            if (field == null) return;
            Call(() => field.text = text);
            Step();
        }

        static void Slide(string args, TextWriter output)
        {
            string name;
            // The last word is the value, so the name may contain spaces. The slider is looked up
            // silently first, and only the scrollbar lookup reports an error.
            float value = ParseFloat(SplitLast(args, out name), "value");
            var slider = Find<Slider>(name, "slider", output, false);
            if (slider != null)
            {
                Call(() => slider.value = value);
                Step();
                return;
            }
            var bar = Find<Scrollbar>(name, "slider or scrollbar", output);
            if (bar == null) return;
            Call(() => bar.value = value);
            Step();
        }

        static void SetToggle(string args, TextWriter output)
        {
            string name;
            string state = SplitLast(args, out name).ToLowerInvariant();
            // The state is checked before any lookup, so a bad state never touches the UI.
            if (state != "on" && state != "off") throw new FormatException("toggle NAME on|off");
            var toggle = Find<Toggle>(name, "toggle", output);
            if (toggle == null) return;
            Call(() => toggle.isOn = state == "on");
            Step();
        }

        static void Key(string args, TextWriter output)
        {
            string rest;
            string keyName = Split(args, out rest);
            KeyCode key;
            // Names match case-insensitively. IsDefined rejects strings that parse as a number
            // naming no KeyCode member.
            if (!Enum.TryParse(keyName, true, out key) || !Enum.IsDefined(typeof(KeyCode), key))
            {
                output.WriteLine("error: unknown key '" + keyName + "' (" + string.Join(", ", Enum.GetNames(typeof(KeyCode))) + ")");
                return;
            }
            // ParseInt allows 0, and Step(0) then runs no frame.
            int frames = rest.Length > 0 ? ParseInt(rest, "frames") : DefaultKeyFrames;
            Input.HoldKey(key, frames);
            Step(frames);
        }

        static void Touch(string args, TextWriter output)
        {
            string[] a = Words(args);
            if (a.Length < 2) throw new FormatException("touch X Y [FRAMES]");
            var position = new Vector2(ParseFloat(a[0], "x"), ParseFloat(a[1], "y"));
            // A touch always lasts at least two frames; "touch 100 200 1" holds it for 2.
            int frames = Math.Max(a.Length > 2 ? ParseInt(a[2], "frames") : DefaultTouchFrames, 2);
            Input.HoldTouch(position, frames);
            Step(frames);
        }

        static void Look(string args, TextWriter output)
        {
            string[] a = Words(args);
            if (a.Length != 2) throw new FormatException("look DX DY");
            // The game turns the view from a moving touch: a one-frame drag from the screen centre.
            var centre = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
            // The drag lasts one frame, and three frames are stepped after it.
            Input.DragTouch(centre, new Vector2(ParseFloat(a[0], "dx"), ParseFloat(a[1], "dy")), 1);
            Step(3);
        }

        static void Move(string args, TextWriter output)
        {
            string[] a = Words(args);
            if (a.Length < 2) throw new FormatException("move H V [FRAMES]");
            // Both axes are held for the same number of frames, 30 unless given.
            int frames = a.Length > 2 ? ParseInt(a[2], "frames") : DefaultMoveFrames;
            Input.SetAxis("Horizontal", ParseFloat(a[0], "h"), frames);
            Input.SetAxis("Vertical", ParseFloat(a[1], "v"), frames);
            Step(frames);
        }

        // The mouse wheel: each notch is one frame of the "Mouse ScrollWheel" axis at +-0.1 (up is positive), then a frame at rest.
        static void Wheel(string args, TextWriter output)
        {
            string s = args.Trim();
            bool down = s.StartsWith("-");
            // "wheel -3" scrolls down three notches and "wheel 3" up. "wheel 0" does nothing, and
            // an empty argument fails to parse.
            int notches = ParseInt(down ? s.Substring(1) : s, "notches");
            for (int i = 0; i < notches; i++)
            {
                Input.SetAxis("Mouse ScrollWheel", down ? -0.1f : 0.1f, 1);
                // Two frames per notch: the frame with the axis set, then the frame at rest.
                Step(2);
            }
        }

        static void Wait(string args, TextWriter output)
        {
            // Negative counts are rejected by ParseInt.
            Step(ParseInt(args, "frames"));
        }

        // --- screen ---

        /// <summary>Prints the current menu, the active UI (texts, buttons, inputs, toggles, sliders) and the player.</summary>
        public static void Screen(TextWriter output)
        {
            var sb = new StringBuilder();
            sb.Append("--- screen: scene ").Append(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name)
              .Append(", frame ").Append(Time.frameCount).Append(" ---\n");
            string menu = CurrentMenu();
            // There is no menu line when neither controller exists; an empty menu name prints as
            // "(none)".
            if (menu != null) sb.Append("menu: ").Append(menu.Length == 0 ? "(none)" : menu).Append('\n');
            foreach (var root in Roots())
                Describe(root, 0, sb);
            // Player position, health and hotbar appear only while the in-game controller exists.
            if (!CInGameController.IsNull)
            {
                var game = CInGameController.Instance;
                var p = game.playerTransform.position;
                sb.Append("player: position (").Append(F(p.x)).Append(", ").Append(F(p.y)).Append(", ").Append(F(p.z)).Append(')');
                var health = game.playerManager.damageHandler;
                if (health != null) sb.Append(", health ").Append(health.health).Append('/').Append(health.maxHealth).Append(", armor ").Append(health.armor);
                sb.Append(game.paused ? ", paused" : "").Append('\n');
                Hotbar(game, sb);
            }
            output.Write(sb.ToString());
        }

        // The hotbar's items by name (their icons are blank placeholders), the selected one in brackets;
        // counts as survival shows them.
        static void Hotbar(CInGameController game, StringBuilder sb)
        {
            // With no bottom bar, or no items, the hotbar line is left out.
            var items = game.bottomBar != null ? game.bottomBar.BackpackItems : null;
            if (items == null) return;
            sb.Append("hotbar:");
            for (int i = 0; i < items.Length; i++)
            {
                string item = items[i] == EBlockType.None ? "-" : items[i].ToString();
                // Counts appear only in survival mode, as in "hotbar: 1:[Torch x5] 2:- 3:Chest
                // x1".
                if (items[i] != EBlockType.None && game.gameMode == CCraftingDead.EGameMode.SurvivalMode)
                    item += " x" + game.playerManager.GetAmountItem(items[i]);
                // Slots are numbered from 1, and the selected slot is wrapped in brackets.
                sb.Append(' ').Append(i + 1).Append(':').Append(i == game.bottomBar.SelectedIndex ? "[" + item + "]" : item);
            }
            sb.Append('\n');
        }

        static string CurrentMenu()
        {
            // The in-game menu takes priority over the main menu when both controllers exist.
            if (!CInGameController.IsNull && CInGameController.Instance.inGameManager != null)
                return CInGameController.Instance.inGameManager.GetActualMenu();
            if (!CMainGameController.IsNull && CMainGameController.Instance.menuManager != null)
                return CMainGameController.Instance.menuManager.GetActualMenu();
            return null;
        }

        static void Describe(GameObject g, int depth, StringBuilder sb)
        {
            // An inactive object hides its whole subtree.
            if (!g.activeInHierarchy) return;
            string line = UiLine(g);
            // Controls are printed as one line without descending, so their child texts show only
            // through Label.
            if (line != null && Leaf(g))
            {
                sb.Append(' ', 2 * depth).Append(line).Append('\n');
                return;
            }
            // A panel's header (or an element's own line) is printed only when something under it shows.
            var inner = new StringBuilder();
            var t = g.transform;
            for (int i = 0; i < t.childCount; i++)
                Describe(t.GetChild(i).gameObject, line != null ? depth + 1 : depth, inner);
            // A bracketed panel header prints only when something under it printed, while a text
            // line always prints.
            if (line != null && (inner.Length > 0 || !line.StartsWith("["))) sb.Append(' ', 2 * depth).Append(line).Append('\n');
            sb.Append(inner);
        }

        static bool Leaf(GameObject g)
        {
            return g.GetComponent<Button>() != null || g.GetComponent<InputField>() != null || g.GetComponent<Toggle>() != null
                || g.GetComponent<Slider>() != null || g.GetComponent<Scrollbar>() != null;
        }

        static string UiLine(GameObject g)
        {
            var button = g.GetComponent<Button>();
            if (button != null)
                return "button " + g.name + Quote(Label(g)) + (button.interactable ? "" : " (disabled)");
            var input = g.GetComponent<InputField>();
            if (input != null)
            {
                string placeholder = "";
                for (int i = 0; i < g.transform.childCount; i++)
                    if (g.transform.GetChild(i).name == "Placeholder" && g.transform.GetChild(i).GetComponent<Text>() != null)
                        placeholder = g.transform.GetChild(i).GetComponent<Text>().text;
                // The placeholder is shown only while the field is empty and a child named
                // "Placeholder" holds text.
                return "input " + g.name + " \"" + input.text + "\"" + (input.text.Length == 0 && placeholder.Length > 0 ? " (placeholder \"" + placeholder + "\")" : "");
            }
            var toggle = g.GetComponent<Toggle>();
            if (toggle != null) return "toggle " + g.name + (toggle.isOn ? " on" : " off") + Quote(Label(g));
            var slider = g.GetComponent<Slider>();
            if (slider != null) return "slider " + g.name + " " + F(slider.value) + " (" + F(slider.minValue) + ".." + F(slider.maxValue) + ")";
            var bar = g.GetComponent<Scrollbar>();
            if (bar != null) return "scrollbar " + g.name + " " + F(bar.value) + (bar.interactable ? "" : " (disabled)");
            var text = g.GetComponent<Text>();
            // Texts that are empty or fully transparent are skipped.
            if (text != null && !string.IsNullOrEmpty(text.text) && text.color.a > 0) return "text " + g.name + " \"" + text.text + "\"";
            // An object counts as a panel when it has a RectTransform and a MonoBehaviour from the
            // game's assembly, the one CWorld belongs to.
            if (HasGameScript(g) && g.GetComponent<RectTransform>() != null) return "[" + g.name + "]";
            return null;
        }

        static bool HasGameScript(GameObject g)
        {
            foreach (var c in g.GetComponents<MonoBehaviour>())
                if (c.GetType().Assembly == typeof(CWorld).Assembly) return true;
            return false;
        }

        static string Label(GameObject g)
        {
            // Returns the first non-empty Text on the object or its active descendants, or "" when
            // there is none.
            foreach (var t in g.GetComponentsInChildren<Text>())
                if (!string.IsNullOrEmpty(t.text)) return t.text;
            return "";
        }

        static string Quote(string s)
        {
            return s.Length == 0 ? "" : " \"" + s + "\"";
        }

        static string F(float f)
        {
            // Up to two decimals in invariant culture: 0.5 gives "0.5", 1.234 gives "1.23" and 2
            // gives "2".
            return f.ToString("0.##", Inv);
        }

        // --- finding objects by name or path among the active ones ---

        static IEnumerable<GameObject> Roots()
        {
            // Active root objects, in the order FindObjectsOfType returns their transforms.
            foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>())
                if (t.parent == null) yield return t.gameObject;
        }

        public static string PathOf(Transform t)
        {
            string path = t.name;
            // Builds the path from the object up to its root, as in "Canvas/Menu/Play".
            for (var p = t.parent; p != null; p = p.parent) path = p.name + "/" + path;
            return path;
        }

        /// <summary>The active component of type T on the object named NAME, or whose path ends with NAME.</summary>
        static T Find<T>(string name, string what, TextWriter output, bool report = true) where T : Component
        {
            // FindObjectsOfType returns active objects only. A path is matched only when the name
            // contains '/', and the leading "/" anchors it at a whole segment: "Menu/Play" matches
            // "Canvas/Menu/Play" but not "Canvas/SubMenu/Play".
            name = name.Trim();
            if (name.Length == 0) throw new FormatException("a name is missing");
            var found = new List<T>();
            foreach (var c in UnityEngine.Object.FindObjectsOfType<T>())
            {
                if (c.name == name || (name.IndexOf('/') >= 0 && ("/" + PathOf(c.transform)).EndsWith("/" + name)))
                    found.Add(c);
            }
            if (found.Count == 1) return found[0];
            // NAME#N: the Nth of several same-named objects in the order the screen lists them
            // (e.g. the five "ItemPlankWood" recipe tiles, one per kind of log).
            int hash = name.LastIndexOf('#'), nth;
            // "#N" is tried only when nothing matched the full string. hash > 0 means a bare "#2"
            // does not qualify. N counts from 1, and an N out of range falls through to the error.
            if (found.Count == 0 && hash > 0 && int.TryParse(name.Substring(hash + 1), NumberStyles.Integer, Inv, out nth))
            {
                var same = FindAll<T>(name.Substring(0, hash));
                if (same != null && nth >= 1 && nth <= same.Count) return same[nth - 1];
            }
            // Lets Slide try a slider silently before it falls back to a scrollbar.
            if (!report) return null;
            if (found.Count == 0) output.WriteLine("error: no active " + what + " named '" + name + "'");
            else
            {
                var paths = new List<string>();
                foreach (var c in found) paths.Add(PathOf(c.transform));
                // An ambiguous name lists every match's path, so the next command can give a path
                // or NAME#N.
                output.WriteLine("error: '" + name + "' names " + found.Count + " active objects (" + string.Join(", ", paths) + "); give a path or " + name + "#N");
            }
            return null;
        }

        /// <summary>Every active T named NAME (or whose path ends with it), in the screen's order.</summary>
        static List<T> FindAll<T>(string name) where T : Component
        {
            var found = new List<T>();
            foreach (var c in UnityEngine.Object.FindObjectsOfType<T>())
                if (c.name == name || (name.IndexOf('/') >= 0 && ("/" + PathOf(c.transform)).EndsWith("/" + name)))
                    found.Add(c);
            // Sorting the keys from Order as ordinal strings puts matches in the same depth-first
            // order Describe prints them in.
            found.Sort((a, b) => string.CompareOrdinal(Order(a.transform), Order(b.transform)));
            return found;
        }

        /// <summary>
        /// The key is each ancestor's sibling index, zero-padded to five digits and written root
        /// first. The second child of the eleventh child of a root gives "00010/00001/". The root's
        /// own position is not part of the key.
        /// </summary>
        static string Order(Transform t)
        {
            string key = "";
            for (; t.parent != null; t = t.parent)
            {
                int i = 0;
                while (t.parent.GetChild(i) != t) i++;
                key = i.ToString("D5", Inv) + "/" + key;
            }
            return key;
        }

        // --- parsing ---

        static string Split(string s, out string rest)
        {
            s = s.Trim();
            // Splits at the first space: "click Play" gives "click" with rest "Play", and a single
            // word gives an empty rest.
            int i = s.IndexOf(' ');
            if (i < 0)
            {
                rest = "";
                return s;
            }
            rest = s.Substring(i + 1).Trim();
            return s.Substring(0, i);
        }

        static string SplitLast(string s, out string head)
        {
            s = s.Trim();
            int i = s.LastIndexOf(' ');
            // Needs at least two words: "slide Volume 0.5" gives head "Volume" and returns "0.5".
            if (i < 0) throw new FormatException("expected NAME VALUE");
            head = s.Substring(0, i).Trim();
            return s.Substring(i + 1);
        }

        static string[] Words(string s)
        {
            // Tabs also separate words here, unlike Split and SplitLast, which only use spaces.
            return s.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        }

        static int ParseInt(string s, string what)
        {
            int v;
            // A negative number fails with the same message as a non-number.
            if (!int.TryParse(s.Trim(), NumberStyles.Integer, Inv, out v) || v < 0) throw new FormatException("bad " + what + " '" + s + "'");
            return v;
        }

        static float ParseFloat(string s, string what)
        {
            float v;
            // Invariant culture means a decimal point is always '.', whatever the system locale.
            if (!float.TryParse(s.Trim(), NumberStyles.Float, Inv, out v)) throw new FormatException("bad " + what + " '" + s + "'");
            return v;
        }

        // An exception in a UI listener is logged, as Unity's event system does.
        static void Call(Action action)
        {
            // The exception is logged and not rethrown, so the command still steps its frame
            // afterwards.
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
