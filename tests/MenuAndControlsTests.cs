using System;
using System.IO;
using StandIn;
using UnityEngine;
using Xunit;

public class MenuAndControlsTests : SceneTest
{
    /// <summary>
    /// Every cloned menu item's label sits on this one path, so items are told apart by their text
    /// or by screen order.
    /// </summary>
    const string Labels = "Canvas/MainContainer/ScrollRect/Content/Item(Clone)/Label1";
    const string Title = "Canvas/LogoContainer/Label";
    const string ReturnBtn = "Canvas/LogoContainer/ReturnBtn";
    const string QuitWindow = "Canvas/MainContainer/ScrollRect/QuitWindow(Clone)";
    static readonly string[] Groups = { "坐标计算", "导线计算", "水准测量", "交会定点", "面积计算" };
    static readonly string[] Traverses = { "支导线", "闭合导线", "附合导线" };

    /// <summary>Taps the menu item whose title is shown (the tap on its label reaches the item's button).</summary>
    static void TapItem(Player player, string title)
    {
        // Screen entries show label text in quotes, so the title is quoted to match, and the
        // entry's number is the tap target; with no match, Find gives null and the number access
        // throws.
        player.Tap(player.screen.Find(e => e.path == Labels && e.text == "\"" + title + "\"").number.ToString());
    }

    /// <summary>
    /// A missing object counts as hidden, and so does one whose parent is inactive, since
    /// activeInHierarchy is checked rather than activeSelf.
    /// </summary>
    static bool Shown(string path) { GameObject obj = Player.Lookup(path); return obj != null && obj.activeInHierarchy; }

    [Fact]
    public void MenuGoesDownByItemsAndUpByReturnButtonAndBackKey()
    {
        Player player = Load("MainScene");
        Assert.False(Shown(ReturnBtn));

        TapItem(player, "导线计算");
        Assert.Equal("导线计算", player.TextAt(Title));
        Assert.Equal(Traverses, Texts(player, Labels));
        Assert.True(Shown(ReturnBtn));

        TapItem(player, "附合导线");
        Assert.Equal("附合导线", player.TextAt(Title));
        Assert.Equal(new[] { "双定向附合导线", "单定向附合导线", "无定向附合导线" }, Texts(player, Labels));

        player.Tap(ReturnBtn);
        Assert.Equal("导线计算", player.TextAt(Title));
        Assert.Equal(Traverses, Texts(player, Labels));

        // Below the root the back key goes up, without asking to quit.
        player.Key("escape");
        Assert.Equal("测量计算", player.TextAt(Title));
        Assert.Equal(Groups, Texts(player, Labels));
        Assert.False(Shown(ReturnBtn));
        Assert.False(Shown("Canvas/Cover"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BackKeyAtTheRootOpensTheQuitWindowWhoseButtonsCancelOrQuit()
    {
        Player player = Load("MainScene");

        player.Key("escape");
        player.Key("escape");
        Assert.True(Shown("Canvas/Cover"));
        Assert.True(Shown(QuitWindow));

        // Btn1 cancels: the cover hides and the window object is gone, so Lookup gives null, and
        // the app has not quit.
        player.Tap(QuitWindow + "/Btn1");
        Assert.False(Shown("Canvas/Cover"));
        Assert.Null(Player.Lookup(QuitWindow));
        Assert.False(player.hasQuit);

        // After a cancel, one back-key press brings the window back, because Btn2 is tapped
        // straight after it.
        player.Key("escape");
        player.Tap(QuitWindow + "/Btn2");
        Assert.True(player.hasQuit);
        Assert.Empty(Engine.Errors);
    }

    [Theory]
    [InlineData("tap Canvas/LogoContainer/ReturnBtn")]
    [InlineData("key escape")]
    public void ACalculatorOpensFromTheMenuAndLeavesBackToIt(string leave)
    {
        Player player = Load("MainScene");
        TapItem(player, "坐标计算");
        TapItem(player, "坐标正算");
        Assert.Equal("111", player.scene);

        player.Run(leave);
        Assert.Equal("MainScene", player.scene);
        Assert.Equal(Groups, Texts(player, Labels));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void DraggingAMenuItemScrollsTheList()
    {
        Player player = Load("MainScene");
        // The content is read from the static ScrollRectManager before dragging, so the assertion
        // reads the list's own position.
        RectTransform content = ScrollRectManager.scrollRect.content;

        player.Drag(player.screen.Find(e => e.text == "\"导线计算\"").number.ToString(), 0, -120);
        // The second drag starts on the shared label path rather than a found entry; both drags
        // move the same content, so their offsets add.
        player.Drag(Labels, 0, 40);

        // -120 + 40 = -80
        Assert.Equal(-80f, content.anchoredPosition.y);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TapOutsideTheSettingsPanelClosesItAndInsideLeavesItOpen()
    {
        Player player = Load("111");
        player.Tap("Canvas/LogoContainer/SettingsBtn");
        Assert.True(Shown("Canvas/SettingsContainer"));

        player.Tap("Canvas/SettingsContainer/Input");
        Assert.True(Shown("Canvas/SettingsContainer"));

        player.Tap("Canvas/MainContainer/Input1");
        Assert.False(Shown("Canvas/SettingsContainer"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ClearButtonBlanksTheFieldsAndTheResultAfterTheBlink()
    {
        Player player = Load("111");
        string[] fields = { "Canvas/MainContainer/Input1", "Canvas/MainContainer/Input2", "Canvas/MainContainer/Inputs1/Input1",
            "Canvas/MainContainer/Inputs1/Input2", "Canvas/MainContainer/Inputs1/Input3", "Canvas/MainContainer/Input4" };
        string[] values = { "100", "200", "30", "0", "0", "10" };
        // Fields and values pair by index, so the three Inputs1 fields give the 30° angle.
        for (int i = 0; i < fields.Length; i++) player.Type(fields[i], values[i]);
        player.Tap("Canvas/MainContainer/CalculateBtn");
        // x = 100 + 10 cos 30° = 108.660, y = 200 + 10 sin 30° = 205
        Assert.Equal("X=108.66\n\n\nY=205\n", player.TextAt("Canvas/MainContainer/BottomContainer/Label1"));

        // The blink takes 4 x 0.2 s, within the second after the tap.
        player.Tap("Canvas/MainContainer/BottomContainer/Button");
        foreach (string field in fields) Assert.Equal(string.Empty, player.TextAt(field));
        Assert.Equal(string.Empty, player.TextAt("Canvas/MainContainer/BottomContainer/Label1"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ExampleReportsTheStartAndFinishOfTheLevel()
    {
        StringWriter log = new StringWriter();
        // Output is captured here and restored to Console.Out in finally, so a failing tap leaves
        // no later test writing into this writer.
        Engine.Log = log;
        try
        {
            Player player = Load("Example");
            player.Tap("GUI/StartLevel");
            player.Tap("GUI/FinishLevel");
        }
        finally { Engine.Log = Console.Out; }

        string nl = Environment.NewLine;
        // EndsWith allows earlier log lines from loading the scene; each report must be one full
        // line in tap order.
        Assert.EndsWith("[Umeng] StartLevel your level name" + nl + "[Umeng] FinishLevel your level name" + nl, log.ToString());
        Assert.Empty(Engine.Errors);
    }
}
