// Stand-in for the missing ToastNotifications library: the cap on toasts shown at once.

namespace ToastNotifications.Lifetime
{
    /// <summary>
    /// How many toasts may show at once. The only one the program asks for has no cap.
    /// </summary>
    public class MaximumNotificationCount
    {
        private MaximumNotificationCount()
        {
        }

        /// <summary>
        /// No cap on the number of toasts.
        /// </summary>
        public static MaximumNotificationCount UnlimitedNotifications()
        {
            return new MaximumNotificationCount();
        }
    }
}
