/*
 * Holds a polygon's vertex list and keeps its triangle indices in step: every assignment of
 * vertices re-triangulates them through FPUtils.Triangulate.
 */
using UnityEngine;

public class WTPolygonData
{
	public Vector2[] polygonVertices {
		get{
			return polygonVertices_;
		}
		set{
			polygonVertices_ = value;
			
			polygonTriangles = FPUtils.Triangulate(polygonVertices_);
		}
	}
	
	Vector2[] polygonVertices_;
	
	public int[] polygonTriangles {
		get;
		private set;
	}
	
	public bool shouldUseSmoothSphereCollisions;
	
	public WTPolygonData (Vector2[] vertices)
	{
		polygonVertices = vertices;
	}
}
