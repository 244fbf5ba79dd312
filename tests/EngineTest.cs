/*
 * Sets up each test with a fresh temporary folder, sends console output into a buffer that Log and
 * Count search, and points persistent data and an extra Resources folder into that folder. It also
 * clears scheduled notifications and analytics hits and writes a Keys file. The constructor and
 * Dispose mirror each other: Reset runs at both ends, the console writer is swapped and then
 * restored, and the Resources folder inserted at index 0 is removed again. Tests run one at a time
 * because all of this is process-wide static state.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using com.torriro.unityplugins.notifications;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test is a new device: its own persistent data folder, Resources folder and Keys, with file://
// addresses under its folder in place of servers.
public abstract class EngineTest : IDisposable
{
    protected readonly string folder = Directory.CreateTempSubdirectory("wordgame-test").FullName;
    /// <summary>
    /// Collects everything written to Console during the test.
    /// </summary>
    readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected EngineTest()
    {
        EngineHost.Reset();
        Console.SetOut(log);
        Application.persistentDataPath = Path.Combine(folder, "data");
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // Dispose undoes this with RemoveAt(0), so the insert and the removal must stay paired.
        EngineHost.ResourceFolders.Insert(0, Path.Combine(folder, "Resources"));
        NotificationManager.scheduled.Clear();
        NotificationManager.openedFromNotification = -1;
        GoogleAnalyticsV4.Instance.hits.Clear();
        // Every test starts with the house ads link on ads.json; house ad tests call UseKeys again
        // with the list they need.
        UseKeys("ads.json");
    }

    protected string Log
    {
        get { return log.ToString(); }
    }

    protected int Count(string text)
    {
        // Escape makes the text literal, so a dot only matches a dot; matches do not overlap.
        return Regex.Matches(Log, Regex.Escape(text)).Count;
    }

    protected string Url(string file)
    {
        return new Uri(Path.Combine(folder, file)).AbsoluteUri;
    }

    protected void Write(string file, string text)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(folder, file)));
        File.WriteAllText(Path.Combine(folder, file), text);
    }

    protected void UseKeys(string houseAds)
    {
        // The JSON uses single quotes, and the EEA check and house ads links are file addresses
        // under this test's folder.
        Write("Resources/Keys.json", "{'BaseLibrary': {'AndroidPackage': 'com.example.wordgame'}, 'Billing': {'AndroidStoreKey': 'none'},"
            + "'AdMob': {'AndroidApplicationKey': 'app', 'AndroidBannerKey': 'banner', 'AndroidInterstitialKey': 'interstitial', 'EEACheckLink': '"
            + Url("eea.json") + "'}, 'HouseAds': {'AndroidLink': '" + Url(houseAds) + "'}, 'Test': {'Words': ['one', 'two']}}");
        // Setting the private static mKeys to null through reflection means later key lookups do
        // not start from keys read before this file was written.
        typeof(PluginInterface).GetField("mKeys", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    protected static void Frames(int count)
    {
        // Each frame advances 0.05 seconds, so Frames(20) covers one second.
        EngineHost.Frames(count, 0.05f);
    }

    public void Dispose()
    {
        EngineHost.Reset();
        Console.SetOut(console);
        EngineHost.ResourceFolders.RemoveAt(0);
        Directory.Delete(folder, true);
    }
}
