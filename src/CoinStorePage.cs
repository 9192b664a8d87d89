/*
 * Builds an in-app store screen of five purchase buttons, four coin packs and one coin doubler,
 * and applies each completed purchase to values saved in PlayerPrefs. Start lays out the buttons
 * only when the store library reports it is initialised, and in that case subscribes to its
 * purchase-complete event. A button press starts a purchase by product id. The completion callback
 * routes the id to a method that either adds coins or records the doubler and relabels its price.
 * The back button removes that subscription and then pops the page.
 */
using System;
using UnityEngine;

public class CoinStorePage : Page {
    /// <summary>
    /// Registers the per-frame and resize callbacks, both of which have empty bodies further down.
    /// </summary>
    public CoinStorePage() {
        this.ListenForUpdate(HandleUpdate);
        this.ListenForResize(HandleResize);
    }

    /// <summary>
    /// Keeps only the text before the first '(' of the store title, with trailing spaces trimmed.
    /// For example, "2400 Coins (Game)" becomes "2400 Coins". A title with no '(' is returned
    /// unchanged. A title that starts with '(' keeps everything after it, so "(X) Pack" becomes "X)
    /// Pack". A title of just "(" gives no parts and is returned as is.
    /// </summary>
    private static string GetProductTitle(PurchasableItem item) {
        var name = item.localizedTitle;

        if ( item.localizedTitle.Contains("(")) {
            var parts = item.localizedTitle.Split(new[] { '(' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length > 0) {
                name = parts[0].TrimEnd();
            }
        }

        return name;
    }

    /// <summary>
    /// The back button is placed with its centre half a sprite in from the bottom-left corner plus
    /// 2% of the half screen size, so its edges sit slightly inside the screen.
    /// </summary>
    public override void Start() {
        var backbutton = new FButton("BackButton");
        this.AddChild(backbutton);
        backbutton.x = backbutton.sprite.width / 2f +  Futile.screen.halfWidth * 0.02f;
        backbutton.y = backbutton.sprite.height / 2f + Main.instance.halfHeight * 0.02f;
        backbutton.SignalRelease += HandleBackButtonSignalRelease;

        // The purchase handler is subscribed only in this branch, and _storeButton5Price is
        // assigned only here. As a result, CoinDoublerPurchased can only run after that label
        // exists. If the store is not initialised, the page shows just the back button.
        if (Unibiller.Initialised) {
            Unibiller.onPurchaseComplete += HandleonPurchaseComplete;

            var coin1Item = Unibiller.GetPurchasableItemById("com.weltania.flappytwirliebirds.coin1");

            var button1 = new FButton("StoreButton1");
            this.AddChild(button1);
            button1.x = Futile.screen.halfWidth;
            // The five buttons form a centred column one step apart, where a step is the button
            // height plus 1% of the screen height. With height 100 and screen height 1000 the step
            // is 110, so the buttons sit at halfHeight +220, +110, 0, -110 and -220 from top to
            // bottom.
            button1.y = Main.instance.halfHeight + (button1.sprite.height + Main.instance.height * 0.01f)*2f;
            button1.SignalRelease += HandleItem1ButtonPressed;


            var button1Sprite = new FSprite("DoubleCoin");
            button1.AddChild(button1Sprite);
            // Child positions are relative to the button centre. The icon moves left until its
            // left edge sits 2% of the screen width inside the button's left edge. For example,
            // with a 400 wide button, a 60 wide icon and a 1000 wide screen, x becomes -(200 - 30
            // - 20) = -150.
            button1Sprite.x -= (button1.sprite.width / 2f) - (button1Sprite.width / 2f) - Futile.screen.width * 0.02f;

            // Name and description labels are left-aligned at 30% of the button width left of
            // centre. The name is placed above the centre line and the description below it.
            var button1NameLabel = new FLabel(Main.instance.kFontName, GetProductTitle(coin1Item));
            button1.AddChild(button1NameLabel);
            button1NameLabel.alignment = FLabelAlignment.Left;
            button1NameLabel.x -= button1.sprite.width * 0.3f;
            button1NameLabel.y = button1.sprite.height * 0.1f;
            button1NameLabel.scale = 0.8f;

            var button1DescriptionLabel = new FLabel(Main.instance.kFontName, coin1Item.localizedDescription);
            button1.AddChild(button1DescriptionLabel);
            button1DescriptionLabel.alignment = FLabelAlignment.Left;
            button1DescriptionLabel.x -= button1.sprite.width * 0.3f;
            button1DescriptionLabel.y -= button1.sprite.height * 0.1f;
            button1DescriptionLabel.scale = 0.5f;

            // A null or empty localized price shows "N/A" instead of a blank label.
            var button1PriceLabel = new FLabel(Main.instance.kFontName, String.IsNullOrEmpty(coin1Item.localizedPriceString) ? "N/A" : coin1Item.localizedPriceString);
            button1.AddChild(button1PriceLabel);
            // The price label sits at -half width + 86.5% of the width, which is 0.365 of the
            // width right of centre. That is 146 for a 400 wide button.
            button1PriceLabel.x = ((button1.sprite.width / 2f) * -1) + (button1.sprite.width * 0.865f);
            button1PriceLabel.scale = 0.8f;

            var coin2Item = Unibiller.GetPurchasableItemById("com.weltania.flappytwirliebirds.coin2");

            var button2 = new FButton("StoreButton1");
            this.AddChild(button2);
            button2.x = Futile.screen.halfWidth;
            button2.y = Main.instance.halfHeight + button2.sprite.height + Main.instance.height*0.01f;
            button2.SignalRelease += HandleItem2ButtonPressed;

            var button2Sprite = new FSprite("DoubleCoin");
            button2.AddChild(button2Sprite);
            button2Sprite.x -= (button2.sprite.width / 2f) - (button2Sprite.width / 2f) - Futile.screen.width * 0.02f;
            
            var button2NameLabel = new FLabel(Main.instance.kFontName, GetProductTitle(coin2Item));
            button2.AddChild(button2NameLabel);
            button2NameLabel.alignment = FLabelAlignment.Left;
            button2NameLabel.x -= button2.sprite.width * 0.3f;
            button2NameLabel.y = button2.sprite.height * 0.1f;
            button2NameLabel.scale = 0.8f;

            var button2DescriptionLabel = new FLabel(Main.instance.kFontName, coin2Item.localizedDescription);
            button2.AddChild(button2DescriptionLabel);
            button2DescriptionLabel.alignment = FLabelAlignment.Left;
            button2DescriptionLabel.x -= button2.sprite.width * 0.3f;
            // Buttons 2 to 4 lower the description by 11.5% of the button height, while buttons 1
            // and 5 use 10%.
            button2DescriptionLabel.y -= button2.sprite.height * 0.115f;
            button2DescriptionLabel.scale = 0.5f;

            var button2PriceLabel = new FLabel(Main.instance.kFontName, String.IsNullOrEmpty(coin2Item.localizedPriceString) ? "N/A" : coin2Item.localizedPriceString);
            button2.AddChild(button2PriceLabel);
            button2PriceLabel.x = ((button2.sprite.width / 2f)*-1)+(button2.sprite.width * 0.865f);
            button2PriceLabel.scale = 0.8f;


            var coin3Item = Unibiller.GetPurchasableItemById("com.weltania.flappytwirliebirds.coin3");

            var button3 = new FButton("StoreButton1");
            this.AddChild(button3);
            button3.x = Futile.screen.halfWidth;
            button3.y = Main.instance.halfHeight;
            button3.SignalRelease += HandleItem3ButtonPressed;

            var button3Sprite = new FSprite("DoubleCoin");
            button3.AddChild(button3Sprite);
            button3Sprite.x -= (button3.sprite.width / 2f) - (button3Sprite.width / 2f) - Futile.screen.width * 0.02f;
            
            var button3NameLabel = new FLabel(Main.instance.kFontName, GetProductTitle(coin3Item));
            button3.AddChild(button3NameLabel);
            button3NameLabel.alignment = FLabelAlignment.Left;
            button3NameLabel.x -= button3.sprite.width * 0.3f;
            button3NameLabel.y = button3.sprite.height * 0.1f;
            button3NameLabel.scale = 0.8f;

            var button3DescriptionLabel = new FLabel(Main.instance.kFontName, coin3Item.localizedDescription);
            button3.AddChild(button3DescriptionLabel);
            button3DescriptionLabel.alignment = FLabelAlignment.Left;
            button3DescriptionLabel.x -= button3.sprite.width * 0.3f;
            button3DescriptionLabel.y -= button3.sprite.height * 0.115f;
            button3DescriptionLabel.scale = 0.5f;

            var button3PriceLabel = new FLabel(Main.instance.kFontName, String.IsNullOrEmpty(coin3Item.localizedPriceString) ? "N/A" : coin3Item.localizedPriceString);
            button3.AddChild(button3PriceLabel);
            button3PriceLabel.x = ((button3.sprite.width / 2f)*-1)+(button3.sprite.width * 0.865f);
            button3PriceLabel.scale = 0.8f;

            var coin4Item = Unibiller.GetPurchasableItemById("com.weltania.flappytwirliebirds.coin4");

            var button4 = new FButton("StoreButton1");
            this.AddChild(button4);
            button4.x = Futile.screen.halfWidth;
            button4.y = Main.instance.halfHeight-button4.sprite.height-Main.instance.height*0.01f;
            button4.SignalRelease += HandleItem4ButtonPressed;


            var button4Sprite = new FSprite("DoubleCoin");
            button4.AddChild(button4Sprite);
            button4Sprite.x -= (button4.sprite.width / 2f) - (button4Sprite.width / 2f) - Futile.screen.width * 0.02f;
            
            var button4NameLabel = new FLabel(Main.instance.kFontName, GetProductTitle(coin4Item));
            button4.AddChild(button4NameLabel);
            button4NameLabel.alignment = FLabelAlignment.Left;
            button4NameLabel.x -= button4.sprite.width * 0.3f;
            button4NameLabel.y = button4.sprite.height * 0.1f;
            button4NameLabel.scale = 0.8f;

            var button4DescriptionLabel = new FLabel(Main.instance.kFontName, coin4Item.localizedDescription);
            button4.AddChild(button4DescriptionLabel);
            button4DescriptionLabel.alignment = FLabelAlignment.Left;
            button4DescriptionLabel.x -= button4.sprite.width * 0.3f;
            button4DescriptionLabel.y -= button4.sprite.height * 0.115f;
            button4DescriptionLabel.scale = 0.5f;

            var button4PriceLabel = new FLabel(Main.instance.kFontName, String.IsNullOrEmpty(coin4Item.localizedPriceString) ? "N/A" : coin4Item.localizedPriceString);
            button4.AddChild(button4PriceLabel);
            button4PriceLabel.x = ((button4.sprite.width / 2f)*-1)+(button4.sprite.width * 0.865f);
            button4PriceLabel.scale = 0.8f;

            var coinDoublerItem = Unibiller.GetPurchasableItemById("com.weltania.flappytwirliebirds.coindoubler");

            var button5 = new FButton("StoreButton1");
            this.AddChild(button5);
            button5.x = Futile.screen.halfWidth;
            button5.y = Main.instance.halfHeight - (button5.sprite.height + Main.instance.height * 0.01f)*2f;
            button5.SignalRelease += HandleItem5ButtonPressed;

            var button5Sprite = new FSprite("DoubleCoin");
            button5.AddChild(button5Sprite);
            button5Sprite.x -= (button5.sprite.width / 2f) - (button5Sprite.width / 2f) - Futile.screen.width * 0.02f;
            
            var button5NameLabel = new FLabel(Main.instance.kFontName, GetProductTitle(coinDoublerItem));
            button5.AddChild(button5NameLabel);
            button5NameLabel.alignment = FLabelAlignment.Left;
            button5NameLabel.x -= button5.sprite.width * 0.3f;
            button5NameLabel.y = button5.sprite.height * 0.1f;
            button5NameLabel.scale = 0.8f;

            var button5DescriptionLabel = new FLabel(Main.instance.kFontName, coinDoublerItem.localizedDescription);
            button5.AddChild(button5DescriptionLabel);
            button5DescriptionLabel.alignment = FLabelAlignment.Left;
            button5DescriptionLabel.x -= button5.sprite.width * 0.3f;
            button5DescriptionLabel.y -= button5.sprite.height * 0.1f;
            button5DescriptionLabel.scale = 0.5f;

            // A saved CoinDoubler value of 1 marks the doubler as already owned, so the price is
            // replaced by the localized "ACTIVE" text.
            string productPrice = String.IsNullOrEmpty(coinDoublerItem.localizedPriceString) ? "N/A" : coinDoublerItem.localizedPriceString;
            if (PlayerPrefs.GetInt("CoinDoubler") == 1) {
                productPrice = TextManager.GetText("ACTIVE");
            }

            _storeButton5Price = new FLabel(Main.instance.kFontName, productPrice);
            button5.AddChild(_storeButton5Price);
            _storeButton5Price.x = ((button5.sprite.width / 2f)*-1)+(button5.sprite.width * 0.865f);
            _storeButton5Price.scale = 0.8f;
        }
    }

    /// <summary>
    /// This is the only price label kept as a field, because it is relabelled after a doubler
    /// purchase while the page is open.
    /// </summary>
    private FLabel _storeButton5Price;

    /// <summary>
    /// Persists ownership first, so HandleItem5ButtonPressed will refuse a second purchase, then
    /// updates the visible label to "ACTIVE".
    /// </summary>
    private void CoinDoublerPurchased() {
        PlayerPrefs.SetInt("CoinDoubler", 1);
        PlayerPrefs.Save();
        _storeButton5Price.text = TextManager.GetText("ACTIVE");
    }

    /// <summary>
    /// Each coin method follows the same read-add-save sequence on the "Coins" key and then asks
    /// Main to refresh its stats. PlayerPrefs.GetInt returns 0 when the key is missing, so a first
    /// purchase starts from zero. For example, a balance of 100 becomes 2500 here.
    /// </summary>
    private void Coin1Purchased() {
        var coins = PlayerPrefs.GetInt("Coins");
        coins += 2400;
        PlayerPrefs.SetInt("Coins", coins);
        PlayerPrefs.Save();
        Main.instance.UpdateStats();
    }

    /// <summary>
    /// Adds 4800 coins, twice the first pack, using the same read-add-save-refresh steps.
    /// </summary>
    private void Coin2Purchased() {
        var coins = PlayerPrefs.GetInt("Coins");
        coins += 4800;
        PlayerPrefs.SetInt("Coins", coins);
        PlayerPrefs.Save();
        Main.instance.UpdateStats();
    }

    /// <summary>
    /// Adds 12000 coins using the same steps.
    /// </summary>
    private void Coin3Purchased() {
        var coins = PlayerPrefs.GetInt("Coins");
        coins += 12000;
        PlayerPrefs.SetInt("Coins", coins);
        PlayerPrefs.Save();
        Main.instance.UpdateStats();
    }

    /// <summary>
    /// Adds 50000 coins, the largest pack, using the same steps.
    /// </summary>
    private void Coin4Purchased() {
        var coins = PlayerPrefs.GetInt("Coins");
        coins += 50000;
        PlayerPrefs.SetInt("Coins", coins);
        PlayerPrefs.Save();
        Main.instance.UpdateStats();
    }

    /// <summary>
    /// Called by the store library when a purchase completes. The product id picks the reward, and
    /// ids not listed here are ignored without any change.
    /// </summary>
    private void HandleonPurchaseComplete(PurchasableItem obj) {

        switch (obj.Id) {
            case "com.weltania.flappytwirliebirds.coindoubler":
                this.CoinDoublerPurchased();
                break;
            case "com.weltania.flappytwirliebirds.coin1":
                this.Coin1Purchased();
                break;
            case "com.weltania.flappytwirliebirds.coin2":
                this.Coin2Purchased();
                break;
            case "com.weltania.flappytwirliebirds.coin3":
                this.Coin3Purchased();
                break;
            case "com.weltania.flappytwirliebirds.coin4":
                this.Coin4Purchased();
                break;
        }
    }

    /// <summary>
    /// The first four buttons each start a purchase for their own coin product. The reward is
    /// applied later, in HandleonPurchaseComplete, not here.
    /// </summary>
    private void HandleItem1ButtonPressed(FButton button) {
        Unibiller.initiatePurchase("com.weltania.flappytwirliebirds.coin1");
    }

    private void HandleItem2ButtonPressed(FButton button) {
        Unibiller.initiatePurchase("com.weltania.flappytwirliebirds.coin2");
    }

    private void HandleItem3ButtonPressed(FButton button) {
        Unibiller.initiatePurchase("com.weltania.flappytwirliebirds.coin3");
    }

    private void HandleItem4ButtonPressed(FButton button) {
        Unibiller.initiatePurchase("com.weltania.flappytwirliebirds.coin4");
    }

    /// <summary>
    /// A press does nothing once the doubler is recorded as owned, so it cannot be bought twice
    /// from this page.
    /// </summary>
    private void HandleItem5ButtonPressed(FButton button) {
        if (PlayerPrefs.GetInt("CoinDoubler") != 1) {
            Unibiller.initiatePurchase("com.weltania.flappytwirliebirds.coindoubler");
        }
    }

    /// <summary>
    /// Removes the purchase subscription before leaving, so this page stops receiving completion
    /// events once it is popped.
    /// </summary>
    private void HandleBackButtonSignalRelease(FButton button) {
        Unibiller.onPurchaseComplete -= HandleonPurchaseComplete;
        Main.instance.PopPage();
    }

    /// <summary>
    /// Registered in the constructor as the resize callback. It currently does nothing, so the
    /// layout built in Start is not recomputed after a resize or orientation change.
    /// </summary>
    protected void HandleResize(bool wasOrientationChange) {

    }

    /// <summary>
    /// Registered in the constructor as the per-frame callback. It currently does nothing.
    /// </summary>
    protected void HandleUpdate() {

    }
}
