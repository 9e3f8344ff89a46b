using Algorithm;
using Xunit;

/// <summary>The levelling rules the screens rest on: misclosure, its corrections, heights and the checks.</summary>
public class LevelCalculationTests : SceneTest
{
    /// <summary>
    /// A route of three points A, P, Z with one reading per sight (mm): back at A, fore and back at P,
    /// fore at Z; legs of 100 m to P and 200 m to Z.
    /// </summary>
    static LevelCalculation Route(LevelRouteType type, bool byDistance, double hA, double hZ,
        double backA, double foreP, double backP, double foreZ)
    {
        LevelPoint p = new LevelPoint(new[] { backP }, new[] { foreP }, "P") { distance = 100 };
        LevelPoint z = new LevelPoint(hZ, new[] { foreZ }, "Z") { distance = 200 };
        LevelCalculation cal = new LevelCalculation(type, new[] { new LevelPoint(new[] { backA }, hA, "A"), p, z });
        if (byDistance) cal.setDistance();
        cal.calculate();
        return cal;
    }

    [Theory]
    // closed, by stations: h = 0.5 - 0.506 = -0.006 = fh; +0.003 a station: P = 10.503, Z kept at 10
    [InlineData(LevelRouteType.Close, false, 10, 10, 1500, 1000, 1300, 1806, -0.006, 10.503, 10)]
    // connecting, by distance: h = 1.0, known 0.994: fh = 0.006 over 300 m; -0.002 on 100 m: P = 100.498, Z kept
    [InlineData(LevelRouteType.Connexio, true, 100, 100.994, 1500, 1000, 1600, 1100, 0.006, 100.498, 100.994)]
    // branch without return: no misclosure, every height carried: P = 100.5, Z = 100.5 - 0.8 = 99.7
    [InlineData(LevelRouteType.GeneralBranch, false, 100, 0, 1500, 1000, 1200, 2000, 0, 100.5, 99.7)]
    public void RoutesCloseTheirMisclosureAndCarryHeights(LevelRouteType type, bool byDistance, double hA, double hZ,
        double backA, double foreP, double backP, double foreZ, double fh, double hP, double hZAfter)
    {
        LevelCalculation cal = Route(type, byDistance, hA, hZ, backA, foreP, backP, foreZ);

        Assert.Equal(fh, cal.fh, 9);
        Assert.Equal(hP, cal.points[1].height, 9);
        Assert.Equal(hZAfter, cal.points[2].height, 9);
        Assert.Equal(fh, cal.hsum - (cal.stations[0].modifiedDeltaH + cal.stations[1].modifiedDeltaH), 9);
    }

    [Theory]
    [InlineData(0.05, true)]    // 50 mm, the tolerance itself, is in range
    [InlineData(-0.051, false)] // |-51| mm is over
    public void MisclosureIsCheckedInMillimetresAgainstTheTolerance(double fhMetres, bool inRange)
    {
        // fh_allow is 50 mm, as the app starts; isfhInRange turns fh into mm as the result label shows it
        LevelCalculation cal = new LevelCalculation(LevelRouteType.Close, new[] { new LevelPoint(1, "A"), new LevelPoint(1, "A") }) { fh = fhMetres };

        Assert.Equal(inRange, cal.isfhInRange());
        Assert.Equal(fhMetres * 1000, cal.fh, 9);
    }

    [Fact]
    public void StationAveragesItsReadingsInMetres()
    {
        // (1523 - 1210) / 1000 = 0.313 and (1525 - 1214) / 1000 = 0.311: mean 0.312
        LevelStation station = new LevelStation(new double[] { 1523, 1525 }, new double[] { 1210, 1214 });

        Assert.Equal(new[] { 0.313, 0.311 }, station.deltaH);
        Assert.Equal(0.312, station.averageDeltaH, 9);
    }

    [Theory]
    [InlineData(1505, true)]  // 5 mm apart: the limit itself
    [InlineData(1506, false)]
    public void BackReadingsMayDifferByFiveMillimetres(double second, bool inRange)
    {
        Assert.Equal(inRange, new LevelStation(new double[] { 1500, second }, new double[] { 1000, 1000 }).isReadingDifferenceInRange());
    }
}
