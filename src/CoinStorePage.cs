using System;
using UnityEngine;

public class CoinStorePage : Page {
    public CoinStorePage() {
        this.ListenForUpdate(HandleUpdate);
        this.ListenForResize(HandleResize);
    }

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

    public override void Start() {
        var backbutton = new FButton("BackButton");
        this.AddChild(backbutton);
        backbutton.x = backbutton.sprite.width / 2f +  Futile.screen.halfWidth * 0.02f;
        backbutton.y = backbutton.sprite.height / 2f + Main.instance.halfHeight * 0.02f;
        backbutton.SignalRelease += HandleBackButtonSignalRelease;

        if (Unibiller.Initialised) {
            Unibiller.onPurchaseComplete += HandleonPurchaseComplete;

            var item1 = Unibiller.GetPurchasableItemById("com.weltania.flappytwirliebirds.coin1");

            var button1 = new FButton("StoreButton1");
            this.AddChild(button1);
            button1.x = Futile.screen.halfWidth;
            button1.y = Main.instance.halfHeight + (button1.sprite.height + Main.instance.height * 0.01f)*2f;
            button1.SignalRelease += HandleItem1ButtonPressed;


            var fsprite = new FSprite("DoubleCoin");
            button1.AddChild(fsprite);
            fsprite.x -= (button1.sprite.width / 2f) - (fsprite.width / 2f) - Futile.screen.width * 0.02f;

            var flabel2 = new FLabel(Main.instance.kFontName, GetProductTitle(item1));
            button1.AddChild(flabel2);
            flabel2.alignment = FLabelAlignment.Left;
            flabel2.x -= button1.sprite.width * 0.3f;
            flabel2.y = button1.sprite.height * 0.1f;
            flabel2.scale = 0.8f;

            var flabel3 = new FLabel(Main.instance.kFontName, item1.localizedDescription);
            button1.AddChild(flabel3);
            flabel3.alignment = FLabelAlignment.Left;
            flabel3.x -= button1.sprite.width * 0.3f;
            flabel3.y -= button1.sprite.height * 0.1f;
            flabel3.scale = 0.5f;

            var flabel1 = new FLabel(Main.instance.kFontName, String.IsNullOrEmpty(item1.localizedPriceString) ? "N/A" : item1.localizedPriceString);
            button1.AddChild(flabel1);
            flabel1.x = ((button1.sprite.width / 2f) * -1) + (button1.sprite.width * 0.865f);
            flabel1.scale = 0.8f;

            var item2 = Unibiller.GetPurchasableItemById("com.weltania.flappytwirliebirds.coin2");

            var button2 = new FButton("StoreButton1");
            this.AddChild(button2);
            button2.x = Futile.screen.halfWidth;
            button2.y = Main.instance.halfHeight + button2.sprite.height + Main.instance.height*0.01f;
            button2.SignalRelease += HandleItem2ButtonPressed;

            var fsprite1 = new FSprite("DoubleCoin");
            button2.AddChild(fsprite1);
            fsprite1.x -= (button2.sprite.width / 2f) - (fsprite1.width / 2f) - Futile.screen.width * 0.02f;
            
            var flabel1_1 = new FLabel(Main.instance.kFontName, GetProductTitle(item2));
            button2.AddChild(flabel1_1);
            flabel1_1.alignment = FLabelAlignment.Left;
            flabel1_1.x -= button2.sprite.width * 0.3f;
            flabel1_1.y = button2.sprite.height * 0.1f;
            flabel1_1.scale = 0.8f;

            var flabel1_2 = new FLabel(Main.instance.kFontName, item2.localizedDescription);
            button2.AddChild(flabel1_2);
            flabel1_2.alignment = FLabelAlignment.Left;
            flabel1_2.x -= button2.sprite.width * 0.3f;
            flabel1_2.y -= button2.sprite.height * 0.115f;
            flabel1_2.scale = 0.5f;

            var flabel1_3 = new FLabel(Main.instance.kFontName, String.IsNullOrEmpty(item2.localizedPriceString) ? "N/A" : item2.localizedPriceString);
            button2.AddChild(flabel1_3);
            flabel1_3.x = ((button2.sprite.width / 2f)*-1)+(button2.sprite.width * 0.865f);
            flabel1_3.scale = 0.8f;


            var item3 = Unibiller.GetPurchasableItemById("com.weltania.flappytwirliebirds.coin3");

            var button3 = new FButton("StoreButton1");
            this.AddChild(button3);
            button3.x = Futile.screen.halfWidth;
            button3.y = Main.instance.halfHeight;
            button3.SignalRelease += HandleItem3ButtonPressed;

            var fsprite1_1 = new FSprite("DoubleCoin");
            button3.AddChild(fsprite1_1);
            fsprite1_1.x -= (button3.sprite.width / 2f) - (fsprite1_1.width / 2f) - Futile.screen.width * 0.02f;
            
            var flabel1_4 = new FLabel(Main.instance.kFontName, GetProductTitle(item3));
            button3.AddChild(flabel1_4);
            flabel1_4.alignment = FLabelAlignment.Left;
            flabel1_4.x -= button3.sprite.width * 0.3f;
            flabel1_4.y = button3.sprite.height * 0.1f;
            flabel1_4.scale = 0.8f;

            var flabel1_5 = new FLabel(Main.instance.kFontName, item3.localizedDescription);
            button3.AddChild(flabel1_5);
            flabel1_5.alignment = FLabelAlignment.Left;
            flabel1_5.x -= button3.sprite.width * 0.3f;
            flabel1_5.y -= button3.sprite.height * 0.115f;
            flabel1_5.scale = 0.5f;

            var flabel1_6 = new FLabel(Main.instance.kFontName, String.IsNullOrEmpty(item3.localizedPriceString) ? "N/A" : item3.localizedPriceString);
            button3.AddChild(flabel1_6);
            flabel1_6.x = ((button3.sprite.width / 2f)*-1)+(button3.sprite.width * 0.865f);
            flabel1_6.scale = 0.8f;

            var item4 = Unibiller.GetPurchasableItemById("com.weltania.flappytwirliebirds.coin4");

            var button4 = new FButton("StoreButton1");
            this.AddChild(button4);
            button4.x = Futile.screen.halfWidth;
            button4.y = Main.instance.halfHeight-button4.sprite.height-Main.instance.height*0.01f;
            button4.SignalRelease += HandleItem4ButtonPressed;


            var fsprite1_2 = new FSprite("DoubleCoin");
            button4.AddChild(fsprite1_2);
            fsprite1_2.x -= (button4.sprite.width / 2f) - (fsprite1_2.width / 2f) - Futile.screen.width * 0.02f;
            
            var flabel1_7 = new FLabel(Main.instance.kFontName, GetProductTitle(item4));
            button4.AddChild(flabel1_7);
            flabel1_7.alignment = FLabelAlignment.Left;
            flabel1_7.x -= button4.sprite.width * 0.3f;
            flabel1_7.y = button4.sprite.height * 0.1f;
            flabel1_7.scale = 0.8f;

            var flabel1_8 = new FLabel(Main.instance.kFontName, item4.localizedDescription);
            button4.AddChild(flabel1_8);
            flabel1_8.alignment = FLabelAlignment.Left;
            flabel1_8.x -= button4.sprite.width * 0.3f;
            flabel1_8.y -= button4.sprite.height * 0.115f;
            flabel1_8.scale = 0.5f;

            var flabel1_9 = new FLabel(Main.instance.kFontName, String.IsNullOrEmpty(item4.localizedPriceString) ? "N/A" : item4.localizedPriceString);
            button4.AddChild(flabel1_9);
            flabel1_9.x = ((button4.sprite.width / 2f)*-1)+(button4.sprite.width * 0.865f);
            flabel1_9.scale = 0.8f;

            var item5 = Unibiller.GetPurchasableItemById("com.weltania.flappytwirliebirds.coindoubler");

            var button5 = new FButton("StoreButton1");
            this.AddChild(button5);
            button5.x = Futile.screen.halfWidth;
            button5.y = Main.instance.halfHeight - (button5.sprite.height + Main.instance.height * 0.01f)*2f;
            button5.SignalRelease += HandleItem5ButtonPressed;

            var fsprite1_3 = new FSprite("DoubleCoin");
            button5.AddChild(fsprite1_3);
            fsprite1_3.x -= (button5.sprite.width / 2f) - (fsprite1_3.width / 2f) - Futile.screen.width * 0.02f;
            
            var flabel1_10 = new FLabel(Main.instance.kFontName, GetProductTitle(item5));
            button5.AddChild(flabel1_10);
            flabel1_10.alignment = FLabelAlignment.Left;
            flabel1_10.x -= button5.sprite.width * 0.3f;
            flabel1_10.y = button5.sprite.height * 0.1f;
            flabel1_10.scale = 0.8f;

            var flabel1_11 = new FLabel(Main.instance.kFontName, item5.localizedDescription);
            button5.AddChild(flabel1_11);
            flabel1_11.alignment = FLabelAlignment.Left;
            flabel1_11.x -= button5.sprite.width * 0.3f;
            flabel1_11.y -= button5.sprite.height * 0.1f;
            flabel1_11.scale = 0.5f;

            string productPrice = String.IsNullOrEmpty(item5.localizedPriceString) ? "N/A" : item5.localizedPriceString;
            if (PlayerPrefs.GetInt("CoinDoubler") == 1) {
                productPrice = TextManager.GetText("ACTIVE");
            }

            _storeButton5Price = new FLabel(Main.instance.kFontName, productPrice);
            button5.AddChild(_storeButton5Price);
            _storeButton5Price.x = ((button5.sprite.width / 2f)*-1)+(button5.sprite.width * 0.865f);
            _storeButton5Price.scale = 0.8f;
        }
    }

