/*
 * Checks the string helpers that turn media paths into song names and lyric file paths, and that
 * sort paths into media files or playlists by extension. The helpers live in two classes,
 * RalnoBex.StringExtension and System.StringExtension, each called with a global:: prefix so that
 * the name resolves from the root namespace.
 */
using System;
using System.IO;
using Xunit;

namespace RalnoBex3.Tests
{
    public class StringExtensionTests
    {
        private static readonly string FOLDER = Path.Combine(Path.GetTempPath(), "music");

        [Fact]
        public void SongNameDropsTheExtensionAndALeadingTrackNumber()
        {
            // For "03 - Song.mp3" the folder, the leading "03 - " and ".mp3" are all dropped,
            // leaving "Song"; the next case shows that a dot may also follow the number.
            Assert.Equal("Song", global::RalnoBex.StringExtension.GetSongName(Path.Combine(FOLDER, "03 - Song.mp3")));
            Assert.Equal("Song", global::RalnoBex.StringExtension.GetSongName("1.Song.flac"));
            // A number at the end of the name is kept; only a leading one is removed.
            Assert.Equal("Song 2", global::RalnoBex.StringExtension.GetSongName("Song 2.mp3"));
        }

        [Fact]
        public void LyricFilesSitBesideTheMediaFile()
        {
            var media = Path.Combine(FOLDER, "01 x.mp3");

            // Unlike GetSongName, the lyric paths keep the full name "01 x", number included, and
            // only swap the extension.
            Assert.Equal(Path.Combine(FOLDER, "01 x.lrc"), global::RalnoBex.StringExtension.GetLyricFilename(media));
            Assert.Equal(Path.Combine(FOLDER, "01 x.sub.lrc"), global::System.StringExtension.GetSubLyricFilename(media));
        }

        [Fact]
        public void MediaAndPlaylistChecksGoByExtensionIgnoringCase()
        {
            Assert.True(global::System.StringExtension.IsMediaFile("a.MP3"));
            Assert.True(global::System.StringExtension.IsMediaFile("a.flac"));
            Assert.False(global::System.StringExtension.IsMediaFile("a.txt"));
            // Blank and null input give false instead of throwing.
            Assert.False(global::System.StringExtension.IsMediaFile(" "));

            Assert.True(global::System.StringExtension.IsPlaylist("a.PLS"));
            Assert.True(global::System.StringExtension.IsPlaylist("a.mpcpl"));
            Assert.False(global::System.StringExtension.IsPlaylist("a.mp3"));
            Assert.False(global::System.StringExtension.IsPlaylist(null));

            // An .m3u8 file passes both checks; callers ask IsPlaylist first.
            Assert.True(global::System.StringExtension.IsPlaylist("a.m3u8"));
            Assert.True(global::System.StringExtension.IsMediaFile("a.m3u8"));
        }
    }
}
