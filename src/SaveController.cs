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

    void Save()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        BinarySerializeSave.Save(settings, SavePath);
    }

    public bool MusicMute
    {
        get { return settings.musicMute; }
        set
        {
            if (settings.musicMute == value) return;
            settings.musicMute = value;
            Save();
        }
    }

    public bool SFXMute
    {
        get { return settings.sfxMute; }
        set
        {
            if (settings.sfxMute == value) return;
            settings.sfxMute = value;
            Save();
        }
    }

    public bool NotificationsMute
    {
        get { return settings.notificationsMute; }
        set
        {
            if (settings.notificationsMute == value) return;
            settings.notificationsMute = value;
            Save();
        }
    }
}
