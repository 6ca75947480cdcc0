// Stand-in for the UTNotifications local-notification plugin: keeps and prints what is scheduled; the host opens one by id.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UTNotifications
{
    public delegate void OnNotificationClickedHandler(ReceivedNotification notification);

    public class ReceivedNotification
    {
        public readonly int id;
        public readonly string text;

        public ReceivedNotification(int id, string text)
        {
            this.id = id;
            this.text = text;
        }
    }

    public class Manager
    {
        private readonly Dictionary<int, ReceivedNotification> _scheduled = new Dictionary<int, ReceivedNotification>();

        public static Manager Instance { get; } = new Manager();

        public event OnNotificationClickedHandler OnNotificationClicked;

        public bool Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false)
        {
            return true;
        }

        public void ScheduleNotification(DateTime triggerDateTime, string title, string text, int id, IDictionary<string, string> userData = null)
        {
            _scheduled[id] = new ReceivedNotification(id, text);
            Debug.Log($"[notification] scheduled id={id} at {triggerDateTime:yyyy-MM-dd HH:mm:ss} title \"{title}\" text \"{text}\"");
        }

        public void CancelAllNotifications()
        {
            _scheduled.Clear();
            Debug.Log("[notification] cancelled all");
        }

        // The host's way to open a scheduled notification, as the player tapping it would; false when none has that id.
        public bool Open(int id)
        {
            if (!_scheduled.Remove(id, out var notification))
            {
                return false;
            }
            OnNotificationClicked?.Invoke(notification);
            return true;
        }
    }
}
