// Stand-in for the missing ToastNotifications library: toasts placed in a corner of the primary
// screen's work area.

using System;
using System.ComponentModel;
using System.Windows;
using ToastNotifications.Core;

namespace ToastNotifications.Position
{
    /// <summary>
    /// Places toasts in a corner of the primary screen's work area (the screen without the taskbar),
    /// inset by the offsets. Toasts stack toward the middle of the screen.
    /// </summary>
    public class PrimaryScreenPositionProvider : IPositionProvider
    {
        private readonly Corner _corner;
        private readonly double _offsetX;
        private readonly double _offsetY;

        /// <summary>
        /// offsetX is the distance from the left or right edge (not used for BottomCenter, which
        /// centres the toasts); offsetY is the distance from the top or bottom edge.
        /// </summary>
        public PrimaryScreenPositionProvider(Corner corner, double offsetX, double offsetY)
        {
            _corner = corner;
            _offsetX = offsetX;
            _offsetY = offsetY;
            EjectDirection = corner == Corner.TopLeft || corner == Corner.TopRight
                ? EjectDirection.ToBottom
                : EjectDirection.ToTop;

            // The work area changes when the taskbar moves or resizes, or the screen does.
            SystemParameters.StaticPropertyChanged += SystemParameters_StaticPropertyChanged;
        }

        /// <summary>
        /// Null: toasts are owned by no window.
        /// </summary>
        public Window ParentWindow => null;

        public EjectDirection EjectDirection { get; }

        public event EventHandler UpdatePositionRequested;

        public event EventHandler UpdateHeightRequested;

        /// <summary>
        /// Never raised: the direction follows the corner, which does not change.
        /// </summary>
        public event EventHandler UpdateEjectDirectionRequested
        {
            add { }
            remove { }
        }

        public Point GetPosition(double actualPopupWidth, double actualPopupHeight)
        {
            Rect area = SystemParameters.WorkArea;
            double left = area.Left + _offsetX;
            double right = area.Right - _offsetX - actualPopupWidth;
            double top = area.Top + _offsetY;
            double bottom = area.Bottom - _offsetY - actualPopupHeight;
            return _corner switch
            {
                Corner.TopLeft => new Point(left, top),
                Corner.TopRight => new Point(right, top),
                Corner.BottomLeft => new Point(left, bottom),
                Corner.BottomRight => new Point(right, bottom),
                Corner.BottomCenter => new Point(area.Left + (area.Width - actualPopupWidth) / 2, bottom),
                _ => throw new ArgumentOutOfRangeException(nameof(_corner), _corner, null)
            };
        }

        /// <summary>
        /// The work area's height less the offset from the corner's edge.
        /// </summary>
        public double GetHeight()
        {
            return SystemParameters.WorkArea.Height - _offsetY;
        }

        public void Dispose()
        {
            SystemParameters.StaticPropertyChanged -= SystemParameters_StaticPropertyChanged;
        }

        private void SystemParameters_StaticPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SystemParameters.WorkArea))
            {
                UpdatePositionRequested?.Invoke(this, EventArgs.Empty);
                UpdateHeightRequested?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
