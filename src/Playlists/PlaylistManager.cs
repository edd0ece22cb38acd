using JTool.Media.Playlists;
using JTool.Media.Playlists.Formatters;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace RalnoBex.Playlists
{
    /// <summary>
    /// Holds the playlist in insertion order, plus a shuffled copy of the same items. PlaybackIndex
    /// points into the shuffled list while Random is Shuffle, and into the ordered list otherwise.
    /// Items in the two lists are matched by ID.
    /// </summary>
    public class PlaylistManager : IEnumerable<PlaylistItem>
    {
        #region Fields

        public RandomMode Random
        {
            get => _random;
            set
            {
                // When switching into or out of Shuffle, the index is moved into the other list so
                // the same item stays current.
                if (_random == value) { return; }

                if (_random == RandomMode.Shuffle && this.PlaybackIndex != -1)
                {
                    // To Non-Shuffle mode, get the playback index at playlist from shuffle.
                    this.PlaybackIndex = _playlist.FindIndex(f => f.ID == _shuffle[this.PlaybackIndex].ID);
                }
                else if (value == RandomMode.Shuffle && this.PlaybackIndex != -1)
                {
                    // To Shuffle mode, get the playback index at shuffle from playlist.
                    this.PlaybackIndex = _shuffle.FindIndex(f => f.ID == _playlist[this.PlaybackIndex].ID);
                }

                _random = value;
            }
        }
        private RandomMode _random;

        public LoopMode Loop { get; set; }

        public Int32 Count => _playlist.Count;

        public Boolean IsEmpty => Count <= 0;

        public Int32 PlaybackIndex { get; private set; } = -1;
        
        public Boolean IsModified { get; private set; }

        public String CurrentMedia { get; private set; }

        #endregion Fields


        /* Control Methods */

        #region Control Methods

        public String NextMedia(Boolean auto = false)
        {
            if (IsEmpty) { return null; }

            // Outside loop or random mode, auto-advance stops after the last item and resets the
            // index, so the next call starts over from the first item.
            if (auto && Loop != LoopMode.LoopPlaylist && Random != RandomMode.Random && this.PlaybackIndex == this.Count - 1)
            {
                // Reset the playback index when the playback is over,
                // unless the loop mode is on or the random is random.
                this.PlaybackIndex = -1;
                return null;  // No media
            }

            // Wraps around. With 3 items, index 2 becomes 0.
            this.PlaybackIndex = (this.PlaybackIndex + 1) % this.Count;

            return GetMediaByRandomMode();
        }

        
        public String PreviousMedia()
        {
            if (IsEmpty) { return null; }

            this.PlaybackIndex -= 1;

            // Stepping back from the first item, or from -1, wraps to the last item.
            if (this.PlaybackIndex < 0) { this.PlaybackIndex = this.Count - 1; }

            return GetMediaByRandomMode();
        }

        public String JumpTo(Int32 sequence)
        {
            // The sequence is a position in the ordered list, even in shuffle mode.
            if (sequence < 0 || sequence >= _playlist.Count) { return null; }

            if (Random == RandomMode.Shuffle)
            {
                PlaybackIndex = _shuffle.FindIndex(i => i.ID == _playlist[sequence].ID);
                CurrentMedia = _shuffle[this.PlaybackIndex].Path;
            }
            else
            {
                this.PlaybackIndex = sequence;
                CurrentMedia = _playlist[this.PlaybackIndex].Path;
            }

            return CurrentMedia;
        }

        private String GetMediaByRandomMode()
        {
            switch (Random)
            {
                case RandomMode.Random:
                    // In Random mode the index only counts steps. The item is picked at random and
                    // can repeat.
                    CurrentMedia = _playlist[R.Next(0, Count)].Path;
                    break;
                case RandomMode.Shuffle:
                    CurrentMedia = _shuffle[this.PlaybackIndex].Path;
                    break;
                default:
                    CurrentMedia = _playlist[this.PlaybackIndex].Path;
                    break;
            }

            return CurrentMedia;
        }

        #endregion Control Methods


        #region Edit

        /// <summary>
        /// Get index of specified PlaylistItem.
        /// </summary>
        public Int32 IndexOf(PlaylistItem item) => _playlist.IndexOf(item);

        /// <summary>
        /// Add media item into playlist's tail.
        /// </summary>
        /// <param name="paths">Full paths to media.</param>
        public Boolean Add(params String[] paths) => Insert(-1, paths);

        /// <summary>
        /// Insert media item into playlist.
        /// </summary>
        /// <param name="index">Where is insertion point?</param>
        /// <param name="paths">Full paths to media.</param>
        public Boolean Insert(Int32 index = -1, params String[] paths)
        {
            // Return false if paths is empty.
            if (paths == null || paths.Length == 0) { return false; }

            // The playing item is looked up again after the insert, so new items never shift it.
            var list = Random == RandomMode.Shuffle ? _shuffle : _playlist;
            var playing = this.PlaybackIndex >= 0 && this.PlaybackIndex < list.Count ? list[this.PlaybackIndex] : null;

            // Create playlist array while add item.
            var items = new PlaylistItem[paths.Length];
            for (var i = 0; i < paths.Length; i++)
            {
                items[i] = new PlaylistItem(paths[i]);
            }

            // Insert into list.
            if (index < 0)
            {
                _playlist.AddRange(items);
            }
            else
            {
                _playlist.InsertRange(index, items);
            }

            // New items are also placed at random positions in the shuffled list, so both lists
            // keep the same items.
            AddMediaToShuffledList(items);

            if (playing != null) { this.PlaybackIndex = list.IndexOf(playing); }

            IsModified = true;

            return true;
        }

        /// <summary>
        /// Remove media item from playlist.
        /// </summary>
        public Boolean Remove(params Int32[] indexes)
        {
            // Indexes are removed from highest to lowest, so earlier removals do not shift indexes
            // still waiting to be removed.
            System.Array.Sort(indexes);
            System.Array.Reverse(indexes);

            foreach (var index in indexes)
            {
                // The shuffled position must be looked up before the item leaves the ordered list.
                var si = _shuffle.FindIndex(p => p.ID == _playlist[index].ID);

                // Make sure the PlaybackIndex is not changed after remove.
                switch (Random)
                {
                    case RandomMode.Sequence:
                    case RandomMode.Random:
                        if (index <= PlaybackIndex) { PlaybackIndex -= 1; }
                        break;
                    case RandomMode.Shuffle:
                        if (si <= PlaybackIndex) { PlaybackIndex -= 1; }
                        break;
                }

                _playlist.RemoveAt(index);
                _shuffle.RemoveAt(si);
            }

            this.IsModified = true;

            return true;
        }

        /// <summary>
        /// Returns -1 for an empty list and -2 for an empty or unknown rule. Otherwise it returns
        /// the new position of the current item, or 0 when nothing is playing or in Shuffle. Only
        /// the ordered list is sorted.
        /// </summary>
        public Int32 Sort(string rule, Boolean descending = false)
        {
            if (Count == 0) { return -1; }  // Count is 0.
            if (String.IsNullOrEmpty(rule)) { return -2; }  // Sort rule is null or empty.

            // The current item is remembered by reference so the index can follow it after the
            // sort. In Shuffle the index points into the shuffled list, which is not sorted.
            PlaylistItem anchor = this.PlaybackIndex < 0 || Random == RandomMode.Shuffle ? null : _playlist[this.PlaybackIndex];

            switch (rule.ToLower())
            {
                case "path":
                    if (descending) { _playlist.Sort((a, b) => b.Path.CompareTo(a.Path)); }
                    else { _playlist.Sort((a, b) => a.Path.CompareTo(b.Path)); }
                    break;
                case "title":
                    if (descending) { _playlist.Sort((a, b) => b.Title.CompareTo(a.Title)); }
                    else { _playlist.Sort((a, b) => a.Title.CompareTo(b.Title)); }
                    break;
                default:
                    return -2;  // Unknown sort rule.
            }

            this.IsModified = true;

            if (anchor != null)
            {
                this.PlaybackIndex = _playlist.IndexOf(anchor);
                return this.PlaybackIndex;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Clear playlist.
        /// </summary>
        public void Clear()
        {
            this.PlaybackIndex = -1;
            _playlist.Clear();
            _shuffle.Clear();
            this.IsModified = false;
        }

        #endregion Edit


        #region IO

        public IEnumerator<PlaylistItem> GetEnumerator() => _playlist.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();

        public Boolean Load(String filename)
        {
            if(String.IsNullOrWhiteSpace(filename)) { return false; }

            try
            {
                // The file format is chosen from the file name's ending.
                var p = Playlist.Load(filename, ConvertExtNameToFormatter(filename));

                if (p != null)
                {
                    this.IsModified = false;
                    this.PlaybackIndex = -1;
                    _playlist.Clear();
                    foreach(string item in p)
                        { _playlist.Add(new PlaylistItem(item)); }
                    // The shuffle is rebuilt from scratch because the ordered list was replaced.
                    GenerateShuffledList();
                    return true;
                }
                else { return false; }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                if (e.InnerException != null)
                    Console.WriteLine(e.InnerException.Message);
                return false;
            }
        }

        public Boolean Save(String filename, Boolean overwrite = false)
        {
            if(String.IsNullOrWhiteSpace(filename)) { return false; }

            try
            {
                var p = new Playlist(_playlist.Select(i => i.Path));
                if(Playlist.Save(filename, p, ConvertExtNameToFormatter(filename), overwrite))
                {
                    this.IsModified = false;
                    return true;
                }
                else { return false; }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                if (e.InnerException != null)
                    Console.WriteLine(e.InnerException.Message);
                return false;
            }
        }

        #endregion IO


        private readonly Random R = new Random();


        private readonly List<PlaylistItem> _playlist = new List<PlaylistItem>();

        private List<PlaylistItem> _shuffle = new List<PlaylistItem>();

        private void GenerateShuffledList()
        {
            if (_playlist == null) { return; }

            _shuffle = new List<PlaylistItem>();

            AddMediaToShuffledList(_playlist);
        }

        private void AddMediaToShuffledList(IEnumerable<PlaylistItem> items)
        {
            if (_shuffle == null) { return; }

            foreach (var item in items)
            {
                // The upper bound is exclusive, so Count + 1 lets an item also go to the end.
                _shuffle.Insert(R.Next(0, _shuffle.Count + 1), item);
            }
        }

        /// <summary>
        /// Keys are the last four characters, upper-cased. Longer extensions such as "m3u8",
        /// "mpcpl" and "xspf" are matched by their final four letters without the dot.
        /// </summary>
        private readonly Dictionary<String, IFormatter> FMT_TABLE = new Dictionary<string, IFormatter>()
        {
            { ".ASX", new AsxFormatter() },
            { ".M3U", new ExtendedM3UFormatter() },
            { "M3U8", new ExtendedM3UFormatter() },
            { ".PLS", new PlsFormatter() },
            { "PCPL", new MpcplFormatter() },
            { ".WPL", new WplFormatter() },
            { "XSPF", new XspfFormatter() },
            { ".TXT", new GeneralPlaylistFormatter() }
        };

        private IFormatter ConvertExtNameToFormatter(string filename)
        {
            // Names shorter than four characters, and unknown endings, fall back to the plain text
            // formatter.
            if (filename.Length < 4) { return FMT_TABLE[".TXT"]; }

            var ext = filename.Right(4).ToUpper();
            if (FMT_TABLE.ContainsKey(ext))
            {
                return FMT_TABLE[ext];
            }
            else
            {
                return FMT_TABLE[".TXT"];
            }
        }
    }
}
