/*
 * Runs one round of a side-scrolling flap game. The bird falls under constant gravity and each tap
 * resets its upward speed, while a ring of Column objects and two parallax strips of mountain and
 * cloud sprites scroll left and are recycled at the right. Start calls SetupUI (backdrop, HUD,
 * bird with an idle bob, boost button) and then SetupGame (columns and parallax strips).
 * HandleUpdate then handles physics, floor, obstacle and coin tests, scoring and column recycling
 * each frame, and spawns obstacles only after the first tap or boost. The _gameRunning flag gates
 * updates and touches; PauseGame and UnpauseGame set it together with the bird and
 * floating-obstacle tweens, and DisplayMenuDialog and RemoveDialog wrap them. A death runs
 * KillBird, a fall tween and a game-over menu that counts up the score and banked coins, while
 * revive and invisibility powerups are drawn from counts kept in PlayerPrefs.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Taps reach the bird through FSingleTouchableInterface; the pause, boost and menu buttons are
/// separate FButton widgets with their own release handlers.
/// </summary>
public class GamePage : Page, FSingleTouchableInterface
{
    /// <summary>
    /// When true, the bird's two bound rects and the columns' obstacle rects are drawn as
    /// translucent polygons and rebuilt every frame in HandleUpdate; while it is false,
    /// _birdCollisionBox stays null and is never touched.
    /// </summary>
    private static bool kShowCollissionBodies = false;

    /// <summary>
    /// Seconds of death fall per bird height travelled: a bird 50 high at y 300 drops to -50, which
    /// is 350 units or 7 heights, in 0.15 × 7 = 1.05 s (see KillBird).
    /// </summary>
    private static float kDeathFallSpeed = 0.15f;
    private static float kStartLabelFadeDuration = 0.5f;
    /// <summary>
    /// kHorizonSpeed, kCloudSpeed and kGroundSpeed are in column widths per second, applied as
    /// width × speed × dt; with 64-wide columns the mountains move 9.6, the clouds 22.4 and the
    /// columns 121.6 units per second, which gives the parallax.
    /// </summary>
    private static float kHorizonSpeed = 0.15f;
    private static float kCloudSpeed = 0.35f;
    private static float kGroundSpeed = 1.9f;
    /// <summary>
    /// Seconds for each leg of a floating obstacle's up-and-down ping-pong tween.
    /// </summary>
    private static float kObsticalSpeed = 2.0f;
    /// <summary>
    /// Extra columns beyond the whole columns that fit on screen, so recycled columns are placed
    /// past the right edge: a 480-wide screen with 64-wide ground gives (int)7.5 = 7, plus 4, or 11
    /// columns.
    /// </summary>
    private static int kColumnBuffers = 4;
    /// <summary>
    /// Passed to every Column and used in HandleUpdate to offset the top and bottom obstacle rects
    /// from the obstacle centre by this many piece heights.
    /// </summary>
    private static float kGapFactor = 1.4f;
    /// <summary>
    /// Count of obstacle-free columns between two obstacles; with 2, obstacles land on every third
    /// recycled column (see the gap-count trace in HandleUpdate).
    /// </summary>
    private static int kObsticalGap = 2;
    /// <summary>
    /// kGravity and kImpulse are in units per second squared and units per second: a flap's upward
    /// speed of 400 is used up after 400 / 1500 ≈ 0.27 s, raising the bird about 400² / (2 × 1500)
    /// ≈ 53 units before it turns down.
    /// </summary>
    private static float kGravity = -1500.0f;
    private static float kImpulse = 400.0f;
    /// <summary>
    /// Delay between steps of the game-over score count-up; kCoinAwardTime is the flight time of
    /// each coin moved to the banked total.
    /// </summary>
    private static float kScoreDisplayDelay = 0.15f;
    private static float kCoinAwardTime = 0.05f;
    /// <summary>
    /// Seconds of invisibility from the boost and from a revive, before the blinking end phase in
    /// EndPowerup adds about 3 more.
    /// </summary>
    private static float kBoostInvisibleDuration = 10.0f;
    private static float kReviveInvisibleDuration = 1.5f;
    /// <summary>
    /// Height of the centred dialog band as a fraction of page height: on a 320-high page the band
    /// is 153.6 high and runs from y 83.2 to 236.8.
    /// </summary>
    private static float kDialogHeight = 0.48f;

    private Twirliebird _bird;
    private FButton _pauseButton;
    /// <summary>
    /// False while paused, while a menu is open and from the moment of death; HandleUpdate and
    /// HandleSingleTouchBegan do nothing then.
    /// </summary>
    private bool _gameRunning;
    private FContainer _menuDialog;
    private FButton _soundOnButton;
    private FButton _soundOffButton;
    /// <summary>
    /// Coins picked up this run; at game over they are added to the stored "Coins" total at once
    /// and then counted down one by one by CoinAwardCallback for display.
    /// </summary>
    private int _coinsCollected;
    private FButton _storeButton;
    private FButton _levelsButton;
    private FButton _restartButton;
    private FButton _playButton;
    private FLabel _coinCountLabel;
    private FLabel _obsticalCountLabel;
    /// <summary>
    /// The score: obstacles whose centre the bird has passed, kept across a revive.
    /// </summary>
    private int _obsticalsPassed;
    /// <summary>
    /// Ground strip at the bottom of the page; an overlap with any bird rect is a death unless the
    /// bird is invisible.
    /// </summary>
    private Rect _floor;
    /// <summary>
    /// Only built when kShowCollissionBodies is true.
    /// </summary>
    public WTPolygonSprite _birdCollisionBox;
    /// <summary>
    /// Cached Time.smoothDeltaTime, read each frame by the physics and scrolling code.
    /// </summary>
    private float _dt;
    /// <summary>
    /// Only the y part is ever changed and x stays 0, so the bird keeps its x and the world scrolls
    /// past it.
    /// </summary>
    private Vector2 _playerVelocity;
    /// <summary>
    /// False during the get-ready phase: the scene scrolls, but the bird does not fall and recycled
    /// columns get no obstacles until the first tap or boost.
    /// </summary>
    private bool _gameStarted;
    /// <summary>
    /// Columns are laid out in array order and each recycled one is appended after the current
    /// last, so index ii - 1 (or Length - 1 for index 0) is its left neighbour on screen.
    /// </summary>
    private Column[] _columns;
    /// <summary>
    /// Index of the rightmost column, where the next recycled one is attached.
    /// </summary>
    private int _lastColumnIndex;
    /// <summary>
    /// -1 until the first obstacle is placed, then counts columns since the last one.
    /// </summary>
    private int _obsticalGapCount;
    /// <summary>
    /// Counts static obstacles; every fifth gets a random coin type instead of a single coin.
    /// </summary>
    private int _coinRandomCount;
    /// <summary>
    /// Column index of the most recent obstacle, -1 before any; used to put coins in the columns
    /// between obstacles.
    /// </summary>
    private int _lastObsticalIndex;
    private FLabel _getReadyLabel;
    private FLabel _getReadyTapToStartLabel;
    /// <summary>
    /// Endless idle bob of the bird before the game starts; destroyed by StartGame.
    /// </summary>
    private TweenChain _birdChain;
    private List<FSprite> _horizontalSprites;
    /// <summary>
    /// _lastHorizontalSpriteIndex and _lastCloudSpriteIndex hold the index of the rightmost sprite
    /// in each strip, where a sprite that leaves at the left is reattached.
    /// </summary>
    private int _lastHorizontalSpriteIndex;
    private List<FSprite> _cloudSprites;
    private int _lastCloudSpriteIndex;
    private FButton _leaderboardButton;
    private FButton _tweetButton;
    private FButton _reviveButton;
    private FLabel _gameOverCoinLabel;
    private FLabel _scoreLabelValue;
    /// <summary>
    /// Values shown while the game-over menu counts up: the banked coin total, starting from its
    /// value before this run, and the score, starting from 0.
    /// </summary>
    private int _gameOverCoinCount;
    private int _gameOverObsticalCount;
    private FButton _freeCoinButton;
    /// <summary>
    /// Start point of each coin flight in the game-over animation.
    /// </summary>
    private Vector2 _coinOrgPos;
    private FSprite _gameOverCoinSprite;
    private FButton _boostInvisible;
    /// <summary>
    /// Second overlay for the powerup purchase prompt or the tweet confirmation, added above any
    /// open menu.
    /// </summary>
    private FContainer _dialog;
    private int _freeCoinCount;
    /// <summary>
    /// Overwritten in SetupUI from the "SoundEnabled" preference; a missing key reads as 0, which
    /// means off.
    /// </summary>
    private bool _isSoundOn = true;

    /// <summary>
    /// Only registers the touch, update and resize handlers; the scene is built later in Start.
    /// </summary>
    public GamePage()
    {
        this.EnableSingleTouch();

        this.ListenForUpdate(HandleUpdate);
        this.ListenForResize(HandleResize);
    }

    bool FSingleTouchableInterface.HandleSingleTouchBegan(FTouch touch)
    {
        // Touches are ignored while any menu is open or the game is paused, and a touch on the
        // pause or boost button is left for the button to handle.
        if ((_menuDialog != null) || (_gameRunning == false))
        {
            return false;
        }

        // The touch position is moved into the button's local space and tested against its sprite
        // rect, so a tap on the pause button does not also flap the bird.
        if (_pauseButton.sprite.textureRect.Contains(_pauseButton.GlobalToLocal(touch.position)) == true) 
        {
            return false;
        }

        if ((_boostInvisible != null) && (_boostInvisible.sprite.textureRect.Contains(_boostInvisible.GlobalToLocal(touch.position)) == true))
        {
            return false;
        }

        // The first accepted tap ends the get-ready phase and also flaps.
        if (_gameStarted == false)
        {
            StartGame();
        }

        FlapBird();  
        return true;
    }

    void FSingleTouchableInterface.HandleSingleTouchMoved(FTouch touch) {}

    void FSingleTouchableInterface.HandleSingleTouchEnded(FTouch touch) {}

    void FSingleTouchableInterface.HandleSingleTouchCanceled(FTouch touch) {}

    int FSingleTouchableInterface.touchPriority
    {
        get
        {
            return 100;
        }
    }

    /// <summary>
    /// shouldSortByZ makes the sortZ values set the drawing order: mountains 1, clouds 2, columns
    /// 6, bird and boost button 7, debug polygons 8, HUD 10, dialogs 20. SetupUI must run first
    /// because it creates the sprite lists that SetupGame fills.
    /// </summary>
    public override void Start()
    {
        this.shouldSortByZ = true;

        this.SetupUI();
        this.SetupGame();
    }

    private void SetupUI()
    {
        // Resets the run state; StartGame, HandleUpdate and the menus all read these values.
        _coinsCollected = 0;
        _gameRunning = true;
        _isSoundOn = (PlayerPrefs.GetInt("SoundEnabled") == 1);
        _obsticalGapCount = -1;
        _coinRandomCount = 0;
        _lastObsticalIndex = -1;
        _gameStarted = false;

        _horizontalSprites = new List<FSprite>();
        _lastHorizontalSpriteIndex = -1;
        _cloudSprites = new List<FSprite>();
        _lastCloudSpriteIndex = -1;

        float startX = 0.0f;

        float xPos = startX;
        float yPos = 0.0f;
        FSprite background1 = new FSprite("Background_01");

        // Tiles the backdrop row by row from the bottom-left until the rows pass the page height
        // plus 100. With a 480 × 320 screen and 256 × 256 tiles, the first row sits at x 128 and
        // 384 with y 128; y then moves to 384 for a second row, after which 640 > 420 ends the
        // loop, giving four tiles.
        while (yPos <= (Main.instance.height + 100.0f))
        {
            if (background1 != null)
            {   
                background1 = new FSprite("Background_01");
            }

            this.AddChild(background1);

            // On the first tile of each row xPos is moved to half a tile width so tile centres sit
            // on tile-width steps; yPos starts at half a tile height only on the very first row.
            if (xPos == startX)
            {
                xPos += background1.width / 2.0f;

                if (yPos == 0.0f)
                {   
                    yPos = background1.height / 2.0f;
                }
            }

            background1.x = xPos;
            background1.y = yPos;

            xPos += background1.width;
            // A row ends once the next tile's left edge would be past the screen's right edge; the
            // next row starts one tile height higher.
            if ((xPos - background1.width / 2.0f) > Futile.screen.width)
            {
                xPos = startX;
                yPos += background1.height;
            }
        }
            
        _pauseButton = new FButton("PauseButton");
        // Pins the pause button to the top-right corner.
        _pauseButton.x = Futile.screen.width - _pauseButton.sprite.textureRect.width / 2.0f;
        _pauseButton.y = Main.instance.height - _pauseButton.sprite.textureRect.height / 2.0f;
        _pauseButton.SignalRelease += HandlePauseButtonSignalRelease;
        _pauseButton.sortZ = 10.0f;
        this.AddChild(_pauseButton);

        FSprite coinSprite = new FSprite("Coin_02");
        coinSprite.scale = 0.5f;
        // The half-size coin icon sits in the top-left corner, inset by 20% of its own size.
        coinSprite.x = coinSprite.width / 2.0f + coinSprite.width * 0.2f;
        coinSprite.y = Main.instance.height - coinSprite.height / 2.0f - coinSprite.height * 0.2f;
        coinSprite.sortZ = 10.0f;
        this.AddChild(coinSprite);

        _obsticalCountLabel = new FLabel(Main.instance.kFontName, _obsticalsPassed.ToString());
        _obsticalCountLabel.alignment = FLabelAlignment.Center;
        _obsticalCountLabel.scale = 2.0f;
        _obsticalCountLabel.x = Futile.screen.halfWidth;
        // The score label is centred at the top and scaled by 2, with its centre 1.25 text heights
        // below the top edge.
        _obsticalCountLabel.y = Main.instance.height - _obsticalCountLabel.textRect.height * 2.5f / 2.0f;
        _obsticalCountLabel.sortZ = 10.0f;
        this.AddChild(_obsticalCountLabel);

        _coinCountLabel = new FLabel(Main.instance.kFontName, "0");
        _coinCountLabel.alignment = FLabelAlignment.Left;
        _coinCountLabel.scale = 0.9f;
        // Left-aligned so the coin count grows rightward from just past the coin icon.
        _coinCountLabel.x = coinSprite.x + coinSprite.width / 2.0f + Futile.screen.halfWidth * 0.01f;
        _coinCountLabel.y = coinSprite.y - _coinCountLabel.textRect.height / 6.0f;
        _coinCountLabel.sortZ = 10.0f;
        this.AddChild(_coinCountLabel);

        _bird = new Twirliebird("Twirliebird", CharacterState.CharacterStateUp, new Vector2(0.0f, 0.0f));
        _bird.sortZ = 7.0f;
        // The bird stays at one third of the screen width; the physics only moves its y.
        _bird.x = Futile.screen.width / 3.0f; 
        _bird.y = Main.instance.halfHeight;         
        this.AddChild(_bird);

        _bird.setState(CharacterState.CharacterStateUp, false);

        if (kShowCollissionBodies)
        {
            Rect[] birdRects = _bird.GetBoundRects();

            // The eight points go up rect 1's left side, round rect 0 and down rect 1's right
            // side, drawing one outline over both bound rects.
            Vector2[] birdVerts = new Vector2[]
            {
                new Vector2(birdRects[1].x, birdRects[1].y),
                new Vector2(birdRects[1].x, birdRects[1].y + birdRects[1].height),
                new Vector2(birdRects[0].x, birdRects[0].y),
                new Vector2(birdRects[0].x, birdRects[0].y + birdRects[0].height),
                new Vector2(birdRects[0].x + birdRects[0].width, birdRects[0].y + birdRects[0].height),
                new Vector2(birdRects[0].x + birdRects[0].width, birdRects[0].y),
                new Vector2(birdRects[1].x + birdRects[1].width, birdRects[1].y + birdRects[1].height),
                new Vector2(birdRects[1].x + birdRects[1].width, birdRects[1].y)
            };

            _birdCollisionBox = new WTPolygonSprite(new WTPolygonData(birdVerts));    
            _birdCollisionBox.color = Color.green;
            _birdCollisionBox.alpha = 0.59f;
            _birdCollisionBox.sortZ = 8.0f;
            this.AddChild(_birdCollisionBox);
        }

        _getReadyLabel = new FLabel (Main.instance.kFontName, TextManager.GetText("GETREADY"));
        _getReadyLabel.alignment = FLabelAlignment.Center;
        _getReadyLabel.x = Futile.screen.halfWidth;
        // The two labels sit two text heights above and below the bird.
        _getReadyLabel.y = _bird.y + _getReadyLabel.textRect.height * 2.0f;
        _getReadyLabel.sortZ = 10.0f;
        _getReadyLabel.scale = 2.0f;
        this.AddChild(_getReadyLabel);

        _getReadyTapToStartLabel = new FLabel (Main.instance.kFontName, TextManager.GetText("GETREADYDESCRIPTION"));
        _getReadyTapToStartLabel.alignment = FLabelAlignment.Center;
        _getReadyTapToStartLabel.x = Futile.screen.halfWidth;
        _getReadyTapToStartLabel.y = _bird.y - _getReadyTapToStartLabel.textRect.height * 2.0f;
        _getReadyTapToStartLabel.sortZ = 10.0f;
        this.AddChild(_getReadyTapToStartLabel);

        {
            // The boost button is offered only before the game starts: StartGame removes it, and
            // touches on it are kept from flapping the bird.
            _boostInvisible = new FButton("PowerupInvisible2");
            _boostInvisible.sortZ = _bird.sortZ;
            _boostInvisible.x = Futile.screen.halfWidth;
            _boostInvisible.y = Main.instance.halfHeight;         
            _boostInvisible.SignalRelease += HandleBoostInvisibleSignalRelease;
            this.AddChild(_boostInvisible);
        }   

        _birdChain = new TweenChain ();
        // -1 iterations with PingPong loop forever, moving the bird from its start spot to w/12
        // right and h/8 up, then to the mirror point, at 0.25 s per leg.
        _birdChain.setIterations(-1, LoopType.PingPong);
        _birdChain.append (new Tween (_bird, 0.25f, new TweenConfig ().floatProp ("x", _bird.x + _bird.GetSize().width / 12.0f).floatProp ("y",  _bird.y + _bird.GetSize().height / 8.0f)));
        _birdChain.append (new Tween (_bird, 0.25f, new TweenConfig ().floatProp ("x", _bird.x - _bird.GetSize().width / 12.0f).floatProp ("y",  _bird.y - _bird.GetSize().height / 8.0f)));
        _birdChain.play ();
    }

    /// <summary>
    /// Sets the upward speed rather than adding to it, so each flap gives the same rise whether the
    /// bird was falling fast or still rising. Putting the bird back in the Up state lets
    /// UpdatePlayer switch it to Down again when it next starts to fall.
    /// </summary>
    private void FlapBird()
    {
        if (_isSoundOn)
        {
            FSoundManager.PlaySound("UpFlap");
        }

        if (_bird.state != CharacterState.CharacterStateUp)
        {
            _bird.setState(CharacterState.CharacterStateUp, false);
        }

        _playerVelocity = new Vector2(0.0f, kImpulse);
    }

    /// <summary>
    /// Uses one stored invisibility powerup to start the game with the bird invisible; with none
    /// left, it opens the purchase prompt instead.
    /// </summary>
    private void HandleBoostInvisibleSignalRelease(FButton button)
    {
        // GetInt reads 0 for a missing key, so with no stored powerups the prompt is shown.
        if (PlayerPrefs.GetInt("InvisiblePowerups") > 0)
        {
            int curInvisPowerups = PlayerPrefs.GetInt("InvisiblePowerups");
            curInvisPowerups--;
            PlayerPrefs.SetInt("InvisiblePowerups", curInvisPowerups);
            PlayerPrefs.Save();
            Prime31.PlayGameServices.unlockAchievement("YOUR_ACHIEVEMENT_ID_INVISIBLE_BOOST", true);

            _bird.isInvisible = true;
            // Both tweens share id 100. The first fades the bird to 0.47 alpha; the second tweens
            // rotation to 0 only as a kBoostInvisibleDuration-second timer that then calls
            // EndPowerup.
            Go.to(_bird, 1.5f, new TweenConfig().setId(100).floatProp("alpha", 0.47f));
            Go.to(_bird, kBoostInvisibleDuration, new TweenConfig().setId(100).floatProp("rotation", 0.0f).onComplete(EndPowerup));

            // The boost takes the place of the first tap: it starts the run and flaps.
            StartGame();
            FlapBird();
        }
        else
        {
            PromptPurchasePowerups();
        }
    }

    /// <summary>
    /// Blinks the bird between alpha 1 and 0.47, with three 0.25-s tweens per pass and four
    /// ping-pong passes, so about 3 s. The bird stays invisible to obstacles and the floor until
    /// the chain completes and PowerupFinishedCallback runs.
    /// </summary>
    private void EndPowerup(AbstractTween tween)
    {
        TweenChain chain = new TweenChain();
        chain.setIterations(4, LoopType.PingPong);
        chain.setOnCompleteHandler(PowerupFinishedCallback);
        chain.append(new Tween(_bird, 0.25f, new TweenConfig().floatProp("alpha", 1.0f)));
        chain.append(new Tween(_bird, 0.25f, new TweenConfig().floatProp("alpha", 0.47f)));
        chain.append(new Tween(_bird, 0.25f, new TweenConfig().floatProp("alpha", 1.0f)));
        chain.play();
    }

    /// <summary>
    /// Ends invisibility: floor contact kills again and obstacles are tested again.
    /// </summary>
    private void PowerupFinishedCallback(AbstractTween tween)
    {
        _bird.alpha = 1.0f;
        _bird.isInvisible = false;
    }

    /// <summary>
    /// Builds the column ring, then the mountains and clouds, each as a row of sprites placed edge
    /// to edge and wider than the screen, so recycling has spare sprites off the right edge.
    /// </summary>
    private void SetupGame()
    {
        FSprite groundSprite = new FSprite("Ground_01");
        // The floor rect spans the screen width, from y 0 up to the ground sprite's height.
        _floor = new Rect(0.0f, 0.0f, Futile.screen.width, groundSprite.height);

        int totalColumnCount = (int)(Futile.screen.width / groundSprite.width);
        totalColumnCount += kColumnBuffers;
        _columns = new Column[totalColumnCount];
        // Columns are one ground width apart, the first centred at half a width, so they tile the
        // strip edge to edge.
        float xPos = groundSprite.width / 2.0f;
        for (int ii = 0; ii < totalColumnCount; ii++)
        {
            _columns[ii] = new Column(kShowCollissionBodies, kGapFactor);
            _columns[ii].x = xPos;
            // Adds to the y that the Column constructor left, raising each column by half the
            // ground height.
            _columns[ii].y += groundSprite.height / 2.0f;   
            _columns[ii].sortZ = 6.0f;
            this.AddChild(_columns[ii]);

            xPos += groundSprite.width;

            // Reset(false) gives a column no obstacle; obstacles appear only on recycled columns
            // after the game has started.
            _columns[ii].Reset(false);  
        }
        _lastColumnIndex = totalColumnCount - 1;

        xPos = 0.0f;
        _lastHorizontalSpriteIndex = -1;

        // Random mountains, each picked by Random.Range(0, 6), which yields 0 to 5, are laid with
        // their bottom on the ground top, left to right from x 0 until they cover 1.5 screen
        // widths.
        while (xPos < (Futile.screen.width * 1.5f))
        {
            string name = "Mountain_01";
            switch (UnityEngine.Random.Range(0, 6))
            {
                case 0:
                    name = "Mountain_01";
                    break;

                case 1:
                    name = "Mountain_02";
                    break;

                case 2:
                    name = "Mountain_03";
                    break;

                case 3:
                    name = "Mountain_04";
                    break;

                case 4:
                    name = "Mountain_05";
                    break;

                case 5:
                    name = "Mountain_06";
                    break;
            }

            FSprite sprite = new FSprite(name);
            sprite.x = xPos + sprite.width / 2.0f;
            sprite.y = groundSprite.height + sprite.height / 2.0f;
            sprite.sortZ = 1.0f;
            this.AddChild(sprite);
            _horizontalSprites.Add(sprite);

            xPos += sprite.width;

            _lastHorizontalSpriteIndex++;
        }

        // Only its height is used, to keep clouds above the height of Mountain_01.
        FSprite mountainSprite = new FSprite("Mountain_01");

        xPos = 0.0f;
        _lastCloudSpriteIndex = -1;

        while (xPos < (Futile.screen.width * 1.5f))
        {
            string name = "Cloud_01";
            // Range(0, 5) gives 0 to 4, one value per cloud texture.
            switch (UnityEngine.Random.Range(0, 5))
            {
                case 0:
                    name = "Cloud_01";
                    break;

                case 1:
                    name = "Cloud_02";
                    break;

                case 2:
                    name = "Cloud_03";
                    break;

                case 3:
                    name = "Cloud_04";
                    break;

                case 4:
                    name = "Cloud_05";
                    break;
            }

            FSprite sprite = new FSprite(name);
            // Each cloud's y is random between just above Mountain_01's top and just under the
            // page top, keeping the whole cloud inside that band.
            float yPos = UnityEngine.Random.Range((groundSprite.height + mountainSprite.height + sprite.height / 2.0f), Main.instance.height - sprite.height / 2.0f);
            sprite.x = xPos + sprite.width / 2.0f;
            sprite.y = yPos;
            sprite.sortZ = 2.0f;
            this.AddChild(sprite);
            _cloudSprites.Add(sprite);

            xPos += sprite.width;

            _lastCloudSpriteIndex++;
        }
    }

    /// <summary>
    /// Hides the get-ready labels once their fade to alpha 0 ends.
    /// </summary>
    private void StartLabelFadedFinishedCallback(AbstractTween tween)
    {
        _getReadyLabel.isVisible = false;
        _getReadyTapToStartLabel.isVisible = false;
    }

    private void HandlePauseButtonSignalRelease(FButton button)
    {
        // Skipped while the game is not running, for instance during the death fall, so a pause
        // menu cannot open before the game-over menu.
        if (_gameRunning == false)
        {
            return;
        }

        this.DisplayMenuDialog(MenuType.Pause);
    }

    private enum MenuType
    {
        Pause = 0,
        GameOver
    }

    /// <summary>
    /// Pauses the game and builds a full-screen dimmed overlay with a centred black band. The band
    /// holds the store button, the banked coin total and, depending on menuType, the pause or
    /// game-over buttons and title. Only one menu can exist; RemoveDialog tears it down and
    /// unpauses. For game over it also submits the score, unlocks achievements, banks this run's
    /// coins and starts the count-up tweens.
    /// </summary>
    private void DisplayMenuDialog(MenuType menuType, bool skipAd = false)
    {
        if (_menuDialog != null)
        {
            return;
        }

        PauseGame();

        Vector2[] verts = new Vector2[]
        {
            new Vector2(0.0f, 0.0f),
            new Vector2(0.0f, Main.instance.height),
            new Vector2(Futile.screen.width, Main.instance.height),
            new Vector2(Futile.screen.width, 0.0f)
        };   
        _menuDialog = new FContainer();
        _menuDialog.sortZ = 20.0f;
        this.AddChild(_menuDialog);

        WTPolygonSprite blackFill = new WTPolygonSprite(new WTPolygonData(verts));
        blackFill.color = Color.black;
        blackFill.alpha = 0.59f;
        _menuDialog.AddChild(blackFill);

        Vector2[] vertsDialog = new Vector2[]
        {
            new Vector2(0.0f, 0.0f),
            new Vector2(0.0f, Main.instance.height * kDialogHeight),
            new Vector2(Futile.screen.width, Main.instance.height * kDialogHeight),
            new Vector2(Futile.screen.width, 0.0f)
        }; 
        WTPolygonSprite outlineFill = new WTPolygonSprite(new WTPolygonData(vertsDialog));
        outlineFill.x = 0;
        outlineFill.y = Main.instance.halfHeight - Main.instance.height * kDialogHeight / 2.0f;
        outlineFill.color = Color.black;
        _menuDialog.AddChild(outlineFill);

        _storeButton = new FButton("StoreButton");
        _storeButton.x = _storeButton.sprite.textureRect.width / 2.0f + Futile.screen.width * 0.016f;
        // The store button sits in the top-left of the band, inset by 1.6% of screen width and by
        // 4% of half the band height.
        _storeButton.y = Main.instance.halfHeight + Main.instance.height * kDialogHeight / 2.0f - Main.instance.height * kDialogHeight / 2.0f * 0.04f - _storeButton.sprite.textureRect.height / 2.0f;
        _storeButton.SignalRelease += HandleStoreButtonClicked;
        _menuDialog.AddChild(_storeButton);

        _gameOverCoinSprite = new FSprite("Coin_02");
        _gameOverCoinSprite.scale = 0.5f;
        _menuDialog.AddChild(_gameOverCoinSprite);

        // The coin icon overlaps the store button's lower-right corner, with the banked total
        // beside it.
        _gameOverCoinSprite.x = _storeButton.x + _storeButton.sprite.width / 2.0f - _gameOverCoinSprite.width / 6.0f;
        _gameOverCoinSprite.y = _storeButton.y - _storeButton.sprite.height / 2.0f + _gameOverCoinSprite.height / 1.8f;

        // Shows the stored total before this run's coins are added below, so the count-up starts
        // from it.
        _gameOverCoinLabel = new FLabel(Main.instance.kFontName, string.Format("{0}", PlayerPrefs.GetInt("Coins")));
        _gameOverCoinLabel.alignment = FLabelAlignment.Left;
        _gameOverCoinLabel.scale = 0.9f;
        _gameOverCoinLabel.x = _gameOverCoinSprite.x + _gameOverCoinSprite.width / 2.0f + Futile.screen.halfWidth * 0.01f;
        _gameOverCoinLabel.y = _gameOverCoinSprite.y - _gameOverCoinLabel.textRect.height * _gameOverCoinLabel.scale / 6.0f;
        _menuDialog.AddChild(_gameOverCoinLabel);

        string title = string.Empty;
        switch (menuType)
        {
        case MenuType.Pause:
            {
                title = TextManager.GetText("PAUSE");

                _soundOnButton = new FButton("SoundOnButton");
                _soundOnButton.x = _soundOnButton.sprite.textureRect.width / 2.0f + Futile.screen.width * 0.016f;
                // The sound toggle is a pair of buttons at the same spot in the band's
                // bottom-left, with one hidden to match _isSoundOn.
                _soundOnButton.y = _soundOnButton.sprite.textureRect.height / 2.0f + Main.instance.halfHeight - Main.instance.height * kDialogHeight / 2.0f + Main.instance.height * kDialogHeight / 2.0f * 0.04f;
                _soundOnButton.SignalRelease += HandleSoundOnButtonSignalRelease;
                _menuDialog.AddChild(_soundOnButton);
                _soundOnButton.isVisible = _isSoundOn;

                _soundOffButton = new FButton("SoundOffButton");
                _soundOffButton.x = _soundOnButton.x;
                _soundOffButton.y = _soundOnButton.y;
                _soundOffButton.SignalRelease += HandleSoundOffButtonSignalRelease;
                _menuDialog.AddChild(_soundOffButton);
                _soundOffButton.isVisible = !_isSoundOn;

                _levelsButton = new FButton("LevelsButton");
                // Levels, restart and play form a row at mid-height, with the outer two one button
                // width plus 2% of screen width from the centre.
                _levelsButton.x = Futile.screen.halfWidth - _levelsButton.sprite.textureRect.width - Futile.screen.width * 0.02f;
                _levelsButton.y = Main.instance.halfHeight;
                _levelsButton.SignalRelease += HandleLevelsButtonSignalRelease;
                _menuDialog.AddChild(_levelsButton);     

                _restartButton = new FButton("RestartButton");
                _restartButton.x = Futile.screen.halfWidth;
                _restartButton.y = Main.instance.halfHeight;
                _restartButton.SignalRelease += HandleRestartButtonSignalRelease;
                _menuDialog.AddChild(_restartButton);   

                _playButton = new FButton("SmallPlayButton"); // SmallPlayButton
                _playButton.x = Futile.screen.halfWidth + _playButton.sprite.textureRect.width + Futile.screen.width * 0.02f;
                _playButton.y = Main.instance.halfHeight;
                _playButton.SignalRelease += HandlePlayButtonSignalRelease;
                _menuDialog.AddChild(_playButton);   
            }
            break;
        case MenuType.GameOver:
            {
                title = TextManager.GetText("GAMEOVER");

                _levelsButton = new FButton("LevelsButton");
                _levelsButton.x = _levelsButton.sprite.textureRect.width / 2.0f + Futile.screen.width * 0.016f;
                _levelsButton.y = _levelsButton.sprite.textureRect.height / 2.0f + Main.instance.halfHeight - Main.instance.height * kDialogHeight / 2.0f + Main.instance.height * kDialogHeight / 2.0f * 0.04f;
                _levelsButton.SignalRelease += HandleLevelsButtonSignalRelease;
                _menuDialog.AddChild(_levelsButton);

                _restartButton = new FButton("RestartButton");
                // Revive and restart sit either side of the centre, each half a button width plus
                // 1% of screen width out.
                _restartButton.x = Futile.screen.halfWidth + _restartButton.sprite.width / 2.0f + Futile.screen.width * 0.02f / 2.0f;
                _restartButton.y = Main.instance.halfHeight;
                _restartButton.SignalRelease += HandleRestartButtonSignalRelease;
                _menuDialog.AddChild(_restartButton);

                _leaderboardButton = new FButton("LeaderboardButton");
                // Leaderboard goes in the band's bottom-right and tweet in its top-right, using
                // the same insets as the left side.
                _leaderboardButton.x = Futile.screen.width - _leaderboardButton.sprite.textureRect.width / 2.0f - Futile.screen.width * 0.016f;
                _leaderboardButton.y = Main.instance.halfHeight - Main.instance.height * kDialogHeight / 2.0f + Main.instance.height * kDialogHeight / 2.0f * 0.04f + _leaderboardButton.sprite.textureRect.height / 2.0f;
                _leaderboardButton.SignalRelease += HandleLeaderboardButtonSignalRelease;
                _menuDialog.AddChild(_leaderboardButton);

                _tweetButton = new FButton("TweetButton");
                _tweetButton.x = Futile.screen.width - _tweetButton.sprite.textureRect.width / 2.0f - Futile.screen.width * 0.016f;
                _tweetButton.y = Main.instance.halfHeight + Main.instance.height * kDialogHeight / 2.0f - Main.instance.height * kDialogHeight / 2.0f * 0.04f - _tweetButton.sprite.textureRect.height / 2.0f;
                _tweetButton.SignalRelease += HandleTweetButtonSignalRelease;
                _menuDialog.AddChild(_tweetButton);

                _reviveButton = new FButton("PowerupTiny2");
                _reviveButton.x = Futile.screen.halfWidth - _restartButton.sprite.width / 2.0f - Futile.screen.width * 0.02f / 2.0f;
                _reviveButton.y = Main.instance.halfHeight;
                _reviveButton.SignalRelease += HandleReviveButtonSignalRelease;
                _menuDialog.AddChild(_reviveButton);

                _scoreLabelValue = new FLabel(Main.instance.kFontName, "0");
                _scoreLabelValue.scale = 0.9f;
                _scoreLabelValue.alignment = FLabelAlignment.Right;
                _scoreLabelValue.x = Futile.screen.halfWidth - Futile.screen.width * 0.04f;
                _scoreLabelValue.y = Main.instance.halfHeight + Main.instance.height * kDialogHeight / 2.0f - Main.instance.height * kDialogHeight / 2.0f * 0.04f - _scoreLabelValue.textRect.height * _scoreLabelValue.scale / 2.0f;
                _menuDialog.AddChild(_scoreLabelValue);

                FLabel label = new FLabel(Main.instance.kFontName, TextManager.GetText("SCORE"));
                label.scale = 0.9f;
                label.alignment = FLabelAlignment.Right;
                // The right-aligned score value ends 4% of screen width left of the centre, and
                // its title ends a quarter text height left of the value; "BEST" and its value
                // mirror this rightward from the centre.
                label.x = _scoreLabelValue.x - _scoreLabelValue.textRect.width * _scoreLabelValue.scale - _scoreLabelValue.textRect.height * _scoreLabelValue.scale / 4.0f;
                label.y = _scoreLabelValue.y;
                _menuDialog.AddChild(label);

                FLabel bestLabel = new FLabel(Main.instance.kFontName, TextManager.GetText("BEST"));
                bestLabel.scale = 0.9f;
                bestLabel.alignment = FLabelAlignment.Left;
                bestLabel.x = Futile.screen.halfWidth;
                bestLabel.y = _scoreLabelValue.y;
                _menuDialog.AddChild(bestLabel);

                FLabel bestValueLabel = new FLabel(Main.instance.kFontName, PlayerPrefs.GetInt("HighScore").ToString());
                bestValueLabel.scale = 0.9f;
                bestValueLabel.alignment = FLabelAlignment.Left;
                bestValueLabel.x = bestLabel.x + bestLabel.textRect.width * bestLabel.scale + _scoreLabelValue.textRect.height * _scoreLabelValue.scale / 4.0f;
                bestValueLabel.y = bestLabel.y;
                _menuDialog.AddChild(bestValueLabel);

                // The score count-up starts from 0; _gameOverCoinCount is set to the stored total
                // below if coins were collected.
                _gameOverCoinCount = 0;
                _gameOverObsticalCount = 0;

                // Achievements unlock at 10 and 20 points, and at 5 or more points with
                // _coinsCollected at 0.
                if (_obsticalsPassed >= 10)
                {
                    Prime31.PlayGameServices.unlockAchievement("YOUR_ACHIEVEMENT_ID_SCORE_10", true);
                }
                if (_obsticalsPassed >= 20)
                {
                    Prime31.PlayGameServices.unlockAchievement("YOUR_ACHIEVEMENT_ID_SCORE_20", true);
                }
                if (_obsticalsPassed >= 5 && _coinsCollected == 0)
                {
                    Prime31.PlayGameServices.unlockAchievement("YOUR_ACHIEVEMENT_ID_NO_COINS", true);
                }

                // With anything to count, the ad waits until GameOverScoreIncCallback finishes
                // counting; otherwise it is shown at once.
                if (_coinsCollected > 0 || _obsticalsPassed > 0)
                {
                    Go.to(_bird, kScoreDisplayDelay, new TweenConfig().floatProp("rotation", 0.0f).onComplete(GameOverScoreIncCallback));

                    if (_coinsCollected > 0)
                    {
                        FSprite gameOverCoin = new FSprite("Coin_02");
                        gameOverCoin.x = Futile.screen.width * 0.04f;
                        gameOverCoin.y = Main.instance.height - _pauseButton.sprite.textureRect.height / 2.0f;
                        gameOverCoin.scale = 0.5f;
                        gameOverCoin.sortZ = 10.0f;
                        _menuDialog.AddChild(gameOverCoin);

                        _coinOrgPos = new Vector2(gameOverCoin.x, gameOverCoin.y);

                        // This run's coins are banked at once: with 40 stored and 3 collected,
                        // "Coins" becomes 43 while the label still shows 40, then steps to 41, 42
                        // and 43 as three 0.05-s flights land.
                        int coinCount = PlayerPrefs.GetInt("Coins");
                        _gameOverCoinCount = coinCount;
                        coinCount += _coinsCollected;
                        PlayerPrefs.SetInt("Coins", coinCount);

                        // A coin copy flies from the HUD coin spot to the menu's coin icon, and
                        // CoinAwardCallback repeats the flight once per coin.
                        Go.to(gameOverCoin, kCoinAwardTime, new TweenConfig().floatProp("x", _gameOverCoinSprite.x).floatProp("y", _gameOverCoinSprite.y).onComplete(CoinAwardCallback));
                    }
                }
                else
                {
                    Main.instance.ShowAd("Game dialog");
                }

                // The score is submitted on every game over, whether or not it beat the stored
                // best.
                Prime31.PlayGameServices.submitScore("YOUR_LEADERBOARD_ID", _obsticalsPassed, string.Empty);
            }
            break;
        }

        FLabel titleLabel = new FLabel(Main.instance.kFontName, title);
        titleLabel.x = Futile.screen.halfWidth;
        // The title sits one store-button height above the page centre.
        titleLabel.y = Main.instance.halfHeight + _storeButton.sprite.height;
        titleLabel.scale = 1.5f;
        _menuDialog.AddChild(titleLabel);
    }

    /// <summary>
    /// A revive is only offered on the game-over menu; its stored count is spent the same way as
    /// the boost's.
    /// </summary>
    private void HandleReviveButtonSignalRelease(FButton button)
    {
        if (PlayerPrefs.GetInt("RevivePowerups") > 0)
        {
            int curRevivePowerups = PlayerPrefs.GetInt("RevivePowerups");
            curRevivePowerups--;
            PlayerPrefs.SetInt("RevivePowerups", curRevivePowerups);
            PlayerPrefs.Save();
            Prime31.PlayGameServices.unlockAchievement("YOUR_ACHIEVEMENT_ID_REVIVE", true);

            // Revive puts the bird back at its start spot, closes the game-over menu (which
            // unpauses and ends its count-up, whose coins are already in the stored total) and
            // grants a short invisibility so it does not die again at once.
            _bird.x = Futile.screen.width / 3.0f; 
            _bird.y = Main.instance.halfHeight;         
            _bird.setState(CharacterState.CharacterStateUp, false);

            // Clearing the count also makes the HUD start from 0 for the revived run.
            _coinsCollected = 0;
            _coinCountLabel.text = _coinsCollected.ToString();
            RemoveDialog();

            // The same invisibility as the boost, but held for kReviveInvisibleDuration before
            // EndPowerup's blinking.
            _bird.isInvisible = true;
            Go.to(_bird, 1.5f, new TweenConfig().setId(100).floatProp("alpha", 0.47f));
            Go.to(_bird, kReviveInvisibleDuration, new TweenConfig().setId(100).floatProp("rotation", 0.0f).onComplete(EndPowerup));

            // Replaces the velocity left over from the death, so the resumed run starts with a
            // rise.
            FlapBird();
        }
        else
        {
            PromptPurchasePowerups();
        }
    }

    private void CoinAwardCallback(AbstractTween tween)
    {
        // One coin is counted per callback; when none are left the flying sprite is removed. A
        // revive closes the menu, and that ends the count.
        if (_menuDialog == null)
        {
            return;
        }

        _coinsCollected--;
        _gameOverCoinCount++;
        _gameOverCoinLabel.text = _gameOverCoinCount.ToString();
        _coinCountLabel.text = _coinsCollected.ToString();

        // The tween target is the single flying coin sprite, reused for each coin by snapping it
        // back to _coinOrgPos.
        FSprite sprite = (tween as Tween).target as FSprite;

        // With 3 coins, the first landing leaves 2 and starts a new flight, the second leaves 1,
        // and the third leaves 0 and removes the sprite.
        if (_coinsCollected > 0)
        {
            sprite.x = _coinOrgPos.x;
            sprite.y = _coinOrgPos.y;
            Go.to(sprite, kCoinAwardTime, new TweenConfig().floatProp("x", _gameOverCoinSprite.x).floatProp("y", _gameOverCoinSprite.y).onComplete(CoinAwardCallback));
        }
        else
        {
            _menuDialog.RemoveChild(sprite);
        }
    }

    private void GameOverScoreIncCallback(AbstractTween tween)
    {
        // Each tick raises the shown score by one until it matches the game's count, and goes on
        // while coins are still flying to the total (CoinAwardCallback counts those); the
        // rotation tween to 0 on the bird is only a delay of kScoreDisplayDelay.
        if (_obsticalsPassed > _gameOverObsticalCount)
        {
            _gameOverObsticalCount++;
            _scoreLabelValue.text = _gameOverObsticalCount.ToString();
        }

        // With a score of 2 and no coins, the first tick shows 1 and reschedules, and the second
        // shows 2 and stops, showing the ad about 0.3 s after the menu opened.
        if (_coinsCollected > 0 || _obsticalsPassed > _gameOverObsticalCount)
        {
            Go.to(_bird, kScoreDisplayDelay, new TweenConfig().floatProp("rotation", 0.0f).onComplete(GameOverScoreIncCallback));
        }
        else
        {
            Main.instance.ShowAd("Game dialog");
        }
    }

    /// <summary>
    /// The shared message carries the current score; Main sends it.
    /// </summary>
    private void HandleTweetButtonSignalRelease(FButton button)
    {
        Main.instance.TweetMessage(string.Format("I just scored {0} in Twirliebirds! http://studio.example", _obsticalsPassed));
    }

    private void HandleLeaderboardButtonSignalRelease(FButton button)
    {
        Prime31.PlayGameServices.showLeaderboard("YOUR_LEADERBOARD_ID");
    }

    /// <summary>
    /// Leaves for the store page; if this page is entered again with a menu open, OnEnter refreshes
    /// the menu's coin total.
    /// </summary>
    private void HandleStoreButtonClicked(FButton button)
    {
        Main.instance.GoToPage(PageType.StorePage, null, null);
    }

    /// <summary>
    /// Removes the menu, if there is one, and clears the button references that Enabled uses; it
    /// unpauses the game in either case.
    /// </summary>
    private void RemoveDialog()
    {  
        if (_menuDialog != null)
        {
            this.RemoveChild(_menuDialog);
            _menuDialog = null;

            _soundOnButton = null;
            _soundOffButton = null;
            _storeButton = null;
            _levelsButton = null;
            _restartButton = null;
            _playButton = null;
            _leaderboardButton = null;
            _tweetButton = null;
            _freeCoinButton = null;
        }

        UnpauseGame();
    }

    private void HandlePlayButtonSignalRelease(FButton button)
    {
        // Play resumes the run by closing the pause menu.
        RemoveDialog();
    }

    private void HandleLevelsButtonSignalRelease(FButton button)
    {
        Main.instance.GoToPage(PageType.MainPage, null, null);
    }

    private void HandleRestartButtonSignalRelease(FButton button)
    {
        // Restart asks Main for the GamePage type again instead of resetting state here.
        Main.instance.GoToPage(PageType.GamePage, null, null);
    }

    /// <summary>
    /// The "sound on" button is shown while sound is on, so releasing it turns sound off; the
    /// choice is saved to "SoundEnabled" and read again by SetupUI.
    /// </summary>
    private void HandleSoundOnButtonSignalRelease(FButton button)
    {
        _soundOnButton.isVisible = false;
        _soundOffButton.isVisible = true;

        FSoundManager.StopMusic();
        _isSoundOn = false;

        PlayerPrefs.SetInt("SoundEnabled", 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The reverse: music restarts at half volume and the setting is saved as 1.
    /// </summary>
    private void HandleSoundOffButtonSignalRelease(FButton button)
    {
        _soundOnButton.isVisible = true;
        _soundOffButton.isVisible = false;

        FSoundManager.PlayMusic("ThemeMusic", 0.5f);
        _isSoundOn = true;

        PlayerPrefs.SetInt("SoundEnabled", 1);
        PlayerPrefs.Save();
    }

    protected void HandleResize(bool wasOrientationChange)
    {
    }

    /// <summary>
    /// The game-over menu opens only after the death fall tween ends.
    /// </summary>
    private void DeathFinishedCallback(AbstractTween tween)
    {
        DisplayMenuDialog(MenuType.GameOver);
    }

    /// <summary>
    /// Integrates one frame, updating velocity before position. At 60 fps after a flap, v drops
    /// from 400 to 375 and the bird rises 6.25 units in that frame. The Down state is set on the
    /// first frame the bird moves down; otherwise its top is held at the page top with the velocity
    /// left as is, so it stays pinned until gravity turns it.
    /// </summary>
    private void UpdatePlayer()
    {
        Vector2 gravity = new Vector2(0.0f, kGravity);

        Vector2 gravityStep = new Vector2(gravity.x * _dt, gravity.y * _dt);
        _playerVelocity = new Vector2(_playerVelocity.x + gravityStep.x, _playerVelocity.y + gravityStep.y);
        Vector2 stepVelocity = new Vector2(_playerVelocity.x * _dt, _playerVelocity.y * _dt);

        Vector2 finalPosition = new Vector2(_bird.x + stepVelocity.x, _bird.y + stepVelocity.y);

        if ((finalPosition.y < _bird.y) && (_bird.state != CharacterState.CharacterStateDown))
        {
            _bird.setState(CharacterState.CharacterStateDown, false);
        }
        else
        {
            if ((finalPosition.y + _bird.GetSize().height / 2.0f) > Main.instance.height)
            {
                finalPosition.y = Main.instance.height - _bird.GetSize().height / 2.0f;
            }
        }

        _bird.x = finalPosition.x;
        _bird.y = finalPosition.y;
    }

    /// <summary>
    /// Runs every frame but returns early while _gameRunning is false. The order is bird physics,
    /// floor test, parallax scroll and recycling, obstacle rect update, then obstacle and coin
    /// tests and recycling for each column. A death returns at once and skips the rest of the
    /// frame.
    /// </summary>
    protected void HandleUpdate()
    {
        // _dt is refreshed before the pause check, so it is current on the frame play resumes.
        _dt = Time.smoothDeltaTime;

        if (_gameRunning == false)
        {
            return;
        }

        // Before the first tap the bird is left to the idle bob tween, while the scene still
        // scrolls and the tests still run.
        if (_gameStarted == true)
        {
            this.UpdatePlayer();
        }

        Rect[] birdRects = _bird.GetBoundRects();

        if (kShowCollissionBodies)
        {
            Vector2[] birdVerts = new Vector2[]
            {
                new Vector2(birdRects[1].x, birdRects[1].y),
                new Vector2(birdRects[1].x, birdRects[1].y + birdRects[1].height),
                new Vector2(birdRects[0].x, birdRects[0].y),
                new Vector2(birdRects[0].x, birdRects[0].y + birdRects[0].height),
                new Vector2(birdRects[0].x + birdRects[0].width, birdRects[0].y + birdRects[0].height),
                new Vector2(birdRects[0].x + birdRects[0].width, birdRects[0].y),
                new Vector2(birdRects[1].x + birdRects[1].width, birdRects[1].y + birdRects[1].height),
                new Vector2(birdRects[1].x + birdRects[1].width, birdRects[1].y)
            };     
            _birdCollisionBox.UpdateWithData(new WTPolygonData(birdVerts));    
        }

        // Floor contact kills unless the bird is invisible, in which case a flap bounces it off;
        // the break stops after the first touching rect.
        foreach (Rect rect in birdRects)
        {
            if (_floor.CheckIntersect(rect))   
            {
                if (_bird.isInvisible)
                {
                    FlapBird();
                    break;
                }
                else
                {
                    this.KillBird();
                    return;
                }
            }
        }

        // Mountains move by column width × 0.15 per second, using _columns[0]'s width as the unit
        // for the whole strip.
        for (int ii = 0; ii < _horizontalSprites.Count; ii++)
        {
            float scrollWidth = _columns[0].GetWidth();
            _horizontalSprites[ii].x = _horizontalSprites[ii].x - scrollWidth * kHorizonSpeed * _dt;
        }
        // Moving and recycling are separate passes, so a sprite whose right edge passed x 0 is
        // attached to where the last sprite sits after this frame's move. For example, with the
        // last sprite at x 700 and 200 wide (right edge 800), a 100-wide sprite is put at 850 and
        // becomes the last.
        for (int ii = 0; ii < _horizontalSprites.Count; ii++)
        {
            if ((_horizontalSprites[ii].x + _horizontalSprites[ii].width / 2.0f) < 0.0f)
            {
                _horizontalSprites[ii].x = _horizontalSprites[_lastHorizontalSpriteIndex].x + _horizontalSprites[_lastHorizontalSpriteIndex].width / 2.0f + _horizontalSprites[ii].width / 2.0f;
                _lastHorizontalSpriteIndex = ii;
            }
        }

        // Clouds scroll and recycle the same way, at 0.35 column widths per second.
        for (int ii = 0; ii < _cloudSprites.Count; ii++)
        {
            float scrollWidth = _columns[0].GetWidth();
            _cloudSprites[ii].x = _cloudSprites[ii].x - scrollWidth * kCloudSpeed * _dt;
        }
        for (int ii = 0; ii < _cloudSprites.Count; ii++)
        {
            if ((_cloudSprites[ii].x + _cloudSprites[ii].width / 2.0f) < 0.0f)
            {
                _cloudSprites[ii].x = _cloudSprites[_lastCloudSpriteIndex].x + _cloudSprites[_lastCloudSpriteIndex].width / 2.0f + _cloudSprites[ii].width / 2.0f;
                _lastCloudSpriteIndex = ii;
            }
        }

        for (int ii = 0; ii < _columns.Length; ii++)
        {
            float scrollWidth = _columns[ii].GetWidth();
            // Number of column widths needed to span the page height, plus one: a 320-high page
            // with 64-wide columns gives 6.
            int pieceCount = (int)(Main.instance.height / scrollWidth) + 1;

            // Each column moves 1.9 of its own widths per second.
            _columns[ii].x = _columns[ii].x - scrollWidth * kGroundSpeed * _dt;

            // The collision rects are rebuilt from Obstical.y every frame because a floating
            // obstacle's y changes under its tween. The top rect's y sits gap − h/2 above the
            // obstacle centre and the bottom rect's y sits gap + h × pieceCount below it. With h
            // 64, gap 89.6, centre 160 and pieceCount 6, the top rect y is 217.6 and the bottom
            // rect y is −313.6, both in column space.
            if (_columns[ii].Obstical.isVisible)
            {
                float h = _columns[ii].GetPieceHeight();
                float gap = _columns[ii].GetPieceHeight() * kGapFactor;

                Rect newTopRect = _columns[ii].Obstical.TopRect;
                newTopRect.y = _columns[ii].Obstical.y + gap - h / 2;
                _columns[ii].Obstical.TopRect = newTopRect;

                if (kShowCollissionBodies)
                {
                    Vector2[] verts = new Vector2[]
                    {
                        new Vector2(newTopRect.x, newTopRect.y),
                        new Vector2(newTopRect.x, newTopRect.y + newTopRect.height),
                        new Vector2(newTopRect.x + newTopRect.width, newTopRect.y + newTopRect.height),
                        new Vector2(newTopRect.x + newTopRect.width, newTopRect.y)
                    };     
                    _columns[ii].Obstical.TopCollision.UpdateWithData(new WTPolygonData(verts));
                }

                gap = _columns[ii].GetPieceHeight() * kGapFactor * -1.0f;

                Rect newBottomRect = _columns[ii].Obstical.BottomRect;
                newBottomRect.y = _columns[ii].Obstical.y + gap - h * pieceCount;
                _columns[ii].Obstical.BottomRect = newBottomRect;

                if (kShowCollissionBodies)
                {
                    Vector2[] verts = new Vector2[]
                    {
                        new Vector2(newBottomRect.x, newBottomRect.y),
                        new Vector2(newBottomRect.x, newBottomRect.y + newBottomRect.height),
                        new Vector2(newBottomRect.x + newBottomRect.width, newBottomRect.y + newBottomRect.height),
                        new Vector2(newBottomRect.x + newBottomRect.width, newBottomRect.y)
                    };     
                    _columns[ii].Obstical.BottomCollision.UpdateWithData(new WTPolygonData(verts));
                }
            }
        }

        for (int ii = 0; ii < _columns.Length; ii++)
        {
            if (_columns[ii].Obstical.isVisible)
            {
                Rect topBody = _columns[ii].Obstical.TopRect;
                // Only each rect's origin is converted from column space to stage space; width and
                // height are kept as they are.
                Vector2 worldPos = _columns[ii].LocalToStage(new Vector2(topBody.x, topBody.y));
                topBody.x = worldPos.x;
                topBody.y = worldPos.y;

                Rect botBody = _columns[ii].Obstical.BottomRect;
                worldPos = _columns[ii].LocalToStage(new Vector2(botBody.x, botBody.y));
                botBody.x = worldPos.x;
                botBody.y = worldPos.y;

                // Collidable turns false once the bird has cleared an obstacle, so only obstacles
                // not yet cleared are tested.
                if (_columns[ii].Obstical.Collidable)
                {
                    foreach (Rect rect in birdRects)
                    {
                        // An invisible bird skips the hit test but still scores and clears
                        // obstacles.
                        if (_bird.isInvisible == false)
                        {
                            if ((topBody.CheckIntersect(rect)) || (botBody.CheckIntersect(rect)))   
                            {
                                this.KillBird();
                                return;
                            }
                        }

                        if (_columns[ii].Obstical.Passed == false)
                        {
                            // A point is scored once per obstacle, when the bird's x passes the
                            // column's centre.
                            if (_bird.x > _columns[ii].x)
                            {
                                _columns[ii].Obstical.Passed = true;
                                _obsticalsPassed++;
                                _obsticalCountLabel.text = _obsticalsPassed.ToString();
                            }
                        }

                        // Once a bird rect's left side is past the top body's right edge, the
                        // obstacle is behind the bird and is dropped from hit tests.
                        if ((_columns[ii].Obstical.Collidable == true) && (rect.x > (topBody.x + topBody.width)))
                        {
                            _columns[ii].Obstical.Collidable = false;
                        }
                    }
                }
            }

            Coin[] coins = _columns[ii].Coins;
            for (int jj = 0; jj < coins.Length; jj++)
            {
                if (coins[jj].isVisible)
                {
                    // Coin rect origins are converted to stage space the same way. A coin touched
                    // by any bird rect is hidden and counted once; the break stops a second rect
                    // from counting it again.
                    Rect coinRect = coins[jj].GetBoundRect();
                    Vector2 coinPos = _columns[ii].LocalToStage(new Vector2(coinRect.x, coinRect.y));
                    coinRect.x = coinPos.x;
                    coinRect.y = coinPos.y;

                    foreach (Rect rect in birdRects)
                    {
                        if (coinRect.CheckIntersect(rect))   
                        {
                            coins[jj].isVisible = false;
                            if (_isSoundOn)
                            {
                                FSoundManager.PlaySound("Coin");
                            }
                            // With the "CoinDoubler" preference at 1, a coin counts twice: Worth 5
                            // adds 10.
                            if (PlayerPrefs.GetInt("CoinDoubler") == 1)
                            {
                                _coinsCollected += coins[jj].Worth * 2;
                            }
                            else
                            {
                                _coinsCollected += coins[jj].Worth;
                            }
                            _coinCountLabel.text = _coinsCollected.ToString();
                            break;
                        }
                    }
                }
            }

            float columnWidth = _columns[ii].GetWidth();
            // A column is recycled once its centre is more than 1.5 widths left of x 0, which puts
            // its right edge a full width off screen; with width 64 this happens when x < −96. It
            // goes one width right of the current last column and becomes the last.
            if ((_columns[ii].x + columnWidth / 2.0f) < columnWidth * -1.0f)
            {
                _columns[ii].x = _columns[_lastColumnIndex].x + columnWidth;
                _lastColumnIndex = ii;

                bool visible = false;
                if (_gameStarted)
                {
                    // Decides whether the recycled column gets an obstacle. From −1, the first one
                    // does and the count becomes 0; the next two raise it to 1 and 2 with no
                    // obstacle; the fourth sees 2 equal to kObsticalGap, gets one and resets the
                    // count to 0, so obstacles come every third column.
                    int previousGapCount = _obsticalGapCount;
                    if (previousGapCount != -1)
                    {
                        _obsticalGapCount++;
                    }
                    if ((previousGapCount == -1) || (previousGapCount == kObsticalGap))
                    {
                        visible = true;
                        _obsticalGapCount = 0;
                    }
                }

                _columns[ii].Reset(visible);

                if (_gameStarted)
                {
                    // Check to make sure we don't overlap the indexes when we wrap around
                    if (((ii == 0) && (_lastObsticalIndex == _columns.Length - 1)) || ((ii > 0) && ((ii - 1) == _lastObsticalIndex)))
                    {
                        // After this column's Reset, re-applies the right ground gap when its left
                        // neighbour holds the latest obstacle, matching the SetGroundRightGap call
                        // made below on an obstacle's right neighbour.
                        _columns[ii].SetGroundRightGap();
                    }

                    if (_columns[ii].Obstical.isVisible)
                    {
                        // An obstacle column gives its left neighbour a left ground gap and its
                        // right neighbour, with index wrap-around, a right ground gap.
                        _columns[(ii == 0) ? _columns.Length - 1 : ii - 1].SetGroundLeftGap();
                        _columns[(ii == _columns.Length - 1) ? 0 : ii + 1].SetGroundRightGap();

                        // Past 5 points, Random.Range(0, 2) gives 0 or 1, so half of new obstacles
                        // float one piece height above and below their start, at kObsticalSpeed
                        // seconds per leg. The chain is kept on the obstacle so PauseGame and
                        // UnpauseGame can stop and restart it.
                        if (_obsticalsPassed > 5)
                        {
                            if (UnityEngine.Random.Range(0, 2) == 1)
                            {
                                // Float it up and down slowly
                                float newYTop = _columns[ii].Obstical.y + _columns[ii].GetPieceHeight() * 1;
                                float newYBot = _columns[ii].Obstical.y - _columns[ii].GetPieceHeight() * 1;

                                _columns[ii].Obstical.Tween = new TweenChain ();
                                _columns[ii].Obstical.Tween.setIterations(-1, LoopType.PingPong);
                                _columns[ii].Obstical.Tween.append (new Tween (_columns[ii].Obstical, kObsticalSpeed, new TweenConfig ().floatProp ("y", newYTop)));
                                _columns[ii].Obstical.Tween.append (new Tween (_columns[ii].Obstical, kObsticalSpeed, new TweenConfig ().floatProp ("y", newYBot)));
                                _columns[ii].Obstical.Tween.play ();
                            }
                        }

                        Column.CoinType coinType = Column.CoinType.None;
                        float gapCenter = _columns[ii].Obstical.y;

                        // Coins in the gap go only to obstacles that do not float. Static
                        // obstacles 1 to 4 get a single coin; on the 5th the count passes 4, a
                        // random Single, Double or Large is chosen, and the count resets.
                        if (_columns[ii].Obstical.Tween == null)
                        {
                            _coinRandomCount++;
                            if (_coinRandomCount > 4)
                            {
                                int rand = UnityEngine.Random.Range(0, 3);
                                switch (rand)
                                {
                                    case 0:
                                        coinType = Column.CoinType.Single;
                                        break;
                                    case 1:
                                        coinType = Column.CoinType.Double;
                                        break;
                                    case 2:
                                        coinType = Column.CoinType.Large;
                                        break;
                                }
                                _coinRandomCount = 0;
                            }
                            else
                            {
                                coinType = Column.CoinType.Single;
                            }
                            _columns[ii].ShowCoins(coinType, gapCenter);
                        }

                        // Generate coins in the middle
                        if (_lastObsticalIndex != -1)
                        {
                            // One time in three, no coins go between obstacles. Otherwise the
                            // coins sit at the height halfway between the last obstacle's centre
                            // and this one's, e.g. 120 and 200 give 160, or at the shared centre
                            // when both are equal.
                            int rand = UnityEngine.Random.Range(0, 3);
                            switch (rand)
                            {
                                case 0:
                                    coinType = Column.CoinType.Single;
                                    break;
                                case 1:
                                    coinType = Column.CoinType.Double;
                                    break;
                                case 2:
                                    coinType = Column.CoinType.None;
                                    break;
                            }

                            if (coinType != Column.CoinType.None)
                            {
                                // A single coin goes in the first column after the last obstacle,
                                // and a double pair spans the two columns after it, as
                                // DoubleRightOnly then DoubleLeftOnly, wrapping past the array
                                // end. With kObsticalGap at 2, these are the two empty columns
                                // between obstacles.
                                int lastObsticalIndex = _lastObsticalIndex;

                                float lastGapCenter = _columns[lastObsticalIndex].Obstical.y;

                                if (coinType == Column.CoinType.Single)
                                {
                                    if (_columns[ii].Obstical.y > lastGapCenter)
                                    {
                                        gapCenter = lastGapCenter + (_columns[ii].Obstical.y - lastGapCenter) / 2.0f;
                                    }
                                    else if (_columns[ii].Obstical.y < lastGapCenter)
                                    {
                                        gapCenter = lastGapCenter - (lastGapCenter - _columns[ii].Obstical.y) / 2.0f;
                                    }

                                    lastObsticalIndex = lastObsticalIndex + 1;
                                    if (lastObsticalIndex > (_columns.Length - 1))
                                    {
                                        lastObsticalIndex = 0;
                                    }

                                    _columns[lastObsticalIndex].ShowCoins(Column.CoinType.SingleRight, gapCenter);
                                }
                                else if (coinType == Column.CoinType.Double)
                                {
                                    if (_columns[ii].Obstical.y > lastGapCenter)
                                    {
                                        gapCenter = lastGapCenter + (_columns[ii].Obstical.y - lastGapCenter) / 2.0f;
                                    }
                                    else if (_columns[ii].Obstical.y < lastGapCenter)
                                    {
                                        gapCenter = lastGapCenter - (lastGapCenter - _columns[ii].Obstical.y) / 2.0f;
                                    }

                                    lastObsticalIndex = lastObsticalIndex + 1;
                                    if (lastObsticalIndex > (_columns.Length - 1))
                                    {
                                        lastObsticalIndex = 0;
                                    }

                                    _columns[lastObsticalIndex].ShowCoins(Column.CoinType.DoubleRightOnly, gapCenter);

                                    lastObsticalIndex = lastObsticalIndex + 1;
                                    if (lastObsticalIndex > (_columns.Length - 1))
                                    {
                                        lastObsticalIndex = 0;
                                    }

                                    _columns[lastObsticalIndex].ShowCoins(Column.CoinType.DoubleLeftOnly, gapCenter);

                                }
                            }
                        }

                        // This column becomes the reference for the next obstacle's between-coins.
                        _lastObsticalIndex = ii;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Ends the run: updates stop, but the bird is not paused, so its death state and fall tween
    /// can play. The stored best is raised if beaten, and the bird falls to one height below the
    /// page bottom at kDeathFallSpeed per bird height while the page shakes for the same time.
    /// </summary>
    private void KillBird()
    {
        PauseGame(false);
        if (_isSoundOn)
        {
            FSoundManager.PlaySound("Crash");
        }

        int highScore = PlayerPrefs.GetInt("HighScore");
        if (_obsticalsPassed > highScore)
        {
            PlayerPrefs.SetInt("HighScore", _obsticalsPassed);
        }

        _bird.setState(CharacterState.CharacterStateDeath, false);

        // Do a fall animation
        float target = 0.0f - _bird.GetSize().height;
        // Example: a bird 50 high at y 300 falls 350 units to −50, taking 0.15 / 50 × 350 = 1.05
        // s. The shake strength is 1% of half the page height.
        float time = kDeathFallSpeed / _bird.GetSize().height * Math.Abs(_bird.y - target);
        Go.to(_bird, time, new TweenConfig ().floatProp ("y", target).onComplete(DeathFinishedCallback));
        ShakeUtil.Go(Main.instance.CurrentPage, time, Main.instance.halfHeight * 0.01f);
    }

    /// <summary>
    /// Called once per run, from the first tap or the boost. The idle bob is destroyed so the
    /// physics alone moves the bird, the boost button is removed, and the get-ready labels fade
    /// out.
    /// </summary>
    private void StartGame()
    {
        _birdChain.destroy();
        _birdChain = null;

        if (_boostInvisible != null)
        {
            RemoveChild(_boostInvisible);
            _boostInvisible = null;
        }

        _gameStarted = true;

        Go.to(_getReadyLabel, kStartLabelFadeDuration, new TweenConfig ().floatProp ("alpha", 0.0f).onComplete(StartLabelFadedFinishedCallback));
        Go.to(_getReadyTapToStartLabel, kStartLabelFadeDuration, new TweenConfig ().floatProp ("alpha", 0.0f));
    }

    /// <summary>
    /// Stops updates and touches and pauses floating-obstacle tweens; the bird's own animation is
    /// paused unless pauseBird is false, as KillBird passes.
    /// </summary>
    private void PauseGame(bool pauseBird = true)
    {
        _gameRunning = false;
        if (pauseBird)
        {
            _bird.Pause();
        }
        for (int ii = 0; ii < _columns.Length; ii++)
        {
            if (_columns[ii].Obstical.Tween != null)
            {
                _columns[ii].Obstical.Tween.pause();
            }
        }
    }

    /// <summary>
    /// Resumes floating obstacles and the bird before setting _gameRunning, which lets HandleUpdate
    /// run again.
    /// </summary>
    private void UnpauseGame()
    {
        for (int ii = 0; ii < _columns.Length; ii++)
        {
            if (_columns[ii].Obstical.Tween != null)
            {
                _columns[ii].Obstical.Tween.play();
            }
        }
        _bird.Unpause();
        _gameRunning = true;
    }

    /// <summary>
    /// When the page is entered again with a menu open, the coin total is read again from
    /// PlayerPrefs.
    /// </summary>
    public override void OnEnter()
    {
        if (_menuDialog != null)
        {
            _gameOverCoinLabel.text = string.Format("{0}", PlayerPrefs.GetInt("Coins"));
        }
    }

    /// <summary>
    /// Enables or disables each menu button while a menu is open.
    /// </summary>
    public override void Enabled(bool enabled)
    {
        if (_menuDialog != null)
        {
            EnableButton(_soundOnButton, enabled);
            EnableButton(_soundOffButton, enabled);
            EnableButton(_storeButton, enabled);
            EnableButton(_levelsButton, enabled);
            EnableButton(_restartButton, enabled);
            EnableButton(_playButton, enabled);
            EnableButton(_soundOnButton, enabled);
            EnableButton(_leaderboardButton, enabled);
            EnableButton(_tweetButton, enabled);
            EnableButton(_freeCoinButton, enabled);
            EnableButton(_reviveButton, enabled);
        }
    }

    /// <summary>
    /// An outside pause while playing opens the pause menu; nothing happens if a menu is already
    /// open or the game is stopped.
    /// </summary>
    public override void Pause()
    {
        if ((_menuDialog == null) && (_gameRunning == true))
        {
            DisplayMenuDialog(MenuType.Pause, true);
        }
    }

    /// <summary>
    /// Shown when a boost or revive is wanted but none are stored. If no menu is open, a pause menu
    /// is opened first so the game is paused under the prompt, and the prompt goes into _dialog
    /// above it. Yes goes to the store; No just closes the prompt.
    /// </summary>
    private void PromptPurchasePowerups()
    {
        if (_menuDialog == null)
        {
            DisplayMenuDialog(MenuType.Pause);
        }

        _dialog = new FContainer();
        _dialog.sortZ = 20.0f;
        this.AddChild(_dialog);

        FButton eatTouches = new FButton("PageIconUnselected");
        // A button scaled 1000 times covers the whole screen beneath the prompt.
        eatTouches.scale = 1000.0f;
        _dialog.AddChild(eatTouches);

        Vector2[] verts = new Vector2[]
        {
            new Vector2(0.0f, 0.0f),
            new Vector2(0.0f, Main.instance.height),
            new Vector2(Futile.screen.width, Main.instance.height),
            new Vector2(Futile.screen.width, 0.0f)
        };   
        WTPolygonSprite blackFill = new WTPolygonSprite(new WTPolygonData(verts));
        blackFill.color = Color.black;
        // The full-screen fill is fully transparent; the visible part is the black band.
        blackFill.alpha = 0.0f;
        _dialog.AddChild(blackFill);

        Vector2[] vertsDialog = new Vector2[]
        {
            new Vector2(0.0f, 0.0f),
            new Vector2(0.0f, Main.instance.height * kDialogHeight),
            new Vector2(Futile.screen.width, Main.instance.height * kDialogHeight),
            new Vector2(Futile.screen.width, 0.0f)
        }; 
        WTPolygonSprite outlineFill = new WTPolygonSprite(new WTPolygonData(vertsDialog));
        outlineFill.x = 0;
        outlineFill.y = Main.instance.halfHeight - Main.instance.height * kDialogHeight / 2.0f;
        outlineFill.color = Color.black;
        _dialog.AddChild(outlineFill);

        FLabel label = new FLabel(Main.instance.kFontName, TextManager.GetText("ALLOUT"));
        label.x = Futile.screen.halfWidth;
        label.y = Main.instance.halfHeight + Main.instance.height * kDialogHeight / 2.0f - label.textRect.height;
        label.scale = 0.75f;
        _dialog.AddChild(label);

        FLabel label2 = new FLabel(Main.instance.kFontName, TextManager.GetText("MOREBOOSTS"));
        label2.x = Futile.screen.halfWidth;
        label2.y = Main.instance.halfHeight;
        label2.scale = 0.6f;
        _dialog.AddChild(label2);

        FButton purchase = new FButton("BlankRectangleButton");
        purchase.x = Futile.screen.halfWidth - purchase.sprite.width;
        purchase.y = Main.instance.halfHeight - Main.instance.height * kDialogHeight / 2.0f + purchase.sprite.height * 2.0f;
        _dialog.AddChild(purchase);
        purchase.SignalRelease += HandleBuyMorePowerupsClick;

        // "Yes" is a literal, while the other answer comes from TextManager.
        FLabel purchaseLabel = new FLabel(Main.instance.kFontName, "Yes");
        purchaseLabel.scale = 0.8f;
        purchase.AddChild(purchaseLabel);

        FButton noPurchase = new FButton("BlankRectangleButton");
        noPurchase.x = Futile.screen.halfWidth + noPurchase.sprite.width;
        noPurchase.y = Main.instance.halfHeight - Main.instance.height * kDialogHeight / 2.0f + noPurchase.sprite.height * 2.0f;
        _dialog.AddChild(noPurchase);
        noPurchase.SignalRelease += HandleCancelBuyMoreClick;

        FLabel noPurchaseLabel = new FLabel(Main.instance.kFontName, TextManager.GetText("NO"));
        noPurchaseLabel.scale = 0.8f;
        noPurchase.AddChild(noPurchaseLabel);
    }

    /// <summary>
    /// Closes the prompt and goes to the store; the menu underneath stays open.
    /// </summary>
    private void HandleBuyMorePowerupsClick(FButton button)
    {
        this.RemoveChild(_dialog);
        _dialog = null;

        HandleStoreButtonClicked(button);
    }

    private void HandleCancelBuyMoreClick(FButton button)
    {
        this.RemoveChild(_dialog);
        _dialog = null;
    }

    /// <summary>
    /// Shows a confirmation band that slides down from above the page in 0.5 s, holds for 1.5 s and
    /// slides off below in 0.5 s before it is removed, about 2.5 s in all. It uses the same _dialog
    /// slot and overlay layout as the purchase prompt.
    /// </summary>
    public void SuccessfulTweet()
    {
        _dialog = new FContainer();
        _dialog.sortZ = 20.0f;
        this.AddChild(_dialog);

        FButton eatTouches = new FButton("PageIconUnselected");
        eatTouches.scale = 1000.0f;
        _dialog.AddChild(eatTouches);

        Vector2[] verts = new Vector2[]
        {
            new Vector2(0.0f, 0.0f),
            new Vector2(0.0f, Main.instance.height),
            new Vector2(Futile.screen.width, Main.instance.height),
            new Vector2(Futile.screen.width, 0.0f)
        };   
        WTPolygonSprite blackFill = new WTPolygonSprite(new WTPolygonData(verts));
        blackFill.color = Color.black;
        blackFill.alpha = 0.0f;
        _dialog.AddChild(blackFill);

        Vector2[] vertsDialog = new Vector2[]
        {
            new Vector2(0.0f, 0.0f),
            new Vector2(0.0f, Main.instance.height * kDialogHeight),
            new Vector2(Futile.screen.width, Main.instance.height * kDialogHeight),
            new Vector2(Futile.screen.width, 0.0f)
        }; 
        WTPolygonSprite outlineFill = new WTPolygonSprite(new WTPolygonData(vertsDialog));
        outlineFill.x = 0;
        outlineFill.y = Main.instance.halfHeight - Main.instance.height * kDialogHeight / 2.0f;
        outlineFill.color = Color.black;
        _dialog.AddChild(outlineFill);

        FLabel label = new FLabel(Main.instance.kFontName, TextManager.GetText("TWEETED"));
        label.x = Futile.screen.halfWidth;
        label.y = Main.instance.halfHeight;
        label.scale = 0.8f;
        _dialog.AddChild(label);

        _dialog.y = Main.instance.height;

        Go.to(_dialog, 0.5f, new TweenConfig ().floatProp ("y", 0.0f).onComplete(ShowTweetDialogCallback));
    }

    private void ShowTweetDialogCallback(AbstractTween tween)
    {
        // Rotation is tweened to 0 only as a 1.5-s hold before the band slides away.
        Go.to(_dialog, 1.5f, new TweenConfig().floatProp("rotation", 0.0f).onComplete(DelayTweetDialogCallback));
    }

    private void DelayTweetDialogCallback(AbstractTween tween)
    {
        Go.to(_dialog, 0.5f, new TweenConfig ().floatProp ("y", Main.instance.height * -1.0f).onComplete(HideTweetDialogCallback));
    }

    private void HideTweetDialogCallback(AbstractTween tween)
    {
        this.RemoveChild(_dialog);
        _dialog = null;
    }
}
