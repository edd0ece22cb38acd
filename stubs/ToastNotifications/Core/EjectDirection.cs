// Stand-in for the missing ToastNotifications library: the direction in which shown toasts stack.

namespace ToastNotifications.Core
{
    /// <summary>
    /// Where older toasts move when a new one appears at the provider's position.
    /// </summary>
    public enum EjectDirection
    {
        ToBottom,
        ToTop
    }
}
