// Stand-in for the missing ToastNotifications library: the cap on toasts shown at once.

namespace ToastNotifications.Lifetime
{
    /// <summary>
    /// How many toasts may show at once; the oldest close when a new one goes over the cap.
    /// </summary>
    public class MaximumNotificationCount
    {
        internal int Count { get; }

        private MaximumNotificationCount(int count)
        {
            Count = count;
        }

        /// <summary>
        /// No cap on the number of toasts.
        /// </summary>
        public static MaximumNotificationCount UnlimitedNotifications()
        {
            return new MaximumNotificationCount(int.MaxValue);
        }
    }
}
