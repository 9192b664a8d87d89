/*
 * Tests the store, the power-up boosts, revive and in-app purchases by driving a running game with
 * taps and waits, then checking labels, saved preferences and printed log lines. Each test starts
 * a game with given preference values. Most then go through OpenStore, which pauses the game and
 * opens the store page. Billing never finishes a purchase here, so CompletePurchase calls
 * Unibiller's private static completion delegate directly. Whatever listener is registered at that
 * moment reacts, which lets tests check both coin credit and that a page has stopped listening.
 */
using System;
using System.Linq;
using System.Reflection;
using Xunit;

public class StoreTests : PlayTest
{
    const string kProduct = "com.weltania.flappytwirliebirds.";

    /// <summary>Billing never completes a purchase here; this stands in for a store that did.</summary>
    static void CompletePurchase(string product)
    {
        // The static non-public field is read by reflection. It holds whichever handler is
        // subscribed at that moment, and when it is null the call does nothing.
        Action<PurchasableItem> handler = (Action<PurchasableItem>)typeof(Unibiller).GetField("onPurchaseComplete", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        if (handler != null) handler(Unibiller.GetPurchasableItemById(kProduct + product));
    }

    /// <summary>
    /// Takes the one label in the lower-left area (X below 200, Y above 900) and parses its name as
    /// the coin total. Single throws if zero or several labels match there.
    /// </summary>
    int StoreTotal { get { return int.Parse(Items("label", "*").Single(l => l.X < 200 && l.Y > 900).Name); } }

    void OpenStore(params string[] prefs)
    {
        Play(7, prefs);
        Tap("PauseButton");
        Tap("StoreButton");
    }

    [Fact]
    public void InvisibleBoostStartsTheGameAndTheBirdFliesThroughTheGroundAndObstacles()
    {
        Play(2, "InvisiblePowerups=1");
        Tap("PowerupInvisible2");
        // Reads the preferences file itself to confirm the count went from 1 to 0 after one tap.
        Assert.Equal("InvisiblePowerups=0", System.IO.File.ReadAllLines(PrefsFile).Single(l => l.StartsWith("Invisible")));
        Assert.Empty(Items("button", "PowerupInvisible2"));
        Host.Wait(1.6f);
        // Checks the bird is partly transparent, about 0.47 to two decimal places.
        Assert.Equal(0.47f, Bird.Alpha, 2);
        Host.Wait(8.0f);
        Assert.NotNull(Bird);
        Assert.True(Score > 0);
        Host.Wait(3.5f);
        Assert.Equal(1.0f, Bird.Alpha);
        Host.Wait(3.0f);
        Assert.Single(Items("label", "Game Over"));
    }

    [Fact]
    public void WithNoneLeftBoostAndReviveAskToGoToTheStore()
    {
        Play(7);
        Tap("PowerupInvisible2");
        Assert.Single(Items("label", "Paused"));
        Assert.Single(Items("label", "All out!"));
        Tap("BlankRectangleButton", 1);
        Assert.Empty(Items("label", "All out!"));
        Tap("SmallPlayButton");
        Host.Tap(100, 500);
        Host.Wait(3.0f);
        Tap("PowerupTiny2");
        Assert.Single(Items("label", "All out!"));
        Tap("BlankRectangleButton", 0);
        Assert.IsType<StorePage>(Main.instance.CurrentPage);
    }

    [Fact]
    public void ReviveUsesOneAndPutsTheBirdBackInvisibleForAMoment()
    {
        Play(7, "RevivePowerups=1");
        Host.Tap(100, 500);
        Host.Wait(3.0f);
        Tap("PowerupTiny2");
        // The single revive is used up.
        Assert.Equal(0, Pref("RevivePowerups"));
        Assert.Empty(Items("label", "Game Over"));
        Assert.Equal(213.3f, Bird.X, 0);
        Assert.True(Bird.Y > 480);
        Host.Wait(1.0f);
        Assert.True(Bird.Alpha < 1.0f);
        Host.Wait(3.6f);
        Assert.Equal(1.0f, Bird.Alpha);
    }

    [Fact]
    public void ReviveDuringTheCountUpEndsItAndTheNextGameOverAddsTheNewCoins()
    {
        Play(2, "Coins=3", "RevivePowerups=1");
        Host.Tap(100, 500);
        Fly(60.0f);
        int collected = Coins;
        // Steps one frame at a time, for at most 300 frames, until the Game Over label appears.
        // This bounds the wait.
        for (int i = 0; i < 300 && Items("label", "Game Over").Count == 0; i++) Host.Wait(Host.kFrameTime);
        Tap("PowerupTiny2");
        int more = Coins;
        // After a revive the coin counter for the run starts again at zero.
        Assert.Equal(0, more);
        Fly(60.0f, () =>
        {
            Assert.True(Coins >= more);
            more = Coins;
            // Each step checks that coins never go down. The lambda returns true once the ad line
            // has been printed.
            return Printed.Contains("[ad] Game dialog");
        });
        more = Coins;
        Assert.True(more > 0 && Bird.Name.StartsWith("TwirliebirdDeath"));
        Host.Wait(6.0f);
        // Saved coins are the start value plus both runs. For example, 3 + 4 collected + 5 more
        // gives 12.
        Assert.Equal(3 + collected + more, Pref("Coins"));
        Assert.Single(Items("label", (3 + collected + more).ToString()));
    }

    [Fact]
    public void StoreShowsTheProductsAndBuysABoostWithExactlyItsPrice()
    {
        OpenStore("Coins=1200");
        Assert.Single(Items("label", "Coin Doubler"));
        Assert.Single(Items("label", "N/A"));
        Assert.Contains(Items("label", "1200"), price => price.X > 400);
        Assert.Contains(Items("label", "2400"), price => price.X > 400);
        Assert.Equal(2, Items("label", "You have: 0").Count);
        Assert.Equal(1200, StoreTotal);

        // With 1200 coins, the boost priced 1200 leaves exactly 0, with no dialog.
        Tap("StoreButton2", 0);
        Assert.Equal(0, Pref("Coins"));
        Assert.Equal(1, Pref("InvisiblePowerups"));
        Assert.Single(Items("label", "You have: 1"));
        Assert.Equal(0, StoreTotal);

        Tap("StoreButton2", 0);
        Assert.Single(Items("label", "Not enough coins"));
        Tap("BlankRectangleButton", 2);
        Assert.Empty(Items("label", "Not enough coins"));
        // Choosing the 2400 boost with 0 coins and then the dialog's second button starts a coin1
        // billing request, which is logged as not completed.
        Tap("StoreButton2", 1);
        Tap("BlankRectangleButton", 1);
        Assert.Contains("[billing] purchase of " + kProduct + "coin1 not completed", Printed);

        Tap("StoreButton1");
        Assert.Contains("[billing] purchase of " + kProduct + "coindoubler not completed", Printed);
        Tap("StoreButton3");
        Assert.Contains("[billing] restore", Printed);
        Assert.Equal(1, Pref("InvisiblePowerups"));
    }

    [Fact]
    public void BackReturnsToTheMenuWithTheCoinTotalReadAgainAndStopsListening()
    {
        OpenStore("Coins=5000");
        Tap("StoreButton2", 1);
        Tap("BackButton");
        Assert.IsType<GamePage>(Main.instance.CurrentPage);
        // 5000 minus the 2400 boost price gives 2600.
        Assert.Single(Items("label", "2600"));
        // Completing coin1 after leaving the store does not change the 2600 saved coins, so the
        // store is no longer handling completions.
        CompletePurchase("coin1");
        Assert.Equal(2600, Pref("Coins"));
        Tap("SmallPlayButton");
        Host.Wait(0.1f);
        Assert.Empty(Items("label", "Paused"));
    }

    [Fact]
    public void AnActiveDoublerIsShownAndNotBoughtAgain()
    {
        OpenStore("CoinDoubler=1");
        Assert.Single(Items("label", "Active"));
        Tap("StoreButton1");
        // An active doubler sends no billing request.
        Assert.DoesNotContain("coindoubler", Printed);
    }

    [Fact]
    public void CoinStoreListsTheProductsAndHandsATapToBilling()
    {
        OpenStore("Coins=7");
        Tap("BlankRectangleButton");
        Assert.IsType<CoinStorePage>(Main.instance.CurrentPage);
        foreach (string title in new[] { "2400 Coins", "4800 Coins", "12000 Coins", "50000 Coins", "Coin Doubler" })
        {
            Assert.Single(Items("label", title));
        }
        // One N/A label appears for each of the five listed products.
        Assert.Equal(5, Items("label", "N/A").Count);
        Assert.Equal(7, StoreTotal);
        Tap("StoreButton1", 2);
        Assert.Contains("[billing] purchase of " + kProduct + "coin3 not completed", Printed);

        Tap("BackButton");
        Assert.IsType<StorePage>(Main.instance.CurrentPage);
        CompletePurchase("coindoubler");
        Assert.Single(Items("label", "Active"));
        Assert.Equal(1, Pref("CoinDoubler"));
    }

    [Fact]
    public void CompletedPurchasesAddTheirCoinsAndTheStoreBuysTheBoostThatWasAskedFor()
    {
        OpenStore("Coins=100");
        Tap("BlankRectangleButton");
        int total = 100;
        // Coins build up as 100, 2500, 7300, 19300, 69300. The stored value and the label are
        // checked after each step.
        foreach (var pack in new[] { Tuple.Create("coin1", 2400), Tuple.Create("coin2", 4800), Tuple.Create("coin3", 12000), Tuple.Create("coin4", 50000) })
        {
            CompletePurchase(pack.Item1);
            total += pack.Item2;
            Assert.Equal(total, Pref("Coins"));
            Assert.Equal(total, StoreTotal);
        }
        CompletePurchase("coindoubler");
        Assert.Single(Items("label", "Active"));

        Tap("BackButton");
        // Sets coins to 100, which is too few for the 2400 boost, so tapping it waits on a coin
        // purchase.
        UnityEngine.PlayerPrefs.SetInt("Coins", 100);
        Tap("StoreButton2", 1);
        CompletePurchase("coin1");
        // coin1 raises coins to 2500, then the requested boost costs 2400, leaving 100.
        Assert.Equal(2500 - 2400, Pref("Coins"));
        Assert.Equal(1, Pref("RevivePowerups"));
        Assert.Equal(100, StoreTotal);
    }
}
