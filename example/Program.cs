// The example: plays the engine's part for the game's scripts. It builds a scene like the game's in
// code, runs frames, and reads host events from standard input, one a line (see README.md).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.Audio;

static class Program
{
    /// <summary>
    /// Each frame hands EngineHost.Frame a step of 1/60 s, so "frames 120" gives it 120 steps, two
    /// seconds in all.
    /// </summary>
    const float FrameTime = 1f / 60f;

    static void Main()
    {
        // EXAMPLE_DATA_PATH chooses the folder. Without it, a WordGameExample folder under local
        // application data is used. It is set first because the settings and preference files
        // shown here are read and written under this path.
        Application.persistentDataPath = Environment.GetEnvironmentVariable("EXAMPLE_DATA_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WordGameExample");
        Console.WriteLine("Persistent data: " + Application.persistentDataPath);

        // audioMixer is a private serialized field, so it is filled through SetSerializedField.
        // Without it, MuteAudioMixerGroup would call SetFloat on a null mixer.
        EngineHost.Place<SoundController>("SoundController", s => EngineHost.SetSerializedField(s, "audioMixer", new AudioMixer { name = "Mixer" }));
        EngineHost.Place<GameController>("GameController");
        EngineHost.Place<NotificationsManager>("NotificationsManager");
        EngineHost.Place<PushNotifcationManager>("PushNotifcationManager");
        EngineHost.Place<MusicToggle>("Music");
        EngineHost.Place<SFXToggle>("SFX");
        EngineHost.Place<NotificationToggle>("Notifications");
        EngineHost.Place<PersonalizedAdsToggle>("PersonalisedAds");
        EngineHost.Place<ShowBannerWhenActive>("BannerPanel");
        // The renderer is kept so that the "click" and "close" events can reach it directly.
        AVAdRenderer adRenderer = EngineHost.Place<AVAdRenderer>("HouseAd", r =>
        {
            r.slotName = "BannerHouseAd";
            r.defaultLocationAndroid = "com.example.wordgame.more";
        });
        EngineHost.Place<HouseAdBillboardManager>("Billboard", b =>
        {
            EngineHost.SetSerializedField(b, "billboardMaterial", new Material { name = "BillboardMaterial" });
            // Range(1, 3) gives 1, 2 and 3, so this makes three 64x64 textures, Billboard1 to
            // Billboard3, each cast to Texture for the list.
            EngineHost.SetSerializedField(b, "billboardImages", Enumerable.Range(1, 3)
                .Select(i => (Texture)new Texture2D(64, 64) { name = "Billboard" + i }).ToList());
        });
        EngineHost.Place<AnalyticsScreenLogger>("MenuScreen", a => a.screenName = "Menu");
        ScaleBounce bounce = EngineHost.Place<ScaleBounce>("PlayButton");

        PluginInterface.Ads.AddListenerOnBannerShown(height => Debug.Log("Banner height: " + height));
        PluginInterface.MobileAdsInstance.OnInterstitialClosed.AddListener(() => Debug.Log("OnInterstitialClosed"));
        // hints is consumable and noads is not. The "buy" event matches on androidSKU, not on
        // name.
        PluginInterface.products = new List<PluginInterface.AVIAP>
        {
            Product("hints", "com.example.wordgame.hints", true),
            Product("noads", "com.example.wordgame.noads", false),
        };
        PluginInterface.BillingInstance.Create();

        GDXPreferencesAndroid preferences = GDXPreferencesAndroid.Instance;
        // Reads the count with a default of 0, adds one and flushes, so the first run stores 1.
        preferences.putInteger("launches", preferences.getInteger("launches", 0) + 1);
        preferences.flush();
        Debug.Log("Launches: " + preferences.getInteger("launches"));

        Frames(1);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // The line splits into at most two parts, so the argument may hold spaces: "show Play
            // Button" gives "show" and "Play Button". An empty line gives an empty word and falls
            // to the default case.
            string[] words = line.Trim().Split(new[] { ' ' }, 2);
            string arg = words.Length > 1 ? words[1] : "";
            Console.WriteLine("> " + line);
            switch (words[0])
            {
                case "frames":
                    // arg must be an integer, since int.Parse throws otherwise and nothing here
                    // catches it.
                    Frames(int.Parse(arg));
                    Debug.Log("PlayButton scale: " + bounce.transform.localScale);
                    // continue skips the frame at the end of the loop, so "frames 3" runs exactly
                    // three frames.
                    continue;
                case "click":
                    // The house ad is matched by its name and clicked directly. Any other name
                    // goes to EngineHost.Tap on the object found.
                    if (arg == adRenderer.name)
                    {
                        adRenderer.Click();
                    }
                    else if (!EngineHost.Tap(EngineHost.Find(arg)))
                    {
                        Debug.Log("Nothing to tap at " + arg);
                    }
                    break;
                case "close": adRenderer.Close(); break;
                case "show": EngineHost.Find(arg).SetActive(true); break;
                case "hide": EngineHost.Find(arg).SetActive(false); break;
                case "pause": EngineHost.Pause(true); break;
                case "resume": EngineHost.Pause(false); break;
                case "blur": EngineHost.Focus(false); break;
                case "focus": EngineHost.Focus(true); break;
                // First throws when no SKU matches. For example, "buy hints" fails, because that
                // product's SKU is com.example.wordgame.hints.
                case "buy": PluginInterface.BillingInstance.RequestPurchase(PluginInterface.products.First(p => p.androidSKU == arg)); break;
                case "restore": PluginInterface.BillingInstance.RestorePurchases(); break;
                case "interstitial": Debug.Log("ShowIntersitial: " + PluginInterface.MobileAdsInstance.ShowIntersitial()); break;
                case "dismiss": PluginInterface.MobileAdsInstance.interstitial.Close(); break;
                case "level":
                    int level = int.Parse(arg);
                    Debug.Log("Level " + level + ": " + GameController.Instance.GetLevelWord(level) + " ["
                        + string.Join(", ", GameController.Instance.GetLevelSprites(level).Select(s => s.name)) + "]");
                    break;
                // Both ways out, "quit" and the end of input, call EngineHost.Reset before
                // leaving.
                case "quit":
                    EngineHost.Reset();
                    return;
                default:
                    Debug.Log("Unknown event: " + line);
                    break;
            }
            // Every event except "frames" is followed by one frame before the next line is read.
            Frames(1);
        }
        EngineHost.Reset();
    }

    /// <summary>
    /// The product's name serves as its display name too, and onPurchase only logs that name.
    /// </summary>
    static PluginInterface.AVIAP Product(string name, string sku, bool consumable)
    {
        return new PluginInterface.AVIAP
        {
            name = name,
            displayName = name,
            androidSKU = sku,
            consumable = consumable,
            onPurchase = () => Debug.Log("onPurchase " + name),
        };
    }

    // Frames take real time too, so that downloads can finish while they run.
    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            EngineHost.Frame(FrameTime);
            // Each frame sleeps 2 ms, so 60 frames take at least 120 ms of real time.
            Thread.Sleep(2);
        }
    }
}
