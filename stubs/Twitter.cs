/*
 * Stand-in for the Twitter plug-in, a sign-in service that is not rebuilt here: it prints the
 * status it would post and reports success.
 */
using System;

public static class Twitter
{
    public static void PostStatusUpdate(string status, Action<bool> completionHandler) {
        Console.WriteLine("[tweet] " + status);
        completionHandler(true);
    }
}
