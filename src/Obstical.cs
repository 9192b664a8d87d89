using UnityEngine;

/// <summary>
/// One obstacle: the two stacks of segments that Column builds into it, their collision rectangles
/// in the column's space (TopRect for the upward stack, BottomRect for the downward one), the
/// polygons that show those rectangles when collision bodies are shown, and the chain that floats
/// it up and down.
/// </summary>
public class Obstical : FContainer
{
    public Rect TopRect { get; set; }
    public Rect BottomRect { get; set; }

    public WTPolygonSprite TopCollision { get; set; }
    public WTPolygonSprite BottomCollision { get; set; }

    /// <summary>Cleared once the bird has passed it, which ends the hit and score checks.</summary>
    public bool Collidable { get; set; }

    /// <summary>Set once its pass has been scored.</summary>
    public bool Passed { get; set; }

    public TweenChain Tween { get; set; }
}
