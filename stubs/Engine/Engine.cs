// The engine side of the Unity stand-in: the one global scene, game time and the frame loop
// (Awake/Start, Update, Invoke, tweens, OnGUI, end-of-frame destroys and scene switches). The
// player (stubs/Player) and the tests drive it; the game scripts never see it.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace StandIn
{
    public static class Engine
    {
        public const float FrameTime = 0.125f;

        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<UnityEngine.Object> pendingDestroys = new List<UnityEngine.Object>();
        static readonly List<Tuple<double, MonoBehaviour, string>> invokes = new List<Tuple<double, MonoBehaviour, string>>();
        static string pendingScene;

        internal static KeyCode keyThisFrame;
        internal static GameObject touchThisFrame;
        internal static bool quit;
        internal static List<string> guiButtons = new List<string>();
        internal static string pressedGuiButton;
        internal static TextWriter log = Console.Out;
        static readonly List<Exception> errors = new List<Exception>();

        /// <summary>The exceptions that scripts threw, as Unity logs and goes on.</summary>
        public static IReadOnlyList<Exception> Errors { get { return errors; } }

        /// <summary>Game time in seconds since the player began.</summary>
        public static double time { get; private set; }
        public static string sceneName { get; private set; }
        public static bool hasQuit { get { return quit; } }
        /// <summary>The OnGUI buttons of the last frame, by label.</summary>
        public static IReadOnlyList<string> GuiButtons { get { return guiButtons; } }
        public static IReadOnlyList<GameObject> Roots { get { return roots; } }

        /// <summary>Builds a scene's content and adds its scripts; set by the player.</summary>
        public static Action<string> sceneBuilder;
        /// <summary>Where Debug.Log and the analytics log write.</summary>
        public static TextWriter Log { get { return log; } set { log = value; } }

        internal static void AddRoot(GameObject obj) { if (!roots.Contains(obj)) { roots.Add(obj); obj.inScene = true; } }
        internal static void RemoveRoot(GameObject obj) { roots.Remove(obj); }
        internal static GameObject FindRoot(string name) { return roots.Find(r => r.name == name); }

        /// <summary>Clears everything and loads the scene: its content, then Awake and Start of its scripts.</summary>
        public static void Reset(string scene)
        {
            DestroyAll();
            pendingDestroys.Clear();
            invokes.Clear();
            DG.Tweening.DOTween.KillAll();
            pendingScene = null;
            quit = false;
            keyThisFrame = KeyCode.None;
            touchThisFrame = null;
            pressedGuiButton = null;
            errors.Clear();
            LoadNow(scene);
        }

        internal static void RequestScene(string scene) { pendingScene = scene; }

        static void LoadNow(string scene)
        {
            sceneName = scene;
            sceneBuilder(scene);
            StartScripts();
            GuiPass();
        }

        static void DestroyAll()
        {
            foreach (GameObject root in roots.ToArray()) DestroyNow(root);
            roots.Clear();
        }

        /// <summary>Awake, then Start, for every script active in the scene that has not had them.</summary>
        static void StartScripts()
        {
            List<MonoBehaviour> scripts = ActiveScripts();
            foreach (MonoBehaviour mb in scripts) if (!mb.awoken) { mb.awoken = true; Run(mb, "Awake"); }
            foreach (MonoBehaviour mb in scripts) if (!mb.started && !mb.destroyed) { mb.started = true; Run(mb, "Start"); }
        }

        static List<MonoBehaviour> ActiveScripts()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject root in roots.ToArray()) Collect(root, list);
            return list;
        }

        static void Collect(GameObject obj, List<MonoBehaviour> list)
        {
            if (!obj.activeSelf || obj.destroyed) return;
            foreach (Component c in obj.components) if (c is MonoBehaviour mb) list.Add(mb);
            foreach (Transform child in obj.transform.children) Collect(child.gameObject, list);
        }

        /// <summary>
        /// One frame: new scripts start, Update, the event system's input (a click, an edit, a drag),
        /// the Invokes due at the frame's time, then the frame's time passes for the tweens, OnGUI,
        /// then destroys and scene switch. An Invoke made in a frame is due in a later one.
        /// </summary>
        public static void Frame(Action input = null)
        {
            StartScripts();
            foreach (MonoBehaviour mb in ActiveScripts())
                if (!mb.destroyed && mb.gameObject.activeInHierarchy) Run(mb, "Update");
            if (input != null)
            {
                try { input(); }
                catch (Exception e) { Report(e); }
            }
            foreach (var call in invokes.FindAll(i => i.Item1 <= time + 1e-9))
            {
                invokes.Remove(call);
                if (!call.Item2.destroyed) Run(call.Item2, call.Item3);
            }
            time += FrameTime;
            DG.Tweening.DOTween.Step(time);
            GuiPass();
            pressedGuiButton = null;
            keyThisFrame = KeyCode.None;
            touchThisFrame = null;
            EndOfFrame();
        }

        /// <summary>OnGUI of the active scripts, listing their buttons (a loaded scene shows its buttons at once).</summary>
        static void GuiPass()
        {
            guiButtons = new List<string>();
            foreach (MonoBehaviour mb in ActiveScripts())
                if (!mb.destroyed && mb.gameObject.activeInHierarchy) Run(mb, "OnGUI");
        }

        static void EndOfFrame()
        {
            UnityEngine.Object[] queued = pendingDestroys.ToArray();
            pendingDestroys.Clear();
            foreach (UnityEngine.Object obj in queued) DestroyNow(obj);
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                DestroyAll();
                invokes.Clear();
                LoadNow(scene);
            }
        }

        internal static void QueueDestroy(UnityEngine.Object obj) { if (obj != null && !pendingDestroys.Contains(obj)) pendingDestroys.Add(obj); }

        static void DestroyNow(UnityEngine.Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = (Component)obj;
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                if (c is MonoBehaviour mb && mb.awoken) Run(mb, "OnDestroy");
                return;
            }
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            roots.Remove(go);
            MarkDestroyed(go);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components.ToArray())
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb && mb.awoken) Run(mb, "OnDestroy");
            }
            foreach (Transform child in go.transform.children.ToArray()) MarkDestroyed(child.gameObject);
        }

        static void Run(MonoBehaviour mb, string method)
        {
            try { mb.Call(method); }
            catch (Exception e) { Report(e); }
        }

        /// <summary>Logs an exception and goes on, as Unity does.</summary>
        public static void Report(Exception e)
        {
            errors.Add(e);
            log.WriteLine("[exception] " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());
        }

        internal static void Schedule(MonoBehaviour mb, string method, float delay) { invokes.Add(Tuple.Create(time + delay, mb, method)); }

        /// <summary>Copies an object with its children and components; the copy is a scene root named "X(Clone)".</summary>
        internal static UnityEngine.Object Clone(UnityEngine.Object original)
        {
            GameObject go = original as GameObject ?? ((Component)original).gameObject;
            GameObject copy = Copy(go, null);
            copy.name = go.name + "(Clone)";
            AddRoot(copy);
            if (original is GameObject) return copy;
            return copy.components[go.components.IndexOf((Component)original)];
        }

        static GameObject Copy(GameObject go, Transform parent)
        {
            GameObject copy = new GameObject(go.name, false);
            copy.tag = go.tag;
            copy.SetActive(go.activeSelf);
            copy.transform.CopyFrom(go.transform);
            foreach (Component c in go.components)
            {
                if (c is Transform) continue;
                copy.AddComponent(c.GetType()).CopyFrom(c);
            }
            if (parent != null) copy.transform.SetParent(parent, false);
            foreach (Transform child in go.transform.children) Copy(child.gameObject, copy.transform);
            return copy;
        }

        /// <summary>Holds the key for the next frame.</summary>
        public static void PressKey(KeyCode key) { keyThisFrame = key; }

        /// <summary>Holds a touch on the object for the next frame.</summary>
        public static void Touch(GameObject obj) { touchThisFrame = obj; }

        /// <summary>Presses the OnGUI button with that label in the next OnGUI pass.</summary>
        public static void PressGuiButton(string label) { pressedGuiButton = label; }
    }
}
