/*
 * Plays whole games through Host taps and waits with fixed random seeds, so every run of a test
 * meets the same obstacles and coins. Play seeds the random numbers, starts on the given
 * preferences and taps Play. Fly then steers the bird and runs a check each frame, which can stop
 * the flight early. Sounds, ads, achievements and scores are read back from the printed lines, and
 * Printed keeps everything written since the test began.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class PlayTests : PlayTest
{
    int CountPrinted(string line)
    {
        // Counts only whole lines, so a printed line that merely begins with the text, such as a
        // longer sound name, is not counted.
        return Regex.Matches(Printed, "^" + Regex.Escape(line) + "$", RegexOptions.Multiline).Count;
    }

    /// <summary>Lets the bird fall to the ground and the game-over menu count up.</summary>
    void Die()
    {
        Host.Wait(6.0f);
    }

    [Fact]
    public void PlayShowsTheGameAndTheFirstTapStartsItAndFlaps()
    {
        Play(7, "SoundEnabled=1");
        foreach (string sprite in new[] { "Background_01", "Mountain_*", "Cloud_*", "Ground_0*", "Coin_02" })
        {
            Assert.NotEmpty(Items("sprite", sprite));
        }
        Assert.Single(Items("button", "PauseButton"));
        Assert.Single(Items("button", "PowerupInvisible2"));
        Assert.Single(Items("label", "Get Ready"));
        Assert.Single(Items("label", "Tap to fly"));
        Assert.Equal(0, Score);
        Assert.Equal(0, Coins);
        float hoverY = Bird.Y;
        Host.Wait(0.1f);
        // Before the first tap the bird hovers up and down in place.
        Assert.NotEqual(hoverY, Bird.Y);

        Host.Tap(100, 500);
        Assert.Equal(1, CountPrinted("[sound] UpFlap"));
        // The first tap flaps once and takes away the power-up button.
        Assert.Empty(Items("button", "PowerupInvisible2"));
        float startY = Bird.Y;
        Host.Wait(0.6f);
        Assert.Empty(Items("label", "Get Ready"));
        Assert.StartsWith("TwirliebirdDown", Bird.Name);
        // After 0.6 s the bird shows its down pose and is lower; y grows upwards on this screen.
        Assert.True(Bird.Y < startY);

        for (int i = 0; i < 40; i++) Host.Tap(100, 500);
        // With the first tap, 40 more taps make 41 flaps in all.
        Assert.Equal(41, CountPrinted("[sound] UpFlap"));
        // However many flaps are made, the bird stays at 928 or below, 32 under the top of the
        // 960-high screen.
        Assert.True(Bird.Y <= 960 - 32);
    }

    [Fact]
    public void TheWorldScrollsWrapsAndCarriesObstaclesCapsAndCoinsOnEveryThirdColumn()
    {
        Play(2);
        Host.Tap(100, 500);
        bool floated = false;
        List<Item> caps = new List<Item>();
        Fly(60.0f, () =>
        {
            List<Item> before = caps;
            caps = Items("sprite", "Obstical_TopCap").OrderBy(c => c.X).ToList();
            // Neighbouring caps are 240 apart, which is three columns of 80.
            for (int i = 1; i < caps.Count; i++) Assert.Equal(240.0f, caps[i].X - caps[i - 1].X, 1);
            foreach (Item cap in caps.Where(c => c.X > 40 && c.X < 560))
            {
                Assert.Contains(Items("sprite", "GroundLeftEndCap_01"), e => System.Math.Abs(e.X - (cap.X - 80)) < 1);
                // Every cap well inside the screen has a left end cap 80 to its left and a right
                // end cap 80 to its right.
                Assert.Contains(Items("sprite", "GroundRightEndCap_01"), e => System.Math.Abs(e.X - (cap.X + 80)) < 1);
            }
            // A cap that moved left by less than 5.1 since the last check but changed height by
            // more than 0.1 shows that obstacles also move up and down; the flight ends once that
            // is seen.
            floated |= caps.Any(c => before.Any(b => b.X - c.X > 0 && b.X - c.X < 5.1f && System.Math.Abs(c.Y - b.Y) > 0.1f));
            return floated;
        });
        Assert.True(Score > 5);
        Assert.True(floated);
        Assert.NotEmpty(Items("sprite", "CoinAnimation*"));
        List<float> ground = Items("sprite", "Ground*").Where(g => g.Y < 100).Select(g => g.X).Distinct().OrderBy(x => x).ToList();
        Assert.True(ground.First() - 40 <= 0 && ground.Last() + 40 >= 640);
        // The ground pieces below y 100, each 80 wide, reach past both screen edges and follow
        // each other every 80.
        for (int i = 1; i < ground.Count; i++) Assert.Equal(80.0f, ground[i] - ground[i - 1], 1);
    }

    [Fact]
    public void TheFirstObstacleStandsOnTheCapBackgroundAloneWithALeftCapBeforeIt()
    {
        Play(7);
        Host.Tap(100, 500);
        // The flight stops as soon as the first obstacle's cap appears.
        Fly(10.0f, () => Items("sprite", "Obstical_TopCap").Any());
        Item first = Items("sprite", "Obstical_TopCap").Single();
        // Under the first obstacle, only the cap background stands; no other ground piece does.
        Assert.DoesNotContain(Items("sprite", "Ground*"), g => g.Name != "GroundCapBackground" && System.Math.Abs(g.X - first.X) < 1);
        Assert.Contains(Items("sprite", "GroundLeftEndCap_01"), g => System.Math.Abs(g.X - (first.X - 80)) < 1);
    }

    [Fact]
    public void PassingAnObstacleScoresOnceEach()
    {
        Play(2);
        Host.Tap(100, 500);
        int passed = 0;
        List<float> caps = new List<float>();
        float birdX = 0.0f;
        Fly(60.0f, () =>
        {
            List<float> now = Items("sprite", "Obstical_TopCap").Select(c => c.X).ToList();
            // A tap runs two frames, so a cap moves on by one or two frame steps between checks.
            passed += caps.Count(x => x > birdX && now.Any(n => n < birdX && x - n < 5.1f));
            // The shown score must match the running count at every check, not only at the end.
            Assert.Equal(passed, Score);
            caps = now;
            birdX = Bird.X;
            // The flight ends after the fourth pass.
            return passed == 4;
        });
        Assert.Equal(4, Score);
    }

    [Fact]
    public void CoinsAddTheirWorthTwiceWithTheDoubler()
    {
        // The same flight twice picks up the same coins, the second time with the doubler on.
        int[] totals = new int[2];
        int[] pickups = new int[2];
        foreach (int doubler in new[] { 0, 1 })
        {
            // Seed 2 and the same taps give the same flight in both runs.
            Play(2, "SoundEnabled=1", "CoinDoubler=" + doubler);
            Host.Tap(100, 500);
            int shown = Coins;
            Fly(30.0f, () =>
            {
                // With the doubler on, every change in the coin count is even.
                Assert.True(doubler == 0 || (Coins - shown) % 2 == 0);
                shown = Coins;
                return false;
            });
            totals[doubler] = Coins;
            pickups[doubler] = CountPrinted("[sound] Coin");
        }
        Assert.True(pickups[0] > 3);
        // Printed holds both runs, so the second run's pickups are the difference and must equal
        // the first run's.
        Assert.Equal(pickups[0], pickups[1] - pickups[0]);
        Assert.Equal(2 * totals[0], totals[1]);
    }

    [Fact]
    public void DeathCrashesShakesSavesTheBestAndCountsUpTheGameOverMenu()
    {
        Play(2, "SoundEnabled=1", "Coins=3");
        Host.Tap(100, 500);
        // Sixty seconds of steering lasts until the bird dies.
        Fly(60.0f);
        int score = Score;
        int collected = Coins;
        Assert.True(score >= 10 && collected > 3);
        // The crash sound plays only once.
        Assert.Equal(1, CountPrinted("[sound] Crash"));
        float tileX = Items("sprite", "Background_01").Min(b => b.X);
        Host.Wait(0.1f);
        // Right after the death the background tiles move, which is the screen shake.
        Assert.NotEqual(tileX, Items("sprite", "Background_01").Min(b => b.X));
        // The new best is saved at the moment of death, before the menu appears.
        Assert.Equal(score, Pref("HighScore"));

        // Waits up to 3 s, in 0.05 s steps, for the Game Over label.
        for (int i = 0; i < 60 && Items("label", "Game Over").Count == 0; i++) Host.Wait(0.05f);
        Assert.Null(Bird);
        Assert.Single(Items("label", "Best"));
        // The ad waits until the count-up has finished.
        Assert.DoesNotContain("[ad] Game dialog", Printed);
        Die();
        // Once the shake has ended, the leftmost background tile is back at 160.
        Assert.Equal(160.0f, Items("sprite", "Background_01").Min(b => b.X), 1);
        Item scoreLabel = Items("label", "Score").Single();
        Assert.Contains(Items("label", score.ToString()), l => l.Y == scoreLabel.Y && l.X > scoreLabel.X);
        Item totalCoin = Items("sprite", "Coin_02").First(c => c.Y < 900);
        // The stored 3 coins plus those collected are shown next to the lower coin icon and saved
        // as the new Coins value.
        Assert.Contains(Items("label", (3 + collected).ToString()), l => System.Math.Abs(l.Y - totalCoin.Y) < 10 && l.X > totalCoin.X);
        Assert.Equal(3 + collected, Pref("Coins"));
        Assert.Contains("[achievement] YOUR_ACHIEVEMENT_ID_SCORE_10", Printed);
        Assert.DoesNotContain("[achievement] YOUR_ACHIEVEMENT_ID_SCORE_20", Printed);
        // A score of at least 10 earns only the first score achievement, and collecting coins
        // rules out the no-coins one.
        Assert.DoesNotContain("[achievement] YOUR_ACHIEVEMENT_ID_NO_COINS", Printed);
        Assert.Contains("[score] YOUR_LEADERBOARD_ID " + score, Printed);
        // The ad is the last line printed.
        Assert.EndsWith("[ad] Game dialog\n", Printed.Replace("\r", ""));
    }

    [Fact]
    public void ABestThatIsNotBeatenIsKeptAndNothingToCountShowsTheAdAtOnce()
    {
        Play(7, "HighScore=99");
        Host.Tap(100, 500);
        // One flap and a fall scores 0 with no coins, so there is nothing to count up and the ad
        // appears at once.
        Host.Wait(2.5f);
        Assert.Contains("[ad] Game dialog", Printed);
        Assert.Equal(99, Pref("HighScore"));
        Item best = Items("label", "Best").Single();
        // The unbeaten 99 is shown on the Best row.
        Assert.Contains(Items("label", "99"), l => l.Y == best.Y);
    }

    [Fact]
    public void PauseStopsTheGameTogglesSoundAndResumesRestartsOrLeaves()
    {
        Play(7);
        Host.Tap(100, 500);
        Tap("PauseButton");
        Assert.Single(Items("label", "Paused"));
        float y = Bird.Y;
        Host.Wait(1.0f);
        // While paused, the bird does not move even over a full second.
        Assert.Equal(y, Bird.Y);
        Tap("SoundOffButton");
        Assert.Single(Items("button", "SoundOnButton"));
        // The sound button still works in the pause menu.
        Assert.Contains("[music] ThemeMusic 0.5", Printed);
        Tap("SmallPlayButton");
        Assert.Empty(Items("label", "Paused"));
        Host.Wait(0.1f);
        // Resuming moves the bird again.
        Assert.NotEqual(y, Bird.Y);

        Player.ApplicationPause(true);
        // Pausing the application brings up the same pause menu.
        Assert.Single(Items("label", "Paused"));
        Tap("RestartButton");
        Assert.Single(Items("label", "Get Ready"));
        Player.ApplicationPause(true);
        Tap("LevelsButton");
        // LevelsButton leaves the game for the main menu.
        Assert.IsType<MainPage>(Main.instance.CurrentPage);
    }

    [Fact]
    public void TweetPostsTheScoreAndTheNoticeSlidesInAndAway()
    {
        Play(7);
        Host.Tap(100, 500);
        Die();
        Tap("TweetButton");
        // The bird died without passing an obstacle, so the tweet says 0.
        Assert.Contains("[tweet] I just scored 0 ", Printed);
        Host.Wait(0.6f);
        // After 0.6 s the notice is in the middle of the 960-high screen.
        Assert.Equal(480.0f, Items("label", "Tweeted!").Single().Y, 1);
        Host.Wait(1.4f);
        Assert.Single(Items("label", "Tweeted!"));
        Host.Wait(0.8f);
        // By 2.8 s in all the notice has gone.
        Assert.Empty(Items("label", "Tweeted!"));
    }

    [Fact]
    public void GameOverLeaderboardShowsTheBoard()
    {
        Play(7);
        Host.Tap(100, 500);
        Die();
        Tap("LeaderboardButton");
        Assert.Contains("[leaderboard] YOUR_LEADERBOARD_ID best ", Printed);
    }
}
