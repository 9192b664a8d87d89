using System;
using UnityEngine;
using System.Linq;

public class StorePage : Page
{
	FLabel _storeButton1Price;
	FContainer _dialog;
	int _selectedPowerup;
	FLabel _storeButton2Count;
	FLabel _storeButton3Count;

	public StorePage() {
		ListenForUpdate(HandleUpdate);
		ListenForResize(HandleResize);
	}

	static float kDialogHeight = 0.48f;

	static string GetProductTitle(PurchasableItem item) {
		string returnTitle = item.localizedTitle;
		if (item.localizedTitle.Contains("(")) {
			string[] chunks = item.localizedTitle.Split(new char[]{'('}, StringSplitOptions.RemoveEmptyEntries);
			if (chunks.Length > 0) returnTitle = chunks[0].TrimEnd();
		}
		return (returnTitle);
	}

	public override void Start()
	{
		FButton backButton = new FButton("BackButton");
		this.AddChild(backButton);
		backButton.x = backButton.sprite.width / 2f + Futile.screen.halfWidth * 0.02f;
		backButton.y = backButton.sprite.height / 2f + Main.instance.halfHeight * 0.02f;
		backButton.SignalRelease += HandleBackButtonSignalRelease;

		if (Unibiller.Initialised) {
			PurchasableItem doublerCoins = Unibiller.GetPurchasableItemById("com.weltania.flappytwirliebirds.coindoubler");

			//DOUBLE COINS
			FButton storeButton1 = new FButton("StoreButton1");
			float buttonDownHeight = storeButton1.sprite.height + Main.instance.height * 0.01f;
			float buttonHeight = Main.instance.halfHeight + buttonDownHeight * 1.5f;
			AddChild(storeButton1);
			storeButton1.x = Futile.screen.halfWidth;
			storeButton1.y = buttonHeight;
			storeButton1.SignalRelease += HandleStoreButton1Clicked;

			FSprite doubleCoinSprite = new FSprite("DoubleCoin");
			storeButton1.AddChild(doubleCoinSprite);
			doubleCoinSprite.x -= storeButton1.sprite.width / 2f - doubleCoinSprite.width / 2f - Futile.screen.width * 0.02f;

			string doublerCoinsTitle = GetProductTitle(doublerCoins);
			FLabel storeButton1NameLabel = new FLabel(Main.instance.kFontName, doublerCoinsTitle);
			storeButton1.AddChild(storeButton1NameLabel);
			storeButton1NameLabel.alignment = FLabelAlignment.Left;
			storeButton1NameLabel.x -= storeButton1.sprite.width * 0.3f;
			storeButton1NameLabel.y = storeButton1.sprite.height * 0.1f;
			storeButton1NameLabel.scale = 0.8f;

			FLabel storeButton1DescriptionLabel = new FLabel(Main.instance.kFontName, doublerCoins.localizedDescription);
			storeButton1.AddChild(storeButton1DescriptionLabel);
			storeButton1DescriptionLabel.alignment = FLabelAlignment.Left;
			storeButton1DescriptionLabel.x -= storeButton1.sprite.width * 0.3f;
			storeButton1DescriptionLabel.y -= storeButton1.sprite.height * 0.1f;
			storeButton1DescriptionLabel.scale = 0.5f;

			//fix up the price of the double coins if already purchased
			string storeButton1PriceString = string.IsNullOrEmpty(doublerCoins.localizedPriceString) ?
				"N/A" : doublerCoins.localizedPriceString;
			if (PlayerPrefs.GetInt("CoinDoubler") == 1) {
				storeButton1PriceString = TextManager.GetText("ACTIVE");
			}
			_storeButton1Price = new FLabel(Main.instance.kFontName, storeButton1PriceString);
			storeButton1.AddChild(_storeButton1Price);
			_storeButton1Price.x = storeButton1.sprite.width / 2f * -1 + storeButton1.sprite.width * 0.865f;
			_storeButton1Price.scale = 0.8f;

			//INVISIBLE POWERUP
			buttonHeight = Main.instance.halfHeight + buttonDownHeight * 0.5f;
			FButton storeButton2 = new FButton("StoreButton2");
			this.AddChild(storeButton2);
			storeButton2.x = Futile.screen.halfWidth;
			storeButton2.y = buttonHeight;
			storeButton2.SignalRelease += HandleStoreButton2Clicked;

			FSprite invisibleSprite = new FSprite("PowerupInvisible");
			storeButton2.AddChild(invisibleSprite);
			invisibleSprite.x -= storeButton2.sprite.width / 2f - invisibleSprite.width / 2f - Futile.screen.width * 0.02f;

			FLabel invisibleNameLabel = new FLabel(Main.instance.kFontName, TextManager.GetText("INVISIBLEBOOST"));
			storeButton2.AddChild(invisibleNameLabel);
			invisibleNameLabel.alignment = FLabelAlignment.Left;
			invisibleNameLabel.x -= storeButton2.sprite.width * 0.3f;
			invisibleNameLabel.y = storeButton2.sprite.height * 0.1f;
			invisibleNameLabel.scale = 0.8f;

			FLabel invisibleDescriptionLabel = new FLabel(Main.instance.kFontName, TextManager.GetText("INVISIBLEBOOSTDESCRIPTION"));
			storeButton2.AddChild(invisibleDescriptionLabel);
			invisibleDescriptionLabel.alignment = FLabelAlignment.Left;
			invisibleDescriptionLabel.x -= storeButton2.sprite.width * 0.3f;
			invisibleDescriptionLabel.y -= storeButton2.sprite.height * 0.115f;
			invisibleDescriptionLabel.scale = 0.5f;

			//Number of invisible powerpus
			_storeButton2Count = new FLabel(Main.instance.kFontName, string.Format("{0}: {1}",TextManager.GetText("YOUHAVE"), PlayerPrefs.GetInt("InvisiblePowerups")));
			storeButton2.AddChild(_storeButton2Count);
			_storeButton2Count.alignment = FLabelAlignment.Left;
			_storeButton2Count.x -= storeButton2.sprite.width * 0.3f;
			_storeButton2Count.y -= storeButton2.sprite.height * 0.285f;
			_storeButton2Count.scale = 0.5f;

			FSprite invisibleCostSprite = new FSprite("StatCoin");
			storeButton2.AddChild(invisibleCostSprite);
			invisibleCostSprite.x = storeButton2.sprite.width / 2f - invisibleCostSprite.width / 2f - Futile.screen.width * 0.02f;

			FLabel invisibleCostLabel = new FLabel(Main.instance.kFontName, "1200");
			storeButton2.AddChild(invisibleCostLabel);
			invisibleCostLabel.alignment = FLabelAlignment.Left;
			invisibleCostLabel.x -= storeButton2.sprite.width * 0.3f;
			invisibleCostLabel.x = invisibleCostSprite.x - Futile.screen.width * 0.02f - invisibleCostLabel.textRect.width;
			invisibleCostLabel.scale = 0.8f;

			//REVIVE POWERUP
			buttonHeight = Main.instance.halfHeight - buttonDownHeight * 0.5f;
			FButton storeButton3 = new FButton("StoreButton2");
			this.AddChild(storeButton3);
			storeButton3.x = Futile.screen.halfWidth;
			storeButton3.y = buttonHeight;
			storeButton3.SignalRelease += HandleStoreButton3Clicked;

			FSprite reviveSprite = new FSprite("PowerupTiny");
			storeButton3.AddChild(reviveSprite);
			reviveSprite.x -= storeButton3.sprite.width / 2f - reviveSprite.width / 2f - Futile.screen.width * 0.02f;

			FLabel reviveNameLabel = new FLabel(Main.instance.kFontName, TextManager.GetText("REVIVE"));
			storeButton3.AddChild(reviveNameLabel);
			reviveNameLabel.alignment = FLabelAlignment.Left;
			reviveNameLabel.x -= storeButton3.sprite.width * 0.3f;
			reviveNameLabel.y = storeButton3.sprite.height * 0.1f;
			reviveNameLabel.scale = 0.8f;

			FLabel reviveDescriptionLabel = new FLabel(Main.instance.kFontName, TextManager.GetText("REVIVEDESCRIPTION"));
			storeButton3.AddChild(reviveDescriptionLabel);
			reviveDescriptionLabel.alignment = FLabelAlignment.Left;
			reviveDescriptionLabel.x -= storeButton3.sprite.width * 0.3f;
			reviveDescriptionLabel.y -= storeButton3.sprite.height * 0.115f;
			reviveDescriptionLabel.scale = 0.5f;

			//Number of revive powerups
			_storeButton3Count = new FLabel(Main.instance.kFontName, string.Format("{0}: {1}",TextManager.GetText("YOUHAVE"), PlayerPrefs.GetInt("RevivePowerups")));
			storeButton3.AddChild(_storeButton3Count);
			_storeButton3Count.alignment = FLabelAlignment.Left;
			_storeButton3Count.x -= storeButton3.sprite.width * 0.3f;
			_storeButton3Count.y -= storeButton3.sprite.height * 0.285f;
			_storeButton3Count.scale = 0.5f;

			FSprite reviveCostSprite = new FSprite("StatCoin");
			storeButton3.AddChild(reviveCostSprite);
			reviveCostSprite.x = storeButton3.sprite.width / 2f - reviveCostSprite.width / 2f - Futile.screen.width * 0.02f;

			FLabel reviveCostLabel = new FLabel(Main.instance.kFontName, "2400");
			storeButton3.AddChild(reviveCostLabel);
			reviveCostLabel.alignment = FLabelAlignment.Left;
			reviveCostLabel.x -= storeButton2.sprite.width * 0.3f;
			reviveCostLabel.x = reviveCostSprite.x - Futile.screen.width * 0.02f - reviveCostLabel.textRect.width;
			reviveCostLabel.scale = 0.8f;

			//RESTORE PURCHASES
			buttonHeight = Main.instance.halfHeight - buttonDownHeight * 1.5f;
			FButton storeButton5 = new FButton("StoreButton3");
			this.AddChild(storeButton5);
			storeButton5.x = Futile.screen.halfWidth;
			storeButton5.y = buttonHeight;
			storeButton5.SignalRelease += HandleStoreButton5Clicked;

			FSprite restoreSprite = new FSprite("DoubleCoin");
			storeButton5.AddChild(restoreSprite);
			restoreSprite.x -= storeButton5.sprite.width / 2f - restoreSprite.width / 2f - Futile.screen.width * 0.02f;

			FLabel restoreButtonNameLabel = new FLabel(Main.instance.kFontName, TextManager.GetText("RESTOREPURCHASES"));
			storeButton5.AddChild(restoreButtonNameLabel);
			restoreButtonNameLabel.alignment = FLabelAlignment.Left;
			restoreButtonNameLabel.x -= storeButton5.sprite.width * 0.3f;
			restoreButtonNameLabel.y = storeButton5.sprite.height * 0.1f;
			restoreButtonNameLabel.scale = 0.8f;

			FLabel restoreDescriptionLabel = new FLabel(Main.instance.kFontName, TextManager.GetText("RESTOREPURCHASESDESCRIPTION"));
			storeButton5.AddChild(restoreDescriptionLabel);
			restoreDescriptionLabel.alignment = FLabelAlignment.Left;
			restoreDescriptionLabel.x -= storeButton5.sprite.width * 0.3f;
			restoreDescriptionLabel.y -= storeButton5.sprite.height * 0.1f;
			restoreDescriptionLabel.scale = 0.5f;

			//Add restore purchase icon
			FSprite restoreIcon = new FSprite("RestartButton");
			storeButton5.AddChild(restoreIcon);
			restoreIcon.x = storeButton5.sprite.width / 2f * -1 + storeButton5.sprite.width * 0.865f;

			//BUY MORE COINS
			FButton buyMoreCoin = new FButton("BlankRectangleButton");
			buyMoreCoin.x = storeButton1.x + storeButton1.sprite.width / 2 - buyMoreCoin.sprite.width / 2;
			buyMoreCoin.y = storeButton1.y + storeButton1.sprite.height / 2f + buyMoreCoin.sprite.height / 2f + Main.instance.height * 0.01f;
			this.AddChild(buyMoreCoin);
			buyMoreCoin.SignalRelease +=HandleBuyMoreCoinButton;

			FLabel coinsLabel = new FLabel(Main.instance.kFontName, TextManager.GetText("BUYCOINS"));
			coinsLabel.scale = 0.8f;
			buyMoreCoin.AddChild(coinsLabel);
		}
	}

