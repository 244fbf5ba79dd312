// Stand-in for the Google Analytics v4 plugin: each hit is kept and printed; no analytics server is
// reached.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4
{
    public static readonly GoogleAnalyticsV4 Instance = new GoogleAnalyticsV4();

    public readonly List<string> hits = new List<string>();

    void Hit(string hit)
    {
        hits.Add(hit);
        Debug.Log("Analytics " + hit);
    }

    public void StartSession()
    {
        Hit("session start");
    }

    public void LogScreen(string title)
    {
        Hit("screen " + title);
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Hit("event " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value);
    }
}
