/*
 * Checks the segment–segment, circle–segment and circle–polygon intersection helpers on small
 * hand-picked shapes, with each case placed just on one side of a boundary.
 */
using UnityEngine;
using Xunit;

public class GeometryTests
{
    static Vector2 V(float x, float y) { return new Vector2(x, y); }

    [Fact]
    public void SegmentsIntersectOnlyWhenBothFractionsLieInZeroToOne()
    {
        // The diagonals cross at (1, 1), halfway along each segment.
        Assert.True(WTUtils.IntersectLineSegments(V(0, 0), V(2, 2), V(0, 2), V(2, 0)));
        // The segments meet only where the first ends and the second starts, so fractions of
        // exactly 1 and 0 still count.
        Assert.True(WTUtils.IntersectLineSegments(V(0, 0), V(2, 0), V(2, 0), V(2, 5)));
        // The lines through these segments meet at (1.5, 1.5), which lies past the first segment's
        // end.
        Assert.False(WTUtils.IntersectLineSegments(V(0, 0), V(1, 1), V(3, 0), V(0, 3)));
        Assert.False(WTUtils.IntersectLineSegments(V(0, 0), V(2, 0), V(0, 1), V(2, 1)));
        // These segments overlap along the same line, yet they are parallel and the result is
        // false.
        Assert.False(WTUtils.IntersectLineSegments(V(0, 0), V(2, 0), V(1, 0), V(3, 0)));
    }

    [Fact]
    public void CircleTouchingTheHigherEndpointDoesNotCountButTouchingElsewhereDoes()
    {
        // A circle of radius 1 centred at (0, 2) just touches the upper end (0, 1); at 1.9 it
        // overlaps by 0.1.
        Assert.False(WTUtils.IntersectCircleLineSegment(V(0, 2), 1, V(0, 0), V(0, 1)));
        Assert.True(WTUtils.IntersectCircleLineSegment(V(0, 1.9f), 1, V(0, 0), V(0, 1)));
        // Touching the lower end from below counts, unlike touching the upper end.
        Assert.True(WTUtils.IntersectCircleLineSegment(V(0, -1), 1, V(0, 0), V(0, 1)));
        Assert.True(WTUtils.IntersectCircleLineSegment(V(1, 0.5f), 1, V(0, 0), V(0, 1)));
        // The side is 1.5 away, which leaves a 0.5 gap.
        Assert.False(WTUtils.IntersectCircleLineSegment(V(1.5f, 0.5f), 1, V(0, 0), V(0, 1)));
    }

    [Fact]
    public void CircleInsideAPolygonIsFoundByTheRayAndOneOutsideIsNot()
    {
        Vector2[] square = { V(0, 0), V(0, 10), V(10, 10), V(10, 0) };
        // This circle lies wholly inside and crosses no edge.
        Assert.True(WTUtils.IntersectCirclePolygon(V(5, 5), 1, square));
        // The circle reaches x = 9.5 and so crosses the edge at x = 10.
        Assert.True(WTUtils.IntersectCirclePolygon(V(11, 5), 1.5f, square));
        Assert.False(WTUtils.IntersectCirclePolygon(V(15, 5), 1, square));
        Assert.False(WTUtils.IntersectCirclePolygon(V(-5, 5), 1, square));
    }
}
