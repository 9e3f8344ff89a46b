using StandIn;
using Xunit;

/// <summary>
/// The five traverse screens (2xx) driven as a user would: the point dots, their rows, add and
/// delete, calculate, the short and full tables, the settings, return. x is north, y east; right
/// angles give α(i) = α(i−1) − β + 180°, left ones α(i−1) + β − 180°.
/// </summary>
public class TraverseScreenTests : SceneTest
{
    const string Rows = "Canvas/MainContainer/ScrollRect/Content1/";
    const string BottomBtn = "Canvas/MainContainer/BottomContainer/Button";
    const string Calculate = "Canvas/MainContainer/CalculateBtn";
    const string ResultLb = "Canvas/MainContainer/BottomContainer/ResultLb";
    const string Short = "Canvas/MainContainer/ScrollRect/Content2/SmallTLabelItem(Clone)/Label";
    const string Full = "Canvas/MainContainer/ScrollRect/Content3/";
    const string Notice = "Canvas/AlertContainer/Label";
    const string Settings = "Canvas/SettingsContainer/";

    /// <summary>Types the open point's rows InputItem1{key}1, 2, ...</summary>
    static void Fill(Player p, string key, params string[] values)
    {
        for (int i = 0; i < values.Length; i++) p.Type(Rows + "InputItem1" + key + (i + 1) + "/Input", values[i]);
    }

    /// <summary>Types degrees (and minutes, seconds) into the angle block InputItem2{key}.</summary>
    static void Angle(Player p, string key, params string[] dms)
    {
        for (int i = 0; i < dms.Length; i++) p.Type(Rows + "InputItem2" + key + "/Input" + (i + 1), dms[i]);
    }

    static void Setting(Player p, string name, string text = null)
    {
        p.Tap("Canvas/LogoContainer/SettingsBtn");
        if (text == null) p.Tap(Settings + name); else p.Type(Settings + name, text);
    }

    /// <summary>
    /// Adds a point (it is selected) before the route's last endPoints dots, deletes it confirmed,
    /// and counts the dots left.
    /// </summary>
    static void AddAndDelete(Player p, int dotsLeft, int endPoints)
    {
        string[] before = Texts(p, Dots + "/Label");
        p.Tap(BottomBtn);
        Assert.Equal(before[^endPoints..], Texts(p, Dots + "/Label")[^endPoints..]);
        p.Tap(Dots + "/DeleteBtn");
        Assert.Equal("确定删除该水准点吗？", p.TextAt("Canvas/AlertWindow/Label"));
        p.Tap("Canvas/AlertWindow/Btn2");
        Assert.Equal(dotsLeft, p.screen.FindAll(e => e.path == Dots).Count);
    }

