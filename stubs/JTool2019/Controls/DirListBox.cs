// Stand-in for the missing JTool2019 library: DirListBox, the folder browser of the file browser.

using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Windows.Input;

namespace System.Windows.Controls
{
    /// <summary>
    /// Lists the folder <see cref="Path"/>: ".." for its parent (unless it is a root) and its
    /// subfolders by name, leaving out hidden and system folders. A double-click or Enter on an entry
    /// opens it. A missing or unreadable folder, or a null Path, shows an empty list.
    /// </summary>
    public class DirListBox : ListBox
    {
        public static readonly DependencyProperty PathProperty = DependencyProperty.Register(
            nameof(Path), typeof(string), typeof(DirListBox),
            new FrameworkPropertyMetadata(null, (d, e) => ((DirListBox)d).Refresh()));

        private const string ParentEntry = "..";

        /// <summary>The full path of the listed folder.</summary>
        /// <remarks>
        /// The setter and the control's own navigation use SetCurrentValue, so a one-way binding on
        /// Path (e.g. to DriveComboBox.Drive) stays in place when the folder is changed from code or by
        /// the user.
        /// </remarks>
        public string Path
        {
            get => (string)GetValue(PathProperty);
            set => SetCurrentValue(PathProperty, value);
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);

            // Only a double-click on an entry opens it, not one on the scroll bar or the empty area.
            if (ContainerFromElement(e.OriginalSource as DependencyObject) is ListBoxItem item && item.Content is string name)
            {
                Open(name);
                e.Handled = true;
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Enter && SelectedItem is string name)
            {
                Open(name);
                e.Handled = true;
                return;
            }

            base.OnKeyDown(e);
        }

        /// <summary>Moves to the parent folder for "..", otherwise into the named subfolder.</summary>
        private void Open(string name)
        {
            string target = name == ParentEntry
                ? new DirectoryInfo(Path).Parent.FullName
                : System.IO.Path.Combine(Path, name);
            SetCurrentValue(PathProperty, target);
        }

        private void Refresh()
        {
            Items.Clear();
            if (Path == null)
            {
                return;
            }

            var entries = new List<string>();
            try
            {
                var folder = new DirectoryInfo(Path);
                if (folder.Parent != null)
                {
                    entries.Add(ParentEntry);
                }

                // Hidden and system folders (e.g. "System Volume Information") are mostly unreadable.
                entries.AddRange(folder.GetDirectories()
                    .Where(sub => (sub.Attributes & (FileAttributes.Hidden | FileAttributes.System)) == 0)
                    .Select(sub => sub.Name)
                    .OrderBy(name => name, StringComparer.CurrentCultureIgnoreCase));
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is SecurityException
                || ex is ArgumentException || ex is NotSupportedException)
            {
                return;
            }

            foreach (string entry in entries)
            {
                Items.Add(entry);
            }
        }
    }
}
