using System;
using Algorithm;
using Xunit;

/// <summary>The rules the single-form calculators rest on: AreaCalculation, CoorConversion, IntersectLocation, MathTools.</summary>
public class AlgorithmTests
{
    [Theory]
    [InlineData(1, 1, 45)]   // atan2(1, 1) = 45°, kept as it is
    [InlineData(0, -1, 270)] // atan2(-1, 0) = -90°, brought up by 360°
    public void BackwardCalculateGivesTheAzimuthFrom0To360AndTheDistance(double x, double y, double degrees)
    {
        double[] azimuthAndDistance = CoorConversion.BackwardCalculate(new Coordinate(0, 0), new Coordinate(x, y));

        Assert.Equal(degrees * Math.PI / 180, azimuthAndDistance[0], 12);
        Assert.Equal(Math.Sqrt(x * x + y * y), azimuthAndDistance[1], 12);
    }

    [Fact]
    public void NegativeAnglesSplitWithTheSignOnTheFirstNonZeroPart()
    {
        // 30.51° = 30° 30.6′ = 30° 30′ 36″
        Assert.Equal(new[] { -30, 30, 36 }, MathTools.Decimal2Sexagesimal(-30.51));
        Assert.Equal("-30°30′36″", MathTools.Decimal2SexagesimalStr(-30.51));
        // under a degree the sign goes on the minutes: -0.5° = -30′
        Assert.Equal(new[] { 0, -30, 0 }, MathTools.Decimal2Sexagesimal(-0.5));
    }

    [Fact]
    public void SecondsRoundedUpTo60CarryIntoMinutesAndDegrees()
    {
        // 30.99999° = 30° 59′ 59.964″, rounded to 31° 0′ 0″
        Assert.Equal(new[] { 31, 0, 0 }, MathTools.Decimal2Sexagesimal(30.99999));
        Assert.Equal("-31°0′0″", MathTools.Decimal2SexagesimalStr(-30.99999));
    }

    [Fact]
    public void RoundTakesHalvesAwayFromZero()
    {
        Assert.Equal(3, MathTools.Round(2.5, 0));
        Assert.Equal(-3, MathTools.Round(-2.5, 0));
    }

    [Fact]
    public void SideAndAngleIntersectionSpreadsTheMisclosureInDegreesOverTheThreeAngles()
    {
        double error;
        // Sides 10, 10, 10 give 60° at A, B and C; C observed 105°: f = 60 - 105 = -45°, a third each,
        // so A and B take 45° (C 90°) and P lies 5 along AB and 5 across: (5, -5)
        Coordinate p = IntersectLocation.DistanceAndAngleIntersect(new Coordinate(0, 0), new Coordinate(10, 0), 10, 10, 105, out error);

        Assert.Equal(-45, error, 9);
        Assert.Equal(5, p.x, 9);
        Assert.Equal(-5, p.y, 9);
    }

    [Fact]
    public void SectorAndSegmentAreasFollowFromTheChord()
    {
        // Sector1(r, c): chord = radius = 2 spans 60°, π·2²/6 = 2π/3
        Assert.Equal(2 * Math.PI / 3, AreaCalculation.Sector1(2, 2), 9);
        // Arc(c, h): chord 2√3, rise 1 lie on a circle of radius 2 over 120°: 4π/3 less the triangle √3·1
        Assert.Equal(4 * Math.PI / 3 - Math.Sqrt(3), AreaCalculation.Arc(2 * Math.Sqrt(3), 1), 9);
    }

    [Fact]
    public void PolygonAreaIsSignedByTheTurnOfItsCorners()
    {
        Coordinate a = new Coordinate(0, 0), b = new Coordinate(4, 0), c = new Coordinate(0, 3);

        // shoelace: (0·0 - 4·0 + 4·3 - 0·0 + 0·0 - 0·3) / 2 = 6, and -6 the other way round
        Assert.Equal(6, AreaCalculation.Polygon(a, b, c));
        Assert.Equal(-6, AreaCalculation.Polygon(c, b, a));
    }
}
