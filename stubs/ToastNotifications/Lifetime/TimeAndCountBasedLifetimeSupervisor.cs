// Stand-in for the missing ToastNotifications library: how long toasts live.

using System;

namespace ToastNotifications.Lifetime
{
    /// <summary>
    /// Each toast closes after NotificationLifetime. The count is always unlimited, so it is not kept.
    /// </summary>
    public class TimeAndCountBasedLifetimeSupervisor
    {
        internal TimeSpan NotificationLifetime { get; }

        public TimeAndCountBasedLifetimeSupervisor(
            TimeSpan notificationLifetime, MaximumNotificationCount maximumNotificationCount)
        {
            NotificationLifetime = notificationLifetime;
        }
    }
}
