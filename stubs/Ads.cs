/*
 * Stand-in for the ad service, which is not rebuilt here: it prints the placement it would show.
 */
using System;

public static class Ads
{
    public static void Show(string placement) {
        Console.WriteLine("[ad] " + placement);
    }
}
