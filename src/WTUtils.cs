/*
 * Geometry tests for collision. Segment–segment intersection solves the two parametric line
 * equations. Circle–segment clamps the projection of the circle centre onto the segment.
 * Circle–polygon first tests every edge against the circle; if no edge touches, it casts a
 * horizontal ray from the centre and counts edge crossings to decide whether the centre lies
 * inside.
 */
using System;
using UnityEngine;

public static class WTUtils
{

    public static bool IntersectLineSegments(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3)
    {
        Vector2 s1;
        Vector2 s2;
        s1 = p1 - p0;
        s2 = p3 - p2;

        float s, t;
        // The denominator is the 2D cross product of the two direction vectors. It is zero for
        // parallel or collinear segments, and both are reported as not intersecting.
        float denominator = (-s2.x * s1.y + s1.x * s2.y);
        if (denominator == 0)
        {
            return false; //PARALLEL
        }
        s = (-s1.y * (p0.x - p2.x) + s1.x * (p0.y - p2.y)) / denominator;
        t = (s2.x * (p0.y - p2.y) - s2.y * (p0.x - p2.x)) / denominator;
        // s and t are the fractions along each segment where the lines cross. The segments
        // intersect only when both lie in [0, 1], endpoints included.
        if (s >= 0 && s <= 1 && t >= 0 && t <= 1)
        {
            return true; // COLLISION
        } else
        {
            return false; // NO COLLISION
        }
    }
    public static bool IntersectCirclePolygon(Vector2 circlePos, float circleRadius, Vector2[] polygonVertices)
    {
        for (int i = 0; i < polygonVertices.Length; i++)
        {
            if (IntersectCircleLineSegment(circlePos, circleRadius, polygonVertices[i], polygonVertices[(i + 1) % polygonVertices.Length]))
            {
                return true;
            }
        }

        Vector2 A = circlePos;
        // The ray runs right from the centre to x = 10000. An odd number of edge crossings means
        // the centre is inside the polygon.
        Vector2 B = new Vector2(10000, circlePos.y);

        float cnt = 0;
        for (int i = 0; i < polygonVertices.Length; i++)
        {
            Vector2 pntA = polygonVertices[i];
            Vector2 pntB = polygonVertices[(i + 1) % polygonVertices.Length];
            // Horizontal edges are skipped because they run parallel to the ray and cannot give a
            // single crossing. So is an edge whose higher end lies on the ray, so that a ray
            // through a vertex counts one crossing where the outline passes it and none or two
            // where it turns there.
            if (pntA.y == pntB.y || Math.Max(pntA.y, pntB.y) == circlePos.y)
            {
                continue;
            }
            if (IntersectLineSegments(A, B, polygonVertices[i], polygonVertices[(i + 1) % polygonVertices.Length]))
            {
                cnt++;
            }
        }

        if (cnt % 2 == 1)
        {
            return true;
        }
        return false;
    }
    
    public static bool IntersectCircleLineSegment(Vector2 circlePos, float circleRadius, Vector2 segPointA,
        Vector2 segPointB)
    {
        Vector2 highestPosY;
        if (segPointA.y > segPointB.y) {
            highestPosY = segPointA;
        } else {
            highestPosY = segPointB;
        }
        Vector2 lineSeg = segPointB - segPointA;
        Vector2 lineToCircle = circlePos - segPointA;
        // dot is the signed distance along the segment of the point nearest the centre; it is then
        // clamped to one of the endpoints or kept on the segment.
        float dot = Vector2.Dot(lineToCircle, lineSeg.normalized); // like projecting lineToCircle on lineSeg, yet we need sign
        //  if (dot < 0) -> is left side of the line seg
        //  else if(dot > lineSeg.magnitude) -> is right side of the line seg
        //  else on the line seg 
        Vector2 projectedPoint;
        if (dot < 0)
        {
            projectedPoint = segPointA;
        }
        else if (dot > lineSeg.magnitude)
        {
            projectedPoint = segPointB;
        }
        else
        {
            projectedPoint = segPointA + dot * lineSeg.normalized;
        }

        Vector2 projectedPointToCircle = circlePos - projectedPoint;
        // A circle that only touches the segment's higher endpoint does not count. For example,
        // take radius 1, centre (0,2) and segment (0,0)-(0,1): dot is 2, which is more than the
        // length 1, so the nearest point is (0,1), the higher endpoint. The distance is exactly 1,
        // which is not < 1, so the result is false.
        if (highestPosY.Equals(projectedPoint))
        {
            if (projectedPointToCircle.magnitude < circleRadius)
            {
                return true;
            }
        }
       	else {
			if (projectedPointToCircle.magnitude <= circleRadius)
			{
				return true;
			}
		}
        
        
        return false;
    }
}
