/*
 * Builds the title menu with play, info, sound, leaderboard and social buttons. It also adds a
 * title that slides in with a settling wobble, a bird that bobs forever, and a band of random
 * clouds that scroll left each frame. Draw order comes from sortZ because shouldSortByZ is on:
 * clouds are 1, the bird is 6 and the UI is 10. The two sound buttons share one spot, and only one
 * is visible at a time. Their handlers swap them and store the choice under the PlayerPrefs key
 * "SoundEnabled". HandleUpdate reads _cloudSprites, which Start creates.
 */
using UnityEngine;
using Prime31;
using System.Collections.Generic;

public class MainPage : Page {

    private FButton _soundOnButton;
    private FButton _soundOffButton;
    private FButton _playButton;
    private FButton _twitterButton;
    private FButton _facebookButton;
    private FButton _infoButton;
    private Twirliebird _bird;
    /// <summary>
    /// Holds clouds in creation order. Recycling moves a cloud's position but never reorders this
    /// list.
    /// </summary>
    private List<FSprite> _cloudSprites;
    /// <summary>
    /// Index of the rightmost cloud, which a recycled cloud is placed against. It ends at Count - 1
    /// after Start.
    /// </summary>
    private int _lastCloudSpriteIndex;
    /// <summary>
    /// Width of a ground piece, used only as the unit for cloud speed.
    /// </summary>
    private float _pieceWidth;
    private FButton _leaderboardButton;

    /// <summary>
    /// Fraction of _pieceWidth the clouds travel per second. A 100-wide piece gives 35 units per
    /// second.
    /// </summary>
    private static float kCloudSpeed = 0.35f;
	
    public MainPage() {
        ListenForUpdate(HandleUpdate);
        ListenForResize(HandleResize);
    }
	
