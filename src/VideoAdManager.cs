using UnityEngine;

/// <summary>
/// Takes the player's stored ad consent for the video ads.
/// </summary>
public class VideoAdManager : Singleton<VideoAdManager>
{
    public bool Consent { get; private set; }

    public void SetConsent()
    {
        Consent = PluginInterface.AdMobConsent.Consent;
        Debug.Log("VideoAdManager consent: " + Consent);
    }
}
