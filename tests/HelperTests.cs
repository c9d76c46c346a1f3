// Job 25: the static helpers, called as their callers call them.
using System.Collections.Generic;
using Assets.Scripts;
using Assets.ZenraNo;
using UnityEngine;
using Xunit;

public class HelperTests
{
    [Fact]
    public void KeyValueReaderLooksValuesUpByKeyInAnyCase()
    {
        var reader = new KeyValueReader();
        // Keys match in any case and spaces around key and value are dropped, so the text after
        // "Title =" is read as "Run!".
        reader.Parse("Title = Run!\nlives=9");
        Assert.Equal("Run!", reader["title"]);
        Assert.True(reader.TryGetValue("LIVES", out string lives));
        Assert.Equal("9", lives);
    }

    [Fact]
    public void KeyValueReaderSkipsCommentsAndKeylessLinesSplitsAtTheFirstEqualsAndRefusesUnknownKeys()
    {
        var reader = new KeyValueReader();
        // The comment line, the blank line, "=orphan" with its empty key and "no pair" without an
        // equals sign are all skipped; the last line splits at its first '=', giving key "sum" and
        // value "1+1=2".
        reader.Parse("# sum = 1\n\n=orphan\nno pair\nsum = 1+1=2");
        Assert.Equal(new[] { "sum" }, reader.Keys);
        Assert.Equal("1+1=2", reader["sum"]);
        Assert.False(reader.Contains("no pair"));
        Assert.Throws<KeyNotFoundException>(() => reader["orphan"]);
    }

    [Fact]
    public void SegmentsIntersectOnlyWhereTheyCross()
    {
        Vector2 a = new Vector2(0, 0), b = new Vector2(4, 4);
        // a–b runs along y = x; the first segment crosses it at (2, 2), the second lies on x + y =
        // 4 but stops at (1, 3) before reaching (2, 2), and the third lies at x = 5, past b.
        Assert.True(BGeom.Intersect(a, b, new Vector2(0, 4), new Vector2(4, 0)));
        Assert.False(BGeom.Intersect(a, b, new Vector2(0, 4), new Vector2(1, 3)));
        Assert.False(BGeom.Intersect(a, b, new Vector2(5, 0), new Vector2(5, 10)));
    }

    [Fact]
    public void SideAndDistanceAreMeasuredFromTheWholeLine()
    {
        Vector2 a = new Vector2(0, 0), b = new Vector2(2, 1);
        // Both checks fit the cross product of b − a and p − a: (2, 1) × (0, 5) = 10 gives 1 and
        // (2, 1) × (12, 1) = −10 gives −1; the distance 10 / √5 = √20 is to the whole line, since
        // b, the segment's nearest point, is 10 away.
        Assert.Equal(1, BGeom.Side(a, b, new Vector2(0, 5)));
        Assert.Equal(-1, BGeom.Side(a, b, new Vector2(12, 1)));
        Assert.Equal(System.Math.Sqrt(20), BGeom.DistanceToPoint(a, b, new Vector2(12, 1)), 4);
    }

    [Fact]
    public void EasingsRunFromNoneToAllEachWithItsOwnCourse()
    {
        var swing = new SwingOut(2);
        foreach (Interpolation curve in new[] { Interpolations.linear, Interpolations.sine, Interpolations.sineIn, Interpolations.sineOut, swing })
        {
            Assert.Equal(0f, curve.apply(0), 5);
            Assert.Equal(1f, curve.apply(1), 5);
        }
        Assert.Equal(0.25f, Interpolations.linear.apply(0.25f), 5);
        // The expected values fit (1 − cos πt) / 2 for sine, 1 − cos(πt/2) for sineIn and
        // sin(πt/2) for sineOut.
        Assert.Equal((1 - System.Math.Sqrt(0.5)) / 2, Interpolations.sine.apply(0.25f), 5);
        Assert.Equal(1 - System.Math.Sqrt(0.5), Interpolations.sineIn.apply(0.5f), 5);
        Assert.Equal(System.Math.Sqrt(0.5), Interpolations.sineOut.apply(0.5f), 5);
        // Above 1 midway: 1.125 fits u²(3u + 2) + 1 with u = t − 1 = −0.5, that is 0.25 × 0.5 + 1.
        Assert.Equal(1.125f, swing.apply(0.5f), 5);
    }

    [Fact]
    public void AMixGivesEachCurveItsOwnStretchAndAParabolaPeaksMidway()
    {
        var mix = new Mix(Interpolations.linear, Interpolations.sineOut, 0.25f);
        // The first curve takes 0 to 0.25 and the second the rest, each rescaled: 0.125 / 0.25 =
        // 0.5 gives linear 0.5, and (0.625 − 0.25) / 0.75 = 0.5 gives sineOut's √0.5.
        Assert.Equal(0.5f, mix.apply(0.125f), 5);
        Assert.Equal(System.Math.Sqrt(0.5), mix.apply(0.625f), 5);
        var parabola = new Parabola(0.5f);
        Assert.Equal(1f, parabola.apply(0), 5);
        // 1.5 at the middle fits 1 + 4 × 0.5 × t(1 − t) at t = 0.5.
        Assert.Equal(1.5f, parabola.apply(0.5f), 5);
        Assert.Equal(1f, parabola.apply(1), 5);
    }

    [Fact]
    public void ABezierCurveRunsFromItsFirstToItsLastPointPulledByTheMiddleOnes()
    {
        Vector3 p1 = new Vector3(0, 0, 0), p2 = new Vector3(0, 8, 0), p3 = new Vector3(8, 8, 0), p4 = new Vector3(8, 0, 8);
        Assert.Equal(p1, BezierTool.CalculateBezier(p1, p2, p3, p4, 0));
        Assert.Equal(p4, BezierTool.CalculateBezier(p1, p2, p3, p4, 1));
        // At t = 0.5 the weights are 1, 3, 3, 1 over 8: ((0, 24, 0) + (24, 24, 0) + (8, 0, 8)) / 8
        // = (4, 6, 1).
        Assert.Equal(new Vector3(4, 6, 1), BezierTool.CalculateBezier(p1, p2, p3, p4, 0.5f));
    }

    [Fact]
    public void AppMarketOpensTheStorePageOfEachMarket()
    {
        Engine.Reset();
        AppMarket.Open("com.example.run", AppMarket.MarketType.GooglePlay);
        AppMarket.Open("123456", AppMarket.MarketType.IOS);
        AppMarket.Open("000123", AppMarket.MarketType.Samsung);
        AppMarket.Open("https://example.com/run", AppMarket.MarketType.FullUrl);
        // The list is compared whole, so it must hold just these four URLs, in call order.
        Assert.Equal(new[]
        {
            "market://details?id=com.example.run", "http://itunes.apple.com/app/123456",
            "samsungapps://ProductDetail/000123", "https://example.com/run"
        }, Engine.OpenedUrls);
    }
}
