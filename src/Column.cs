/*
 * One column of the level, built once and reused. It owns two small coins and one large coin, a
 * ground background, six ground sprites and an obstacle made of two stacks of segments with a gap
 * between them. The constructor builds everything hidden and records the obstacle's two collision
 * rectangles, and can add translucent red polygons to show them. Reset hides and rewinds
 * everything, then shows either the obstacle at a random height or one random ground fill.
 * SetGroundLeftGap, SetGroundRightGap and ShowCoins then adjust that layout, and GetWidth reports
 * the width of the current ground piece.
 */
using System;
using UnityEngine;

public class Column : FContainer
{
	public enum CoinType
	{
		None,
		Single,
		Double,
		Large,
		SingleRight,
		DoubleRightOnly,
		DoubleLeftOnly
	};
	
    /// <summary>
    /// Indices 0–3 are fill pieces, 4 is the left end cap and 5 the right end cap. The name array
    /// in the constructor must keep this order.
    /// </summary>
    private static int kGroundPieces = 6;
    
    /// <summary>
    /// Indices 0 and 1 are small coins worth 1; index 2 is the large coin worth 5, shown at half
    /// scale.
    /// </summary>
    private Coin[] _coins = new Coin[3];
    private FSprite[] _groundPieces = new FSprite[kGroundPieces];
    private Obstical _obstical;

    private int _currentGroundPieceIndex;
    
    public Obstical Obstical{
        get{ 
            return _obstical; 
        }
    }
    
    public Coin[] Coins{
        get{ 
            return _coins;
        }
    }
    
    public float GetPieceHeight()
    {
        return _groundPieceBackground.height;
    }
    
    private FSprite _groundPieceBackground;
    private bool _showCollissionBodies;

	private float _gapFactor;
    
