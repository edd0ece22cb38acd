// Stand-in for the missing ToastNotifications library: the settings a Notifier is built with.

using ToastNotifications.Lifetime;
using ToastNotifications.Position;

namespace ToastNotifications.Core
{
    /// <summary>
    /// Filled in by the action passed to the Notifier constructor. PositionProvider and
    /// LifetimeSupervisor must be set there.
    /// </summary>
    public class NotifierConfiguration
    {
        /// <summary>
        /// Places the toasts; the Notifier disposes it.
        /// </summary>
        public IPositionProvider PositionProvider { get; set; }

        /// <summary>
        /// How long toasts stay and how many show at once.
        /// </summary>
        public TimeAndCountBasedLifetimeSupervisor LifetimeSupervisor { get; set; }

        public DisplayOptions DisplayOptions { get; } = new DisplayOptions();
    }

    /// <summary>
    /// How toast windows are displayed.
    /// </summary>
    public class DisplayOptions
    {
        /// <summary>
        /// Keeps the toasts above other windows.
        /// </summary>
        public bool TopMost { get; set; }
    }
}
