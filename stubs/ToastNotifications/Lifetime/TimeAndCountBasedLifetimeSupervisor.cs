// Stand-in for the missing ToastNotifications library: how long toasts live and how many show at once.

using System;

namespace ToastNotifications.Lifetime
{
    /// <summary>
    /// Each toast closes after NotificationLifetime; at most MaximumNotificationCount show at once.
    /// </summary>
    public class TimeAndCountBasedLifetimeSupervisor
    {
        internal TimeSpan NotificationLifetime { get; }

        internal MaximumNotificationCount MaximumNotificationCount { get; }

        public TimeAndCountBasedLifetimeSupervisor(
            TimeSpan notificationLifetime, MaximumNotificationCount maximumNotificationCount)
        {
            NotificationLifetime = notificationLifetime;
            MaximumNotificationCount = maximumNotificationCount;
        }
    }
}
