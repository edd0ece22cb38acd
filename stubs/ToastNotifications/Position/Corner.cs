// Stand-in for the missing ToastNotifications library: the screen corner toasts appear in.

namespace ToastNotifications.Position
{
    /// <summary>
    /// The corner (or bottom middle) of a screen where toasts appear.
    /// </summary>
    public enum Corner
    {
        TopRight,
        TopLeft,
        BottomRight,
        BottomLeft,
        BottomCenter
    }
}
