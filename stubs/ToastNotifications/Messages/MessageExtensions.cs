// Stand-in for the missing ToastNotifications library: the Show… methods, one per kind of message.

using System.Windows.Media;
using ToastNotifications.Core;

namespace ToastNotifications.Messages
{
    /// <summary>
    /// Shows a message as a toast coloured by its kind.
    /// </summary>
    public static class MessageExtensions
    {
        private static readonly Color InformationColor = Color.FromRgb(0x1E, 0x6F, 0xC0);
        private static readonly Color SuccessColor = Color.FromRgb(0x2E, 0x8B, 0x3E);
        private static readonly Color WarningColor = Color.FromRgb(0xD9, 0x8A, 0x00);
        private static readonly Color ErrorColor = Color.FromRgb(0xC0, 0x30, 0x30);

        /// <summary>Shows the message on blue.</summary>
        public static void ShowInformation(this Notifier notifier, string message, MessageOptions options)
        {
            notifier.Show(message, InformationColor, options);
        }

        /// <summary>Shows the message on green.</summary>
        public static void ShowSuccess(this Notifier notifier, string message, MessageOptions options)
        {
            notifier.Show(message, SuccessColor, options);
        }

        /// <summary>Shows the message on orange.</summary>
        public static void ShowWarning(this Notifier notifier, string message, MessageOptions options)
        {
            notifier.Show(message, WarningColor, options);
        }

        /// <summary>Shows the message on red.</summary>
        public static void ShowError(this Notifier notifier, string message, MessageOptions options)
        {
            notifier.Show(message, ErrorColor, options);
        }
    }
}
