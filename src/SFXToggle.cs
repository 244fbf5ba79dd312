/*
 * Ties a settings toggle to the saved sound-effects mute flag; state true means effects are
 * audible, so the save and the SoundFX mixer group both get its inverse.
 */
using UnityEngine;

public class SFXToggle : SettingsToggleButton {

    protected override void SetState() {
        Singleton<SaveController>.Instance.SFXMute = !state;
        Singleton<SoundController>.Instance.MuteAudioMixerGroup(AudioMixType.SoundFX, !state);
    }

    public override void OnClick() {
        
        Debug.Log("sfxToggle");

        state = !state;
    }

    protected override void Awake() {
        state = !Singleton<SaveController>.Instance.SFXMute;
        base.Awake();
    }

    private void Update()
    {
        // Re-read every frame, so the saved flag overrides any state flip that SetState has not
        // yet written.
        state = !Singleton<SaveController>.Instance.SFXMute;
    }
}
