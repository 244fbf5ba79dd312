/*
 * Checks the music, sound and notification toggles and the personalized ads consent flow.
 * StartSettings builds the settings objects around one mixer, and Reset followed by another
 * StartSettings acts as a restart, so saved choices must come back. StartConsent writes the EEA
 * answer, starts the game and places the consent toggle, and the tests then follow how consent
 * changes the npa extra on ad requests.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : EngineTest
{
    static AudioMixer StartSettings()
    {
        AudioMixer mixer = new AudioMixer();
        // The mixer goes into SoundController's private serialized field before the toggles are
        // placed.
        EngineHost.Place<SoundController>("Sound", s => EngineHost.SetSerializedField(s, "audioMixer", mixer));
        EngineHost.Place<MusicToggle>("Music");
        EngineHost.Place<SFXToggle>("SFX");
        EngineHost.Place<NotificationToggle>("Notifications");
        Frames(1);
        return mixer;
    }

    static float Volume(AudioMixer mixer, string group)
    {
        float value;
        // The assert fails the test if the mixer has no value for the group.
        Assert.True(mixer.GetFloat(group, out value));
        return value;
    }

    [Fact]
    public void Toggle_taps_are_saved_across_a_restart_and_mute_the_mixer_groups()
    {
        AudioMixer mixer = StartSettings();
        // An unmuted group reads 0, and a muted one reads -80.
        Assert.Equal(0f, Volume(mixer, "MusicVolume"));

        Assert.True(EngineHost.Tap(EngineHost.Find("Music")));
        Assert.True(EngineHost.Tap(EngineHost.Find("SFX")));
        Assert.True(EngineHost.Tap(EngineHost.Find("Notifications")));
        // The mixer volumes are checked only after a frame has run.
        Frames(1);
        Assert.Equal(-80f, Volume(mixer, "MusicVolume"));
        Assert.Equal(-80f, Volume(mixer, "SoundFXVolume"));

        EngineHost.Reset();
        mixer = StartSettings();
        Assert.Equal(-80f, Volume(mixer, "MusicVolume"));
        Assert.Equal(-80f, Volume(mixer, "SoundFXVolume"));
        Assert.True(SaveController.Instance.NotificationsMute);

        // A tap flips the saved state, so one more tap on Music after the restart unmutes it.
        EngineHost.Tap(EngineHost.Find("Music"));
        Frames(1);
        Assert.Equal(0f, Volume(mixer, "MusicVolume"));
        Assert.False(SaveController.Instance.MusicMute);
    }

    PersonalizedAdsToggle StartConsent(bool inEEA)
    {
        // The EEA answer written here decides whether the consent toggle can be used.
        Write("eea.json", "{\"is_request_in_eea_or_unknown\": " + (inEEA ? "true" : "false") + "}");
        EngineHost.Place<GameController>("GameController");
        PersonalizedAdsToggle toggle = EngineHost.Place<PersonalizedAdsToggle>("PersonalisedAds");
        // Three frames give the EEA check time to answer before the toggle is read.
        Frames(3);
        return toggle;
    }

    [Fact]
    public void In_the_EEA_the_consent_form_stores_the_answer_and_ads_are_requested_with_npa()
    {
        PersonalizedAdsToggle toggle = StartConsent(true);
        Assert.True(toggle.GetComponent<Button>().interactable);

        Assert.True(EngineHost.Tap(toggle.gameObject));
        Assert.True(EngineHost.Tap(EngineHost.Find("ConsentYes")));
        // The consent form closes after an answer, so ConsentNo is gone as well.
        Assert.Null(EngineHost.Find("ConsentNo"));
        Assert.True(PluginInterface.AdMobConsent.Consent);
        Assert.True(VideoAdManager.Instance.Consent);
        // Yes gives npa 0 on the banner request, while No stores 0 under AVPrivacyConsent and
        // gives npa 1 on the interstitial request.
        Assert.Equal("0", PluginInterface.MobileAdsInstance.bannerView.LastRequest.Extras["npa"]);

        EngineHost.Tap(toggle.gameObject);
        EngineHost.Tap(EngineHost.Find("ConsentNo"));
        Assert.Equal(0, PlayerPrefs.GetInt("AVPrivacyConsent", -1));
        Assert.False(VideoAdManager.Instance.Consent);
        Assert.Equal("1", PluginInterface.MobileAdsInstance.interstitial.LastRequest.Extras["npa"]);
    }

    [Fact]
    public void Outside_the_EEA_the_toggle_cannot_be_tapped_and_requests_carry_no_npa()
    {
        PersonalizedAdsToggle toggle = StartConsent(false);

        // Tap returns false for a toggle that cannot be used, and no form opens.
        Assert.False(EngineHost.Tap(toggle.gameObject));
        Assert.Null(EngineHost.Find("ConsentYes"));
        // AVInEU holds 0 when the request is outside the EEA.
        Assert.Equal(0, PlayerPrefs.GetInt("AVInEU", -1));
        PluginInterface.MobileAdsInstance.RefreshAds();
        // Refreshed requests carry no extras at all, not even npa.
        Assert.Empty(PluginInterface.MobileAdsInstance.bannerView.LastRequest.Extras);
    }
}
