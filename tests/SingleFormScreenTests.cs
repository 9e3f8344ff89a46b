using InterfaceClass;
using StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>The single-form calculators (1xx, 4xx, 5xx) driven as a user does: type, tap, read the result label.</summary>
public class SingleFormScreenTests : SceneTest
{
    const string Main = "Canvas/MainContainer/", Content = "Canvas/MainContainer/ScrollRect/Content/";
    const string Result = "Canvas/MainContainer/BottomContainer/Label1", Settings = "Canvas/SettingsContainer/";

    /// <summary>Types each "path=text" under the parent, in order.</summary>
    static void Fill(Player p, string parent, params string[] fields)
    {
        foreach (string f in fields) p.Type(parent + f.Substring(0, f.IndexOf('=')), f.Substring(f.IndexOf('=') + 1));
    }

    /// <summary>Opens the settings panel and taps the toggle or types into the decimals field.</summary>
    static void Set(Player p, string toggle, string decimals = null)
    {
        p.Tap("Canvas/LogoContainer/SettingsBtn");
        if (toggle != null) p.Tap(Settings + toggle);
        if (decimals != null) p.Type(Settings + "Input", decimals);
    }

    /// <summary>The alert's text while it shows, else null.</summary>
    static string Alert(Player p)
    {
        ScreenEntry e = p.screen.Find(x => x.path == "Canvas/AlertContainer/Label");
        return e == null ? null : e.obj.GetComponent<Text>().text;
    }

    static string Calculate(Player p)
    {
        p.Tap(Main + "CalculateBtn");
        return p.TextAt(Result);
    }

