/*
 * Shows toast notifications through the ToastNotifications library, gated by a NotifierSetting.
 * CreateNotifier must run before Notify, because Notify reads the stored setting. CreateNotifier
 * builds a single Notifier whose position provider is chosen by the setting's display-screen mode.
 * The providers share an abstract base that turns a corner, two offsets and a screen rectangle
 * into each toast's top-left point. Each subclass only supplies that rectangle: the cursor's
 * screen or a window's screen, with the work area as fallback.
 */
using RalnoBex.Settings;
using RalnoBex.UIs;
using JTool.Helpers;
using System;
using System.Windows;
using ToastNotifications;
using ToastNotifications.Core;
using ToastNotifications.Lifetime;
using ToastNotifications.Messages;
using ToastNotifications.Position;

namespace RalnoBex.Notifiers
{
    /// <summary>
    /// Places toasts on the screen under the mouse cursor. Screen is an expression-bodied property,
    /// so the screen is looked up again each time a position is computed.
    /// </summary>
    internal class CursorScreenPositionProvider : ScreenPositionProvider
    {
        /// <summary>
        /// Falls back to the primary work area when the helper returns null.
        /// </summary>
        public override Rect Screen => ScreenHelper.GetScreenByCursor(true)
            ?? SystemParameters.WorkArea;

        public CursorScreenPositionProvider(Corner corner, Double offsetX, Double offsetY)
            : base(corner, offsetX, offsetY) { /* Constructor */ }
    }

    public static class NotifierManager
    {
        /// <summary>
        /// The one live notifier. CreateNotifier disposes it and replaces it.
        /// </summary>
        private static Notifier _toast;
        /// <summary>
        /// Saved by CreateNotifier. Notify reads IsEnabled and EventFilter from it on every call.
        /// </summary>
        private static NotifierSetting _setting;
        /// <summary>
        /// Used as both the horizontal and the vertical offset for every screen mode.
        /// </summary>
        private const Double MARGIN = 10;
        /// <summary>
        /// One options instance shared by every toast shown from Notify.
        /// </summary>
        private static readonly MessageOptions MO = new MessageOptions()
            { FreezeOnMouseEnter = true, ShowCloseButton = false };

        public static void CreateNotifier(NotifierSetting s)
        {
            // The null check runs before the old notifier is disposed, so a null argument leaves
            // the previous notifier working.
            _setting = s ?? throw new ArgumentNullException(nameof(s));

            // Disposing first means repeated calls never leave two notifiers showing toasts.
            _toast?.Dispose();

            _toast = new Notifier(cfg =>
            {
                switch (s.DisplayScreen)
                {
                    case NotifierScreenMode.PrimaryScreen:
                        cfg.PositionProvider = new PrimaryScreenPositionProvider
                            (s.DisplayCorner, MARGIN, MARGIN);
                        break;
                    case NotifierScreenMode.MainWindow:
                        cfg.PositionProvider = new WindowScreenPositionProvider
                            (Application.Current.MainWindow, s.DisplayCorner, MARGIN, MARGIN);
                        break;
                    // This case needs the application's main window to be a UIs.MainWindow, whose
                    // LyricWindow gives the screen.
                    case NotifierScreenMode.LyricWindow:
                        cfg.PositionProvider = new WindowScreenPositionProvider
                            ((Application.Current.MainWindow as UIs.MainWindow).LyricWindow, 
                            s.DisplayCorner, MARGIN, MARGIN);
                        break;
                    case NotifierScreenMode.Cursor:
                        cfg.PositionProvider = new CursorScreenPositionProvider
                            (s.DisplayCorner, MARGIN, MARGIN);
                        break;
                }

                // Each toast lives AutoHideSeconds, and any number may be on screen at once.
                cfg.LifetimeSupervisor = new TimeAndCountBasedLifetimeSupervisor(
                    TimeSpan.FromSeconds(s.AutoHideSeconds), MaximumNotificationCount.UnlimitedNotifications());

                cfg.DisplayOptions.TopMost = true;
            });
        }

        /// <summary>
        /// Releases the current notifier. A later CreateNotifier call builds a new one.
        /// </summary>
        public static void DisposeNotifier()
        {
            _toast?.Dispose();
        }

