using Algorithm;
using Xunit;

/// <summary>
/// The rules of TraverseCalculation under the traverse screens: left and right angles, the closed
/// loop's interior or exterior angles, the fβ and T checks. x is north, y east. (SceneTest only
/// for the tolerances it resets.)
/// </summary>
public class TraverseCalculationTests : SceneTest
{
    static TraversePoint P(double x, double y, double distance, double d, double m = 0, double s = 0)
    {
        return new TraversePoint(new Coordinate(x, y), "") { distance = distance, traverseAngle = MathTools.Sexagesimal2Rad(d, m, s) };
    }

    static double Seconds(double rad) { return MathTools.Rad2Deg(rad) * 3600; }

    // A(0,0) → B(100,0): αAB = 0°. Right 90°: αB = 0 − 90 + 180 = 90°; left 270°: 0 + 270 − 180 = 90°;
    // both put T 50 m east of B. Left 90°: 0 + 90 − 180 = −90°, wrapped to 270°, T 50 m west.
    [Theory]
    [InlineData(false, 90, 50)]
    [InlineData(true, 270, 50)]
    [InlineData(true, 90, -50)]
    public void BranchTurnsByLeftOrRightAngles(bool isLeft, double angle, double y)
    {
        TraversePoint[] points = { P(0, 0, 0, 0), P(100, 0, 50, angle), P(0, 0, 0, 0) };

        double[] result = new TraverseCalculation(TraverseRouteType.Branch, points, isLeft).calculate();

        Assert.Equal(50, result[0], 9);
        Assert.Equal(100, points[2].actualCor.x, 9);
        Assert.Equal(y, points[2].actualCor.y, 9);
    }

    // A square of 100 m legs, αA = 0°, right angles. Interior: A = 90°0′20″ makes Σβ − 360° = +20″,
    // each angle takes −5″, αT1 = 0 − 89°59′55″ + 180 = 90°0′5″. Exterior: A = 269°59′40″ is 90°0′20″
    // inside, the same +20″, so each exterior angle takes +5″, αT1 = 0 − 270°0′5″ + 180 + 360 = 269°59′55″.
    [Theory]
    [InlineData(true, 90, 20, -5, 90 + 5.0 / 3600)]
    [InlineData(false, 270, -20, 5, 270 - 5.0 / 3600)]
    public void ClosedLoopSpreadsItsAngleMisclosure(bool interior, double angle, double aSeconds, double correction, double azimuthT1)
    {
        TraversePoint[] points = { P(0, 0, 100, angle, 0, aSeconds), P(0, 0, 100, angle), P(0, 0, 100, angle), P(0, 0, 100, angle) };
        TraverseCalculation cal = new TraverseCalculation(TraverseRouteType.Close, points, false) { isInteriorAngle = interior };

        double[] result = cal.calculate();

        Assert.Equal(20, Seconds(result[0]), 6);
        Assert.Equal(angle * 3600 + correction, Seconds(points[1].modifiedTraverseAngle), 6);
        Assert.Equal(azimuthT1, MathTools.Rad2Deg(points[1].azimuth), 9);
    }

    // 2311's route with left angles (360° − right): αB = 0 + 270 − 180 = 90°, αT1 = 89°59′30″,
    // αC = 179°59′30″ against αCD = 180°: fβ = −30″. Left angles take −fβ/3 = +10″ (T1 179°59′40″),
    // so the legs run at 90°0′10″ and 89°59′50″ as with right angles; fy = 0.03 over ΣS = 200.03:
    // T1 = (1000 − 100·sin10″, 1000 + 100·cos10″ − 0.03·100/200.03) = (999.99515, 1099.98500).
    [Fact]
    public void DoubleOrientedLeftAnglesTakeTheOppositeCorrection()
    {
        TraversePoint[] points = { P(900, 1000, 0, 0), P(1000, 1000, 100, 270), P(0, 0, 100.03, 179, 59, 30), P(1000, 1200, 0, 270), P(900, 1200, 0, 0) };

        double[] result = new TraverseCalculation(TraverseRouteType.DoubleConnexio, points, true).calculate();

        Assert.Equal(-30, Seconds(result[0]), 6);
        Assert.Equal(179 * 3600 + 59 * 60 + 40, Seconds(points[2].modifiedTraverseAngle), 6);
        Assert.Equal(999.99515, points[2].actualCor.x, 5);
        Assert.Equal(1099.98500, points[2].actualCor.y, 5);
    }

    // Due north from A(900,1000) to D(1300,1000) with right angles: B 180°, T1 180°0′30″, C 180° give
    // αC = −30″, kept as 359°59′30″, against αCD = 0°: fβ = −30″, not 360° − 30″. Each angle takes
    // −10″ (T1 180°0′20″): the legs run at +10″ and −10″, so T1 = (1100, 1000 + 100·sin10″) = (1100, 1000.00485).
    [Fact]
    public void DoubleOrientedMisclosureAcrossNorthStaysSmall()
    {
        TraversePoint[] points = { P(900, 1000, 0, 0), P(1000, 1000, 100, 180), P(0, 0, 100, 180, 0, 30), P(1200, 1000, 0, 180), P(1300, 1000, 0, 0) };

        double[] result = new TraverseCalculation(TraverseRouteType.DoubleConnexio, points, false).calculate();

        Assert.Equal(-30, Seconds(result[0]), 6);
        Assert.Equal(180 * 3600 + 20, Seconds(points[2].modifiedTraverseAngle), 6);
        Assert.Equal(1100, points[2].actualCor.x, 5);
        Assert.Equal(1000.00485, points[2].actualCor.y, 5);
    }

    // fb_allow = 50 is in seconds, as the screens print it; routes without an angle misclosure pass.
    [Theory]
    [InlineData(TraverseRouteType.Close, 49, true)]
    [InlineData(TraverseRouteType.DoubleConnexio, -51, false)]
    [InlineData(TraverseRouteType.Branch, 3600, true)]
    public void FbCheckTakesTheToleranceInSeconds(TraverseRouteType type, double seconds, bool inRange)
    {
        TraverseCalculation cal = new TraverseCalculation(type, new TraversePoint[0]);

        Assert.Equal(inRange, cal.isFbInRange(new[] { MathTools.Sexagesimal2Rad(0, 0, seconds) }));
    }

    // T_allow = 0.00025 = 1/4000 against 1/(ΣS/f), read from each route's own index; a perfect
    // closure (ΣS/0 = ∞) passes, and the branch route has nothing to check.
    [Theory]
    [InlineData(TraverseRouteType.Close, 5, 4001, true)]
    [InlineData(TraverseRouteType.SingleConnexio, 4, 3999, false)]
    [InlineData(TraverseRouteType.NoneConnexio, 6, double.PositiveInfinity, true)]
    [InlineData(TraverseRouteType.Branch, 0, 1, true)]
    public void TCheckReadsEachRoutesRatio(TraverseRouteType type, int index, double ratio, bool inRange)
    {
        double[] results = new double[7];
        results[index] = ratio;

        Assert.Equal(inRange, new TraverseCalculation(type, new TraversePoint[0]).isTInRange(results));
    }
}
