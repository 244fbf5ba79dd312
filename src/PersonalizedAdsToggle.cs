/*
 * Shows ad consent as a toggle whose state mirrors AdMobConsent.Consent every frame; clicking
 * opens the consent form, and SetState writes nothing.
 */
using UnityEngine;
using static PluginInterface;

public class PersonalizedAdsToggle : SettingsToggleButton { 

    protected override void SetState() {
    }

    public override void OnClick() {
        
        Debug.Log("personalizedAdsToggle");

        AdmobConsentInstance.ShowConsentForm();
    }

    protected override void Awake() {
        state = AdMobConsent.Consent;
        base.Awake();
    }

    private void Update()
    {
        // The button only responds while AdMobConsent.inEU is true.
        button.interactable = AdMobConsent.inEU;
        state = AdMobConsent.Consent;
    }
}
