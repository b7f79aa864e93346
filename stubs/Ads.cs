// Stand-in for the ad network: it shows no ad; it prints and records each banner, interstitial and
// video that it is asked to show or hide.
using System;
using System.Collections.Generic;

public static class AdNetwork
{
    /// <summary> What was asked, in order: "show …" or "hide …". </summary>
    public static readonly List<string> log = new List<string>();

    public static void Show(string ad) => Record("show " + ad);
    public static void Hide(string ad) => Record("hide " + ad);

    static void Record(string line)
    {
        log.Add(line);
        Console.WriteLine("Ad: " + line);
    }
}
