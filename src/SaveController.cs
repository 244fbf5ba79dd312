/*
 * Keeps three mute flags, loaded from settings.save under persistentDataPath on Create. Each flag
 * is written back when it actually changes. If Load returns null, the defaults are used, with
 * every flag false.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The player's settings, loaded when it starts and saved with BinarySerializeSave on each change.
/// </summary>
public class SaveController : Singleton<SaveController>
{
    [Serializable]
    class Settings
    {
        public bool musicMute;
        public bool sfxMute;
        public bool notificationsMute;
    }

    Settings settings = new Settings();

    static string SavePath
    {
        get { return Path.Combine(Application.persistentDataPath, "settings.save"); }
    }

    public override void Create()
    {
        if (created)
        {
            return;
        }
        base.Create();
        DontDestroyOnLoad(gameObject);

        settings = BinarySerializeSave.Load<Settings>(SavePath) ?? new Settings();
    }

    void Set(ref bool setting, bool value)
    {
        // Setting an unchanged value writes nothing, so setting MusicMute to true twice saves only
        // once.
        if (setting == value) return;
        setting = value;
        // The folder is created first, because the save path's directory may not exist yet.
        Directory.CreateDirectory(Application.persistentDataPath);
        BinarySerializeSave.Save(settings, SavePath);
    }

    public bool MusicMute
    {
        get { return settings.musicMute; }
        set { Set(ref settings.musicMute, value); }
    }

    public bool SFXMute
    {
        get { return settings.sfxMute; }
        set { Set(ref settings.sfxMute, value); }
    }

    public bool NotificationsMute
    {
        get { return settings.notificationsMute; }
        set { Set(ref settings.notificationsMute, value); }
    }
}
