/*
 * Drives the four levelling scenes (3111, 3121, 321, 331) through the Player as a user would. Each
 * test sets the settings panel, types readings into the rows of the selected point, calculates,
 * and checks the short table, the full table and the result label against heights worked by hand.
 * Fill, ShortTableTakesTheSettings and ReturnTwice hold the steps the tests share, and every test
 * ends by asserting that Engine.Errors stayed empty.
 */
using StandIn;
using Xunit;

/// <summary>The four levelling screens, driven as a user would; readings in mm, one station per pair of points.</summary>
public class LevellingScreenTests : SceneTest
{
    /// <summary>
    /// Row paths are this prefix plus the point's id, its type digit and the row index, so "BM.A1"
    /// with row 2 gives InputItemBM.A12.
    /// </summary>
    const string Rows = "Canvas/MainContainer/ScrollRect/Content1/InputItem";
    const string Heights = "Canvas/MainContainer/ScrollRect/Content2/SmallHLabelItem(Clone)/Label3";
    const string Stations = "Canvas/MainContainer/ScrollRect/Content3/BigHLabelItem(Clone)/Label1";
    const string BigHeights = "Canvas/MainContainer/ScrollRect/Content3/BigHLabelItem(Clone)/Label7";
    const string Result = "Canvas/MainContainer/BottomContainer/ResultLb";
    const string Add = "Canvas/MainContainer/BottomContainer/Button";
    const string Calculate = "Canvas/MainContainer/CalculateBtn";
    const string Return = "Canvas/LogoContainer/ReturnBtn";
    const string Settings = "Canvas/SettingsContainer/";
    const string Alert = "Canvas/AlertContainer/Label";

    /// <summary>Types the rows of the open point: "InputItem" + id + type + 1, 2, ...</summary>
    static void Fill(Player p, string idAndType, params string[] values)
    {
        // Rows are numbered from 1, and each Type ends its edit, so every value passes the field's
        // end-edit handling before the next one goes in.
        for (int i = 0; i < values.Length; i++) p.Type(Rows + idAndType + (i + 1), values[i]);
    }

    /// <summary>
    /// From the full table back to the short one: a decimals change redraws the short table, not the
    /// full one, and distance entry is refused with its toggle left as it was.
    /// </summary>
    static void ShortTableTakesTheSettings(Player p, string toggle2, params string[] heights)
    {
        // After a calculation, Add switches between the short and the full table; here it goes
        // back to the short one.
        p.Tap(Add);
        p.Tap("Canvas/LogoContainer/SettingsBtn");
        p.Type(Settings + "Input1", "1");
        // The expected heights carry one decimal, e.g. 50.395 becomes 50.4.
        Assert.Equal(heights, Texts(p, Heights));
        Assert.Empty(Texts(p, BigHeights));
        // Once data is in, the tap on the distance-entry toggle is refused: its state text stays
        // as passed in and the alert explains why.
        p.Tap(Settings + "Toggle2");
        Assert.Equal(toggle2, p.Resolve(Settings + "Toggle2").text);
        Assert.Equal("请在输入数据时修改此参数", p.TextAt(Alert));
    }

    static void ReturnTwice(Player p)
    {
        // The first Return leaves the tables for the input view, which shows the Calculate button;
        // the second leaves the scene.
        p.Tap(Return);
        Assert.True(p.screen.Exists(e => e.path == Calculate));
        p.Tap(Return);
        Assert.Equal("MainScene", p.scene);
    }

