// The player's table of scenes. The scenes themselves are not written: a scene is whatever its
// scripts look up. The table holds only what the scripts count on and neither make nor name:
// which scripts a scene holds, the fields the scene sets on them, the objects that start hidden,
// the leading rows that the list screens keep, and the components that panels and prefabs carry.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace StandIn
{
    public static partial class Scenes
    {
        static readonly Dictionary<string, Action> table = new Dictionary<string, Action>
        {
            { "MainScene", MainScene },
            { "Example", () => Script<Example>() },
        };

        static Scenes()
        {
            Coordinates();
            Traverses();
            Levelling();
        }

        public static IEnumerable<string> Names { get { return table.Keys; } }

        public static void Build(string name)
        {
            Action build;
            if (!table.TryGetValue(name, out build)) throw new ArgumentException("no scene " + name);
            build();
        }

        static void MainScene()
        {
            // The cover comes before MainContainer, so the quit window (under ScrollRect) lies over it.
            Hide("Canvas/Cover");
            ((GameObject)Resources.Load("Prefabs/Item")).GetComponent<DragInRectCtrl>();
            ScrollRect scrollRect = At("Canvas/MainContainer/ScrollRect").GetComponent<ScrollRect>();
            scrollRect.horizontal = false;
            scrollRect.content = (RectTransform)At("Canvas/MainContainer/ScrollRect/Content").transform;

            Script<ScrollRectManager>();
            MainManager manager = Script<MainManager>();
            manager.sp1 = new Sprite();
            manager.sp2 = new Sprite();
            manager.itemParent = scrollRect.content;
            manager.logoLb = At("Canvas/LogoContainer/Label").GetComponent<Text>();
            manager.logoLb.text = "测量计算";
            manager.returnBtn = At("Canvas/LogoContainer/ReturnBtn").GetComponent<Button>();
            manager.plusBtn = At("Canvas/LogoContainer/PlusBtn").GetComponent<Button>();
            manager.returnBtn.gameObject.SetActive(false);
        }

        /// <summary>
        /// A calculator scene: its GameManager with five blank sprites; over the logo bar and the main
        /// screen, the settings panel, the help image and the alert, hidden, the panel tagged and
        /// closing on a tap outside it.
        /// </summary>
        static T Calculator<T>(params string[] hidden) where T : MonoBehaviour
        {
            At("Canvas/LogoContainer");
            At("Canvas/MainContainer");
            GameObject settings = At("Canvas/SettingsContainer");
            settings.tag = "PopContainer";
            settings.GetComponent<PopContainerCtrl>();
            Hide("Canvas/HelpImage", "Canvas/AlertContainer", "Canvas/SettingsContainer");
            Hide(hidden);
            T manager = Script<T>();
            var sprites = typeof(T).GetField("sprites");
            if (sprites != null) sprites.SetValue(manager, new[] { new Sprite(), new Sprite(), new Sprite(), new Sprite(), new Sprite() });
            return manager;
        }

        /// <summary>
        /// A list screen (traverses, levelling): point dots whose delete button starts hidden (the
        /// scripts show it on a selected point that may go), point rows in Content1 below its leading dot row,
        /// the short and full tables in Content2 and Content3 below their header rows, hidden with
        /// the result label, the scroll bar and the dialogs.
        /// </summary>
        static T ListScreen<T>(string dotRow, params string[] hidden) where T : MonoBehaviour
        {
            ((GameObject)Resources.Load("Prefabs/DotToggleItem")).transform.Find("DeleteBtn").gameObject.SetActive(false);
            At("Canvas/MainContainer/ScrollRect/Content1/" + dotRow);
            At("Canvas/MainContainer/ScrollRect/Content2/SmallTitle");
            At("Canvas/MainContainer/ScrollRect/Content3/SmallTitle");
            At("Canvas/MainContainer/BottomContainer/ScrollRect/Content").GetComponent<ToggleGroup>();
            List<string> all = new List<string> { "Canvas/MainContainer/ScrollRect/Content2", "Canvas/MainContainer/ScrollRect/Content3",
                "Canvas/MainContainer/HorizontalBar", "Canvas/MainContainer/BottomContainer/ResultLb", "Canvas/AlertWindow", "Canvas/AlertCover" };
            all.AddRange(hidden);
            return Calculator<T>(all.ToArray());
        }

        static GameObject At(string path) { return GameObject.Find(path); }

        static void Hide(params string[] paths) { foreach (string path in paths) At(path).SetActive(false); }

        static T Script<T>() where T : MonoBehaviour { return new GameObject(typeof(T).Name).AddComponent<T>(); }
    }
}