	void HandleonTransactionsRestored (bool obj)
	{
		//We dont do anythign here because we have coin doubler already restored seperately
	}

	void HandleStoreButton1Clicked (FButton button)
	{
		if (PlayerPrefs.GetInt("CoinDoubler") != 1) {
			Unibiller.initiatePurchase("com.weltania.flappytwirliebirds.coindoubler");
		}
	}

	public void StorePageCoinDoublerPurchasedCallback(string response)
	{
		CoinDoublerPurchased();
	}

	void PromptBuyMoreCoins(int itemCost) {
		_dialog = new FContainer();
		_dialog.sortZ = 20;
		this.AddChild(_dialog);

		FButton clickToCloseDialogArea = new FButton("PageIconUnselected");
		clickToCloseDialogArea.scale = 1000;
		_dialog.AddChild(clickToCloseDialogArea);

		Vector2[] clickSprite1Vertices = new Vector2[] {
			new Vector2(0,0),
			new Vector2(0,Main.instance.height),
			new Vector2(Futile.screen.width, Main.instance.height),
			new Vector2(Futile.screen.width,0)
		};
		WTPolygonData clickPoly1Data = new WTPolygonData(clickSprite1Vertices);
		WTPolygonSprite clickSprite1 = new WTPolygonSprite(clickPoly1Data);
		clickSprite1.color = Color.black;
		clickSprite1.alpha = 0.59f;
		_dialog.AddChild(clickSprite1);

		Vector2[] clickSprite2Vertices = new Vector2[] {
			new Vector2(0,0),
			new Vector2(0,Main.instance.height * kDialogHeight),
			new Vector2(Futile.screen.width, Main.instance.height * kDialogHeight),
			new Vector2(Futile.screen.width,0)
		};
		WTPolygonData clickPoly2Data = new WTPolygonData(clickSprite2Vertices);
		WTPolygonSprite clickSprite2 = new WTPolygonSprite(clickPoly2Data);
		clickSprite2.x = 0;
		clickSprite2.y = Main.instance.halfHeight - Main.instance.height * kDialogHeight / 2f;
		clickSprite2.color = Color.black;
		_dialog.AddChild(clickSprite2);

		FLabel notice = new FLabel(Main.instance.kFontName, TextManager.GetText("NOTENOUGHCOINS"));
		notice.x = Futile.screen.halfWidth;
		notice.y = Main.instance.halfHeight + Main.instance.height * kDialogHeight / 2f - notice.textRect.height;
		notice.scale = 0.75f;
		_dialog.AddChild(notice);

		//Calculate the real price of purchase upgrade
		string costString = string.Empty;
		PurchasableItem coinItem = Unibiller.GetPurchasableItemById("com.weltania.flappytwirliebirds.coin1");
		costString = coinItem.localizedPriceString;

		//Subtract what we already have and find diff
		int coinAmount = PlayerPrefs.GetInt("Coins");
		int coinsNeeded = itemCost - coinAmount;

		FLabel notice2 = new FLabel(Main.instance.kFontName, string.Format("{0}.\nBuy 2400 coins for {2}?", TextManager.GetText("BUYMORECOINS"), coinsNeeded, costString));
		notice2.x = Futile.screen.halfWidth;
		notice2.y = Main.instance.halfHeight;
		notice2.scale = 0.6f;
		_dialog.AddChild(notice2);

		//Buy Coin button
		FButton buyMoreCoinButton = new FButton("BlankRectangleButton");
		buyMoreCoinButton.x = Futile.screen.halfWidth - buyMoreCoinButton.sprite.width;
		buyMoreCoinButton.y = Main.instance.halfHeight - Main.instance.height * kDialogHeight / 2f + buyMoreCoinButton.sprite.height * 2f;
		_dialog.AddChild(buyMoreCoinButton);
		buyMoreCoinButton.SignalRelease += HandleBuyMoreCoinsButtonClick;

		FLabel buyMoreCoinLabel = new FLabel(Main.instance.kFontName, TextManager.GetText("BUY"));
		buyMoreCoinLabel.scale = 0.8f;
		buyMoreCoinButton.AddChild(buyMoreCoinLabel);

		//Cancel button
		FButton cancelMoreCoinButton = new FButton("BlankRectangleButton");
		cancelMoreCoinButton.x = Futile.screen.halfWidth + cancelMoreCoinButton.sprite.width;
		cancelMoreCoinButton.y = Main.instance.halfHeight - Main.instance.height * kDialogHeight / 2f + cancelMoreCoinButton.sprite.height * 2f;
		_dialog.AddChild(cancelMoreCoinButton);
		cancelMoreCoinButton.SignalRelease += HandleCancelBuyMoreCoinsButtonClick;

		FLabel cancelMoreCoinLabel = new FLabel(Main.instance.kFontName, TextManager.GetText("CANCEL"));
		cancelMoreCoinLabel.scale = 0.8f;
		cancelMoreCoinButton.AddChild(cancelMoreCoinLabel);
	}

