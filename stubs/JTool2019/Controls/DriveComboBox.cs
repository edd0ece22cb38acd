// Stand-in for the missing JTool2019 library: DriveComboBox, the drive picker of the file browser.

using System.IO;
using System.Linq;

namespace System.Windows.Controls
{
    /// <summary>
    /// Lists the machine's drives by root ("C:\"). <see cref="Drive"/> and the selection follow each
    /// other: setting Drive selects that drive, and picking a drive sets Drive.
    /// </summary>
    public class DriveComboBox : ComboBox
    {
        public static readonly DependencyProperty DriveProperty = DependencyProperty.Register(
            nameof(Drive), typeof(string), typeof(DriveComboBox),
            new FrameworkPropertyMetadata(null, OnDriveChanged, CoerceDrive));

        public DriveComboBox()
        {
            foreach (string name in DriveInfo.GetDrives().Select(d => d.Name))
            {
                Items.Add(name);
            }
        }

        /// <summary>
        /// The selected drive's root, e.g. "C:\". A drive letter ("C") or any path on the drive
        /// ("C:\Music") may be assigned; it is stored as the drive's root. Null or empty means none.
        /// </summary>
        public string Drive
        {
            get => (string)GetValue(DriveProperty);
            set => SetValue(DriveProperty, value);
        }

        private static object CoerceDrive(DependencyObject d, object value)
        {
            var drive = (string)value;
            if (string.IsNullOrEmpty(drive))
            {
                return null;
            }

            return System.IO.Path.GetPathRoot(drive.Length == 1 ? drive + @":\" : drive).ToUpperInvariant();
        }

        private static void OnDriveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DriveComboBox)d).SelectedItem = e.NewValue;
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);

            // A drive missing from the list (or null) clears the selection; that must not clear Drive.
            if (SelectedItem is string drive)
            {
                SetCurrentValue(DriveProperty, drive);
            }
        }
    }
}
