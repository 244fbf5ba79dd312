/*
 * Runs the house ad manager end to end. A helper writes the ad list as JSON and as XML with file
 * addresses, writes two images, points Keys at the chosen list and runs 80 frames so the downloads
 * finish. The tests then check the cached files, slot lookup and rotation, the cache serving a
 * later start once the list is gone, the renderer's show, click and close behavior, and the
 * billboard material.
 */
using System.Collections.Generic;
using System.IO;
using com.torriro.unityplugins.notifications;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HouseAdTests : EngineTest
{
    // Banner A and B for other apps, a promo for this app whose image is missing, an inactive ad;
    // the XML leaves out x and y, and adds an ad that has only its slot.
    static readonly string[][] ads =
    {
        new[] { "BannerA", "3", "1", "com.example.other1", "a.png" },
        new[] { "BannerB", "4", "1", "com.example.other2", "b.png" },
        new[] { "InterstitialC", "5", "0", "com.example.other3", "c.png" },
        new[] { "promoSelf", "6", "1", "com.example.wordgame", "missing.png" },
    };

    /// <summary>
    /// The same bytes are written as a.png and b.png; no other image file named here is ever
    /// written.
    /// </summary>
    static readonly byte[] png = { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, 64, 0, 0, 0, 40 };

    PluginInterface.AVHouseAdManager StartHouseAds(string file)
    {
        // json gets a comma only before each item after the first.
        string json = "", xml = "";
        foreach (string[] ad in ads)
        {
            // Braces are doubled so string.Format keeps them; the active flag becomes true or
            // false here, while the XML keeps the raw 1 or 0.
            json += (json == "" ? "" : ",") + string.Format("{{'slotid': '{0}', 'updatetime': {1}, 'active': {2}, 'adurl': '{3}', 'imgurl': '{4}', 'hd': 'false', 'x': 0, 'y': 0}}",
                ad[0], ad[1], ad[2] == "1" ? "true" : "false", ad[3], Url(ad[4]));
            xml += string.Format("<ad slotid='{0}' updatetime='{1}' active='{2}' adurl='{3}' imgurl='{4}' hd='false'/>", ad[0], ad[1], ad[2], ad[3], Url(ad[4]));
        }
        Write("ads.json/true", "{'slots': [" + json + "], 'containers': []}");
        Write("ads.xml/true", "<ads><container slotid='showingHouseAds'/><ad slotid='Unset'/>" + xml + "</ads>");
        File.WriteAllBytes(Path.Combine(folder, "a.png"), png);
        File.WriteAllBytes(Path.Combine(folder, "b.png"), png);
        // Keys is rewritten after the list and image files exist, so the chosen link and the
        // cleared keys are in place before Create runs.
        UseKeys(file);
        PluginInterface.AVHouseAdManager manager = PluginInterface.HouseAdInstance;
        manager.Create();
        // 80 frames of 0.05 seconds each, four seconds in all, give the list and image downloads
        // time to finish.
        Frames(80);
        return manager;
    }

    [Theory]
    [InlineData("ads.json")]
    [InlineData("ads.xml")]
    public void House_ads_are_fetched_cached_with_their_images_and_served_in_turn(string file)
    {
        PluginInterface.AVHouseAdManager manager = StartHouseAds(file);

        Assert.True(manager.HasHouseAds);
        Assert.True(manager.HasPromos);
        Assert.True(manager.HouseAdsLoaded);
        // BannerA and BannerB are the two Banner ads expected to count as active.
        Assert.Equal(2, manager.houseAdTypeCountActive("Banner"));
        Assert.Equal(64, manager.GetAdvertAtSlot("BannerA").image.width);
        string cache = Path.Combine(Application.persistentDataPath, "HouseAds");
        Assert.True(File.Exists(Path.Combine(cache, "advertCache" + Path.GetExtension(file))));
        // Cached images are named by slot id plus update time, so BannerB with update time 4
        // becomes BannerB4.png.
        Assert.True(File.Exists(Path.Combine(cache, "BannerB4.png")));
        // Repeated requests alternate B, A, B, so each call moves on to the next Banner ad.
        Assert.Equal("BannerB", manager.GetAdFromSlot("Banner").slotId);
        Assert.Equal("BannerA", manager.GetAdFromSlot("Banner").slotId);
        Assert.Equal("BannerB", manager.GetAdFromSlot("Banner").slotId);
    }

    [Fact]
    public void A_second_start_serves_the_cache_when_downloads_fail()
    {
        StartHouseAds("ads.json");
        // missing.png is never written, so its download logs an error and promoSelf gets no
        // advert.
        Assert.Contains("Image Download error", Log);
        Assert.Null(PluginInterface.HouseAdInstance.GetAdvertAtSlot("promoSelf"));

        EngineHost.Reset();
        // Deleting the served list makes the second start's list download fail, which leaves only
        // what the first start cached.
        File.Delete(Path.Combine(folder, "ads.json/true"));
        PluginInterface.AVHouseAdManager manager = PluginInterface.HouseAdInstance;
        manager.Create();
        Frames(80);

        Assert.Contains("Json Download Error", Log);
        Assert.True(manager.HouseAdsLoaded);
        // The image height comes back from the cache left by the first start.
        Assert.Equal(40, manager.GetAdvertAtSlot("BannerB").image.height);
    }

    [Fact]
    public void Ad_renderer_shows_its_slot_ad_opens_its_store_page_and_closes()
    {
        PluginInterface.AVHouseAdManager manager = StartHouseAds("ads.json");
        AVAdRenderer renderer = EngineHost.Place<AVAdRenderer>("HouseAd", r => r.slotName = "BannerA");
        // The renderer shows the same texture object that the manager holds.
        Assert.Same(manager.GetAdvertAtSlot("BannerA").image, renderer.GetComponent<RawImage>().texture);

        renderer.Click();
        // Clicking opens the store page for the ad's adurl.
        Assert.Equal("com.example.other1", NotificationManager.storePageOpened);
        renderer.Close();
        Assert.False(renderer.gameObject.activeSelf);
    }

    [Fact]
    public void Ad_renderer_hides_for_this_apps_ad_or_an_empty_slot_and_opens_the_default_location()
    {
        StartHouseAds("ads.json");
        AVAdRenderer own = EngineHost.Place<AVAdRenderer>("Own", r => r.slotName = "promoSelf");
        AVAdRenderer empty = EngineHost.Place<AVAdRenderer>("Empty", r =>
        {
            r.slotName = "Nothing";
            r.defaultLocationAndroid = "com.example.more";
        });

        // The promo points at this app's own package from Keys, so its renderer hides, and a slot
        // with no ad hides as well.
        Assert.False(own.gameObject.activeSelf);
        Assert.False(empty.gameObject.activeSelf);
        // With no ad in the slot, a click falls back to defaultLocationAndroid.
        empty.Click();
        Assert.Equal("com.example.more", NotificationManager.storePageOpened);
    }

    [Fact]
    public void Billboard_puts_one_of_its_images_on_the_shared_material()
    {
        Material material = new Material();
        List<Texture> images = new List<Texture> { new Texture2D(8, 8), new Texture2D(8, 8) };
        EngineHost.Place<HouseAdBillboardManager>("Billboard", b =>
        {
            // The private serialized fields are filled in the placement callback.
            EngineHost.SetSerializedField(b, "billboardMaterial", material);
            EngineHost.SetSerializedField(b, "billboardImages", images);
        });
        Frames(1);

        // Only membership is checked, since which of the two images is chosen is not fixed.
        Assert.Contains(material.GetTexture("_MainTex"), images);
    }
}