	void HandleCancelBuyMoreCoinsButtonClick (FButton button)
	{
		this.RemoveChild(_dialog);
		_dialog = null;
	}

	void HandleBuyMoreCoinsButtonClick (FButton button)
	{
		this.RemoveChild(_dialog);
		_dialog = null;
		Unibiller.initiatePurchase("com.weltania.flappytwirliebirds.coin1");
	}

	public void StorePageCoin1PurchasedCallback(string response)
	{
		CoinsPurchased();
	}

	void HandleStoreButton2Clicked (FButton button)
	{
		int playerCoins = PlayerPrefs.GetInt("Coins");
		if (playerCoins >= 1200) {
			playerCoins -= 1200;
			PlayerPrefs.SetInt("Coins", playerCoins);
			int powerupCount = PlayerPrefs.GetInt("InvisiblePowerups");
			powerupCount += 1;
			PlayerPrefs.SetInt("InvisiblePowerups", powerupCount);
			PlayerPrefs.Save();
			_storeButton2Count.text = string.Format("{0}: {1}", TextManager.GetText("YOUHAVE"), powerupCount);
			Main.instance.UpdateStats();
		} else {
			_selectedPowerup = 1;
			PromptBuyMoreCoins(1200);
		}
	}

	void HandleStoreButton3Clicked (FButton button)
	{
        int playerCoins = PlayerPrefs.GetInt("Coins");
		if (playerCoins >= 2400) {
			playerCoins -= 2400;
			PlayerPrefs.SetInt("Coins", playerCoins);
			int powerupCount = PlayerPrefs.GetInt("RevivePowerups");
			powerupCount += 1;
			PlayerPrefs.SetInt("RevivePowerups", powerupCount);
			PlayerPrefs.Save();
			_storeButton3Count.text = string.Format("{0}: {1}",TextManager.GetText("YOUHAVE"), powerupCount);
			Main.instance.UpdateStats();
		} else {
			_selectedPowerup = 2;
			PromptBuyMoreCoins(2400);
		}
	}

