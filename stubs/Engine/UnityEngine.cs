// Stand-in for the UnityEngine core module (objects, transforms, MonoBehaviour, resources, input,
// screen, GUI). Only the members that the game scripts call; the player (stubs/Player) drives the
// frames through StandIn.Engine. Not Unity's code: written from the scripts' calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using StandIn;

namespace UnityEngine
{
    public class Object
    {
        string objectName = string.Empty;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static void Destroy(Object obj) { Engine.QueueDestroy(obj); }

        public static Object Instantiate(Object original) { return Engine.Clone(original); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original); }

        public override string ToString() { return name; }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene;
        readonly RectTransform rectTransform;

        public string tag = "Untagged";
        public bool activeSelf { get; private set; }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            activeSelf = true;
            // Every object here carries a RectTransform, whereas a plain new GameObject in Unity
            // gets an ordinary Transform.
            rectTransform = new RectTransform();
            rectTransform.gameObject = this;
            components.Add(rectTransform);
            if (inScene) Engine.AddRoot(this);
        }

        public Transform transform { get { return rectTransform; } }
        public GameObject gameObject { get { return this; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!activeSelf || destroyed) return false;
                Transform parent = rectTransform.parent;
                return parent == null ? inScene : parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value) { activeSelf = value; }

        /// <summary>Gives the first component that is a T; where there is none, a T is added.</summary>
        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T found) return found;
            // Where no component matches, one is added, while Unity's GetComponent gives null.
            return (T)(object)AddComponent(typeof(T));
        }

        /// <summary>Looks at this object, then its descendants; where none holds a T, adds one here.</summary>
        public T GetComponentInChildren<T>()
        {
            T found;
            if (FindInChildren(this, out found)) return found;
            // Inactive descendants are searched too, and a T is added where none holds one; Unity
            // skips inactive children by default and gives null.
            return GetComponent<T>();
        }

        static bool FindInChildren<T>(GameObject obj, out T found)
        {
            foreach (Component c in obj.components) if (c is T t) { found = t; return true; }
            foreach (Transform child in obj.transform.children) if (FindInChildren(child.gameObject, out found)) return true;
            found = default(T);
            return false;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        internal Component AddComponent(Type type)
        {
            // The new script gets Awake only at the engine's next start pass, while Unity runs
            // Awake inside AddComponent on an active object.
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        /// <summary>Walks the path from the scene's roots, making each missing object on the way.</summary>
        public static GameObject Find(string path)
        {
            string[] names = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            // Absent objects along the path are made, whereas Unity's GameObject.Find gives null
            // and finds only active objects.
            GameObject root = Engine.FindRoot(names[0]) ?? new GameObject(names[0], true);
            return root.transform.Find(string.Join("/", names, 1, names.Length - 1)).gameObject;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }

        /// <summary>Copies what a clone keeps of the original; events and listeners are not copied.</summary>
        internal virtual void CopyFrom(Component original) { }
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void Invoke(string methodName, float time) { Engine.Schedule(this, methodName, time); }

        internal bool Call(string method)
        {
            MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (m == null) return false;
            try { m.Invoke(this, null); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            return true;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTf;
        internal Vector3 eulerAngles;

        public Transform parent { get { return parentTf; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        /// <summary>
        /// worldPositionStays is ignored and local values are kept, which Unity does only when it
        /// is false.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (parentTf != null) parentTf.children.Remove(this);
            else Engine.RemoveRoot(gameObject);
            parentTf = p;
            if (p != null) { p.children.Add(this); gameObject.inScene = p.gameObject.inScene; }
            else if (gameObject.inScene) Engine.AddRoot(gameObject);
        }

        public void SetSiblingIndex(int index)
        {
            if (parentTf == null) return;
            parentTf.children.Remove(this);
            parentTf.children.Insert(Math.Max(0, Math.Min(index, parentTf.children.Count)), this);
        }

        /// <summary>Walks the path by names (empty segments skipped), making each missing object there, active.</summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string childName in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                Transform next = current.children.Find(c => c.gameObject.name == childName);
                // Unity's Transform.Find gives null for an absent child; here one is made and
                // attached.
                if (next == null)
                {
                    GameObject made = new GameObject(childName, false);
                    made.transform.SetParent(current, false);
                    next = made.transform;
                }
                current = next;
            }
            return current;
        }
    }

    public class RectTransform : Transform
    {
        public enum Edge { Left, Right, Top, Bottom }

        public Vector2 sizeDelta;
        public Vector2 anchoredPosition;

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            // Unity also sets anchors and pivot and offsets the position by size and pivot; here
            // the inset itself becomes the position.
            if (edge == Edge.Left || edge == Edge.Right) { sizeDelta.x = size; anchoredPosition.x = inset; }
            else { sizeDelta.y = size; anchoredPosition.y = inset; }
        }

        internal override void CopyFrom(Component original)
        {
            RectTransform o = (RectTransform)original;
            sizeDelta = o.sizeDelta; anchoredPosition = o.anchoredPosition; eulerAngles = o.eulerAngles;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    /// <summary>There is no art: every sprite is a blank placeholder.</summary>
    public class Sprite : Object { }

    public static class Resources
    {
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        public static Object Load(string path) { return Load(path, typeof(GameObject)); }

        /// <summary>"Prefabs/X" gives the one prefab object named X; a text asset is read from the shipped Resources folder.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (systemTypeInstance == typeof(TextAsset))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
                foreach (string ext in new[] { "", ".xml", ".txt", ".json", ".bytes" })
                    if (File.Exists(file + ext)) return new TextAsset { name = path, text = File.ReadAllText(file + ext) };
                return null;
            }
            GameObject prefab;
            // Any path yields an empty object, kept and reused per path, where Unity's
            // Resources.Load gives null for an absent asset.
            if (!prefabs.TryGetValue(path, out prefab))
            {
                prefab = new GameObject(Path.GetFileName(path), false);
                prefabs[path] = prefab;
            }
            return prefab;
        }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public override string ToString() { return "(" + x + ", " + y + ")"; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1f, 1f, 1f); } }
        public static Color black { get { return new Color(0f, 0f, 0f); } }
        public static Color red { get { return new Color(1f, 0f, 0f); } }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public enum KeyCode { None = 0, Escape = 27 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    /// <summary>The player's key or touch holds for the first frame after its command.</summary>
    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.keyThisFrame == key; }
        public static bool GetKeyDown(string name) { return Engine.keyThisFrame == KeyCode.Escape && name == "escape"; }
        public static int touchCount { get { return Engine.touchThisFrame == null ? 0 : 1; } }
        /// <summary>
        /// The index is ignored and the position is always zero, unlike Unity, which reports the
        /// real touch.
        /// </summary>
        public static Touch GetTouch(int index) { return new Touch { phase = TouchPhase.Began }; }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1080, not the real window width.
        /// </summary>
        public static int width { get { return 1080; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.log.WriteLine("[log] " + message); }
    }

    public static class Application
    {
        public static void Quit() { Engine.quit = true; }
    }

    /// <summary>Immediate-mode buttons: each OnGUI pass lists its buttons; a pressed one answers true once.</summary>
    public static class GUI
    {
        public static bool Button(Rect position, string text)
        {
            Engine.guiButtons.Add(text);
            if (Engine.pressedGuiButton != text) return false;
            Engine.pressedGuiButton = null;
            return true;
        }
    }
}
