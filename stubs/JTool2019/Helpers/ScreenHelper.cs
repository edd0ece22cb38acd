// Stand-in for the missing JTool2019 library: screen bounds and work areas in WPF units.
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Media;
using Point = System.Windows.Point;

namespace JTool.Helpers
{
    /// <summary>Finds the screen that holds a window or the mouse cursor.</summary>
    public static class ScreenHelper
    {
        /// <summary>
        /// The bounds, or the work area when <paramref name="workArea"/> is true, of the screen
        /// that holds the window; null when the window is null or has no handle yet.
        /// </summary>
        public static Rect? GetScreen(Window window, bool workArea)
        {
            if (window == null)
            {
                return null;
            }
            IntPtr handle = new WindowInteropHelper(window).Handle;
            if (handle == IntPtr.Zero)
            {
                return null;
            }
            return ToWpf(Screen.FromHandle(handle), workArea, PresentationSource.FromVisual(window));
        }

        /// <summary>
        /// The bounds, or the work area when <paramref name="workArea"/> is true, of the screen
        /// that holds the mouse cursor.
        /// </summary>
        public static Rect? GetScreenByCursor(bool workArea)
        {
            return ToWpf(Screen.FromPoint(Cursor.Position), workArea, null);
        }

        /// <summary>
        /// Converts the screen's device-pixel rectangle to WPF units, through the source's
        /// transform when there is one, else through the system DPI.
        /// </summary>
        private static Rect ToWpf(Screen screen, bool workArea, PresentationSource source)
        {
            Rectangle r = workArea ? screen.WorkingArea : screen.Bounds;
            Matrix fromDevice;
            if (source?.CompositionTarget != null)
            {
                fromDevice = source.CompositionTarget.TransformFromDevice;
            }
            else
            {
                using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
                {
                    fromDevice = new Matrix(96.0 / g.DpiX, 0, 0, 96.0 / g.DpiY, 0, 0);
                }
            }
            return new Rect(
                fromDevice.Transform(new Point(r.Left, r.Top)),
                fromDevice.Transform(new Point(r.Right, r.Bottom)));
        }
    }
}
