// Stand-in for the missing ToastNotifications library: the interface that places toasts.

using System;
using System.Windows;
using ToastNotifications.Core;

namespace ToastNotifications.Position
{
    /// <summary>
    /// Tells the Notifier where toasts go. Coordinates are in device-independent units.
    /// </summary>
    public interface IPositionProvider : IDisposable
    {
        /// <summary>
        /// The window that owns the toasts, or null for toasts owned by no window.
        /// </summary>
        Window ParentWindow { get; }

        /// <summary>
        /// Direction in which older toasts move away from the position of the newest.
        /// </summary>
        EjectDirection EjectDirection { get; }

        /// <summary>
        /// Raised when GetPosition would now give another place, so the toasts are moved.
        /// </summary>
        event EventHandler UpdatePositionRequested;

        /// <summary>
        /// Raised when EjectDirection has changed, so the toasts are stacked again.
        /// </summary>
        event EventHandler UpdateEjectDirectionRequested;

        /// <summary>
        /// Raised when GetHeight would now give another height, so the toasts are stacked again.
        /// </summary>
        event EventHandler UpdateHeightRequested;

        /// <summary>
        /// Top-left corner of the newest toast, given its size.
        /// </summary>
        Point GetPosition(double actualPopupWidth, double actualPopupHeight);

        /// <summary>
        /// Height available for the stacked toasts.
        /// </summary>
        double GetHeight();
    }
}
