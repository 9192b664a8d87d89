using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example does, on a fresh preferences file, and reads what the stand-ins
/// print and what the screen listing shows.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly TextWriter _console = Console.Out;
    readonly StringWriter _output = new StringWriter();
    protected readonly string PrefsFile = Path.GetTempFileName();

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PLAYER_PREFS", PrefsFile);
        Console.SetOut(_output);
        // Purchase listeners of pages left open by earlier tests are dropped.
        foreach (string name in new[] { "onPurchaseComplete", "onTransactionsRestored" })
        {
            typeof(Unibiller).GetField(name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }
        UnityEngine.Random.InitState(7);
    }

    public void Dispose()
    {
        Console.SetOut(_console);
        File.Delete(PrefsFile);
    }

    /// <summary>Starts the game; prefs, when given, are the preferences file's Key=Value lines.</summary>
    protected void Start(params string[] prefs)
    {
        if (prefs.Length > 0) File.WriteAllLines(PrefsFile, prefs);
        Host.Start(640, 960);
    }

    protected string Printed { get { return _output.ToString(); } }

    protected List<string> Screen { get { return Host.Screen(); } }

    protected class Item
    {
        public string Kind, Name;
        public float X, Y, Width, Height, Alpha = 1.0f;
    }

    static readonly Regex kLine = new Regex(@"^(\w+) (.+?) (\S+) (\S+) (\S+) (\S+)(?: alpha (\S+))?$");

    /// <summary>The screen's items of one kind named so, e.g. Items("button", "PlayButton"); a name ending in * is a prefix.</summary>
    protected List<Item> Items(string kind, string name)
    {
        List<Item> items = new List<Item>();
        foreach (string line in Screen)
        {
            Match m = kLine.Match(line);
            Func<int, float> at = i => float.Parse(m.Groups[i].Value, CultureInfo.InvariantCulture);
            Item item = new Item { Kind = m.Groups[1].Value, Name = m.Groups[2].Value.Trim('"'), X = at(3), Y = at(4), Width = at(5), Height = at(6) };
            if (m.Groups[7].Success) item.Alpha = at(7);
            if (item.Kind == kind && (name.EndsWith("*") ? item.Name.StartsWith(name.TrimEnd('*')) : item.Name == name)) items.Add(item);
        }
        return items;
    }

    protected void Tap(string buttonName, int index = 0)
    {
        Item button = Items("button", buttonName)[index];
        Host.Tap(button.X, button.Y);
    }

    protected int Pref(string key)
    {
        return PlayerPrefs.GetInt(key);
    }
}

/// <summary>Plays the game as a player would, steering the bird towards the gap ahead.</summary>
public abstract class PlayTest : GameTest
{
    protected Item Bird { get { return Items("sprite", "Twirliebird*").SingleOrDefault(); } }

    /// <summary>The score over the top of the game page.</summary>
    protected int Score { get { return int.Parse(Items("label", "*").First(l => System.Math.Abs(l.X - 320) < 10 && l.Y > 880).Name); } }

    /// <summary>The coins collected in this game, top left.</summary>
    protected int Coins { get { return int.Parse(Items("label", "*").First(l => l.X < 100 && l.Y > 900).Name); } }

    protected void Play(int seed, params string[] prefs)
    {
        UnityEngine.Random.InitState(seed);
        Start(prefs);
        Tap("PlayButton");
    }

    /// <summary>
    /// Flaps whenever the bird sinks below the middle of the next gap, until the time is up, the
    /// bird dies or the check says so; the check runs every frame.
    /// </summary>
    protected void Fly(float seconds, Func<bool> until = null)
    {
        int flapWait = 0;
        for (float time = 0.0f; time < seconds; time += Host.kFrameTime)
        {
            Item bird = Bird;
            if (bird == null || bird.Name.StartsWith("TwirliebirdDeath") || (until != null && until())) return;
            float target = 480.0f;
            Item cap = Items("sprite", "Obstical_TopCap").Where(c => c.X + c.Width / 2 + 30 > bird.X).OrderBy(c => c.X).FirstOrDefault();
            if (cap != null) target = cap.Y + 112.0f;
            if (bird.Y < target - 15.0f && flapWait <= 0)
            {
                Host.Tap(100, 500);
                flapWait = 3;
            }
            else
            {
                Host.Wait(Host.kFrameTime);
                flapWait--;
            }
        }
    }
}
