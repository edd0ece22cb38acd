// Stand-in for the missing JTool2019 library: extended M3U playlists (.m3u and .m3u8).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace JTool.Media.Playlists.Formatters
{
    /// <summary>
    /// Extended M3U in UTF-8: a #EXTM3U header, then an #EXTINF line and a path for each entry.
    /// On read, every line starting with '#' is skipped, so plain M3U without the header loads too.
    /// </summary>
    public class ExtendedM3UFormatter : IFormatter
    {
        public Encoding Encoding { get; } = new UTF8Encoding(false);

        public IList<string> Read(string text)
        {
            return GeneralPlaylistFormatter.ReadLines(text)
                .Where(line => !line.StartsWith("#"))
                .ToList();
        }

        /// <summary>
        /// The duration is unknown (-1) and the title is the file name without its extension.
        /// </summary>
        public string Write(IEnumerable<string> paths)
        {
            var builder = new StringBuilder("#EXTM3U\r\n");
            foreach (var path in paths)
            {
                builder.Append("#EXTINF:-1,").Append(Path.GetFileNameWithoutExtension(path)).Append("\r\n");
                builder.Append(path).Append("\r\n");
            }
            return builder.ToString();
        }
    }
}
