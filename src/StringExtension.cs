/*
 * Builds names from an audio file path: a sibling ".lrc" lyric path and a display name.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace RalnoBex
{
    static class StringExtension
    {
        /// <summary>
        /// Trace: "03 - Song" loses "03 - " and becomes "Song"; names without leading digits can
        /// still lose a leading space or separator.
        /// </summary>
        private static readonly Regex REMOVE_NUMBER = new Regex("^\\d*\\s?([ ._-])?\\s?", RegexOptions.Compiled);

        public static string GetLyricFilename(this string filename)
        {
            return Path.Combine(Path.GetDirectoryName(filename), Path.GetFileNameWithoutExtension(filename) + ".lrc");
        }

        public static string GetSongName(this string song)
        {
            return REMOVE_NUMBER.Replace(Path.GetFileNameWithoutExtension(song), string.Empty);
        }
    }
}
