using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

public class AdsTests : EngineTest
{
    [Fact]
    public void Banner_is_shown_while_any_panel_is_active_and_reports_its_height_once_loaded()
    {
        List<float> heights = new List<float>();
        PluginInterface.Ads.AddListenerOnBannerShown(heights.Add);
        PluginInterface.MobileAdsInstance.Create();
        ShowBannerWhenActive first = EngineHost.Place<ShowBannerWhenActive>("Panel 1");
        ShowBannerWhenActive second = EngineHost.Place<ShowBannerWhenActive>("Panel 2");
        Frames(2);
        BannerView banner = PluginInterface.MobileAdsInstance.bannerView;
        Assert.True(banner.IsShown);
        Assert.Equal(new[] { 50f }, heights);

        first.gameObject.SetActive(false);
        Assert.True(banner.IsShown);
        second.gameObject.SetActive(false);
        Assert.False(banner.IsShown);
        PluginInterface.Ads.RemoveListenerOnBannerShown(heights.Add);
    }

    [Fact]
    public void Interstitial_shows_once_loaded_pauses_the_audio_and_is_requested_again_on_close()
    {
        PluginInterface.Ads ads = PluginInterface.MobileAdsInstance;
        int closed = 0;
        ads.OnInterstitialClosed.AddListener(() => closed++);
        Frames(1);
        InterstitialAd shown = ads.interstitial;
        Assert.True(ads.ShowIntersitial());
        Frames(1);
        Assert.True(AudioListener.pause);

        shown.Close();
        Frames(1);
        Assert.Equal(1, closed);
        Assert.False(AudioListener.pause);
        Assert.NotSame(shown, ads.interstitial);
        Assert.True(ads.interstitial.IsLoaded());
    }

    [Fact]
    public void An_interstitial_not_loaded_or_asked_for_offline_answers_false()
    {
        PluginInterface.Ads ads = PluginInterface.MobileAdsInstance;
        Assert.False(ads.ShowIntersitial());
        Assert.Equal(1, Count("loading new ad"));

        Frames(1);
        AdRequest request = ads.interstitial.LastRequest;
        Application.internetReachability = NetworkReachability.NotReachable;
        Assert.False(ads.ShowIntersitial());
        Assert.True(ads.interstitial.IsLoaded());
        Assert.Same(request, ads.interstitial.LastRequest);
    }
}
