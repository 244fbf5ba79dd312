/*
 * Tests local notification scheduling. The daily-type manager schedules on focus loss, cancels
 * when focus returns, strips emoji below SDK 23 and does nothing while muted. The push manager
 * schedules weekly noon reminders on pause and cancels them on resume. Scheduled times are read
 * back from seconds since the Unix epoch.
 */
using System;
using System.Linq;
using android.os;
using com.torriro.unityplugins.notifications;
using UnityEngine;
using Xunit;

public class NotificationTests : EngineTest
{
    static DateTime When(NotificationManager.Notification n)
    {
        // The DateTime built here has Unspecified kind, so it is compared directly against the
        // local DateTime.Today values the tests expect.
        return new DateTime(1970, 1, 1).AddSeconds(long.Parse(n.time));
    }

    [Fact]
    public void Losing_focus_schedules_one_of_each_type_and_focus_logs_the_opening_and_cancels()
    {
        EngineHost.Place<NotificationsManager>("NotificationsManager");
        EngineHost.Focus(false);

        // Ids 0, 1 and 2 are one per type, due at 08:30 tomorrow, 13:00 in three days and 13:00 in
        // thirty days.
        Assert.Equal(new[] { 0, 1, 2 }, NotificationManager.scheduled.Select(n => n.id).OrderBy(id => id));
        Assert.Equal(new[] { DateTime.Today.AddDays(1).AddHours(8.5), DateTime.Today.AddDays(3).AddHours(13), DateTime.Today.AddDays(30).AddHours(13) },
            NotificationManager.scheduled.OrderBy(n => n.id).Select(When));

        // Opening from notification id 1 must log the threeDaily type as the single analytics hit,
        // and regaining focus cancels everything scheduled.
        NotificationManager.openedFromNotification = 1;
        EngineHost.Focus(true);
        Assert.Empty(NotificationManager.scheduled);
        Assert.StartsWith("event Notification / Open From Notification - threeDaily", GoogleAnalyticsV4.Instance.hits.Single());
    }

    [Theory]
    [InlineData(22, "Hello there", "Go")]
    [InlineData(23, "Hello 😊 there", "Go 🏆")]
    public void Emoji_are_stripped_below_SDK_23(int sdk, string header, string message)
    {
        // SDK_INT is static, so it is set only around scheduling and put back to 28 straight
        // after.
        Build.VERSION.SDK_INT = sdk;
        // A single item of type 0, so exactly one notification is scheduled.
        Write("Resources/Notifications/Notifications.json", "{\"Items\": [{\"header\": \"Hello 😊 there\", \"message\": \"Go 🏆\", \"type\": 0}]}");
        EngineHost.Place<NotificationsManager>("NotificationsManager");
        EngineHost.Focus(false);
        Build.VERSION.SDK_INT = 28;

        Assert.Equal(header, NotificationManager.scheduled.Single().title);
        Assert.Equal(message, NotificationManager.scheduled.Single().text);
    }

    [Fact]
    public void Nothing_is_scheduled_while_notifications_are_muted()
    {
        // One tap on the toggle mutes notifications before the manager is placed.
        EngineHost.Tap(EngineHost.Place<NotificationToggle>("Notifications").gameObject);
        EngineHost.Place<NotificationsManager>("NotificationsManager");
        EngineHost.Focus(false);

        Assert.Empty(NotificationManager.scheduled);
    }

    [Theory]
    [InlineData("Android OS 7.1.1 / API-25 (NMF26X)", true)]
    [InlineData("Android OS 6.0 / API-23 (MRA58K)", false)]
    public void Pause_schedules_the_weekly_noon_reminders_by_API_level_and_resume_cancels(string os, bool emoji)
    {
        // The API level is taken from the operatingSystem text: API-25 expects emoji kept and
        // API-23 expects them stripped.
        SystemInfo.operatingSystem = os;
        EngineHost.Place<PushNotifcationManager>("Push");
        // A second PushNotifcationManager is removed when placed.
        Assert.True(EngineHost.Place<PushNotifcationManager>("Push 2") == null);
        EngineHost.Pause(true);

        Assert.Equal(3, NotificationManager.scheduled.Count);
        foreach (NotificationManager.Notification n in NotificationManager.scheduled)
        {
            Assert.Equal(12, When(n).Hour);
            Assert.Contains(When(n).DayOfWeek, new[] { DayOfWeek.Monday, DayOfWeek.Thursday, DayOfWeek.Saturday });
            // Any character above 127 counts as emoji here.
            Assert.Equal(emoji, n.text.Any(c => c > 127));
        }
        EngineHost.Pause(false);
        Assert.Empty(NotificationManager.scheduled);
    }
}
