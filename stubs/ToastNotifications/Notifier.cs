// Stand-in for the missing ToastNotifications library: the Notifier, which shows and stacks toasts.

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using ToastNotifications.Core;
using ToastNotifications.Position;

namespace ToastNotifications
{
    /// <summary>
    /// Shows toasts (through the extensions in ToastNotifications.Messages) where its position
    /// provider says. The newest toast sits at the provider's position and older ones move away in
    /// the provider's EjectDirection.
    /// </summary>
    public class Notifier : IDisposable
    {
        /// <summary>
        /// Space between stacked toasts.
        /// </summary>
        private const double Spacing = 4;

        private readonly NotifierConfiguration _configuration = new NotifierConfiguration();

        /// <summary>
        /// Toasts on screen, oldest first.
        /// </summary>
        private readonly List<ToastWindow> _toasts = new List<ToastWindow>();

        /// <summary>
        /// The action must set PositionProvider and LifetimeSupervisor.
        /// </summary>
        public Notifier(Action<NotifierConfiguration> configure)
        {
            configure(_configuration);

            IPositionProvider provider = _configuration.PositionProvider;
            provider.UpdatePositionRequested += Provider_UpdateRequested;
            provider.UpdateEjectDirectionRequested += Provider_UpdateRequested;
            provider.UpdateHeightRequested += Provider_UpdateRequested;
        }

        /// <summary>
        /// Closes all toasts and disposes the position provider.
        /// </summary>
        public void Dispose()
        {
            IPositionProvider provider = _configuration.PositionProvider;
            provider.UpdatePositionRequested -= Provider_UpdateRequested;
            provider.UpdateEjectDirectionRequested -= Provider_UpdateRequested;
            provider.UpdateHeightRequested -= Provider_UpdateRequested;

            foreach (ToastWindow toast in _toasts.ToArray())
            {
                Drop(toast);
            }
            provider.Dispose();
        }

        /// <summary>
        /// Shows a toast with the message on the given background.
        /// </summary>
        internal void Show(string message, Color background, MessageOptions options)
        {
            var toast = new ToastWindow(message, background, options,
                _configuration.LifetimeSupervisor.NotificationLifetime,
                _configuration.DisplayOptions.TopMost,
                _configuration.PositionProvider.ParentWindow);

            // A toast closed by its timer leaves a gap, so the rest close up.
            toast.Closed += (sender, e) =>
            {
                if (_toasts.Remove(toast))
                {
                    Arrange();
                }
            };

            _toasts.Add(toast);
            Arrange();
            toast.Show();
        }

        private void Provider_UpdateRequested(object sender, EventArgs e) => Arrange();

        /// <summary>
        /// Places the toasts from the newest on, and closes the oldest ones that do not fit in the
        /// provider's height. The newest toast is always kept.
        /// </summary>
        private void Arrange()
        {
            if (_toasts.Count == 0)
            {
                return;
            }

            IPositionProvider provider = _configuration.PositionProvider;
            double available = provider.GetHeight();

            // Count back from the newest how many toasts fit.
            int first = _toasts.Count - 1;
            double used = _toasts[first].ToastSize.Height;
            while (first > 0 && used + Spacing + _toasts[first - 1].ToastSize.Height <= available)
            {
                first--;
                used += Spacing + _toasts[first].ToastSize.Height;
            }
            for (int i = first - 1; i >= 0; i--)
            {
                Drop(_toasts[i]);
            }

            double shift = 0;
            for (int i = _toasts.Count - 1; i >= 0; i--)
            {
                ToastWindow toast = _toasts[i];
                Point position = provider.GetPosition(toast.ToastSize.Width, toast.ToastSize.Height);
                toast.Left = position.X;
                toast.Top = provider.EjectDirection == EjectDirection.ToTop
                    ? position.Y - shift
                    : position.Y + shift;
                shift += toast.ToastSize.Height + Spacing;
            }
        }

        /// <summary>
        /// Takes the toast off the list first, so its Closed handler does not arrange again.
        /// </summary>
        private void Drop(ToastWindow toast)
        {
            _toasts.Remove(toast);
            toast.Close();
        }
    }
}