	void HandleStoreButton5Clicked (FButton button)
	{
		Unibiller.restoreTransactions();
	}

	void HandleBuyMoreCoinButton(FButton button)
	{
		Unibiller.onPurchaseComplete -= HandleonPurchaseComplete;
		Unibiller.onTransactionsRestored -= HandleonTransactionsRestored;
		Main.instance.GoToPage(PageType.CoinStorePage);
	}

	void HandleBackButtonSignalRelease(FButton button)
	{
		//Remove purchase listeners
		Unibiller.onPurchaseComplete -= HandleonPurchaseComplete;
		Unibiller.onTransactionsRestored -= HandleonTransactionsRestored;
		Main.instance.PopPage();
	}

	protected void HandleResize (bool wasOrientationChange)
	{
	}

	protected void HandleUpdate ()
	{
	}

	void CoinDoublerPurchased()
	{
		//Indicate coin doubles are active
		PlayerPrefs.SetInt("CoinDoubler", 1);
		PlayerPrefs.Save();

		//And also change the price label to ACTIVE
		_storeButton1Price.text = TextManager.GetText("ACTIVE");
	}

	void CoinsPurchased()
	{
		int coins = PlayerPrefs.GetInt("Coins");
		coins += 2400;
		PlayerPrefs.SetInt("Coins", coins);
		PlayerPrefs.Save();
		Main.instance.UpdateStats();

		if (_selectedPowerup > 0) {
			switch (_selectedPowerup) {
			case 1:
				HandleStoreButton2Clicked(null);
				break;
			case 2:
				HandleStoreButton3Clicked(null);
				break;
			}
		}
	}

