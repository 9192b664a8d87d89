/*
 * Drives the player sprite. It loads the atlas, plays one of three looping four-frame animations
 * chosen by its state, and gives two shrunken collision rectangles sized from box sprites.
 * setState stops the current tweens (except those with id 100), kills every tween on death, then
 * switches the animation. Pause and Unpause toggle every tween on the container and on its sprite,
 * as well as the sprite's own animation. velocity and isInvisible are only stored here and read or
 * written by callers.
 */
using UnityEngine;
using System.Collections.Generic;

public class Character : FContainer
{
    private FAnimatedSprite _animatedSprite;
    /// <summary>
    /// Must equal the length of the animationStates name array in the constructor, which the loop
    /// indexes.
    /// </summary>
    private static int CHARACTER_STATES = 3;
    CharacterState state_;
    
    private UnityEngine.Rect _propellerBox;
    private UnityEngine.Rect _bodyUpBox;
    private UnityEngine.Rect _bodyDownBox;
    
    /// <summary>
    /// Fraction trimmed from each side of a collision box. At 0.1 the box keeps 80% of its width
    /// and height.
    /// </summary>
    private static float COLLISSION_MARGIN = 0.1f;
    
    public CharacterState state {
        set{	
            state_ = value;
        }
        get{
            return state_;
        }
    }
    
    Vector2 velocity_;
    
    public Vector2 velocity {
        set{ 
            velocity_ = value; 
        }
        get{
            return velocity_;
        }
    }
    
    public bool isInvisible;
    
    // Constructor
    public Character(string name, CharacterState state, Vector2 velocity)
    {
        this.state = state;
        this.velocity = velocity;
        
        isInvisible = false;
        
        // The atlas must be loaded before the sprite is created. The sprite starts on the element
        // name + "Down1".
        Futile.atlasManager.LoadAtlas(string.Format("Atlases/{0}", name));
        _animatedSprite = new FAnimatedSprite(name, name + "Down1");
        AddChild(_animatedSprite);
        
        string[] animationStates = new string[] { "Up", "Down", "Death" };
        for (int i = 0; i < CHARACTER_STATES; i++)
        {
            int[] frames = new int[] {1, 2, 3, 4};
            _animatedSprite.addAnimation(new FAnimation(animationStates[i], frames, 31, true));
        }
        // The initial animation is selected but starts paused.
        setState(this.state, true);
        
        FSprite propellerBox = new FSprite("TwirliebirdPropellerBox");
        // The box sprites are used only for their width and height. The rectangle origins stay at
        // 0 because GetBoundRects places the boxes around the character's x and y.
        _propellerBox = new UnityEngine.Rect(0, 0, propellerBox.width, propellerBox.height);
        
		FSprite allBox = new FSprite("TwirliebirdUpBox");
        _bodyUpBox = new UnityEngine.Rect(0, 0, allBox.width, allBox.height);
		FSprite allBoxDown = new FSprite("TwirliebirdDownBox");
        _bodyDownBox = new UnityEngine.Rect(0, 0, allBoxDown.width, allBoxDown.height);
    }
    
    public void StopCurrentAction()
    {
        // Pauses the animation. setState then decides through its paused argument whether playback
        // resumes.
        _animatedSprite.pause(true);
		
        List<Tween> tweens = Go.tweensWithTarget(this, false);
        
        for (int i = 0; i < tweens.Count; ++i)
        {
            Tween tween = tweens[i];
			// Tweens with id 100 survive here. Only the death path in setState removes them, by
			// killing every tween.
			if (tween.id != 100) {
	            Go.removeTween(tween);
	        }
		}
    }

