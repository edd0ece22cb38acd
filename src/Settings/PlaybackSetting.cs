/*
 * Holds playback preferences and remembered session state with their defaults, and saves them
 * through ISerializable under their property names. Each Remember flag is stored beside the value
 * it names, and this class keeps and saves both regardless of the flag.
 */
using System.Runtime.Serialization;

namespace RalnoBex.Settings
{
    public class PlaybackSetting : ISerializable
    {
        public double PlaybackSpeed { get; set; } = 1.0d;
        public double Volume { get; set; } = 0.5;
        public bool IgnoreBadMedia { get; set; } = true;
        public bool RememberUnsavedList { get; set; } = true;
        /// <summary>
        /// Starts as an empty array rather than null; a null saved here comes back as null through
        /// the cast in the constructor.
        /// </summary>
        public string[] UnsavedList { get; set; } = new string[0];
        public bool RememberPlaylist { get; set; } = true;
        /// <summary>
        /// Playlist and Path have no initializer, so they are null until set.
        /// </summary>
        public string Playlist { get; set; }
        public bool RememberPath { get; set; } = true;
        public string Path { get; set; }
        public bool RememberLoopMode { get; set; } = true;
        /// <summary>
        /// LoopMode and RandomMode default to their enums' zero values.
        /// </summary>
        public LoopMode LoopMode { get; set; }
        public bool RememberRandomMode { get; set; } = true;
        public RandomMode RandomMode { get; set; }
        public MediaTypeFilter MediaTypeFilter { get; set; } = MediaTypeFilter.All;

        public PlaybackSetting()
        {
            // Used for constructing instances.
        }

        public PlaybackSetting(SerializationInfo info, StreamingContext context)
        {
            PlaybackSpeed = info.GetDouble(nameof(PlaybackSpeed));
            Volume = info.GetDouble(nameof(Volume));
            IgnoreBadMedia = info.GetBoolean(nameof(IgnoreBadMedia));
            RememberUnsavedList = info.GetBoolean(nameof(RememberUnsavedList));
            // The value is cast to string[], so what was saved must be a string array, not another
            // collection type.
            UnsavedList = (string[])info.GetValue(nameof(UnsavedList), typeof(string[]));
            RememberPlaylist = info.GetBoolean(nameof(RememberPlaylist));
            Playlist = info.GetString(nameof(Playlist));
            RememberPath = info.GetBoolean(nameof(RememberPath));
            Path = info.GetString(nameof(Path));
            RememberLoopMode = info.GetBoolean(nameof(RememberLoopMode));
            LoopMode = (LoopMode)info.GetValue(nameof(LoopMode), typeof(LoopMode));
            RememberRandomMode = info.GetBoolean(nameof(RememberRandomMode));
            RandomMode = (RandomMode)info.GetValue(nameof(RandomMode), typeof(RandomMode));
            // It defaults to All, which the filter helpers in Utility treat as every supported
            // extension.
            MediaTypeFilter = (MediaTypeFilter)info.GetValue(nameof(MediaTypeFilter), typeof(MediaTypeFilter));
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Every property set in the constructor above is written here under the same nameof
            // key, so the two lists must change together.
            info.AddValue(nameof(PlaybackSpeed), PlaybackSpeed);
            info.AddValue(nameof(Volume), Volume);
            info.AddValue(nameof(IgnoreBadMedia), IgnoreBadMedia);
            info.AddValue(nameof(RememberUnsavedList), RememberUnsavedList);
            info.AddValue(nameof(UnsavedList), UnsavedList);
            info.AddValue(nameof(RememberPlaylist), RememberPlaylist);
            info.AddValue(nameof(Playlist), Playlist);
            info.AddValue(nameof(RememberPath), RememberPath);
            info.AddValue(nameof(Path), Path);
            info.AddValue(nameof(RememberLoopMode), RememberLoopMode);
            info.AddValue(nameof(LoopMode), LoopMode);
            info.AddValue(nameof(RememberRandomMode), RememberRandomMode);
            info.AddValue(nameof(RandomMode), RandomMode);
            info.AddValue(nameof(MediaTypeFilter), MediaTypeFilter);
        }
    }
}