	public override void Start() {
        // Without this, children draw in the order they were added and the sortZ values set below
        // have no effect.
        shouldSortByZ = true;
        
        //
        // play button
        //
        _playButton = new FButton("PlayButton");
        AddChild(_playButton);
        _playButton.x = Futile.screen.halfWidth;
        _playButton.y = Main.instance.halfHeight;
        _playButton.sortZ = 10;
        _playButton.SignalRelease += HandlePlayButtonSignalRelease;

        //
        // title
        //
        FSprite title = new FSprite("Title2");
        AddChild(title);
        title.x = Futile.screen.halfWidth;
        title.y = Main.instance.halfHeight + Main.instance.halfHeight / 2.0f;
        title.sortZ = 10;

        Vector2 spot = new Vector2(title.x, title.y);
        // The title's left edge starts at 110% of the screen width, fully off-screen to the right,
        // before the chain brings it back to spot.
        title.x = Futile.screen.width * 1.1f + title.textureRect.width / 2.0f;
		
		TweenChain chain = new TweenChain();	
		// The chain slides in over 0.25 s and holds still for 0.15 s. It then dips left by 10%, 5%
		// and 2.5% of spot.x, returning after each dip. With spot.x = 480 the dips reach 432, 456
		// and 468.
		chain.append(new Tween(title, 0.25f, new TweenConfig().floatProp("x", spot.x, false)));
		chain.append(new Tween(title, 0.15f, new TweenConfig().floatProp("x", spot.x, false)));
		chain.append(new Tween(title, 0.12f, new TweenConfig().floatProp("x", spot.x - spot.x * 0.1f, false)));
		chain.append(new Tween(title, 0.10f, new TweenConfig().floatProp("x", spot.x, false)));
		chain.append(new Tween(title, 0.10f, new TweenConfig().floatProp("x", spot.x - spot.x * 0.05f, false)));
		chain.append(new Tween(title, 0.10f, new TweenConfig().floatProp("x", spot.x, false)));
		chain.append(new Tween(title, 0.10f, new TweenConfig().floatProp("x", spot.x - spot.x * 0.025f, false)));
		chain.append(new Tween(title, 0.05f, new TweenConfig().floatProp("x", spot.x, false)));
		chain.play();
		
        //
        // info button
        //
        _infoButton = new FButton("InfoButton");
        AddChild(_infoButton);
        _infoButton.x = _infoButton.sprite.width / 2.0f + Futile.screen.halfWidth * 0.02f;
        _infoButton.y = _infoButton.sprite.height / 2.0f + Main.instance.halfHeight * 0.02f;
        _infoButton.sortZ = 10;
        _infoButton.SignalRelease += HandleInfoButtonSignalRelease;

        //
        // sound button
        //
        _soundOnButton = new FButton("SoundOnButton");
        // Places the sound button one sprite width plus a margin to the right of the info button.
        _soundOnButton.x = _infoButton.x + _soundOnButton.sprite.width + Futile.screen.halfWidth * 0.02f;
        _soundOnButton.y = _infoButton.y;
        _soundOnButton.sortZ = 10;
        _soundOnButton.SignalRelease += Handle_soundOnButtonSignalRelease;
        AddChild(_soundOnButton);


        _soundOffButton = new FButton("SoundOffButton");
        _soundOffButton.x = _soundOnButton.x;
        _soundOffButton.y = _soundOnButton.y;
        _soundOffButton.sortZ = 10;
        _soundOffButton.SignalRelease += Handle_soundOffButtonSignalRelease;
        AddChild(_soundOffButton);

        
        // figure out which one to show
        if(PlayerPrefs.GetInt("SoundEnabled") == 1) {
            _soundOffButton.isVisible = false;
        }else{
            _soundOnButton.isVisible = false;
        }

        //
        // Leaderboard
        //
        _leaderboardButton = new FButton("LeaderboardButton");
        AddChild(_leaderboardButton);
        _leaderboardButton.x = Futile.screen.halfWidth;
        _leaderboardButton.y = _leaderboardButton.sprite.height / 2.0f + Main.instance.halfHeight * 0.02f;
        _leaderboardButton.sortZ = 10;
        _leaderboardButton.SignalRelease += HandleLeaderboardButtonSignalRelease;


        //
        // twitter button
        //
        _twitterButton = new FButton("TwitterButton");
        AddChild(_twitterButton);
        _twitterButton.x = Futile.screen.width - _twitterButton.sprite.width / 2.0f - Futile.screen.halfWidth * 0.02f;
        _twitterButton.y = _twitterButton.sprite.height / 2.0f + Main.instance.halfHeight * 0.02f;
        _twitterButton.sortZ = 10;
        _twitterButton.SignalRelease += HandleTwitterButtonSignalRelease;        

        
        //
        // facebooK button
        //
        _facebookButton = new FButton("FacebookButton");
        AddChild(_facebookButton);
        // Places the Facebook button one sprite width plus a margin to the left of the Twitter
        // button.
        _facebookButton.x = _twitterButton.x - _facebookButton.sprite.width - Futile.screen.halfWidth * 0.02f;
        _facebookButton.y = _twitterButton.y;
        _facebookButton.sortZ = 10;
        _facebookButton.SignalRelease += HandleFacebookButtonSignalRelease;
        

        //
        // follow us
        //
        FSprite followUs = new FSprite("FollowUs");
        AddChild(followUs);
        // Aligns the left edge of FollowUs with the Facebook button's left edge and stacks it
        // above the button with a margin.
        followUs.x = _facebookButton.x - _facebookButton.sprite.width / 2.0f + followUs.width / 2.0f;
        followUs.y = _facebookButton.y + _facebookButton.sprite.height / 2.0f + followUs.height / 2.0f + Futile.screen.halfWidth * 0.02f;
        followUs.sortZ = 10;
        
        FSprite followUsArrow = new FSprite("FollowUsArrow");
        AddChild(followUsArrow);
        // Puts the arrow just left of the Facebook button's left edge, with its top level with the
        // centre of FollowUs.
        followUsArrow.x = _facebookButton.x - _facebookButton.sprite.width / 2.0f - followUsArrow.width / 2.0f;
        followUsArrow.y = followUs.y - followUsArrow.height / 2.0f; 
        followUsArrow.sortZ = 10;

        //
        // bird
        //
        _bird = new Twirliebird("Twirliebird", CharacterState.CharacterStateUp, new Vector2(0.0f, 0.0f));
        _bird.x = Futile.screen.halfWidth;
        // Places the bird halfway between the play button and the title's final height.
        _bird.y = _playButton.y + (spot.y - _playButton.y) / 2.0f;
        _bird.sortZ = 6;
        AddChild(_bird);


        TweenChain chain2 = new TweenChain();
        // An iteration count of -1 repeats forever, and PingPong plays the two tweens back and
        // forth. The targets are computed from the start position, so the bird swings between
        // +w/12, +h/8 and -w/12, -h/8 around it.
        chain2.setIterations(-1, LoopType.PingPong);
        chain2.append(new Tween(_bird, 0.25f, new TweenConfig().floatProp("x", _bird.x + _bird.GetSize().width / 12.0f, false).floatProp("y", _bird.y + _bird.GetSize().height / 8.0f, false)));
        chain2.append(new Tween(_bird, 0.25f, new TweenConfig().floatProp("x", _bird.x - _bird.GetSize().width / 12.0f, false).floatProp("y", _bird.y - _bird.GetSize().height / 8.0f, false)));
        chain2.play();
        _bird.setState(CharacterState.CharacterStateUp, false);

        //
        // clouds
        //
        _cloudSprites = new List<FSprite>();
        _lastCloudSpriteIndex = -1;
        
        FSprite pieceSprite = new FSprite("Ground_01");
        // This sprite is read only for its width and is never added to the page.
        _pieceWidth = pieceSprite.width;
        
        float totalWidth = 0.0f;
        _lastCloudSpriteIndex = -1;
        // Lays clouds edge to edge from x = 0 until 1.5 screen widths are covered, so spare clouds
        // wait off-screen to the right. The last cloud can push the total past that by up to its
        // own width.
        while(totalWidth < Futile.screen.width * 1.5f) {
            string cloudSprite = "Cloud_01";
            // The integer Range excludes its maximum, so the values 0–4 pick among all five cloud
            // sprites.
            switch(UnityEngine.Random.Range(0, 5)) {
                case 0:
                    cloudSprite = "Cloud_01";
                    break;
                case 1:
                    cloudSprite = "Cloud_02";
                    break;
                case 2:
                    cloudSprite = "Cloud_03";
                    break;
                case 3:
                    cloudSprite = "Cloud_04";
                    break;
                case 4:
                    cloudSprite = "Cloud_05";
                    break;
            }

            FSprite spr = new FSprite(cloudSprite);

            // The random y keeps the whole cloud inside the page's height.
            float y = UnityEngine.Random.Range(spr.height / 2.0f, Main.instance.height - spr.height / 2.0f);
            spr.x = totalWidth + spr.width / 2.0f;
            spr.y = y;
            spr.sortZ = 1;
            AddChild(spr);
            _cloudSprites.Add(spr);
            totalWidth += spr.width;
            // After the loop, this points at the last cloud added, which is the rightmost one.
            _lastCloudSpriteIndex++;
        }


        Main.instance.ShowAd("Main menu");
	}
    

