// The console player of the Unity stand-in: it loads a scene from its table (Scenes.cs), plays
// the user's taps, typing, keys and drags, passes game time in frames and lists what the screen
// shows. Program.cs reads the commands from standard input; the tests call it directly.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace StandIn
{
    /// <summary>One line of the screen: an active object that shows something, or an OnGUI button.</summary>
    public class ScreenEntry
    {
        public int number;
        public string path;
        public string text;
        public GameObject obj;
        public string guiButton;

        public override string ToString() { return number + " " + path + " " + text; }
    }

    public class Player
    {
        const int FramesPerCommand = 8;
        public List<ScreenEntry> screen = new List<ScreenEntry>();

        /// <summary>Loads the scene afresh (Awake, then Start of its scripts) and lists its screen.</summary>
        public Player(string scene)
        {
            Engine.sceneBuilder = Scenes.Build;
            Engine.Reset(scene);
            Refresh();
        }

        public string scene { get { return Engine.sceneName; } }
        public bool hasQuit { get { return Engine.hasQuit; } }

        /// <summary>Runs one command line: tap N, type N TEXT, key escape, drag N DX DY, wait SECONDS.</summary>
        public void Run(string line)
        {
            string[] parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return;
            switch (parts[0])
            {
                case "tap": Tap(parts[1]); break;
                case "type": Type(parts[1], parts.Length > 2 ? parts[2] : string.Empty); break;
                case "key": Key(parts[1]); break;
                case "drag":
                    string[] d = parts[2].Split(' ');
                    Drag(parts[1], float.Parse(d[0], CultureInfo.InvariantCulture), float.Parse(d[1], CultureInfo.InvariantCulture));
                    break;
                case "wait": Wait(double.Parse(parts[1], CultureInfo.InvariantCulture)); break;
                default: throw new ArgumentException("unknown command: " + parts[0]);
            }
        }

        /// <summary>A touch on the object; in that frame its click: a Button clicks, a Toggle flips, an OnGUI button presses.</summary>
        public void Tap(string target)
        {
            ScreenEntry entry = Resolve(target);
            if (entry.guiButton != null)
            {
                Engine.PressGuiButton(entry.guiButton);
                Pass(null);
                return;
            }
            Engine.Touch(entry.obj);
            Pass(() =>
            {
                for (GameObject obj = entry.obj; obj != null && obj.activeInHierarchy; obj = Parent(obj))
                {
                    Button button = Find<Button>(obj);
                    if (button != null) { button.onClick.Invoke(); return; }
                    Toggle toggle = Find<Toggle>(obj);
                    if (toggle != null) { toggle.isOn = !toggle.isOn; return; }
                }
            });
        }

        /// <summary>Sets the field's text, then ends the edit.</summary>
        public void Type(string target, string text)
        {
            InputField field = Find<InputField>(Resolve(target).obj);
            if (field == null) throw new ArgumentException(target + " is not an input field");
            Pass(() =>
            {
                field.text = text;
                field.onEndEdit.Invoke(text);
            });
        }

        public void Key(string name)
        {
            if (name != "escape") throw new ArgumentException("only the escape key is known");
            Engine.PressKey(KeyCode.Escape);
            Pass(null);
        }

        /// <summary>Begin, drag by (dx, dy) and end, on the first object from N up that takes drags.</summary>
        public void Drag(string target, float dx, float dy)
        {
            GameObject obj = Resolve(target).obj;
            while (obj != null && !obj.components.Exists(c => c is IDragHandler)) obj = Parent(obj);
            PointerEventData data = new PointerEventData(EventSystem.current) { delta = new Vector2(dx, dy) };
            Pass(obj == null ? (Action)null : () =>
            {
                foreach (Component c in obj.components.ToArray()) if (c is IBeginDragHandler b) b.OnBeginDrag(data);
                foreach (Component c in obj.components.ToArray()) if (c is IDragHandler h) h.OnDrag(data);
                foreach (Component c in obj.components.ToArray()) if (c is IEndDragHandler e) e.OnEndDrag(data);
            });
        }

        public void Wait(double seconds) { Frames((int)Math.Ceiling(seconds / Engine.FrameTime), null); }

        /// <summary>One second of game time: the command's input goes in its first frame.</summary>
        void Pass(Action input) { Frames(FramesPerCommand, input); }

        void Frames(int frames, Action input)
        {
            for (int i = 0; i < frames && !Engine.hasQuit; i++) Engine.Frame(i == 0 ? input : null);
            Refresh();
        }

        static GameObject Parent(GameObject obj) { return obj.transform.parent == null ? null : obj.transform.parent.gameObject; }

        static T Find<T>(GameObject obj) where T : Component { return (T)obj.components.Find(c => c is T); }

        /// <summary>N is the number the last screen printed, or a path, as listed or in the scene.</summary>
        public ScreenEntry Resolve(string target)
        {
            int number;
            if (int.TryParse(target, out number))
            {
                if (number < 1 || number > screen.Count) throw new ArgumentException("no number " + number + " on the screen");
                return screen[number - 1];
            }
            ScreenEntry listed = screen.Find(e => e.path == target);
            if (listed != null) return listed;
            GameObject obj = Lookup(target);
            if (obj == null) throw new ArgumentException("no object " + target);
            return new ScreenEntry { path = target, obj = obj };
        }

        /// <summary>The object at the path, without making any on the way.</summary>
        public static GameObject Lookup(string path)
        {
            string[] names = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            GameObject obj = null;
            foreach (GameObject root in Engine.Roots) if (root.name == names[0]) { obj = root; break; }
            for (int i = 1; i < names.Length && obj != null; i++)
            {
                Transform child = obj.transform.children.Find(c => c.gameObject.name == names[i]);
                obj = child == null ? null : child.gameObject;
            }
            return obj;
        }

        /// <summary>Lists the active objects that show something, in hierarchy order, then the OnGUI buttons.</summary>
        public void Refresh()
        {
            screen = new List<ScreenEntry>();
            foreach (GameObject root in Engine.Roots) List(root, root.name);
            foreach (string label in Engine.GuiButtons)
                screen.Add(new ScreenEntry { number = screen.Count + 1, path = "GUI/" + label, text = "[gui button] " + label, guiButton = label });
        }

        void List(GameObject obj, string path)
        {
            if (!obj.activeInHierarchy) return;
            string shown = Shows(obj);
            if (shown != null) screen.Add(new ScreenEntry { number = screen.Count + 1, path = path, text = shown, obj = obj });
            foreach (Transform child in obj.transform.children) List(child.gameObject, path + "/" + child.gameObject.name);
        }

        static string Shows(GameObject obj)
        {
            StringBuilder sb = new StringBuilder();
            foreach (Component c in obj.components)
            {
                if (c is Button) sb.Append("[button] ");
                else if (c is Toggle t) sb.Append(t.isOn ? "[on] " : "[off] ");
                else if (c is InputField f) sb.Append("[input] " + f.text + " ");
                else if (c is Text x && x.text != string.Empty) sb.Append("\"" + x.text.Replace("\n", "\\n") + "\" ");
            }
            return sb.Length == 0 ? null : sb.ToString().TrimEnd();
        }

        public string Print()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("== " + Engine.sceneName + " (t=" + Engine.time.ToString("0.###", CultureInfo.InvariantCulture) + "s)");
            foreach (ScreenEntry e in screen) sb.AppendLine(e.number.ToString().PadLeft(3) + " " + e.path + " " + e.text);
            return sb.ToString();
        }

        /// <summary>The text of the Text component at the path, or null.</summary>
        public string TextAt(string path)
        {
            GameObject obj = Lookup(path);
            if (obj == null) return null;
            Text text = Find<Text>(obj);
            if (text != null) return text.text;
            InputField field = Find<InputField>(obj);
            return field == null ? null : field.text;
        }
    }
}
