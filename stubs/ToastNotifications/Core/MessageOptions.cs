// Stand-in for the missing ToastNotifications library: per-message options.

namespace ToastNotifications.Core
{
    /// <summary>
    /// Options for one shown message.
    /// </summary>
    public class MessageOptions
    {
        /// <summary>
        /// Holds the toast's countdown while the mouse is over it; it starts again in full when the
        /// mouse leaves.
        /// </summary>
        public bool FreezeOnMouseEnter { get; set; }

        /// <summary>
        /// Read by nothing: the only caller leaves it off, and toasts show no close button.
        /// </summary>
        public bool ShowCloseButton { get; set; }
    }
}
