// Stand-ins for the Android device and the game's Java plugins (not the real Java classes), written
// from their C# callers and reached through AndroidJavaClass. The host sets what the device reports.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace android.os
{
    public class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// This is a fixed 28 that can be reassigned. On Android, SDK_INT is a final field
            /// holding the device's API level.
            /// </summary>
            public static int SDK_INT = 28;
        }
    }
}

namespace com.unity3d.player
{
    public class UnityPlayer
    {
        /// <summary>
        /// This is a plain object, whereas in Unity currentActivity is the running Android
        /// activity.
        /// </summary>
        public static object currentActivity = new object();
    }
}

namespace com.torriro.unityplugins.gdxpreferences
{
    // Typed values per key, written on flush to a file named after the preferences under
    // persistentDataPath and read back by getInstance.
    public class GDXPreferences
    {
        readonly string path;
        readonly JObject values;

        GDXPreferences(string path)
        {
            this.path = path;
            values = File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
        }

        public static GDXPreferences getInstance(object activity, string name)
        {
            return new GDXPreferences(Path.Combine(Application.persistentDataPath, name + ".prefs.json"));
        }

        public void putBoolean(string key, bool val) { values[key] = val; }
        public void putInteger(string key, int val) { values[key] = val; }
        public void putLong(string key, long val) { values[key] = val; }
        public void putFloat(string key, float val) { values[key] = val; }
        public void putstring(string key, string val) { values[key] = val; }

        public bool getBoolean(string key) { return getBoolean(key, false); }
        public int getInteger(string key) { return getInteger(key, 0); }
        public long getLong(string key) { return getLong(key, 0); }
        public float getFloat(string key) { return getFloat(key, 0); }
        public string getstring(string key) { return getstring(key, ""); }

        public bool getBoolean(string key, bool defValue) { return (bool?)values[key] ?? defValue; }
        public int getInteger(string key, int defValue) { return (int?)values[key] ?? defValue; }
        public long getLong(string key, long defValue) { return (long?)values[key] ?? defValue; }
        public float getFloat(string key, float defValue) { return (float?)values[key] ?? defValue; }
        public string getstring(string key, string defValue) { return (string)values[key] ?? defValue; }

        public void flush()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, values.ToString());
        }
    }
}

namespace com.torriro.unityplugins.notifications
{
    // The device's scheduled local notifications and store pages.
    public class NotificationManager
    {
        public class Notification
        {
            public string time, title, text;
            public int id, type;
        }

        public static readonly List<Notification> scheduled = new List<Notification>();
        public static int openedFromNotification = -1;
        public static string storePageOpened;
        static readonly NotificationManager instance = new NotificationManager();

        public static NotificationManager getInstance(object activity)
        {
            return instance;
        }

        public void startNotification(string time, string title, string text, int id, int type)
        {
            scheduled.Add(new Notification { time = time, title = title, text = text, id = id, type = type });
            Debug.Log("Notification scheduled at " + time + ": " + title + " / " + text);
        }

        public void clearNotifications()
        {
            scheduled.Clear();
            Debug.Log("Notifications cleared");
        }

        public int fromNotification()
        {
            return openedFromNotification;
        }

        public void openStoreToRate()
        {
            storePageOpened = "rate";
            Debug.Log("Store opened to rate the app");
        }

        public void openStoreToApp(string app)
        {
            storePageOpened = app;
            Debug.Log("Store opened at " + app);
        }
    }
}