        public static void Notify(
            String message, NotifierEventType trigger, NotifyType type = NotifyType.Default)
        {
            // HasFlag needs every bit of trigger to be set in EventFilter. A trigger that combines
            // two flags is shown only when both are enabled.
            if (!_setting.IsEnabled || !_setting.EventFilter.HasFlag(trigger))
            {
                return;
            }

            switch (type)
            {
                // Default is shown the same way as Information.
                case NotifyType.Default:
                case NotifyType.Information:
                    // The null-conditional call shows nothing when no notifier has been created.
                    _toast?.ShowInformation(message, MO);
                    break;
                case NotifyType.Success:
                    _toast?.ShowSuccess(message, MO);
                    break;
                case NotifyType.Warning:
                    _toast?.ShowWarning(message, MO);
                    break;
                case NotifyType.Error:
                    _toast?.ShowError(message, MO);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Implements IPositionProvider for the toast library. Subclasses supply only Screen, and every
    /// position and height is worked out from it on demand.
    /// </summary>
    internal abstract class ScreenPositionProvider : IPositionProvider
    {
        public abstract Rect Screen { get; }

        public Corner Corner { get; private set; }

        public double XOffset { get; private set; }

        public double YOffset { get; private set; }

        /// <summary>
        /// Always null, so no parent window is given to the library.
        /// </summary>
        public Window ParentWindow => null;

        public EjectDirection EjectDirection { get; private set; }

        public event EventHandler UpdatePositionRequested;

        public event EventHandler UpdateEjectDirectionRequested;

        public event EventHandler UpdateHeightRequested;

        public virtual void Dispose()
        { }

        /// <summary>
        /// Sends the call to the corner's formula. A corner with no formula throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public Point GetPosition(double width, double height)
        {
            switch (Corner)
            {
                case Corner.TopRight:
                    return GetPositionForTopRightCorner(width, height);
                case Corner.TopLeft:
                    return GetPositionForTopLeftCorner(width, height);
                case Corner.BottomRight:
                    return GetPositionForBottomRightCorner(width, height);
                case Corner.BottomLeft:
                    return GetPositionForBottomLeftCorner(width, height);
                case Corner.BottomCenter:
                    return GetPositionForBottomCenterCorner(width, height);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Reports the whole screen rectangle's height, not the space left below the corner.
        /// </summary>
        public double GetHeight()
        {
            return Screen.Height;
        }

        public ScreenPositionProvider(Corner corner, double xOffset,
            double yOffset)
        {
            Corner = corner;
            XOffset = xOffset;
            YOffset = yOffset;
            // The eject direction is set once here, from the constructor's corner.
            SetEjectDirection(corner);
        }

        /// <summary>
        /// Top corners stack new toasts downward and bottom corners stack them upward. Any other
        /// corner throws during construction.
        /// </summary>
        private void SetEjectDirection(Corner corner)
        {
            switch (corner)
            {
                case Corner.TopLeft:
                case Corner.TopRight:
                    EjectDirection = EjectDirection.ToBottom;
                    break;

                case Corner.BottomLeft:
                case Corner.BottomRight:
                case Corner.BottomCenter:
                    EjectDirection = EjectDirection.ToTop;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(corner), corner, null);
            }
        }

        private Point GetPositionForBottomLeftCorner(double width, double height)
        {
            return new Point(Screen.X + XOffset,
                Screen.Bottom - YOffset - height);
        }

        /// <summary>
        /// XOffset is halved together with the free width. For example, X 0, Width 1920, XOffset 10
        /// and width 300 give (1920 − 10 − 300) / 2 = 805.
        /// </summary>
        private Point GetPositionForBottomCenterCorner(double width, double height)
        {
            return new Point(Screen.X + (Screen.Width - XOffset - width) / 2,
               Screen.Bottom - YOffset - height);
        }

        private Point GetPositionForBottomRightCorner(double width, double height)
        {
            // Right edge minus margin minus toast width. For example, Right 1920, XOffset 10 and
            // width 300 put X at 1610.
            return new Point(Screen.Right - XOffset - width,
                Screen.Bottom - YOffset - height);
        }

        private Point GetPositionForTopLeftCorner(double width, double height)
        {
            return new Point(Screen.X + XOffset,
                Screen.Y + YOffset);
        }

        private Point GetPositionForTopRightCorner(double width, double height)
        {
            return new Point(Screen.Right - XOffset - width,
                Screen.Y + YOffset);
        }

    }

    /// <summary>
    /// Places toasts on the screen holding the given window, or on the work area when the helper
    /// returns null.
    /// </summary>
    internal class WindowScreenPositionProvider : ScreenPositionProvider
    {
        private readonly Window _window;

        public override Rect Screen => ScreenHelper.GetScreen(_window, true)
            ?? SystemParameters.WorkArea;

        public WindowScreenPositionProvider(Window window, Corner corner, double xOffset, double yOffset)
            : base(corner, xOffset, yOffset)
        {
            _window = window;
        }
    }

}
