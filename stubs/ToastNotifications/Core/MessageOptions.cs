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
        /// Adds a small button that closes the toast.
        /// </summary>
        public bool ShowCloseButton { get; set; }
    }
}