    /// <summary>
    /// The bottom button opens the full table and goes back; there a unit change rebuilds the short
    /// table, not the full one. Return goes back to data entry, then to the menu.
    /// </summary>
    static void FullTableThenReturn(Player p, string item, int column, params string[] expected)
    {
        p.Tap(BottomBtn);
        Assert.Equal(expected, Texts(p, Full + item + "(Clone)/Label" + column));
        p.Tap(BottomBtn);
        Setting(p, "Toggle1");
        Assert.Empty(Texts(p, Full + item + "(Clone)/Label1"));
        Assert.NotEmpty(Texts(p, Short + "1"));
        p.Key("escape");
        Assert.Contains(p.screen, e => e.path == Calculate);
        p.Key("escape");
        Assert.Equal("MainScene", p.scene);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Branch211WithLeftAnglesKeepsTheComputedAzimuthAndTheShortTable()
    {
        Player p = Load("211");
        Setting(p, "Toggle3");
        Assert.Equal("参数设置成功，\n转折角在前进方向左侧", p.TextAt(Notice));
        Setting(p, "Toggle1");
        Fill(p, "A1", "1000", "1000");
        Dot(p, 1);
        Fill(p, "B2", "1000", "1100", "100");
        Angle(p, "B21", "90");
        p.Tap(BottomBtn);
        p.Type(Rows + "DotInputItem/Input", "P");
        AddAndDelete(p, 4, 0);
        Dot(p, 2);
        Fill(p, "T13", "50");
        Angle(p, "T131", "270");
        p.Tap(Calculate);

        // αAB = 90°; left: αB = 90 + 90 − 180 = 0°, T1 = (1000 + 100, 1100); αT1 = 0 + 270 − 180 = 90°,
        // P = (1100, 1100 + 50); D = 100 + 50.
        Assert.Equal("线路名：支导线控制测量\n导线全长[D]：150m", p.TextAt(ResultLb));
        Assert.Equal(new[] { "A", "B", "T1", "P" }, Texts(p, Short + "1"));
        Assert.Equal(new[] { "1000m", "1000m", "1100m", "1100m" }, Texts(p, Short + "2"));
        Assert.Equal(new[] { "1000m", "1100m", "1100m", "1150m" }, Texts(p, Short + "3"));
        Assert.Equal("转折角(左)", p.TextAt(Full + "SmallTitle/Label2"));
        // T1 was selected at Calculate: its azimuth stays 90°, not its turning angle 270°.
        FullTableThenReturn(p, "BigTLabelItem1", 3, "90°0′0″", "0°0′0″", "90°0′0″");
    }

    [Fact]
    public void Closed221DeletesOnlyAboveTwoUnknownPointsAndClosesTheSquare()
    {
        Player p = Load("221");
        Fill(p, "A5", "1000", "1000", "100.02");
        Angle(p, "A51", "90");
        Angle(p, "A52", "90");
        Dot(p, 1);
        Fill(p, "T13", "100");
        Angle(p, "T131", "90");
        Dot(p, 2);
        p.Tap(Dots + "/DeleteBtn");
        p.Tap("Canvas/AlertWindow/Btn2");
        Assert.Equal("删除失败，必须保证有两个未知点\n以构成一个闭合的多边形", p.TextAt(Notice));
        Fill(p, "T23", "100");
        Angle(p, "T231", "90");
        p.Tap(BottomBtn);
        Fill(p, "T33", "100.03");
        Angle(p, "T331", "90");
        AddAndDelete(p, 5, 1);
        p.Tap(Calculate);
        p.Tap("Canvas/AlertWindow2/Btn2");

        // Interior right angles 4 × 90° = (4 − 2)·180°: fβ = 0. αA = 90°, then 180°, 270°, 0°:
        // fx = −100 + 100.03 = 0.03, fy = 100.02 − 100 = 0.02, f = 0.036, ΣS = 400.05, T = 1/11095.
        // v = (0.03, 0.02)/400.05; each point = its raw point − v·(distance so far):
        // T1 = (1000, 1100.02) − v·100.02, T2 = (900, 1100.02) − v·200.02, T3 = (900, 1000.02) − v·300.02.
        Assert.Equal("线路名：闭合附合导线控制测量\n角度闭合差fβ：0°0′0″ < 50″\n导线全长[D]：400.05m" +
            "\nfx=0.03m fy=0.02m f=0.036m\n导线全长相对闭合差T：1/11095 < 0.00025", p.TextAt(ResultLb));
        Assert.Equal(new[] { "1000", "999.992", "899.985", "899.978", "1000" }, Texts(p, Short + "2"));
        Assert.Equal(new[] { "1000", "1100.015", "1100.01", "1000.005", "1000" }, Texts(p, Short + "3"));
        // T3 was selected at Calculate: its azimuth 270 − 90 + 180 = 360° (kept, as only more wraps).
        FullTableThenReturn(p, "BigTLabelItem2", 3, "90°0′0″", "180°0′0″", "270°0′0″", "360°0′0″");
    }

    [Fact]
    public void Closed221KeepsTheDecimalAzimuthTypedBeforeTheAngleFormTurnsSexagesimal()
    {
        Player p = Load("221");
        Setting(p, "Toggle2");
        Dot(p, 1);
        Dot(p, 0);
        Fill(p, "A5", "1000", "1000", "100", "90", "90");
        Setting(p, "Toggle2");
        Dot(p, 1);
        Fill(p, "T13", "100");
        Angle(p, "T131", "90");
        Dot(p, 2);
        Fill(p, "T23", "100");
        Angle(p, "T231", "90");
        p.Tap(BottomBtn);
        Fill(p, "T33", "100");
        Angle(p, "T331", "90");
        p.Tap(Calculate);
        p.Tap("Canvas/AlertWindow2/Btn2");

        // A's rows were built in decimal degrees, its azimuth typed there as 90°; then sexagesimal:
        // αA = 90°, 180°, 270°, 0° round a square of 100.
        Assert.Equal(new[] { "1000", "1000", "900", "900", "1000" }, Texts(p, Short + "2"));
        Assert.Equal(new[] { "1000", "1100", "1100", "1000", "1000" }, Texts(p, Short + "3"));
    }

    [Fact]
    public void DoubleOriented2311RefusesA30SecondMisclosureAgainst20Seconds()
    {
        Player p = Load("2311");
        Setting(p, "Input2", "0");
        Assert.Equal("闭合差须大于0", p.TextAt(Notice));
        Assert.Equal("50", p.TextAt(Settings + "Input2"));
        Setting(p, "Input2", "20");
        Fill(p, "A1", "900", "1000");
        Dot(p, 1);
        Fill(p, "B2", "1000", "1000", "100");
        Angle(p, "B21", "90");
        Dot(p, 2);
        Fill(p, "T13", "100.03");
        Angle(p, "T131", "180", "0", "30");
        Dot(p, 3);
        Fill(p, "C7", "1000", "1200");
        Angle(p, "C71", "90");
        Dot(p, 4);
        Fill(p, "D8", "900", "1200");
        AddAndDelete(p, 5, 2);
        p.Tap(Calculate);

        // αAB = 0°; αB = 90°, αT1 = 89°59′30″, αC = 179°59′30″ against αCD = 180°: fβ = −30″ > 20″.
        // Each angle gets +10″, so the legs run at 90°0′10″ and 89°59′50″: fx = 0.03·sin10″ ≈ 0,
        // fy = 100 + 100.03 − 200 = 0.03, T = 200.03/0.03 = 1/6667. T1 = (1000 − 100·sin10″, 1100 − 0.03·100/200.03).
        Assert.Equal("线路名：双定向附合导线控制测量<color=#ff0000ff>\n角度闭合差fβ：-0°0′30″>20″</color>" +
            "\n导线全长[D]：200.03m\nfx=0m fy=0.03m f=0.03m\n导线全长相对闭合差T：1/6667 < 0.00025", p.TextAt(ResultLb));
        Assert.Equal(new[] { "900", "1000", "999.995", "1000", "900" }, Texts(p, Short + "2"));
        Assert.Equal(new[] { "1000", "1000", "1099.985", "1200", "1200" }, Texts(p, Short + "3"));
        Setting(p, "Input1", "11");
        Assert.Equal("小数位限制在0~10", p.TextAt(Notice));
        Setting(p, "Input1", "2");
        Assert.Equal(new[] { "1000", "1000", "1099.99", "1200", "1200" }, Texts(p, Short + "3"));
        FullTableThenReturn(p, "BigTLabelItem2", 10, "1000", "1000", "1099.99", "1200", "1200");
    }

    [Fact]
    public void SingleOriented2321RefusesItsRelativeMisclosureAndToleranceChangesOnResults()
    {
        Player p = Load("2321");
        Setting(p, "Input3", "-1");
        Assert.Equal("闭合差须大于0", p.TextAt(Notice));
        Setting(p, "Input3", "0.0001");
        Fill(p, "A1", "900", "1000");
        Dot(p, 1);
        Fill(p, "B2", "1000", "1000", "100");
        Angle(p, "B21", "90");
        Dot(p, 2);
        Fill(p, "T13", "100");
        Angle(p, "T131", "90");
        Dot(p, 3);
        Fill(p, "C9", "900.02", "1099.99");
        AddAndDelete(p, 4, 1);
        p.Tap(Calculate);

        // αAB = 0°, αB = 90°, αT1 = 180°: C' = B + (0, 100) + (−100, 0) = (900, 1100);
        // fx = 900 − 900.02 = −0.02, fy = 0.01, f = 0.022, T = 200/0.02236 = 1/8944 > 0.0001.
        // v = (−0.02, 0.01)/200: T1 = (1000, 1100) − v·100 = (1000.01, 1099.995); C ends on its known point.
        Assert.Equal("线路名：单定向附合导线控制测量\n导线全长[D]：200m\nfx=-0.02m fy=0.01m f=0.022m" +
            "<color=#ff0000ff>\n导线全长相对闭合差T：1/8944 > 0.0001</color>", p.TextAt(ResultLb));
        Assert.Equal(new[] { "900", "1000", "1000.01", "900.02" }, Texts(p, Short + "2"));
        Assert.Equal(new[] { "1000", "1000", "1099.995", "1099.99" }, Texts(p, Short + "3"));
        Setting(p, "Input2", "40");
        Assert.Equal("请在输入数据时修改此参数", p.TextAt(Notice));
        Assert.Equal("50", p.TextAt(Settings + "Input2"));
        FullTableThenReturn(p, "BigTLabelItem2", 9, "900", "1000", "1000.01", "900.02");
    }

    [Fact]
    public void NoOrientation2331RotatesAndScalesOntoTheKnownEndInDecimalDegrees()
    {
        Player p = Load("2331");
        Setting(p, "Toggle2");
        Fill(p, "A10", "1000", "1000", "100");
        Dot(p, 1);
        Fill(p, "T13", "100", "90");
        Dot(p, 2);
        Fill(p, "B11", "1000", "1141.44");
        AddAndDelete(p, 3, 1);
        p.Tap(Calculate);
        p.Type("Canvas/AlertWindow2/Input0", "30");
        p.Tap("Canvas/AlertWindow2/Btn2");

        // Assumed αA = 30°, αT1 = 30 − 90 + 180 = 120°: the free end lies at 30° + 45° = 75°,
        // L' = 100·√2 = 141.421; AB runs at 90°, L = 141.44: rotate by 15°, scale by 141.44/141.421.
        // T = 200/(141.44 − 141.421356) = 1/10727. The legs become 45° and 135° of 141.44/√2:
        // T1 = A + (70.72, 70.72), B = T1 + (−70.72, 70.72).
        Assert.Equal("线路名：无定向附合导线控制测量\n闭合边方位角α：90°\n假定闭合边方位角α：75°\n闭合边长L：141.44m" +
            "\n假定闭合边长L'：141.421m\n导线全长相对闭合差T：1/10727 < 0.00025", p.TextAt(ResultLb));
        Assert.Equal(new[] { "1000", "1070.72", "1000" }, Texts(p, Short + "2"));
        Assert.Equal(new[] { "1000", "1070.72", "1141.44" }, Texts(p, Short + "3"));
        FullTableThenReturn(p, "BigTLabelItem3", 8, "100.013", "100.013");
    }
}
