// Stand-in for the missing JTool2019 library: MPC-HC playlists (.mpcpl).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace JTool.Media.Playlists.Formatters
{
    /// <summary>
    /// MPC-HC playlist: a MPCPLAYLIST line, then "N,type,0" and "N,filename,path" for each entry.
    /// Entries are read in the order of N. Written as UTF-8 with a byte order mark, as MPC-HC does.
    /// </summary>
    public class MpcplFormatter : IFormatter
    {
        public Encoding Encoding { get; } = new UTF8Encoding(true);

        public IList<string> Read(string text)
        {
            var lines = GeneralPlaylistFormatter.ReadLines(text);
            if (lines.Count == 0 || lines[0] != "MPCPLAYLIST")
            {
                throw new InvalidDataException("Missing MPCPLAYLIST header.");
            }

            var files = new SortedDictionary<int, string>();
            foreach (var line in lines.Skip(1))
            {
                // The path may itself hold commas, so only the first two split the line.
                var parts = line.Split(new[] { ',' }, 3);
                if (parts.Length == 3
                    && parts[1] == "filename"
                    && int.TryParse(parts[0], NumberStyles.None, CultureInfo.InvariantCulture, out var n))
                {
                    files[n] = parts[2];
                }
            }
            return files.Values.ToList();
        }

        public string Write(IEnumerable<string> paths)
        {
            var builder = new StringBuilder("MPCPLAYLIST\r\n");
            var n = 0;
            foreach (var path in paths)
            {
                n++;
                var number = n.ToString(CultureInfo.InvariantCulture);
                builder.Append(number).Append(",type,0\r\n");
                builder.Append(number).Append(",filename,").Append(path).Append("\r\n");
            }
            return builder.ToString();
        }
    }
}