	void HandleonPurchaseComplete (PurchasableItem obj)
	{
		switch (obj.Id) {
			//Coin Doubler
		case "com.weltania.flappytwirliebirds.coindoubler":
			CoinDoublerPurchased();
			break;
		case "com.weltania.flappytwirliebirds.coin1":
			CoinsPurchased();
			break;
		}
	}

	public override void OnEnter ()
	{
		//Add Purchase listeners
			Unibiller.onPurchaseComplete += HandleonPurchaseComplete;
			Unibiller.onTransactionsRestored += HandleonTransactionsRestored;

			if (PlayerPrefs.GetInt("CoinDoubler") == 1) {
				_storeButton1Price.text = TextManager.GetText("ACTIVE");
			}
	}
}

public class Section : FContainer
{
	int _index;

	public Section (int index)
	{
		_index = index;
	}

	public int Index {
		get {
			return _index;
		}
	}

	public float Width {
		get;
		set;
	}
}

public class Twirliebird : Character
{
	public Twirliebird(string name, CharacterState state, Vector2 velocity) : base(name, state, velocity)
	{

	}
}

internal class EmptyType
{
	public EmptyType()
	{
	}
}

public enum CharacterState
{
	CharacterStateNone,
	CharacterStateUp,
	CharacterStateDown,
	CharacterStateDeath
}

