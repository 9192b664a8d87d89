/*
 * Builds single game objects (a column, a bird and a coin) on the stage after Start, then checks
 * their sprites, coin layouts, tweens and collision boxes against exact numbers.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules that play rests on: columns, the bird's and the coins' collision boxes.</summary>
public class RuleTests : GameTest
{
    /// <summary>
    /// Places a column at (320, 100), so each listed y is the column's own offset plus 100.
    /// </summary>
    Column OnStage()
    {
        Start();
        Column column = new Column(false, 1.4f);
        column.x = 320;
        column.y = 100;
        Futile.stage.AddChild(column);
        return column;
    }

    [Fact]
    public void ResetShowsOneFillPieceOrTheObstacleAndTheGapSettersSwapInTheEndCaps()
    {
        Column column = OnStage();
        column.Reset(false);
        Assert.Single(Items("sprite", "Ground_0*"));
        Assert.Empty(Items("sprite", "GroundCapBackground"));
        Assert.False(column.Obstical.isVisible);
        // Reset(false) leaves one fill piece, no cap background and a hidden obstacle in a column
        // 80 wide.
        Assert.Equal(80.0f, column.GetWidth());

        column.SetGroundLeftGap();
        Assert.Empty(Items("sprite", "Ground_0*"));
        Assert.Single(Items("sprite", "GroundLeftEndCap_01"));
        column.SetGroundRightGap();
        Assert.Empty(Items("sprite", "GroundLeftEndCap_01"));
        Assert.Single(Items("sprite", "GroundRightEndCap_01"));
        // The right gap setter replaces the left end cap, and a cap background appears with it.
        Assert.Single(Items("sprite", "GroundCapBackground"));

        column.Obstical.Tween = new TweenChain();
        column.Obstical.Passed = true;
        column.Obstical.Collidable = false;
        column.Reset(true);
        Assert.Null(column.Obstical.Tween);
        Assert.True(column.Obstical.Collidable);
        // Reset(true) drops the tween and sets Collidable and Passed back to their starting
        // values.
        Assert.False(column.Obstical.Passed);
        Assert.Empty(Items("sprite", "Ground*_01"));
        Assert.Single(Items("sprite", "GroundCapBackground"));
        // The obstacle's height falls between 160 and 800.
        Assert.InRange(column.Obstical.y, 160.0f, 800.0f);
        Item bottomCap = Items("sprite", "Obstical_BottomCap").Single();
        Assert.Equal(100 + column.Obstical.y + 112.0f, bottomCap.Y, 1);
        // The caps sit 112 above and 112 below the obstacle's centre, plus the column's 100.
        Assert.Equal(100 + column.Obstical.y - 112.0f, Items("sprite", "Obstical_TopCap").Single().Y, 1);
    }

    [Fact]
    public void ShowCoinsPlacesEachLayoutFromTheZeroesThatResetLeaves()
    {
        Column column = OnStage();
        Coin[] coins = column.Coins;
        // The layout runs twice, so a second ShowCoins after Reset must give the same places and
        // not build on the first.
        foreach (int repeat in new[] { 1, 2 })
        {
            column.Reset(false);
            column.ShowCoins(Column.CoinType.Double, 300);
            // The double layout puts the first two coins 24 to each side of the column's centre.
            Assert.Equal(new[] { -24.0f, 24.0f }, new[] { coins[0].x, coins[1].x });
            Assert.Equal(300.0f, coins[1].y);
        }
        column.Reset(false);
        Assert.All(coins, coin => Assert.False(coin.isVisible));
        column.ShowCoins(Column.CoinType.SingleRight, 50);
        Assert.Equal(40.0f, coins[0].x);
        column.Reset(false);
        column.ShowCoins(Column.CoinType.DoubleRightOnly, 50);
        // DoubleRightOnly shows only the second coin.
        Assert.Equal(new[] { false, true, false }, coins.Select(c => c.isVisible).ToArray());
        column.ShowCoins(Column.CoinType.Large, 50);
        Assert.True(coins[2].isVisible);
        // The large layout is added on top without a Reset, and its coin is worth 5.
        Assert.Equal(5, coins[2].Worth);
    }

    [Fact]
    public void TheBirdsBoxesFollowItsStateAndDeathHasNone()
    {
        Start();
        Twirliebird bird = new Twirliebird("Twirliebird", CharacterState.CharacterStateUp, new Vector2(0, 0));
        bird.x = 100;
        bird.y = 200;
        Rect[] up = bird.GetBoundRects();
        // In the up state the head box is 48 × 12 around the bird at (100, 200), trimmed by a
        // tenth on each side: 4.8 + 38.4 + 4.8 = 48 and 1.2 + 9.6 + 1.2 = 12; the body box is 40 ×
        // 36, trimmed the same way.
        Assert.Equal(new Rect(100 - 24 + 4.8f, 200 + 18 + 1.2f, 38.4f, 9.6f), up[0]);
        Assert.Equal(new Rect(100 - 20 + 4, 200 - 18 + 3.6f, 32, 28.8f), up[1]);

        bird.setState(CharacterState.CharacterStateDown);
        Rect[] down = bird.GetBoundRects();
        Assert.Equal(200 + 16 + 1.2f, down[0].y, 3);
        // In the down state the body box is 44 × 32 and is also trimmed by a tenth on each side:
        // 4.4 + 35.2 + 4.4 = 44.
        Assert.Equal(new Rect(100 - 22 + 4.4f, 200 - 16 + 3.2f, 35.2f, 25.6f), down[1]);

        bird.setState(CharacterState.CharacterStateDeath);
        // In the death state every box is an empty rect at the origin, so nothing can collide with
        // the bird.
        Assert.All(bird.GetBoundRects(), rect => Assert.Equal(new Rect(0, 0, 0, 0), rect));
    }

    [Fact]
    public void AStateChangeKeepsOnlyTheTweensWithId100AndDeathKillsThemToo()
    {
        Start();
        Twirliebird bird = new Twirliebird("Twirliebird", CharacterState.CharacterStateUp, new Vector2(0, 0));
        Go.to(bird, 1.0f, new TweenConfig().setId(100).floatProp("alpha", 0.5f));
        Go.to(bird, 1.0f, new TweenConfig().floatProp("y", 50.0f));
        bird.setState(CharacterState.CharacterStateDown);
        // Only the tween with id 100 survives the change to the down state.
        Assert.Equal(100, Go.tweensWithTarget(bird, false).Single().id);
        bird.setState(CharacterState.CharacterStateDeath);
        Assert.Empty(Go.tweensWithTarget(bird, true));
    }

    [Fact]
    public void ACoinsBoxIsInsetAQuarterOfItsWidthAndAFifthOfItsHeight()
    {
        Start();
        Coin coin = new Coin("Coin", 1);
        coin.x = 10;
        coin.y = 20;
        // The coin is 24 × 24 and centred at (10, 20); trimming a quarter of 24 (6) from each side
        // leaves 12 wide, and trimming a fifth (4.8) from top and bottom leaves 14.4 tall.
        Assert.Equal(new Rect(10 - 12 + 6, 20 - 12 + 4.8f, 12, 14.4f), coin.GetBoundRect());
    }
}
