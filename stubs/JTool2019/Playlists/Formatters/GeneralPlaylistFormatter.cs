// Stand-in for the missing JTool2019 library: plain text playlists, one path per line.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace JTool.Media.Playlists.Formatters
{
    /// <summary>
    /// Plain text, one path per line; blank lines are skipped.
    /// </summary>
    public class GeneralPlaylistFormatter : IFormatter
    {
        public Encoding Encoding { get; } = new UTF8Encoding(false);

        public IList<string> Read(string text)
        {
            return ReadLines(text);
        }

        /// <summary>
        /// The trimmed, non-blank lines of a text; the line-based formats read through it too.
        /// </summary>
        internal static List<string> ReadLines(string text)
        {
            return text.Split(new[] { "\r\n", "\n", "\r" }, StringSplitOptions.None)
                .Select(line => line.Trim())
                .Where(line => line.Length > 0)
                .ToList();
        }

        public string Write(IEnumerable<string> paths)
        {
            var builder = new StringBuilder();
            foreach (var path in paths)
            {
                builder.Append(path).Append("\r\n");
            }
            return builder.ToString();
        }
    }
}
