/*
 * Starts the game on the main menu and checks its buttons, the printed lines that stand for ads,
 * music, links and leaderboards, and the menu's motion as Host.Wait passes time. Each test starts
 * on an empty temporary preferences file, unless it starts again within the test.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MainMenuTests : GameTest
{
    [Fact]
    public void StartShowsTheMenuSlidesTheTitleInAndBobsTheBird()
    {
        Start();
        foreach (string button in new[] { "PlayButton", "InfoButton", "SoundOffButton", "LeaderboardButton", "TwitterButton", "FacebookButton" })
        {
            Assert.Single(Items("button", button));
        }
        Assert.Single(Items("sprite", "FollowUs"));
        Assert.Single(Items("sprite", "FollowUsArrow"));
        Assert.Contains("[ad] Main menu", Printed);

        float birdY = Items("sprite", "Twirliebird*").Single().Y;
        Host.Wait(0.1f);
        // Within 0.1 s the bob has already moved the bird off its first height.
        Assert.NotEqual(birdY, Items("sprite", "Twirliebird*").Single().Y);

        Host.Wait(1.0f);
        // After 1.1 s in all, the title has settled at 320, the middle of the 640-wide screen, to
        // one decimal.
        Assert.Equal(320.0f, Items("sprite", "Title2").Single().X, 1);
    }

    [Fact]
    public void SoundButtonTogglesTheMusicAndTheChoiceIsKept()
    {
        Start();
        Tap("SoundOffButton");
        Assert.Single(Items("button", "SoundOnButton"));
        Assert.Empty(Items("button", "SoundOffButton"));
        // The first tap starts the theme music.
        Assert.Contains("[music] ThemeMusic 0.5", Printed);

        // Starting again must show the same button, so the choice was written to the preferences
        // file and read back.
        Start();
        Assert.Single(Items("button", "SoundOnButton"));
        Tap("SoundOnButton");
        Assert.Contains("[music] stop", Printed);
        Assert.Single(Items("button", "SoundOffButton"));
        // The second tap stops the music and stores SoundEnabled as 0.
        Assert.Equal(0, Pref("SoundEnabled"));
    }

    [Fact]
    public void InfoShowsTheCreditsAndBackReturns()
    {
        Start();
        Tap("InfoButton");
        Assert.Single(Items("label", "Credits"));
        // Exactly two labels have the text "@".
        Assert.Equal(2, Items("label", "@").Count);
        foreach (string pose in new[] { "TwirliebirdPose1", "TwirliebirdPose2", "TwirliebirdPose3" })
        {
            Assert.Single(Items("sprite", pose));
        }
        Tap("BackButton");
        Assert.Single(Items("button", "PlayButton"));
        Assert.Empty(Items("label", "Credits"));
    }

    [Fact]
    public void TwitterFacebookAndLeaderboardAreHandedOn()
    {
        Start();
        Tap("TwitterButton");
        Tap("FacebookButton");
        Tap("LeaderboardButton");
        Assert.Contains("[url] http://twitter.com/", Printed);
        Assert.Contains("[url] http://www.facebook.com/", Printed);
        Assert.Contains("[leaderboard] YOUR_LEADERBOARD_ID", Printed);
    }

    [Fact]
    public void PauseAndResumeLeaveTheMenuWorking()
    {
        Start();
        Player.ApplicationPause(true);
        // Pausing and resuming must leave the menu answering taps, as the info tap after them
        // shows.
        Player.ApplicationPause(false);
        Tap("InfoButton");
        Assert.Single(Items("label", "Credits"));
    }

    [Fact]
    public void CloudsDriftLeftAndWrapWithoutGaps()
    {
        Start();
        // Forty seconds give the clouds time to wrap around at least once.
        Host.Wait(40.0f);
        var clouds = Items("sprite", "Cloud_*").OrderBy(c => c.X).ToList();
        // The leftmost cloud reaches the left edge and the rightmost reaches the right edge, so no
        // strip of sky is left bare.
        Assert.True(clouds.First().X - clouds.First().Width / 2 <= 0.0f);
        Assert.True(clouds.Last().X + clouds.Last().Width / 2 >= 640.0f);
        for (int i = 1; i < clouds.Count; i++)
        {
            // Each cloud's left edge meets the previous cloud's right edge, compared with no
            // decimals.
            Assert.Equal(clouds[i - 1].X + clouds[i - 1].Width / 2, clouds[i].X - clouds[i].Width / 2, 0);
        }
    }
}
