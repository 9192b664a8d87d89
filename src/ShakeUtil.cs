/*
 * Shakes a node: every frame for the given time it moves the node by a random offset of at most
 * amount in x and y from where it stood, then puts it back. A tween on the shake's own progress
 * gives it the frames.
 */
using UnityEngine;

public class ShakeUtil
{
    private FNode _node;
    private Vector2 _origin;
    private float _amount;
    private float _progress;

    public float progress {
        get {
            return _progress;
        }
        set {
            _progress = value;
            _node.x = _origin.x + Random.Range(-_amount, _amount);
            _node.y = _origin.y + Random.Range(-_amount, _amount);
        }
    }

    public static void Go(FNode node, float duration, float amount)
    {
        ShakeUtil shake = new ShakeUtil();
        shake._node = node;
        shake._origin = new Vector2(node.x, node.y);
        shake._amount = amount;

        global::Go.to(shake, duration, new TweenConfig().floatProp("progress", 1.0f).onComplete(shake.HandleShakeFinished));
    }

    private void HandleShakeFinished(AbstractTween tween)
    {
        _node.x = _origin.x;
        _node.y = _origin.y;
    }
}