    private FLabel _storeButton5Price;

    private void CoinDoublerPurchased() {
        PlayerPrefs.SetInt("CoinDoubler", 1);
        PlayerPrefs.Save();
        _storeButton5Price.text = TextManager.GetText("ACTIVE");
    }

    private void Coin1Purchased() {
        var coins = PlayerPrefs.GetInt("Coins");
        coins += 2400;
        PlayerPrefs.SetInt("Coins", coins);
        PlayerPrefs.Save();
        Main.instance.UpdateStats();
    }

    private void Coin2Purchased() {
        var coins = PlayerPrefs.GetInt("Coins");
        coins += 4800;
        PlayerPrefs.SetInt("Coins", coins);
        PlayerPrefs.Save();
        Main.instance.UpdateStats();
    }

    private void Coin3Purchased() {
        var coins = PlayerPrefs.GetInt("Coins");
        coins += 12000;
        PlayerPrefs.SetInt("Coins", coins);
        PlayerPrefs.Save();
        Main.instance.UpdateStats();
    }

    private void Coin4Purchased() {
        var coins = PlayerPrefs.GetInt("Coins");
        coins += 50000;
        PlayerPrefs.SetInt("Coins", coins);
        PlayerPrefs.Save();
        Main.instance.UpdateStats();
    }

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

    private void HandleItem5ButtonPressed(FButton button) {
        if (PlayerPrefs.GetInt("CoinDoubler") != 1) {
            Unibiller.initiatePurchase("com.weltania.flappytwirliebirds.coindoubler");
        }
    }

    private void HandleBackButtonSignalRelease(FButton button) {
        Unibiller.onPurchaseComplete -= HandleonPurchaseComplete;
        Main.instance.PopPage();
    }

    protected void HandleResize(bool wasOrientationChange) {

    }

    protected void HandleUpdate() {

    }
}
