/*
 * Schedules local mobile notifications through the UTNotifications Manager and reports when the
 * app is opened from one. The static constructor acts only on Android and iPhone players: it hooks
 * scene changes, notification clicks and application pause, initializes the manager and cancels
 * anything pending. Each time the app pauses, SetupLocalNotifications cancels everything and
 * reschedules localized return reminders, plus a packs-ready reminder at UpdateDate when
 * IsNotifyMe is set. GetNotificationText resolves a title and text from a loaded table first, then
 * from built-in English fallbacks.
 */
using System;
using System.Collections.Generic;
using Assets.Core.LorleNia.Scripts.Engine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UTNotifications;
using Manager = UTNotifications.Manager;
using ReceivedNotification = UTNotifications.ReceivedNotification;

public static class NotificationManager
{
    /// <summary>
    /// Optional loaded text table keyed by enum name; when present, it is checked before the
    /// built-in fallbacks.
    /// </summary>
    private static Dictionary<string, NotificationText> _localNotifications;
    private static ReceivedNotification _cachedReceivedNotification;

    /// <summary>
    /// When true, SetupLocalNotifications adds the packs-ready reminder at UpdateDate.
    /// </summary>
    public static bool IsNotifyMe;
    /// <summary>
    /// Trigger time for the packs-ready reminder. Left at its default, DateTime.MinValue, it lies
    /// in the past, so ScheduleNotification skips it with a warning.
    /// </summary>
    public static DateTime UpdateDate;

    /// <summary>
    /// All subscribers are dropped on every change of active scene.
    /// </summary>
    public static event Action<string> OnInitialized;
    public static event Action<int, string> OpenedViaNotification;

    public enum NotificationTextKey
    {
        Return1,
        Return2,
        Return3,
        Return4,
        ArmyChestReady,
        ArmyChestUnlock,
        FreeChestReady,
        DailyChestReady,
        EnergyFull
    }

    #region Local notifications fallback

    /// <summary>
    /// Built-in English texts. Return2 has no entry here, so it resolves only from the loaded
    /// table. Several texts contain a {0} placeholder that this class does not fill.
    /// </summary>
    private static Dictionary<NotificationTextKey, NotificationText> _localNotificationFallback =
        new Dictionary<NotificationTextKey, NotificationText>()
        {
            [NotificationTextKey.Return1] = new NotificationText
            {
                Title = "Help! Monsters are attacking the city!",
                Text = "🐲 Come back and save it 🐲",
            },
            [NotificationTextKey.Return3] = new NotificationText
            {
                Title = "The city needs you!",
                Text = "🔥 Save it now! 🔥",
            },
            [NotificationTextKey.Return4] = new NotificationText
            {
                Title = "Feeling monstrous?!",
                Text = "🐲 Turn the city to rubble. Destroy now! 🐲",
            },
            [NotificationTextKey.ArmyChestReady] = new NotificationText
            {
                Title = "{0} chest ready!",
                Text = "Your {0} chest is ready! Open now!",
            },
            [NotificationTextKey.ArmyChestUnlock] = new NotificationText
            {
                Title = "Uh-oh!",
                Text = "You forgot to unlock your chest! Unlock now!",
            },
            [NotificationTextKey.FreeChestReady] = new NotificationText
            {
                Title = "Free chest!",
                Text = "🎁 FREE Chest just for you! Open it now! 🎁",
            },
            [NotificationTextKey.DailyChestReady] = new NotificationText
            {
                Title = "{0} ready!",
                Text = "{0} is ready! Open now!",
            },
            [NotificationTextKey.EnergyFull] = new NotificationText
            {
                Title = "Full Energy!",
                Text = "You have full energy! Enter to join the battle!",
            }
        };

    #endregion

    static NotificationManager()
    {
        Debug.Log("Initializing NotificationManager");

        // On other platforms, including the editor, no hooks are added and the manager is never
        // initialized.
        if (!IsActive)
            return;

        SceneManager.activeSceneChanged += OnSceneManagerActiveSceneChanged;

        Manager.Instance.OnNotificationClicked += OnNotificationClicked;
        Manager.Instance.Initialize(true, 0, false);

        // Clears notifications left from an earlier session; they are rebuilt the next time the
        // app pauses.
        Manager.Instance.CancelAllNotifications();

        // Pause events from the helper object drive rescheduling in OnApplicationPause.
        JellyTools.Utils.JBMonoHelper.HelperGameObject.ApplicationPause += OnApplicationPause;
    }

