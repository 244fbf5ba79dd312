/*
 * Ties a settings toggle to the saved music mute flag; state true means music is audible, so the
 * save and the music mixer group both get its inverse.
 */
using UnityEngine;

public class MusicToggle : SettingsToggleButton {

    protected override void SetState() {
        Singleton<SaveController>.Instance.MusicMute = !state;
        Singleton<SoundController>.Instance.MuteAudioMixerGroup(AudioMixType.Music, !state);
    }

    public override void OnClick() {

        Debug.Log("MusicToggle");

        state = !state;
    }

    protected override void Awake() {
        state = !Singleton<SaveController>.Instance.MusicMute;
        base.Awake();
    }
    private void Update()
    {
        // Re-read every frame, so the saved flag overrides any state flip that SetState has not
        // yet written.
        state = !Singleton<SaveController>.Instance.MusicMute;
    }
}
