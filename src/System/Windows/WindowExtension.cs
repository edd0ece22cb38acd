/*
 * Window extension methods raise a window to the front, move or resize it, and optionally show it.
 * ShowAndFocus is the shared final step: it shows the window, restores it if minimized, raises it,
 * then focuses it. ResetPosition also turns on LyricWindow's chrome before showing.
 */
using System.Windows;

namespace System.Windows
{
    /// <summary>
    /// Window 擴充方法
    /// </summary>
    internal static class WindowExtension
    {
        /// <summary>
        /// 將視窗放到所有視窗的最上層
        /// </summary>
        /// <param name="w"></param>
        public static void BringToTopmost(this Window w, bool? keep = null)
        {
            // The original value is saved so it can be restored when keep is null.
            var topmost = w.Topmost;

            // Setting Topmost false and then true moves the window to the top of the topmost
            // windows even if it was already topmost.
            w.Topmost = false;
            w.Topmost = true;

            // With keep true the window stays topmost, and with keep false it ends not topmost.
            // With keep null it returns to its earlier state: a window that was not topmost is
            // raised but not left topmost.
            if (keep.HasValue)
            {
                if (!keep.Value)
                {
                    w.Topmost = false;
                }
            }
            else
            {
                w.Topmost = topmost;
            }
        }

        /// <summary>
        /// 重設視窗的座標
        /// </summary>
        /// <param name="w"></param>
        public static void ResetPosition(this Window w)
        {
            w.Top = 0;
            w.Left = 0;

            if (w is RalnoBex.LyricWindow lw)
            {
                lw.ChangeVisibility(true); // 確保右側的按鈕出現
            }

            // Showing afterwards moves a hidden or minimized window into view at the new origin.
            w.ShowAndFocus();
        }

        /// <summary>
        /// 重設視窗的大小
        /// </summary>
        /// <param name="w"></param>
        public static void ResetSize(this Window w, double width, double height)
        {
            w.Height = height;
            w.Width = width;

            // Only focus is requested, so a hidden or minimized window stays that way.
            w.Focus();
        }

        /// <summary>
        /// 將視窗移到指定的座標，show 為 true 時顯示並聚焦
        /// </summary>
        public static void MoveTo(this Window w, double x, double y, bool show)
        {
            w.Left = x;
            w.Top = y;

            if (show)
            {
                w.ShowAndFocus();
            }
        }

        /// <summary>
        /// 將視窗調整為指定的大小（高度在前），show 為 true 時顯示並聚焦
        /// </summary>
        public static void ResizeTo(this Window w, double height, double width, bool show)
        {
            w.Height = height;
            w.Width = width;

            if (show)
            {
                w.ShowAndFocus();
            }
        }

        public static void ShowAndFocus(this Window w)
        {
            w.Show();

            // The window is restored after Show because Show alone leaves a minimized window
            // minimized.
            if (w.WindowState == WindowState.Minimized)
            {
                w.WindowState = WindowState.Normal;
            }

            w.BringToTopmost();

            w.Focus();
        }
    }
}