    public Column(bool showCollissionBodies, float gapFactor)
    {
		_gapFactor = gapFactor;
        // Z sorting layers the children: background 0, ground 1, obstacle 2, debug shapes 3,
        // coins 10.
        shouldSortByZ = true;
        
        _showCollissionBodies = showCollissionBodies;
        
        _currentGroundPieceIndex = 0;
        
        for (int i = 0; i < 2; i++)
        {
           _coins[i] = new Coin("Coin", 1);
           _coins[i].isVisible = false;
           _coins[i].sortZ = 10;
           AddChild(_coins[i]);
        }

		// Large
        _coins[2] = new Coin("LargeCoin", 5);
        _coins[2].isVisible = false;
        _coins[2].scale = .5f;
        _coins[2].sortZ = 10;
        AddChild(_coins[2]);
		
        _groundPieceBackground = new FSprite("GroundCapBackground");
        _groundPieceBackground.sortZ = 0;
        AddChild(_groundPieceBackground);

        string[] groundPieceNameArray = new string[] { "Ground_01", "Ground_02", "Ground_03", "Ground_04", "GroundLeftEndCap_01", "GroundRightEndCap_01"};
        for (int i = 0; i < kGroundPieces; i++)
        {
            _groundPieces[i] = new FSprite(groundPieceNameArray[i]);
            _groundPieces[i].sortZ = 1;
            _groundPieces[i].isVisible = false;
            AddChild(_groundPieces[i]);
        }
        
        _obstical = new Obstical();
        _obstical.sortZ = 2;
        _obstical.isVisible = false;
        AddChild(_obstical);
        
        FSprite obstic = new FSprite("Obstical_Middle");
        // Enough segments per stack to cover the screen height, plus one. A height of 640 with
        // 100-unit segments gives 7.
        int count = (int)(Main.instance.height / obstic.height) + 1;
        // Each stack starts gapFactor segment heights from the obstacle's centre. With gapFactor
        // 1.5 and height 100, the first cap sits at y = 150 and the opposite cap at −150.
        float y = obstic.height * _gapFactor;
        
        UnityEngine.Rect topRect = new UnityEngine.Rect();
        
        // Uses the obstacle's x and y at this moment. Later moves of the obstacle do not update
        // the stored rectangles.
        topRect.x = _obstical.x - obstic.width / 2.0f;
        topRect.y = _obstical.y + y - obstic.height / 2.0f;
        topRect.width = obstic.width;
        topRect.height = obstic.height * count;
        
        for (int i = 0; i < count; i++)
        {
            string name = "Obstical_Middle";
            
            if (i == 0)
                name = "Obstical_BottomCap";
            
            obstic = new FSprite(name);
            obstic.y = y;
            _obstical.AddChild(obstic);
            // Each segment sits one of its own heights above the previous one, so the stack grows
            // upward from the cap.
            y += obstic.height;
        }
        
        // obstic now holds the last segment created, and its height sizes the downward stack.
        y = obstic.height * _gapFactor * -1;
        
        UnityEngine.Rect bottomRect = new UnityEngine.Rect();
        bottomRect.x = _obstical.x - obstic.width / 2.0f;
        // The rectangle's upper edge is the first downward cap's upper edge, −gap + h/2, and it
        // extends count heights below that.
        bottomRect.y = _obstical.y + y - obstic.height * count;
        bottomRect.width = obstic.width;
        bottomRect.height = obstic.height * count + obstic.height / 2.0f;
        
        for (int i = 0; i < count; i++)
        {
            string name = "Obstical_Middle";
            if (i == 0)
                name = "Obstical_TopCap";
            
            obstic = new FSprite(name);
            obstic.y = y;
            _obstical.AddChild(obstic);
            y -= obstic.height;
        }
        
        // The upward stack's rectangle is stored as TopRect and the downward one as BottomRect.
        _obstical.TopRect = topRect;
        _obstical.BottomRect = bottomRect;
        
        if (_showCollissionBodies)
        {
			// Corners run bottom-left, top-left, top-right, bottom-right around the rectangle.
			// WTPolygonData triangulates them when constructed.
			Vector2[] points = new Vector2[4];
			points[0] = new Vector2(topRect.x, topRect.y);
			points[1] = new Vector2(topRect.x, topRect.y + topRect.height);
			points[2] = new Vector2(topRect.x + topRect.width, topRect.y + topRect.height);
			points[3] = new Vector2(topRect.x + topRect.width, topRect.y);
			WTPolygonData data = new WTPolygonData(points);
			_obstical.TopCollision = new WTPolygonSprite(data);
			_obstical.TopCollision.color = Color.red;
            _obstical.TopCollision.alpha = .59f;
            _obstical.TopCollision.sortZ = 3;
            AddChild(_obstical.TopCollision);
			
			Vector2[] points2 = new Vector2[4];
			points2[0] = new Vector2(bottomRect.x, bottomRect.y);
			points2[1] = new Vector2(bottomRect.x, bottomRect.y + bottomRect.height);
			points2[2] = new Vector2(bottomRect.x + bottomRect.width, bottomRect.y + bottomRect.height);
			points2[3] = new Vector2(bottomRect.x + bottomRect.width, bottomRect.y);
			WTPolygonData data2 = new WTPolygonData(points2);
			_obstical.BottomCollision = new WTPolygonSprite(data2);
			_obstical.BottomCollision.color = Color.red;
            _obstical.BottomCollision.alpha = .59f;
            _obstical.BottomCollision.sortZ = 3;
            AddChild(_obstical.BottomCollision);
        }
    }
    
    public void SetGroundLeftGap()
    {
        _groundPieceBackground.isVisible = true;
        // The current piece is hidden first so that only one ground piece is visible at a time.
        _groundPieces[_currentGroundPieceIndex].isVisible = false;
        _currentGroundPieceIndex = 4;
        _groundPieces[_currentGroundPieceIndex].isVisible = true;
    }
    
    public void SetGroundRightGap()
    {
        _groundPieceBackground.isVisible = true;
        _groundPieces[_currentGroundPieceIndex].isVisible = false;
        _currentGroundPieceIndex = 5;
        _groundPieces[_currentGroundPieceIndex].isVisible = true;
    }

