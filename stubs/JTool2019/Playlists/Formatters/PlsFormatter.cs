// Stand-in for the missing JTool2019 library: PLS playlists.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace JTool.Media.Playlists.Formatters
{
    /// <summary>
    /// PLS: a [playlist] section with FileN=path keys, NumberOfEntries and Version=2.
    /// Entries are read in the order of N.
    /// </summary>
    public class PlsFormatter : IFormatter
    {
        public Encoding Encoding { get; } = new UTF8Encoding(false);

        public IList<string> Read(string text)
        {
            var lines = GeneralPlaylistFormatter.ReadLines(text);
            if (lines.Count == 0 || !lines[0].Equals("[playlist]", StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidDataException("Missing [playlist] header.");
            }

            var files = new SortedDictionary<int, string>();
            foreach (var line in lines.Skip(1))
            {
                var equals = line.IndexOf('=');
                if (equals < 0)
                {
                    continue;
                }

                var key = line.Substring(0, equals).Trim();
                if (key.StartsWith("File", StringComparison.OrdinalIgnoreCase)
                    && int.TryParse(key.Substring(4), NumberStyles.None, CultureInfo.InvariantCulture, out var n))
                {
                    files[n] = line.Substring(equals + 1).Trim();
                }
            }
            return files.Values.ToList();
        }

        public string Write(IEnumerable<string> paths)
        {
            var builder = new StringBuilder("[playlist]\r\n");
            var n = 0;
            foreach (var path in paths)
            {
                n++;
                builder.Append("File").Append(n.ToString(CultureInfo.InvariantCulture)).Append('=').Append(path).Append("\r\n");
            }
            builder.Append("NumberOfEntries=").Append(n.ToString(CultureInfo.InvariantCulture)).Append("\r\n");
            builder.Append("Version=2\r\n");
            return builder.ToString();
        }
    }
}
