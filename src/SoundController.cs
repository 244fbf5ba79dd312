using UnityEngine;
using UnityEngine.Audio;

public enum AudioMixType
{
    Music,
    SoundFX
}

public class SoundController : Singleton<SoundController>
{
    const float mutedVolume = -80f;
    const float normalVolume = 0f;

    [SerializeField] AudioMixer audioMixer;

    /// <summary>
    /// Each group's volume is exposed on the mixer as "MusicVolume" or "SoundFXVolume".
    /// </summary>
    public void MuteAudioMixerGroup(AudioMixType type, bool mute)
    {
        audioMixer.SetFloat(type + "Volume", mute ? mutedVolume : normalVolume);
    }
}
