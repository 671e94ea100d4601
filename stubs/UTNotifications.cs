// Stand-in for UTNotifications (UTNotifications.Manager): this host has no notification tray or push service, so nothing is shown or received.
using System;
using System.Collections.Generic;

namespace UTNotifications
{
    public class ReceivedNotification { }

    public class Manager
    {
        public static Manager Instance { get; } = new Manager();

        public event Action<string, string> OnSendRegistrationId { add { } remove { } }
        public event Action<ReceivedNotification> OnNotificationClicked { add { } remove { } }

        public bool Initialize(bool willHandleReceivedNotifications, int startId, bool incrementalId) { return true; }

        public void ScheduleNotification(int triggerInSeconds, string title, string text, int id, IDictionary<string, string> userData, string notificationProfile, int badgeNumber) { }

        public void CancelNotification(int id) { }

        public void CancelAllNotifications() { }

        public void SetBadge(int badgeNumber) { }
    }
}
