// Stand-in for the missing JTool2019 library: a list of media paths read from and written to playlist files.
using JTool.Media.Playlists.Formatters;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace JTool.Media.Playlists
{
    /// <summary>
    /// An ordered list of media paths, loaded from and saved to a file through an <see cref="IFormatter"/>.
    /// </summary>
    public class Playlist : IEnumerable<string>
    {
        private readonly List<string> _paths;

        public Playlist(IEnumerable<string> paths)
        {
            _paths = new List<string>(paths);
        }

        /// <summary>
        /// Reads a playlist file. Relative entries resolve against the file's folder.
        /// Returns null when the file cannot be read or parsed.
        /// </summary>
        public static Playlist Load(string file, IFormatter formatter)
        {
            try
            {
                var folder = Path.GetDirectoryName(Path.GetFullPath(file));
                var text = File.ReadAllText(file, formatter.Encoding);
                return new Playlist(formatter.Read(text).Select(entry => Resolve(entry, folder)));
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Writes a playlist file. Returns false when the file exists and overwrite is false, or on any error.
        /// </summary>
        public static bool Save(string file, Playlist playlist, IFormatter formatter, bool overwrite)
        {
            try
            {
                if (!overwrite && File.Exists(file))
                {
                    return false;
                }

                File.WriteAllText(file, formatter.Write(playlist), formatter.Encoding);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public IEnumerator<string> GetEnumerator() => _paths.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// Turns a file URI into a local path, keeps rooted paths and other URIs (such as http) as they are,
        /// and makes any other entry a full path under the playlist's folder.
        /// </summary>
        private static string Resolve(string entry, string folder)
        {
            if (entry.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                return new Uri(entry).LocalPath;
            }

            if (Path.IsPathRooted(entry)
                || (Uri.TryCreate(entry, UriKind.Absolute, out var uri) && uri.Scheme.Length > 1))
            {
                return entry;
            }

            return Path.GetFullPath(Path.Combine(folder, entry));
        }
    }
}
