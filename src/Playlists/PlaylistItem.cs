/*
 * Wraps one media path with a process-wide sequential ID and a title taken from the file name
 * without its extension.
 */
using System;

namespace RalnoBex.Playlists
{
    public class PlaylistItem
    {
        private static UInt32 _SID;

        public UInt32 ID { get; private set; }

        public String Title { get; private set; }

        public String Path { get; private set; }

        public PlaylistItem(String path)
        {
            // Null, empty or whitespace paths throw before an ID is used up.
            if (String.IsNullOrWhiteSpace(path)) { throw new ArgumentNullException(nameof(path)); }

            // Post-increment, so the first item gets 0 and the next gets 1.
            ID = _SID++;
            Path = path;
            FindTitle(path);
        }

        private void FindTitle(String path)
        {
            if (String.IsNullOrWhiteSpace(Title))
            {
                Title = System.IO.Path.GetFileNameWithoutExtension(path);
            }
        }
    }
}
