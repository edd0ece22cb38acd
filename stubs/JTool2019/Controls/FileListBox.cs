// Stand-in for the missing JTool2019 library: FileListBox, the file list of the file browser.

using System.IO;
using System.Linq;
using System.Security;

namespace System.Windows.Controls
{
    /// <summary>
    /// Lists the bare names of the files in <see cref="Path"/> that match <see cref="Pattern"/>,
    /// sorted by name, and lists them again whenever either property changes. A missing or unreadable
    /// folder, or a null Path, shows an empty list.
    /// </summary>
    public class FileListBox : ListBox
    {
        public static readonly DependencyProperty PathProperty = DependencyProperty.Register(
            nameof(Path), typeof(string), typeof(FileListBox),
            new FrameworkPropertyMetadata(null, (d, e) => ((FileListBox)d).Refresh()));

        public static readonly DependencyProperty PatternProperty = DependencyProperty.Register(
            nameof(Pattern), typeof(string), typeof(FileListBox),
            new FrameworkPropertyMetadata("*.*", (d, e) => ((FileListBox)d).Refresh()));

        /// <summary>The full path of the listed folder.</summary>
        public string Path
        {
            get => (string)GetValue(PathProperty);
            set => SetValue(PathProperty, value);
        }

        /// <summary>File name patterns separated by ';', e.g. "*.mp3;*.wav".</summary>
        public string Pattern
        {
            get => (string)GetValue(PatternProperty);
            set => SetValue(PatternProperty, value);
        }

        private void Refresh()
        {
            Items.Clear();
            if (Path == null)
            {
                return;
            }

            string[] names;
            try
            {
                // Distinct: a file can match several patterns, and on Windows "*.mid" also matches
                // "x.midi" (a three-letter extension pattern matches longer extensions).
                names = Pattern.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                    .SelectMany(pattern => Directory.GetFiles(Path, pattern.Trim()))
                    .Select(file => System.IO.Path.GetFileName(file))
                    .Distinct(StringComparer.OrdinalIgnoreCase)
                    .OrderBy(name => name, StringComparer.CurrentCultureIgnoreCase)
                    .ToArray();
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is SecurityException
                || ex is ArgumentException || ex is NotSupportedException)
            {
                return;
            }

            foreach (string name in names)
            {
                Items.Add(name);
            }
        }
    }
}
