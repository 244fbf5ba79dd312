/*
 * Ties a settings toggle to the saved notification mute flag, inverted so state true means
 * notifications are on; only SetState writes the save, and Update re-reads it every frame.
 */
using UnityEngine;

public class NotificationToggle : SettingsToggleButton {
    protected override void SetState() {
        Singleton<SaveController>.Instance.NotificationsMute = !state;
    }

    public override void OnClick() {

        Debug.Log("sfxToggle");

        state = !state;
    }

    protected override void Awake() {
        state = !Singleton<SaveController>.Instance.NotificationsMute;
        base.Awake();
    }

    private void Update()
    {
        state = !Singleton<SaveController>.Instance.NotificationsMute;
    }
}
