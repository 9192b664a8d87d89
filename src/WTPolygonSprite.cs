/*
 * Shows the polygon of a WTPolygonData, filled in one colour. The node keeps the polygon (with
 * the triangles WTPolygonData made of it), its colour and its alpha; UpdateWithData takes a new
 * polygon in place of the old one.
 */
using UnityEngine;

public class WTPolygonSprite : FNode
{
	public WTPolygonData polygonData;
	public Color color = Color.white;

	public WTPolygonSprite(WTPolygonData data)
	{
		polygonData = data;
	}

	public void UpdateWithData(WTPolygonData data)
	{
		polygonData = data;
	}
}
