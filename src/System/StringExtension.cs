/*
 * String helpers declared in the System namespace, so they are in scope wherever System is
 * imported. They cover lyric file paths beside a media file, song names without a leading track
 * number, bounded substrings, and extension checks for media and playlist files.
 */
using System.IO;
using System.Text.RegularExpressions;

namespace System
{
    internal static class StringExtension
    {
        /// <summary>
        /// Matches leading digits, then optional whitespace, one optional separator among space,
        /// dot, underscore and hyphen, and more optional whitespace.
        /// </summary>
        private static readonly Regex REMOVE_NUMBER = new Regex(@"^\d*\s?([ ._-])?\s?", RegexOptions.Compiled);

        public static string GetLyricFilename(this string filename)
        {
            // Swaps the extension for .lrc in the same folder: C:\Music\01 Song.mp3 gives
            // C:\Music\01 Song.lrc, and a bare name gives a bare .lrc name.
            return Path.Combine(
                Path.GetDirectoryName(filename),
                Path.GetFileNameWithoutExtension(filename) + ".lrc"
                );
        }

        public static string GetSubLyricFilename(this string filename)
        {
            return Path.Combine(
                Path.GetDirectoryName(filename),
                Path.GetFileNameWithoutExtension(filename) + ".sub.lrc"
            );
        }

        public static string GetSongName(this string song)
        {
            // Traced: 03 - Title.mp3 becomes 03 - Title, and the regex strips 03 - to leave Title;
            // a name made only of digits, such as 1999, becomes empty.
            return REMOVE_NUMBER.Replace(
                Path.GetFileNameWithoutExtension(song),
                string.Empty
            );
        }

        /// <summary>
        /// The first length characters, or the whole string when it is shorter.
        /// </summary>
        public static string Left(this string s, int length)
        {
            return s.Length <= length ? s : s.Substring(0, length);
        }

        /// <summary>
        /// The last length characters, or the whole string when it is shorter.
        /// </summary>
        public static string Right(this string s, int length)
        {
            return s.Length <= length ? s : s.Substring(s.Length - length);
        }

        public static bool IsMediaFile(this string s)
        {
            if (string.IsNullOrWhiteSpace(s))
                return false;

            // The extension is lowercased, so .MP3 matches; .m3u8 is accepted both here and by
            // IsPlaylist.
            switch (Path.GetExtension(s).ToLower())
            {
                case ".flac":
                case ".midi":
                case ".m3u8":
                case ".mid":
                case ".mp2":
                case ".mp3":
                case ".m4a":
                case ".oga":
                case ".wma":
                case ".ogg":
                case ".pcm":
                case ".wav":
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsPlaylist(this string s)
        {
            if (string.IsNullOrWhiteSpace(s))
                return false;

            switch (Path.GetExtension(s).ToLower())
            {
                case ".asx":
                case ".m3u":
                case ".pls":
                case ".wpl":
                case ".m3u8":
                case ".xspf":
                case ".mpcpl":
                    return true;
                default:
                    return false;
            }
        }
    }
}
