// Stand-in for the missing Hardcodet.NotifyIcon.Wpf library: the TaskbarIcon element, which shows the
// program's icon in the notification area with a tooltip, a double-click event and a context menu.

using System;
using System.Drawing;
using System.Reflection;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using Forms = System.Windows.Forms;

[assembly: XmlnsDefinition("http://www.hardcodet.net/taskbar", "Hardcodet.Wpf.TaskbarNotification")]

namespace Hardcodet.Wpf.TaskbarNotification
{
    /// <summary>
    /// An icon in the notification area that lives as long as the window holding this element. The
    /// element itself has no content and takes no space in the window's layout.
    /// </summary>
    public class TaskbarIcon : FrameworkElement
    {
        /// <summary>
        /// NotifyIcon.Text throws on longer text in .NET Framework.
        /// </summary>
        private const int MaxToolTipLength = 63;

        public static readonly DependencyProperty ToolTipTextProperty = DependencyProperty.Register(
            nameof(ToolTipText), typeof(string), typeof(TaskbarIcon),
            new PropertyMetadata(string.Empty, OnToolTipTextChanged));

        public static readonly RoutedEvent TrayMouseDoubleClickEvent = EventManager.RegisterRoutedEvent(
            nameof(TrayMouseDoubleClick), RoutingStrategy.Bubble, typeof(RoutedEventHandler),
            typeof(TaskbarIcon));

        /// <summary>
        /// The tray icon; null once it has been removed.
        /// </summary>
        private Forms.NotifyIcon _notifyIcon;

        /// <summary>
        /// The icon taken from the program file, disposed with the tray icon; null when the shared
        /// system icon is shown instead.
        /// </summary>
        private readonly Icon _programIcon;

        private Window _window;

        /// <summary>
        /// Text shown when the mouse rests on the tray icon; cut to 63 characters.
        /// </summary>
        public string ToolTipText
        {
            get => (string)GetValue(ToolTipTextProperty);
            set => SetValue(ToolTipTextProperty, value);
        }

        /// <summary>
        /// Raised when the tray icon is double-clicked with the left button.
        /// </summary>
        public event RoutedEventHandler TrayMouseDoubleClick
        {
            add => AddHandler(TrayMouseDoubleClickEvent, value);
            remove => RemoveHandler(TrayMouseDoubleClickEvent, value);
        }

        public TaskbarIcon()
        {
            Assembly entry = Assembly.GetEntryAssembly();
            _programIcon = entry == null ? null : Icon.ExtractAssociatedIcon(entry.Location);

            _notifyIcon = new Forms.NotifyIcon
            {
                Icon = _programIcon ?? SystemIcons.Application,
                Visible = true
            };
            _notifyIcon.MouseDoubleClick += NotifyIcon_MouseDoubleClick;
            _notifyIcon.MouseUp += NotifyIcon_MouseUp;

            Loaded += TaskbarIcon_Loaded;
            Dispatcher.ShutdownStarted += Dispatcher_ShutdownStarted;
        }

        private static void OnToolTipTextChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var icon = (TaskbarIcon)d;
            if (icon._notifyIcon != null)
            {
                string text = (string)e.NewValue ?? string.Empty;
                icon._notifyIcon.Text = text.Length > MaxToolTipLength
                    ? text.Substring(0, MaxToolTipLength)
                    : text;
            }
        }

        /// <summary>
        /// Finds the window holding this element, so the tray icon goes away when it closes.
        /// </summary>
        private void TaskbarIcon_Loaded(object sender, RoutedEventArgs e)
        {
            Loaded -= TaskbarIcon_Loaded;
            _window = Window.GetWindow(this);
            _window.Closed += Window_Closed;
        }

        private void Window_Closed(object sender, EventArgs e) => Remove();

        private void Dispatcher_ShutdownStarted(object sender, EventArgs e) => Remove();

        private void NotifyIcon_MouseDoubleClick(object sender, Forms.MouseEventArgs e)
        {
            if (e.Button == Forms.MouseButtons.Left)
            {
                RaiseEvent(new RoutedEventArgs(TrayMouseDoubleClickEvent, this));
            }
        }

        /// <summary>
        /// Opens the context menu at the mouse on a right click.
        /// </summary>
        private void NotifyIcon_MouseUp(object sender, Forms.MouseEventArgs e)
        {
            if (e.Button != Forms.MouseButtons.Right || ContextMenu == null)
            {
                return;
            }

            // The menu closes on a click elsewhere only while this program is the foreground one,
            // so the window is activated first (a hidden window stays hidden).
            _window?.Activate();

            ContextMenu.PlacementTarget = this;
            ContextMenu.Placement = PlacementMode.MousePoint;
            ContextMenu.IsOpen = true;
        }

        /// <summary>
        /// Takes the icon out of the notification area and releases it.
        /// </summary>
        private void Remove()
        {
            if (_notifyIcon == null)
            {
                return;
            }

            Dispatcher.ShutdownStarted -= Dispatcher_ShutdownStarted;
            if (_window != null)
            {
                _window.Closed -= Window_Closed;
            }

            _notifyIcon.Visible = false;
            _notifyIcon.Dispose();
            _notifyIcon = null;
            _programIcon?.Dispose();
        }
    }
}