    [Fact]
    public void Forward111TakesTheAzimuthInDegreesMinutesSecondsAndCarriesItToTheDecimalField()
    {
        Player p = Load("111");
        Fill(p, Main, "Input1=100", "Input2=200", "Inputs1/Input1=59", "Inputs1/Input2=30", "Inputs1/Input3=1800", "Input4=10");
        Set(p, "Toggle1");
        // 59° + 30/60 + 1800/3600 = 60°: X = 100 + 10·cos60° = 105, Y = 200 + 10·sin60° = 208.660
        Assert.Equal("X=105m\n\n\nY=208.66m\n", Calculate(p));
        Set(p, "Toggle2");
        Assert.Equal("60", p.TextAt(Main + "Input3"));
        Assert.False(Player.Lookup(Main + "Inputs1").activeSelf);
        p.Key("escape");
        Assert.Equal("MainScene", p.scene);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>Decimal angles set on another screen: the screen opens with its decimal angle fields, the ones it reads.</summary>
    [Theory]
    [InlineData("111", Main, "Input3", "Inputs1")]
    [InlineData("131", Main, "Input3", "Inputs1")]
    [InlineData("141", Main, "Input3", "Inputs1")]
    [InlineData("411", Content, "Input3 Input6", "Inputs1 Inputs2")]
    [InlineData("431", Content, "Input7", "Inputs1")]
    [InlineData("441", Content, "Input7 Input8 Input9", "Inputs1 Inputs2 Inputs3")]
    public void ADecimalAngleSettingOpensTheDecimalAngleFields(string scene, string parent, string shown, string hidden)
    {
        SettingParas.isSexagesimalForAngle = false;
        Load(scene);
        foreach (string f in shown.Split(' ')) Assert.True(Player.Lookup(parent + f).activeSelf);
        foreach (string f in hidden.Split(' ')) Assert.False(Player.Lookup(parent + f).activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Inverse121ShowsTheAzimuthOfAllFourQuadrantsAndUnitsOnAllFourCoordinates()
    {
        Player p = Load("121");
        Fill(p, Main, "Input1=110", "Input2=120", "Input3=100", "Input4=110");
        Set(p, "Toggle1");
        // dx = dy = -10: atan2 gives -135°, +360° = 225°; distance √200 = 14.142
        Assert.Equal("坐标方位角=225°0′0″\n\n\n两点距离=14.142m\n", Calculate(p));
        for (int i = 1; i <= 4; i++) Assert.True(Player.Lookup(Main + "Input" + i + "/Label3").activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Transform131TakesTheDecimalAngleAndTogglesHelp()
    {
        Player p = Load("131");
        Set(p, "Toggle2");
        Fill(p, Main, "Input1=100", "Input2=200", "Input3=90", "Input4=3", "Input5=4");
        // rotated by 90°: (3, 4) -> (-4, 3); plus the origin (100, 200)
        Assert.Equal("Xp=96\n\n\nYp=203\n", Calculate(p));
        p.Tap("Canvas/LogoContainer/HelpBtn");
        Assert.True(Player.Lookup("Canvas/HelpImage").activeSelf);
        p.Tap("Canvas/LogoContainer/HelpBtn");
        Assert.False(Player.Lookup("Canvas/HelpImage").activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Transform141RefusesElevenDecimalsAndRoundsToTwo()
    {
        Player p = Load("141");
        Set(p, null, "11");
        Assert.Equal("小数位限制在0~10", Alert(p));
        Assert.Equal("3", p.TextAt(Settings + "Input"));
        Set(p, null, "2");
        Fill(p, Main, "Input1=100", "Input2=200", "Inputs1/Input1=30", "Inputs1/Input2=0", "Inputs1/Input3=0", "Input4=96", "Input5=203");
        // (96, 203) - (100, 200) = (-4, 3) turned by -30°: x = -4·0.866 + 3·0.5 = -1.964, y = 4·0.5 + 3·0.866 = 4.598
        Assert.Equal("Xp'=-1.96\n\n\nYp'=4.6\n", Calculate(p));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AngleIntersection411GoesOnWithAnEmptySecondsFieldAsZero()
    {
        Player p = Load("411");
        Fill(p, Content, "Input1=100", "Input2=200", "Inputs1/Input1=60", "Inputs1/Input2=0", "Inputs1/Input3=0",
            "Input4=110", "Input5=200", "Inputs2/Input1=30", "Inputs2/Input2=0");
        // angles 60° at A and 30° at B on AB = 10: AP = 10·cos60° = 5, so P = A + 5·(cos-60°, sin-60°) = (102.5, 195.670)
        Assert.Equal("X=102.5\n\n\nY=195.67\n", Calculate(p));
        Assert.Equal("有参数格式错误，\n自动处理为0", Alert(p));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void DistanceIntersection421ChecksEachSideUnderItsOwnName()
    {
        Player p = Load("421");
        Fill(p, Content, "Input1=100", "Input2=200", "Input3=6", "Input4=110", "Input5=200", "Input6=8");
        // a = |BP| = 6, b = |AP| = 8, AB = 10: along AB (64 + 100 - 36) / 20 = 6.4, across √(64 - 6.4²) = 4.8
        Assert.Equal("X=106.4\nY=195.2\n检验计算：a=6  b=8", Calculate(p));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SideAngleIntersection431ShowsTheMisclosureInDegrees()
    {
        Player p = Load("431");
        Set(p, null, "2");
        Fill(p, Content, "Input1=100", "Input2=200", "Input3=6", "Input4=110", "Input5=200", "Input6=8",
            "Inputs1/Input1=89", "Inputs1/Input2=59", "Inputs1/Input3=24");
        // 6-8-10 is right-angled at P: f = 90° - 89°59′24″ = 36″; P as in 421, a third of 36″ moves it under 1 mm
        Assert.Equal("X=106.4\nY=195.2\n角度闭合差：f=0°0′36″", Calculate(p));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Resection441TakesDecimalDirections()
    {
        Player p = Load("441");
        Set(p, "Toggle2");
        Fill(p, Content, "Input1=110", "Input2=200", "Input3=100", "Input4=210", "Input5=90", "Input6=190", "Input7=0", "Input8=90", "Input9=225");
        // From P = (100, 200) the points lie at 0°, 90°, 225°. Triangle angles: A = B = 71.565° (cot 1/3), C = 36.870° (cot 4/3);
        // at P: BPC = 135°, CPA = -225°, APB = 90° (cot -1, -1, 0): weights 1/(1/3+1) = 1/(4/3-0) = 3/4, so P is the centroid
        Assert.Equal("X=100\n\n\nY=200\n", Calculate(p));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Triangle511WarnsOnAFlatTriangleAndShowsNoArea()
    {
        Player p = Load("511");
        Fill(p, Main, "Input1=3", "Input2=4", "Input3=5");
        // p = 6: √(6·3·2·1) = 6
        Assert.Equal("S=6\n\n\n", Calculate(p));
        Assert.Null(Alert(p));
        p.Type(Main + "Input3", "7");
        // 3 + 4 = 7 is flat: the last area stays
        Assert.Equal("S=6\n\n\n", Calculate(p));
        Assert.Equal("参数无法构成三角形，\n请检查数据正确性", Alert(p));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Sector521TakesChordAndRadiusAndStopsOnANonNumber()
    {
        Player p = Load("521");
        Fill(p, Main, "Input1=8", "Input2=4");
        // chord 8 = 2R: a half disc, π·4²/2 = 8π = 25.133
        Assert.Equal("S=25.133\n\n\n", Calculate(p));
        p.Type(Main + "Input2", "R");
        Assert.Equal("S=25.133\n\n\n", Calculate(p));
        Assert.Equal("参数无法构成扇形，\n请检查数据正确性", Alert(p));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Segment531ShowsItsAreaInSquareMetres()
    {
        Player p = Load("531");
        Set(p, "Toggle1");
        Fill(p, Main, "Input1=4", "Input2=2");
        // chord 4, rise 2: a half disc of radius 2, π·2²/2 = 6.283
        Assert.Equal("S=6.283㎡\n\n\n", Calculate(p));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Ellipse541RoundsToNoDecimalsAndReturns()
    {
        Player p = Load("541");
        Set(p, null, "0");
        Fill(p, Main, "Input1=3", "Input2=2");
        // π·3·2 = 18.85 -> 19
        Assert.Equal("S=19\n\n\n", Calculate(p));
        p.Tap("Canvas/LogoContainer/ReturnBtn");
        Assert.Equal("MainScene", p.scene);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Quadrilateral551ShowsAPositiveAreaForClockwiseCorners()
    {
        Player p = Load("551");
        Fill(p, Main, "Input1=0", "Input2=0", "Input3=0", "Input4=10", "Input5=8", "Input6=12", "Input7=10", "Input8=0");
        // shoelace: 0·10 - 0·0 + 0·12 - 8·10 + 8·0 - 10·12 + 10·0 - 0·0 = -200, half of it -100, shown as 100
        Assert.Equal("S=100\n\n\n", Calculate(p));
        Assert.Empty(Engine.Errors);
    }
}
