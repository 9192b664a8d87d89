/*
 * A collectible coin made of an animated sprite that loops eight frames from creation, a stored
 * Worth, and a collision rectangle inset from the sprite's texture size. Pause and Play stop and
 * restart that same animation.
 */
using UnityEngine;

public class Coin : FContainer
{
    private FAnimatedSprite _animatedSprite;
    
    public Coin(string name, int worth)
    {
        Worth = worth;
        
        _animatedSprite = new FAnimatedSprite(name, name + "Animation1");
        AddChild(_animatedSprite);
        
        int[] frames =  new int[] {1, 2, 3, 4, 5, 6, 7, 8};

        _animatedSprite.addAnimation(new FAnimation("Animation", frames, 50, true));
        _animatedSprite.play("Animation", true, false);
    }
    
    public int Worth
    {
        set;get;
    }
    
    public float width {
    	get {
    		return _animatedSprite.width;
    	}
    }
    
    public UnityEngine.Rect GetBoundRect()
    {
        // Insets 25% of the width and 20% of the height from each side. A 40×40 texture therefore
        // gives a 20×24 box centred on (x, y).
        float width = _animatedSprite.textureRect.width * .25f;
        float height = _animatedSprite.textureRect.height * .20f;

        return new UnityEngine.Rect(x - _animatedSprite.textureRect.width / 2 + width, 
                                    y - _animatedSprite.textureRect.height / 2 + height, 
                                    _animatedSprite.textureRect.width - width*2,
                                    _animatedSprite.textureRect.height - height*2);
    }
    
    public void Pause()
    {
        _animatedSprite.pause(true);
    }
    
    public void Play()
    {
        _animatedSprite.play("Animation", true, false);
    }
}