    private static void OnSceneManagerActiveSceneChanged(Scene previousScene, Scene newScene)
    {
        OnInitialized = null;
    }

    /// <summary>
    /// Has no body. Unity calls it at load, and that first access to the class runs the static
    /// constructor, which does the setup.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    public static void Initialize()
    {
    }

    private static void OnNotificationClicked(ReceivedNotification receivedNotification)
    {
        // Passes the clicked notification's id and text to OpenedViaNotification.
        OpenedViaNotification.SafeInvoke(receivedNotification.id, receivedNotification.text);
    }

    private static bool IsActive
        => Application.platform == RuntimePlatform.Android ||
           Application.platform == RuntimePlatform.IPhonePlayer;

    /// <summary>
    /// Skips a past trigger time with a warning. Otherwise, on Android and iPhone only, it passes
    /// the title, text, number and extras to the manager.
    /// </summary>
    private static void ScheduleNotification(NotificationData notificationData)
    {
        if (DateTime.Now > notificationData.TriggerWhen)
        {
            Debug.LogWarning("Attempted to register notification at the past!");
            return;
        }

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Every notification carries the same group summary extra.
            var extras = new Dictionary<string, string> { { "notification_group_summary", "Hyper" } };

            // An image URL is attached only on Android and only when it is non-empty.
            if (!string.IsNullOrEmpty(notificationData.ImageUrl) && Application.platform == RuntimePlatform.Android)
            {
                extras.Add("image_url", notificationData.ImageUrl);
            }

            Manager.Instance.ScheduleNotification(
                notificationData.TriggerWhen,
                notificationData.Title,
                notificationData.Text,
                notificationData.Number,
                extras);
        }
    }

    /// <summary>
    /// Acts only when the app goes to the background; resuming does nothing.
    /// </summary>
    private static void OnApplicationPause(bool didPause)
    {
        if (!didPause)
            return;

        SetupLocalNotifications();
    }

    private static void SetupLocalNotifications()
    {
        // Without a LocalizationManager, nothing is cancelled or scheduled, so earlier
        // notifications stay in place.
        if (!IsActive || LocalizationManager.instance == null)
        {
            return;
        }

        // Cancelling first keeps repeated pauses from piling up duplicate reminders.
        Manager.Instance.CancelAllNotifications();
        List<NotificationData> notifications = new List<NotificationData>();
        // Return reminders built from TimeSpans of one, two and seven days, with the localized
        // texts for Notification1 to Notification3 framed by emoji; the last argument becomes
        // Number.
        notifications.Add(new NotificationData(
            TimeSpan.FromDays(1),
            Application.productName,
            "☝️ " + LocalizationManager.instance.GetLocalizedValue("Notification1") + " ☝️",
            1));
        notifications.Add(new NotificationData(
            TimeSpan.FromDays(2),
            Application.productName,
            "☝️ " +LocalizationManager.instance.GetLocalizedValue("Notification2") + " ☝️",
            2));
        notifications.Add(new NotificationData(
            TimeSpan.FromDays(7),
            Application.productName,
            "☝️ " +LocalizationManager.instance.GetLocalizedValue("Notification3") +" ☝️",
            7));

        // The packs-ready reminder uses the absolute UpdateDate and is dropped if that time has
        // already passed.
        if (IsNotifyMe)
            notifications.Add(new NotificationData(
                UpdateDate,
                Application.productName,
                "☝️ Your packs are ready!!! ☝️",
                3));

        foreach (var notificationData in notifications)
        {
            ScheduleNotification(notificationData);
        }
    }

    /// <summary>
    /// Checks the loaded table by the key's name, then the fallback by enum value. If both miss, it
    /// logs an error and returns a default NotificationText whose Title and Text are null.
    /// </summary>
    public static NotificationText GetNotificationText(NotificationTextKey key)
    {
        if (_localNotifications != null && _localNotifications.TryGetValue(key.ToString(), out var notification))
        {
            return notification;
        }

        if (_localNotificationFallback.TryGetValue(key, out notification))
        {
            return notification;
        }

        Debug.LogError("Couldn't find notification text for " + key);
        return default;
    }

    /// <summary>
    /// Schedules only the packs-ready reminder at UpdateDate, without cancelling others and
    /// whatever IsNotifyMe holds.
    /// </summary>
    public static void ScheduleNotifications()
    {
        ScheduleNotification(new NotificationData(
            UpdateDate,
            Application.productName,
            "☝️ Your packs are ready!!! ☝️",
            3));
    }
}
