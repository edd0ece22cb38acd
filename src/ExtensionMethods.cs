/*
 * Classifies a path string by its file extension as an audio file or a playlist, comparing
 * case-insensitively after lowering; the two checks are independent, and ".m3u8" satisfies both.
 */
using System;

namespace RalnoBex
{
    public static class ExtensionMethods
    {
        public static bool IsMediaFile(this string s)
        {
            if (string.IsNullOrWhiteSpace(s))
                return false;

            // GetExtension keeps the leading dot, so "Track.MP3" yields ".MP3", which is lowered
            // to ".mp3"; a name without an extension yields an empty string and falls to default.
            switch (System.IO.Path.GetExtension(s).ToLower())
            {
                case ".mid":
                case ".mp2":
                case ".mp3":
                case ".oga":
                case ".wma":
                case ".ogg":
                case ".pcm":
                case ".wav":
                case ".midi":
                case ".m3u8":
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsPlaylist(this string s)
        {
            if (string.IsNullOrWhiteSpace(s))
                return false;

            switch (System.IO.Path.GetExtension(s).ToLower())
            {
                case ".asx":
                case ".m3u":
                case ".m3u8":
                case ".wpl":
                case ".xspf":
                    return true;
                default:
                    return false;
            }
        }
    }
}
