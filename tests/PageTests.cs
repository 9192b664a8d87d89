/*
 * Checks how Page enables a button through a small subclass that calls EnableButton, and how
 * GoToPage stacks store pages over the current page while other pages replace the whole stack.
 */
using UnityEngine;
using Xunit;

public class PageTests : GameTest
{
    class ButtonPage : Page
    {
        public void Enable(FButton button, bool enabled) { EnableButton(button, enabled); }
    }

    [Fact]
    public void EnableButtonZeroesTheHitRectAndRestoresItOnlyOnAChange()
    {
        Start();
        ButtonPage page = new ButtonPage();
        FButton button = new FButton("PlayButton");

        page.Enable(button, false);
        Assert.False(button.isEnabled);
        Assert.Equal(0.0f, button.hitRect.width);

        page.Enable(button, true);
        Assert.True(button.isEnabled);
        // Enabling a disabled button gives it back its sprite's textureRect as the hit area.
        Assert.Equal(button.sprite.textureRect, button.hitRect);

        button.hitRect = new Rect(0, 0, 5, 5);
        page.Enable(button, true);
        // The button is already enabled, so enabling it again leaves the custom 5-wide rect
        // untouched.
        Assert.Equal(5.0f, button.hitRect.width);
        // A null button must not throw.
        page.Enable(null, false);
    }

    [Fact]
    public void StorePagesArePushedAndPoppedOtherPagesReplaceTheStack()
    {
        Start();
        Main.instance.GoToPage(PageType.StorePage, null, null);
        Assert.IsType<StorePage>(Main.instance.CurrentPage);
        Assert.Empty(Items("button", "PlayButton"));
        // The store page shows a coin stat at the top, above y 900.
        Assert.Contains(Items("sprite", "StatCoin"), coin => coin.Y > 900);

        Tap("BackButton");
        // Back pops the store and returns to the page under it, and the top coin stat goes with
        // it.
        Assert.IsType<MainPage>(Main.instance.CurrentPage);
        Assert.DoesNotContain(Items("sprite", "StatCoin"), coin => coin.Y > 900);
        Tap("InfoButton");
        Assert.IsType<InfoPage>(Main.instance.CurrentPage);

        Main.instance.GoToPage(PageType.StorePage, null, null);
        Main.instance.GoToPage(PageType.CoinStorePage, null, null);
        Main.instance.GoToPage(PageType.MainPage, null, null);
        Assert.Single(Items("button", "PlayButton"));
        // The main page replaces the stack built from the info, store and coin-store pages, so no
        // BackButton is left.
        Assert.Empty(Items("button", "BackButton"));
    }
}