	/// <summary>
	/// Double, DoubleLeftOnly and DoubleRightOnly shift x relative to its current value, so they
	/// rely on Reset having zeroed it. With a width of 30, Double puts coin 0 at −30 and coin 1 at
	/// +30. SingleRight instead sets an absolute x at the background's right half-width. None shows
	/// nothing.
	/// </summary>
	public void ShowCoins(CoinType coinType, float coinYPos)
	{
		switch (coinType) {
			case CoinType.Single:
				_coins[0].isVisible = true;
				_coins[0].y = coinYPos;
				_coins[0].Play();
				break;
			case CoinType.Double:
				_coins[0].isVisible = true;
				_coins[0].x -= _coins[0].width;
				_coins[0].y = coinYPos;
				_coins[0].Play();
				_coins[1].isVisible = true;
				_coins[1].x += _coins[1].width;
				_coins[1].y = coinYPos;
				_coins[1].Play();
				break;
			case CoinType.Large:
				_coins[2].isVisible = true;
				_coins[2].y = coinYPos;
				_coins[2].Play();
				break;
			case CoinType.SingleRight:
				_coins[0].isVisible = true;
				_coins[0].x = _groundPieceBackground.width / 2.0f;
				_coins[0].y = coinYPos;
				_coins[0].Play();
				break;
			case CoinType.DoubleLeftOnly:
				_coins[0].isVisible = true;
				_coins[0].x -= _coins[0].width;
				_coins[0].y = coinYPos;
				_coins[0].Play();
				break;
			case CoinType.DoubleRightOnly:
				_coins[1].isVisible = true;
				_coins[1].x += _coins[1].width;
				_coins[1].y = coinYPos;
				_coins[1].Play();
				break;
		}
	}
    
    /// <summary>
    /// Call Reset on each reuse before ShowCoins or the gap setters, because those build on the
    /// zeroed positions and hidden pieces it leaves.
    /// </summary>
    public void Reset(bool showObstical)
    {
        _groundPieceBackground.isVisible = false;
        
        _obstical.isVisible = false;
        _obstical.Collidable = true;
        _obstical.Passed = false;
        
        // The obstacle's previous tween is destroyed so that a reused column does not carry it
        // over.
        if (_obstical.Tween != null) {
            _obstical.Tween.destroy();
            _obstical.Tween = null;
        }
        
        if (_showCollissionBodies)
        {
            _obstical.TopCollision.isVisible = false;
            _obstical.BottomCollision.isVisible = false;
        }
        
        
        for (int i = 0; i < 3; i++)
        {
            _coins[i].Pause();
            _coins[i].isVisible = false;
            _coins[i].x = 0;
            _coins[i].y = 0;
        }
        
        for (int i = 0; i < kGroundPieces; i++)
        {
            _groundPieces[i].isVisible = false;
        }
        
        
        if (showObstical)
        {
            _obstical.isVisible = true;
            // The obstacle centre is random within two background heights of the bottom and of the
            // top. A height of 640 with 50-unit pieces gives a range of 100 to 540.
            _obstical.y = UnityEngine.Random.Range(_groundPieceBackground.height*2.0f, Main.instance.height - _groundPieceBackground.height*2.0f);
            _groundPieceBackground.isVisible = true;
            
            if (_showCollissionBodies)
            {
                _obstical.TopCollision.isVisible = true;
                _obstical.BottomCollision.isVisible = true;
            }
        }
        else
        {
            // The integer Random.Range excludes its maximum, so this picks 0–3: a fill piece,
            // never an end cap.
            _currentGroundPieceIndex = UnityEngine.Random.Range(0, kGroundPieces - 2);
            _groundPieces[_currentGroundPieceIndex].isVisible = true;
        }
    }
    
	public float GetWidth()
	{
		// Depends on the current index. After Reset with the obstacle shown, the index keeps its
		// previous value.
		return _groundPieces[_currentGroundPieceIndex].width;
	}
}
