// Stand-in for the missing ToastNotifications library: the small window that shows one message.

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace ToastNotifications.Core
{
    /// <summary>
    /// A borderless window that shows one message and closes itself after its lifetime. It is not
    /// activated when shown and has no taskbar button. The Notifier sets its place.
    /// </summary>
    internal sealed class ToastWindow : Window
    {
        private const double MessageMaxWidth = 300;

        private readonly DispatcherTimer _timer;

        /// <summary>
        /// The toast's size, measured before it is shown so it can be placed first.
        /// </summary>
        public Size ToastSize { get; }

        public ToastWindow(string message, Color background, MessageOptions options, TimeSpan lifetime,
            bool topMost, Window owner)
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            SizeToContent = SizeToContent.WidthAndHeight;
            ShowInTaskbar = false;
            ShowActivated = false;
            Topmost = topMost;
            Owner = owner;
            Background = new SolidColorBrush(background);

            var panel = new DockPanel { Margin = new Thickness(12, 10, 12, 10) };
            panel.Children.Add(new TextBlock
            {
                Text = message,
                Foreground = Brushes.White,
                TextWrapping = TextWrapping.Wrap,
                MaxWidth = MessageMaxWidth,
                VerticalAlignment = VerticalAlignment.Center
            });
            Content = panel;

            panel.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            ToastSize = panel.DesiredSize;

            _timer = new DispatcherTimer { Interval = lifetime };
            _timer.Tick += (sender, e) => Close();
            if (options.FreezeOnMouseEnter)
            {
                // Stop and Start begin the countdown again from the full lifetime.
                MouseEnter += (sender, e) => _timer.Stop();
                MouseLeave += (sender, e) => _timer.Start();
            }
            _timer.Start();
        }

        protected override void OnClosed(EventArgs e)
        {
            _timer.Stop();
            base.OnClosed(e);
        }
    }
}