/// <summary>
/// An enum for the four valid label alignments
/// </summary>
public enum FLabelAlignment
{
	Center,
	Left,
	Right,
	Custom
}

public struct FLetterQuadLine
{
	//The bounds of all the letters on this line
	public Rect bounds;
	
	//The number of letters on this line
	public int letterCount;
	
	//An array of all the letter's quads
	public FLetterQuad[] quads;
	
}

/// <summary>
/// An interface for objects which wish to respond to multi-touch
/// 
/// NOTE: this is in full preview, and the interface may change before release
/// </summary>
public interface FMultiTouchableInterface
{	
	/// <summary>
	/// A callback for when touches have occurred.
	/// This callback will fire every frame if the touches have not moved,
	/// but is not guaranteed to be called every frame (though the frequency should be really high)
	/// </summary>
	/// <param name="touches">The list of touches the user is dealing with</param>
	/*	The FTouch struct contains all the information Unity's Touch struct
	 *  does, with an added field for deltaTime (the time since the last touch event)
	 */
	void HandleMultiTouch(FTouch[] touches);
}

/// <summary>
/// An interface for objects which wish to update themselves in the renderlayer bufferpass
/// </summary>
public interface FRenderableLayerInterface
{
	/// <summary>
	/// The method that will be called on an FRenderableInterface object right before its RenderLayers are redrawn.
	/// Use this method to cache any properties you want to access in LateUpdate
	/// </summary>
	/// <param name="depth">The depth of this object in it's container, which could differ from the depth when the Update was originally called.</param>
	void Update(int depth);
}

public struct FStageTransform
{
	public Vector3 position;
	
	public Quaternion rotation;
	
	public Vector3 localScale;
}

/// <summary>
/// An interface for objects which wish to respond to input from the user
/// </summary>
public interface FSingleTouchableInterface
{
	int touchPriority
	{
		get;
	}

	/// <summary>
	/// A callback for when a FTouch began
	/// </summary>
	/// <param name="touch">The touch which generated this event</param>	
    /// <returns>whether the object has handled the event, in which case no additional objects will receive this event</returns>
	bool HandleSingleTouchBegan (FTouch touch);
	
	/// <summary>
	/// A callback for when an FTouch moves.
	/// Only fires if HandleSingleTouchBegan has returned true for this object
	/// </summary>
	/// <param name="touch">The touch which generated this event</param>
	void HandleSingleTouchMoved (FTouch touch);
	
	/// <summary>
	/// A callback for when an FTouch ends by lifting the finger.
	/// Only fires if HandleSingleTouchBegan has returned true for this object
	/// </summary>
	/// <param name="touch">The touch which generated this event</param>
	void HandleSingleTouchEnded (FTouch touch);
	
	/// <summary>
	/// Called when an FTouch got cancelled by the system, such as when an alert drops down.
	/// Only fires for the following objects when one of these has returned true for HandleSingleTouchBegan(touch):
	/// FButtons will get called if ANY touches get cancelled, not just if their own touch is canelled.
	///   FButtons do this so they release anything they're holding onto, since a cancelled touch will never get its own Ended callback fired.
	/// </summary>
	/// <param name="touch">The touch which generated this event</param>
	void HandleSingleTouchCanceled (FTouch touch);
}

public struct FTouch
{
	public int fingerId;
	public Vector2 position;
	public Vector2 deltaPosition;
	public float deltaTime;
	public int tapCount;
	public TouchPhase phase;
}

/// <summary>
/// The various pages that the main controller can load
///
/// MainPage: The first page the user ever sees on the app
///	GamePage: The page containing all the actual game-related stuff
///	InfoPage: The relatively uninteresting but required-by-Apple information page
/// </summary>
public enum PageType
{
	None,
	MainPage,
	GamePage,
	InfoPage,
	StorePage,
	CharacterPage,
	CoinStorePage
}
