/*
 * Loads notification texts from a JSON resource, groups them by their integer type and, whenever
 * the app loses focus, schedules one randomly chosen text per type unless the save data mutes
 * notifications. On devices whose Android SDK level is below 23, words that match the emoji
 * pattern are removed from each header and message before grouping. When the app regains focus it
 * checks whether a notification opened it, logs an analytics event if so, and cancels pending
 * notifications. Create must run first, because it sets up the native plugin and fills the
 * dictionary that SetNotifications reads.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Extensions.Ilist;
using System.Linq;
using System.Text.RegularExpressions;

public class NotificationsManager : Singleton<NotificationsManager>
{
    #region EMOJI_REGEX
    const string emojiRegex =
        @"(?:0⃣|1⃣|2⃣|3⃣|4⃣|5⃣|6⃣|7⃣|8⃣|9⃣|\#⃣|\*⃣|
[© ®‼ ⁉ ™ ℹ ↔↑↓ → ↙ ↩↪ ⌚ ⌛ ⌨ ⏏ ⏩⏪⏫⏬⏭⏮⏯⏰⏱⏲⏳
⏸⏹⏺Ⓜ▪▫▶◀◻◼◽◾☀☁☂☃☄☎☑☔☕☘☝☠☢☣☦☪☮☯☸☹☺♈♉♊♋♌♍♎♏♐♑♒♓♠
♣♥♦♨♻♿⚒⚓⚔⚖⚗⚙⚛⚜⚠⚡⚪⚫⚰⚱⚽⚾⛄⛅⛈⛎⛏⛑⛓⛔⛩⛪⛰⛱⛲⛳⛴⛵⛷⛸⛹
⛺⛽✂✅✊✋✌✍✏✒✔✖✝✡✨✳✴❄❇❌❎❓❔❕❗❣❤➕➖➗➡➰➿⤴ ⤵ ⬅
⬆⬇⬛⬜⭐⭕ 〰 〽 ㊗ ㊙
]
|
\uD83C[\uDC04\uDCCF\uDD70\uDD71\uDD7E\uDD7F\uDD8E\uDD91-\uDD9A\uDE01\uDE02\uDE1A\uDE2F\uDE32-\uDE3A\uDE50\uDE51\uDF00-\uDF21\uDF24-\uDF93\uDF96\uDF97\uDF99-\uDF9B\uDF9E-\uDFF0\uDFF3-\uDFF5\uDFF7-\uDFFF]
|
\uD83D[\uDC00-\uDCFD\uDCFF-\uDD3D\uDD49-\uDD4E\uDD50-\uDD67\uDD6F\uDD70\uDD73-\uDD79\uDD87\uDD8A-\uDD8D\uDD90\uDD95\uDD96\uDDA5\uDDA8\uDDB1\uDDB2\uDDBC\uDDC2-\uDDC4\uDDD1-\uDDD3\uDDDC-\uDDDE\uDDE1\uDDE3\uDDEF\uDDF3\uDDFA-\uDE4F\uDE80-\uDEC5\uDECB-\uDED0\uDEE0-\uDEE5\uDEE9\uDEEB\uDEEC\uDEF0\uDEF3]
|
\uD83E[\uDD10-\uDD18\uDD80-\uDD84\uDDC0])";
    #endregion
    #region CLASS_HELPERS
    [System.Serializable]
    class NotificationJson
    {
        public string header;
        public string message;
        /// <summary>
        /// Used as the dictionary key, cast to NotificationType to choose the fire time, and passed
        /// as-is to the native SetNotification call.
        /// </summary>
        public int type;
    }

    public enum NotificationType
    {
        daily, threeDaily, thirtyDaily
    }

    #endregion

    /// <summary>
    /// Filled once by LoadNotifications. Each key holds all entries of that type in file order.
    /// </summary>
    private Dictionary<int, List<NotificationJson>> notificationDictionary = new Dictionary<int, List<NotificationJson>>();
    private const string notificationDataString = "Notifications/Notifications";
    private bool allowEmojis = true;

    #region ANDROID_BUILD
    static int getSDKInt() //check phone level
    {
        using (var version = new AndroidJavaClass("android.os.Build$VERSION"))
        {
            return version.GetStatic<int>("SDK_INT");
        }
    }
    #endregion

    #region OS_CHECKERS
    /// <summary>
    /// The created guard turns a repeat call into a no-op. A duplicate instance destroys its
    /// GameObject before it touches the plugin or loads data, so only the surviving instance loads.
    /// CanDisplayEmojis must run before LoadNotifications because stripping happens during loading.
    /// </summary>
    public override void Create()
    {
        if (created)
        {
            return;
        }
        base.Create();
        if (Instance != this)   //making sure the manager dies if theres already one there
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);

        PluginInterface.NativeInstance.Create();
        CanDisplayEmojis();
        LoadNotifications();    //load notifications onto dictionary
    }

    void CanDisplayEmojis()
    {
        // getSDKInt reads the Java Build.VERSION.SDK_INT static field through Unity's Android
        // bridge.
        if (getSDKInt() < 23)
        {
            Debug.Log("ALLOW EMOJIS SET TO FALSE: " + SystemInfo.operatingSystem);
            allowEmojis = false;
        }
    }
    #endregion

    #region EMOJI_STRIPPERS
    void StripEmoji(NotificationJson data)
    {
        if (!allowEmojis)
        {
            data.header = StripEmoji(data.header.Split(' '));
            data.message = StripEmoji(data.message.Split(' '));
        }
    }

    /// <summary>
    /// The regex is not anchored, so a word is dropped if an emoji appears anywhere in it. For
    /// example, ["Hi","🔥x","there"] gives "Hi there". Double spaces in the source produce empty
    /// words, which never match and survive as extra spaces. If every word is dropped, the result
    /// is empty.
    /// </summary>
    string StripEmoji(string[] splitString)              //now stripping emoji unless emojis are allowed
    {
        string stripped = string.Empty;
        for (int i = 0; i < splitString.Length; i++)
        {
            bool result = Regex.Match(splitString[i], emojiRegex, RegexOptions.IgnorePatternWhitespace).Success;
            if (!result)
            {
                stripped += splitString[i] + " ";
            }
        }
        if (stripped.Length > 0)
        {
            stripped = stripped.Substring(0, stripped.Length - 1);  //removes trailing white space
        }
        return stripped;
    }
    #endregion

    #region LOADERS
    //looping through json
    void LoadNotifications()
    {
        TextAsset file = Resources.Load(notificationDataString) as TextAsset;
        Debug.Log("notification data: " + file.text);
        NotificationJson[] notifications = JsonHelper.FromJson<NotificationJson>(file.text);
        Debug.Log("notification data length: " + notifications.Length); 
        foreach (var data in notifications)
        {
            StripEmoji(data);        //strip emojis before you add it to the dictionary

            //Add a new key to the notifiations per type
            if (!notificationDictionary.ContainsKey(data.type))
            {
                notificationDictionary.Add(data.type, new List<NotificationJson>());
            }

            notificationDictionary[data.type].Add(data);
        }
    }

    //set times for notifications to be inlcuded in the foreach loop in self notifcations
    DateTime GetNotificationTime(NotificationType type)
    {
        // Times count from today's midnight. daily gives tomorrow at 08:30 (8.5 hours), threeDaily
        // gives three days ahead at 13:00, and thirtyDaily gives thirty days ahead at 13:00. Any
        // other value returns DateTime.MinValue.
        switch (type)
        {
            case NotificationType.daily:
                return System.DateTime.Today.AddDays(1).AddHours(8.5f);

            case NotificationType.thirtyDaily:
                return System.DateTime.Today.AddDays(30).AddHours(13.0);

            case NotificationType.threeDaily:
                return System.DateTime.Today.AddDays(3).AddHours(13.0);
        }
        return DateTime.MinValue;
    }
    #endregion

    #region SELF_NOTIFICATIONS
    void SendFromNotification()
    {
        int result = PluginInterface.NativeInstance.FromNotification();
        // Only values that are defined NotificationType members are logged. Any other value from
        // the plugin counts as an ordinary launch.
        if (Enum.GetValues(typeof(NotificationType)).Cast<int>().Contains(result))
        {
            NotificationType type = (NotificationType)result;
            SendFromNotification(type);
            Debug.Log("admobNotif/ APP STARTED FROM A NOTIFICATION : " + type.ToString());
        }
    }

    void SendFromNotification(NotificationType type)
    {
        GoogleAnalyticsV4.Instance.LogEvent("Notification",
            string.Format("Open From Notification - {0}", type.ToString()),
            string.Format("{0:t}", DateTime.Now),
            0);
    }
    #endregion

    #region PAUSE_NOTIFICATION
    /// <summary>
    /// Gaining focus logs a notification launch before cancelling pending notifications. Losing
    /// focus schedules new ones, so a fresh random text is picked each time the app is left.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            SendFromNotification();
            PluginInterface.NativeInstance.CancelNotifications();
        }
        else
        {
            if (!Singleton<SaveController>.Instance.NotificationsMute)
            {
                SetNotifications();
            }
        }
    }

    //example of usage of IList extension
    public void SetNotifications()  //set a notification per notification category - loop through categories
    {
        foreach (var pair in notificationDictionary)
        {
            NotificationType type = (NotificationType)pair.Key;
            DateTime notificationTime = GetNotificationTime(type);

            // GetRandom comes from the Extensions.Ilist extensions and picks one entry from this
            // type's list.
            var data = pair.Value.GetRandom();
            PluginInterface.NativeInstance.SetNotification(
                                                           notificationTime,
                                                           data.header,
                                                           data.message,
                                                           pair.Key,
                                                           PluginInterface.NotificationType.BigTextStyle);
        }
    }
    #endregion
}