    [Fact]
    public void BranchRouteWithoutReturnTakesThreeReadingsAndAnAddedPoint()
    {
        Player p = Load("3111");
        p.Tap("Canvas/LogoContainer/SettingsBtn");
        // Three observations per sight, so the start point takes its height and then three back
        // readings.
        p.Type(Settings + "Input3", "3");
        Fill(p, "BM.A1", "100", "1500", "1500", "1500");
        Dot(p, 1);
        Fill(p, "TP13", "1000", "1000", "1000");
        // Add inserts TP2 as the new end point, which turns TP1 into a middle point (type 2 in its
        // row ids).
        p.Tap(Add);
        Fill(p, "TP23", "2000", "2000", "2000");
        Dot(p, 1); // TP1, now a middle point: three fore then three back readings
        Fill(p, "TP12", "1000", "1000", "1000", "1200", "1200", "1200");
        p.Tap(Calculate);

        // TP1 = 100 + (1500 - 1000)/1000 = 100.5; TP2 = 100.5 + (1200 - 2000)/1000 = 99.7
        Assert.Equal(new[] { "100", "100.5", "99.7" }, Texts(p, Heights));
        // A branch without return has no misclosure, so the label gives only the route, the known
        // height and the station count.
        Assert.Equal("线路名：无往返支水准路线\n已知高程：BM.A 100m\n总测站数：2个", p.TextAt(Result));
        p.Tap(Add);
        Assert.Equal(new[] { "1", "1", "2", "2" }, Texts(p, Stations));
        p.Tap(Add);
        p.Tap("Canvas/LogoContainer/SettingsBtn");
        p.Type(Settings + "Input1", "0"); // redraws the short table shown: 100.5 -> 101 (away from zero), 99.7 -> 100
        Assert.Equal(new[] { "100", "101", "100" }, Texts(p, Heights));
        p.Tap(Settings + "Toggle2");
        Assert.Equal("[off]", p.Resolve(Settings + "Toggle2").text);
        Assert.Equal("请在输入数据时修改此参数", p.TextAt(Alert));
        ReturnTwice(p);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void OutAndBackBranchRouteShowsItsMisclosureOverTheTolerance()
    {
        Player p = Load("3121");
        p.Tap("Canvas/LogoContainer/SettingsBtn");
        // The tolerance is set to 5 mm, so the 10 mm misclosure below is over it.
        p.Type(Settings + "Input2", "5");
        Fill(p, "BM.A1", "50", "1400", "1400");
        Dot(p, 1);
        Fill(p, "TP12", "1000", "1000", "1200", "1200");
        Dot(p, 2);
        Fill(p, "BM.A4", "1590", "1590");
        p.Tap(Calculate);

        // h = 0.400 - 0.390 = 0.010 m: fh = 10 mm > 5 mm; each station -0.005: TP1 = 50.395, back at 50
        Assert.Equal(new[] { "50", "50.395", "50" }, Texts(p, Heights));
        // Being over the tolerance, the misclosure line is wrapped in red colour markup.
        Assert.Equal("线路名：闭合水准路线\n已知高程：BM.A 50m\n<color=#ff0000ff>闭合差：10mm > 5mm</color>\n总测站数：2个", p.TextAt(Result));
        p.Tap(Add);
        Assert.Equal(new[] { "1", "1", "2", "2" }, Texts(p, Stations));
        ShortTableTakesTheSettings(p, "[off]", "50", "50.4", "50");
        ReturnTwice(p);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ClosedRouteAddsAndDeletesPoints()
    {
        Player p = Load("321");
        p.Tap("Canvas/LogoContainer/SettingsBtn");
        // One reading per sight, so each row set holds a single back or fore value.
        p.Type(Settings + "Input3", "1");
        Fill(p, "BM.A1", "10", "1500");
        Dot(p, 1);
        Fill(p, "TP12", "1000", "1300");
        p.Tap(Add);
        Fill(p, "TP22", "1100", "1400");
        p.Tap(Add);
        // The third point added by the second Add is deleted; Btn2 confirms it, leaving four dots,
        // the closing BM.A last.
        p.Tap(Dots + "/DeleteBtn");
        Assert.Equal("确定删除该水准点吗？", p.TextAt("Canvas/AlertWindow/Label"));
        p.Tap("Canvas/AlertWindow/Btn2");
        Assert.Equal(new[] { "BM.A\n已知", "TP1", "TP2", "BM.A\n已知" }, Texts(p, Dots + "/Label"));
        // Dot 3 is the closing BM.A, which takes one fore reading.
        Dot(p, 3);
        Fill(p, "BM.A4", "2106");
        p.Tap(Calculate);

        // h = 0.5 + 0.2 - 0.706 = -0.006 m; each of 3 stations +0.002: TP1 = 10.502, TP2 = 10.704, then 10
        Assert.Equal(new[] { "10", "10.502", "10.704", "10" }, Texts(p, Heights));
        Assert.Equal("线路名：闭合水准路线\n已知高程：BM.A 10m\n闭合差：-6mm < 50mm\n总测站数：3个", p.TextAt(Result));
        p.Tap(Add);
        Assert.Equal(new[] { "1", "1", "2", "2", "3", "3" }, Texts(p, Stations));
        ShortTableTakesTheSettings(p, "[off]", "10", "10.5", "10.7", "10");
        ReturnTwice(p);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ConnectingRouteKeepsBothKnownHeightsAndAdjustsByDistance()
    {
        Player p = Load("331");
        p.Tap("Canvas/LogoContainer/SettingsBtn");
        // Distance entry is switched on before any data, so it is accepted and each point's rows
        // end with its leg length.
        p.Tap(Settings + "Toggle2");
        Fill(p, "BM.A1", "100", "1500", "1500");
        Dot(p, 1);
        Fill(p, "TP12", "1000", "1000", "1600", "1600", "100");
        Dot(p, 2);
        Fill(p, "BM.B5", "100.994", "1100", "1100", "200");
        p.Tap(Calculate);

        // h = 0.5 + 0.5 = 1.0 m, known 0.994: fh = 6 mm over 300 m; -0.002 on 100 m: TP1 = 100.498
        Assert.Equal(new[] { "100", "100.498", "100.994" }, Texts(p, Heights));
        // A connecting route shows both known heights and the total leg length instead of the
        // station count.
        Assert.Equal("线路名：附合水准路线\n已知高程：BM.A 100m ; BM.B 100.994m\n闭合差：6mm < 50mm\n各测段总长度：300m", p.TextAt(Result));
        p.Tap(Add);
        Assert.Equal(new[] { "1", "1", "2", "2" }, Texts(p, Stations));
        Assert.Equal(new[] { "100", "100.498", "100.994" }, Texts(p, BigHeights));
        // The toggle was on from the start, and the refused tap leaves it on.
        ShortTableTakesTheSettings(p, "[on]", "100", "100.5", "101");
        ReturnTwice(p);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Each out-of-range value raises its alert and the field falls back to its starting value: 3
    /// decimals, 50 mm, 2 readings.
    /// </summary>
    [Theory]
    [InlineData("Input1", "11", "小数位限制在0~10", "3")]
    [InlineData("Input2", "0", "闭合差须大于0", "50")]
    [InlineData("Input3", "4", "观测次数限制在1~3", "2")]
    public void SettingsRefuseValuesOutOfRange(string input, string typed, string alert, string kept)
    {
        Player p = Load("3111");
        p.Tap("Canvas/LogoContainer/SettingsBtn");
        p.Type(Settings + input, typed);

        Assert.Equal(alert, p.TextAt(Alert));
        Assert.Equal(kept, p.TextAt(Settings + input));
        Assert.Empty(Engine.Errors);
    }
}
