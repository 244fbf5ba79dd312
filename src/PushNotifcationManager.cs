using System;
using UnityEngine;

public class PushNotifcationManager : MonoBehaviour {

    #region Singleton
    private static PushNotifcationManager instance;
    #endregion

    #region VariableInitializing

    #region Emoji
    static float emojiTargetAPI
    {
        get
        {
#if UNITY_IOS || UNITY_TVOS
            return iosTarget;
#else
            return androidTarget;
#endif
        }
    }

    static float androidTarget = 24;
    static float iosTarget = 8; //iOs 8
    #endregion

    #region Notifcations
    static string text1, text2, text3;
    #endregion

    #endregion
    #region Unity Calls
    void Awake() {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);

        SetUpNotificationStrings ();
    }
    #endregion

   
    #region OS versions
    /// <summary>
    /// AndroidOS returns data as such: API-25, whereas iOS returns data as such: Version 10.2.1
    /// </summary>
   void SetUpNotificationStrings()
    {
        
        string sysInfo = SystemInfo.operatingSystem;
        string splitText="API-";

        if (splitText.Length < 1)
        {
            SetText(false);
            return;
        }

        Debug.Log("index of: "+sysInfo.IndexOf(splitText));
        string valueStr = sysInfo.Substring(sysInfo.IndexOf(splitText)+splitText.Length);

        int value = 0;
        foreach (var item in valueStr)
        {
            if ((item >= '0' && item <= '9') || item == '.')
            {
                value++;
            }
            else break;
        }

        float apiLevel;
        bool success = float.TryParse(valueStr.Substring(0,value), out apiLevel);

        if (success)
        {
            SetText(apiLevel >= emojiTargetAPI);
        }
        else
        {
            SetText(false);
        }
    }

    void SetText(bool emoji)
    {
        text1 = emoji ? "Your drivers seat 💺 is getting cold! 🙁" : "Your drivers seat is getting cold!";
        text2 = emoji ? "Don't give up!!! You can take 1st place! 🏆😊🏆" : "Don't give up!!! You can take 1st place!";
        text3 = emoji ? "Ready to race champ? 🏁💪🏆" : "Ready to race champ?";
    }
    #endregion

    #region Notifcations
    void OnApplicationPause(bool pause)
    {
        if (pause) //SCHEDULE NOTIFICATIONS
        {
            DateTime time = DateTime.Now.Date;
            time=time.AddHours(12);
            if (time <= DateTime.Now) time = time.AddDays(1); // today's noon has passed: count from tomorrow's
            int saturday =((int)DayOfWeek.Saturday - (int)time.DayOfWeek + 7) % 7;
            DateTime saturdayDate = time.AddDays(saturday);

            int monday = ((int)DayOfWeek.Monday - (int)time.DayOfWeek + 7) % 7;
            int thursday = ((int)DayOfWeek.Thursday - (int)time.DayOfWeek + 7) % 7;

            Debug.Log("DAYS UNTIL SATURDAY = "+saturday);
            Debug.Log("DAYS UNTIL MONDAY = "+monday);
            Debug.Log("DAYS UNTIL THURSDAY = "+thursday);

            DateTime mondayDate = time.AddDays(monday);

            DateTime thursdayDate = time.AddDays(thursday);


            PluginInterface.NativeInstance.SetNotification(mondayDate, "Top Time Trials Racing", text1,
                        PluginInterface.NotificationType.BigTextStyle);

            PluginInterface.NativeInstance.SetNotification(thursdayDate, "Top Time Trials Racing", text2,
                        PluginInterface.NotificationType.BigTextStyle);
            PluginInterface.NativeInstance.SetNotification(saturdayDate, "Top Time Trials Racing", text3,
                        PluginInterface.NotificationType.BigTextStyle);

        }
        else //CANCEL
        {
            PluginInterface.NativeInstance.CancelNotifications();
        }
    }
    #endregion
}