    private void HandleLeaderboardButtonSignalRelease(FButton button) {
        PlayGameServices.showLeaderboard("YOUR_LEADERBOARD_ID");
    }


    private void HandleChangeCharacterButton(FButton button) {
        Main.instance.GoToPage(PageType.CharacterPage, null, null);
    }
	
	
	private void HandleQuitButtonSignalRelease(FButton button) {
        Application.Quit();
	}
	

	private void Handle_soundOnButtonSignalRelease(FButton button) {
        // The visible button, the music state and the stored flag change together. Save writes the
        // flag now instead of waiting for the application to quit.
        _soundOnButton.isVisible = false;
        _soundOffButton.isVisible = true;

        // turn off music
        FSoundManager.StopMusic();
       

        // persist it!
        PlayerPrefs.SetInt("SoundEnabled", 0);
        PlayerPrefs.Save();
    }


    private void Handle_soundOffButtonSignalRelease(FButton button) {
        // Mirrors the sound-on handler: shows the sound-on button, starts the theme music and
        // stores 1.
        _soundOnButton.isVisible = true;
        _soundOffButton.isVisible = false;

        // turn on music
        FSoundManager.PlayMusic("ThemeMusic", 0.5f);

        // persist it!
        PlayerPrefs.SetInt("SoundEnabled", 1);
        PlayerPrefs.Save();
    }


    private void HandleInfoButtonSignalRelease(FButton button) {
       Main.instance.GoToPage(PageType.InfoPage, null, null);
	}
    

    private void HandleFacebookButtonSignalRelease(FButton button) {
        Application.OpenURL("http://www.facebook.com/weltania");
    }

    private void HandleTwitterButtonSignalRelease(FButton button) {
        Application.OpenURL("http://twitter.com/weltania");
    }


    protected void HandleResize(bool wasOrientationChange) {

    }
	
	
	private void HandlePlayButtonSignalRelease (FButton button)
	{
		Main.instance.GoToPage(PageType.GamePage, 1, 1);
	}
	
	
	protected void HandleUpdate() {
        // smoothDeltaTime averages recent frame times, which evens out jumps in the scroll speed.
        float dt = Time.smoothDeltaTime;

        for(int i = 0; i < _cloudSprites.Count; i++) {
            // Every cloud moves before any is recycled, so a recycled cloud is placed against the
            // rightmost cloud's position after it has moved.
            _cloudSprites[i].x -= _pieceWidth * kCloudSpeed * dt;
        }

        for(int i = 0; i < _cloudSprites.Count; i++) {
            // Once a cloud's right edge passes x = 0, it is placed directly right of the rightmost
            // cloud and becomes the new rightmost. With the rightmost at x = 1400 and width 200, a
            // recycled cloud of width 100 goes to 1400 + 100 + 50 = 1550.
            if(_cloudSprites[i].x + _cloudSprites[i].width / 2.0f < 0.0f) {
                _cloudSprites[i].x = _cloudSprites[_lastCloudSpriteIndex].x + _cloudSprites[_lastCloudSpriteIndex].width / 2.0f  + _cloudSprites[i].width / 2.0f;
                _lastCloudSpriteIndex = i;
            }
        }
    }


    public override void OnEnter() {
       
    }


    /// <summary>
    /// EnableButton skips null buttons, so this is harmless before Start has created them.
    /// </summary>
    public override void Enabled(bool enabled) {
        EnableButton(_playButton, enabled);
        EnableButton(_soundOnButton, enabled);
        EnableButton(_soundOffButton, enabled);
        EnableButton(_twitterButton, enabled);
        EnableButton(_facebookButton, enabled);
        EnableButton(_infoButton, enabled);
        EnableButton(_leaderboardButton, enabled);
    }
}