	public void setState(CharacterState state, bool paused = false)
	{
	    StopCurrentAction();
		
		// Death removes every tween on both the container and the sprite, including those kept by
		// StopCurrentAction.
		if (state == CharacterState.CharacterStateDeath) {
			Go.killAllTweensWithTarget(this);
			Go.killAllTweensWithTarget(_animatedSprite);
		}
		
	    this.state = state;
		
	    string animation = string.Empty;
	    switch (state) {
	        case CharacterState.CharacterStateUp:
	            animation = "Up";
	            break;
	        case CharacterState.CharacterStateDown:
	            animation = "Down";
	            break;
	        case CharacterState.CharacterStateDeath:
	            animation = "Death";
	            break;
	    }
		
		// For any state without a name, the sprite stays paused from StopCurrentAction.
		if (!string.IsNullOrEmpty(animation)) {
	    	_animatedSprite.play(animation, true, paused);
		}
	}
        
    public void Pause()
    {
        List<Tween> tweens = Go.tweensWithTarget(this, true);
        
        foreach (Tween tween in tweens)
        {
            tween.pause();
        }
        
        tweens = Go.tweensWithTarget(_animatedSprite, true);
        
        foreach (Tween tween in tweens)
        {
            tween.pause();
        }

        _animatedSprite.pause(true);
    }
    
    public void Unpause()
    {
        List<Tween> tweens = Go.tweensWithTarget(this, true);
        
        foreach (Tween tween in tweens)
        {
            tween.play();
        }

        tweens = Go.tweensWithTarget(_animatedSprite, true);
        
        foreach (Tween tween in tweens)
        {
            tween.play();
        }

        _animatedSprite.pause(false);
    }
	
	/// <summary>
	/// rects[0] is the propeller box, set above the body with its lower edge at the body box's top.
	/// rects[1] is the body box, centred on (x, y). Each is inset by COLLISSION_MARGIN on every
	/// side. For example, a propeller width of 40 gives left x − 20 + 4 and width 32. In the death
	/// state both rectangles stay zero-sized.
	/// </summary>
	public UnityEngine.Rect[] GetBoundRects()
	{
		UnityEngine.Rect[] rects = new UnityEngine.Rect[2];
		if (state == CharacterState.CharacterStateUp) {
			rects[0] = new UnityEngine.Rect(x - _propellerBox.width / 2 + _propellerBox.width * COLLISSION_MARGIN, y + _bodyUpBox.height / 2 + 
				_propellerBox.height * COLLISSION_MARGIN, _propellerBox.width - _propellerBox.width * COLLISSION_MARGIN * 2, 
				_propellerBox.height - _propellerBox.height * COLLISSION_MARGIN * 2);
			rects[1] = new UnityEngine.Rect(x - _bodyUpBox.width / 2 + _bodyUpBox.width * COLLISSION_MARGIN, y - _bodyUpBox.height / 2 + 
				_bodyUpBox.height * COLLISSION_MARGIN, _bodyUpBox.width - _bodyUpBox.width * COLLISSION_MARGIN * 2, 
				_bodyUpBox.height - _bodyUpBox.height * COLLISSION_MARGIN * 2);
		} else if (state == CharacterState.CharacterStateDown) {
			rects[0] = new UnityEngine.Rect(x - _propellerBox.width / 2 + _propellerBox.width * COLLISSION_MARGIN, y + _bodyDownBox.height / 2 + 
				_propellerBox.height * COLLISSION_MARGIN, _propellerBox.width - _propellerBox.width * COLLISSION_MARGIN * 2, 
				_propellerBox.height - _propellerBox.height * COLLISSION_MARGIN * 2);
			rects[1] = new UnityEngine.Rect(x - _bodyDownBox.width / 2 + _bodyDownBox.width * COLLISSION_MARGIN, y - _bodyDownBox.height / 2 + 
				_bodyDownBox.height * COLLISSION_MARGIN, _bodyDownBox.width - _bodyDownBox.width * COLLISSION_MARGIN * 2, 
				_bodyDownBox.height - _bodyDownBox.height * COLLISSION_MARGIN * 2);
				
		}
		return rects;
	}
    
    public UnityEngine.Rect GetSize()
    {
        // The texture rect of the sprite's current frame.
        return _animatedSprite.textureRect;
    }
}
