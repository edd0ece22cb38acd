/*
 * Tests PlaylistManager and PlaylistItem from RalnoBex.Playlists by checking what they return:
 * play order under the loop and random modes, the shuffle history, edits and sorting around the
 * playing item, and saving and loading in the format picked by the file extension. xUnit builds a
 * new instance for each test, so each test gets its own temporary folder, created by the
 * constructor and deleted with its contents by Dispose. Create builds a manager already holding
 * the given paths.
 */
using System;
using System.IO;
using System.Linq;
using RalnoBex;
using RalnoBex.Playlists;
using Xunit;

namespace RalnoBex3.Tests
{
    public class PlaylistManagerTests : IDisposable
    {
        /// <summary>
        /// A new Guid in the name keeps each test's folder apart from other runs and from tests
        /// running in parallel.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "RalnoBex3.Tests." + Guid.NewGuid().ToString("N"));

        public PlaylistManagerTests() => Directory.CreateDirectory(_folder);

        public void Dispose() => Directory.Delete(_folder, true);

        private static PlaylistManager Create(params string[] names)
        {
            var plm = new PlaylistManager();
            plm.Add(names);
            return plm;
        }

        [Fact]
        public void NextMediaPlaysInOrderAndStopsAfterTheLastOneUnlessLooping()
        {
            var plm = Create("a", "b", "c");

            Assert.Equal(new[] { "a", "b", "c" }, new[] { plm.NextMedia(true), plm.NextMedia(true), plm.NextMedia(true) });
            // Past the last item, a NextMedia(true) call with no looping gives null and resets
            // PlaybackIndex to -1, so the next call starts again at "a".
            Assert.Null(plm.NextMedia(true));
            Assert.Equal(-1, plm.PlaybackIndex);
            Assert.Equal("a", plm.NextMedia(true));

            plm.JumpTo(2);
            // With false as the argument, the step after the last item wraps to the first even
            // without looping.
            Assert.Equal("a", plm.NextMedia(false));

            plm.Loop = LoopMode.LoopPlaylist;
            plm.JumpTo(2);
            Assert.Equal("a", plm.NextMedia(true));
        }

        [Fact]
        public void RandomModeKeepsPlayingPastTheEndWithItemsOfTheList()
        {
            var plm = Create("a", "b", "c");
            plm.Random = RandomMode.Random;

            // Ten draws never run out, unlike the ordered play above, and each one is an item of
            // the list.
            for (var i = 0; i < 10; i++)
                Assert.Contains(plm.NextMedia(true), new[] { "a", "b", "c" });
        }

        [Fact]
        public void PreviousMediaWrapsToTheLastItem()
        {
            var plm = Create("a", "b", "c");

            // With nothing played yet, stepping back starts from the last item, and an empty list
            // gives null.
            Assert.Equal("c", plm.PreviousMedia());
            Assert.Equal("b", plm.PreviousMedia());
            Assert.Null(new PlaylistManager().PreviousMedia());
        }

        [Fact]
        public void JumpToRejectsIndexesOutsideTheList()
        {
            var plm = Create("a", "b");

            Assert.Null(plm.JumpTo(-1));
            Assert.Null(plm.JumpTo(2));
            Assert.Equal("b", plm.JumpTo(1));
            // A jump inside the range also becomes the current media.
            Assert.Equal("b", plm.CurrentMedia);
        }

        [Fact]
        public void ShufflePlaysEveryItemOnceAndSwitchingModesKeepsTheCurrentItem()
        {
            var names = Enumerable.Range(0, 20).Select(i => "m" + i).ToArray();
            var plm = Create(names);
            plm.Random = RandomMode.Shuffle;

            var played = Enumerable.Range(0, names.Length).Select(_ => plm.NextMedia(true)).ToList();
            // Sorting both sides checks that the 20 shuffled steps hold each name exactly once, in
            // whatever order.
            Assert.Equal(names.OrderBy(n => n), played.OrderBy(n => n));
            Assert.Null(plm.NextMedia(true));

            // A shuffled jump lands on the ordered entry; leaving Shuffle continues after it.
            Assert.Equal("m7", plm.JumpTo(7));
            plm.Random = RandomMode.Sequence;
            Assert.Equal("m8", plm.NextMedia());

            // Entering Shuffle keeps m8 as the step before the next shuffled item.
            plm.Random = RandomMode.Shuffle;
            var next = plm.NextMedia();
            Assert.Equal("m8", plm.PreviousMedia());
            Assert.Equal(next, plm.NextMedia());
            plm.Random = RandomMode.Sequence;
            // Sequence continues from the item that came next in Shuffle, in list order with
            // wrapping. For example, if next is m19, the expected item is names[20 % 20], which is
            // m0.
            Assert.Equal(names[(Array.IndexOf(names, next) + 1) % names.Length], plm.NextMedia());
        }

        [Fact]
        public void ShuffledListsDoNotAllEndOnTheFirstEntryAdded()
        {
            // Stepping back from a fresh shuffled list gives the last item of the shuffled order.
            // With 5 items drawn evenly, all 40 runs would end on "a" with a chance of (1/5)^40.
            var lasts = Enumerable.Range(0, 40).Select(_ =>
            {
                var plm = Create("a", "b", "c", "d", "e");
                plm.Random = RandomMode.Shuffle;
                return plm.PreviousMedia();
            });

            Assert.Contains(lasts, last => last != "a");
        }

        [Theory]
        [InlineData(RandomMode.Sequence)]
        [InlineData(RandomMode.Random)]
        [InlineData(RandomMode.Shuffle)]
        public void InsertAndRemoveKeepThePlayingItem(RandomMode mode)
        {
            var plm = Create("a", "b", "c", "d");
            plm.Random = mode;
            // Index 2 makes "c" the playing item before the edits.
            plm.JumpTo(2);

            plm.Insert(0, "x", "y");
            plm.Add("z");
            plm.Remove(0, 3);
            plm.Random = RandomMode.Sequence;

            // After the insert and add the list is x, y, a, b, c, d, z. Removing indexes 0 and 3
            // drops x and b, and "c" stays current, so the next item is "d".
            Assert.Equal(new[] { "y", "a", "c", "d", "z" }, plm.Select(i => i.Path));
            Assert.Equal("d", plm.NextMedia());
            Assert.True(plm.IsModified);
        }

        [Fact]
        public void SortReportsTheNewPlaceOfThePlayingItemAndRejectsUnknownRules()
        {
            Assert.Equal(-1, new PlaylistManager().Sort("path"));

            string b1 = Path.Combine("b", "1.mp3"), a3 = Path.Combine("a", "3.mp3"), c2 = Path.Combine("c", "2.mp3");
            var plm = Create(b1, a3, c2);
            // A null or unknown sort rule gives -2, and an empty list gives -1.
            Assert.Equal(-2, plm.Sort(null));
            Assert.Equal(-2, plm.Sort("length"));
            // Rule names are matched without case, and true sorts descending. Titles are the file
            // names without extensions, so the list becomes a3, c2, b1.
            Assert.Equal(0, plm.Sort("TITLE", true));
            Assert.Equal(new[] { "3", "2", "1" }, plm.Select(i => i.Title));

            plm.JumpTo(1);
            // The playing item c2, at index 1, moves to index 2 after the path sort, and stepping
            // back from there gives b1.
            Assert.Equal(2, plm.Sort("path"));
            Assert.Equal(new[] { a3, b1, c2 }, plm.Select(i => i.Path));
            Assert.Equal(b1, plm.PreviousMedia());
        }

        [Theory]
        [InlineData("list.asx", "<asx")]
        [InlineData("list.m3u", "#EXTM3U")]
        [InlineData("list.m3u8", "#EXTM3U")]
        [InlineData("list.pls", "[playlist]")]
        [InlineData("list.mpcpl", "MPCPLAYLIST")]
        [InlineData("list.wpl", "<smil")]
        [InlineData("list.xspf", "<trackList")]
        [InlineData("list.txt", "")]
        [InlineData("list", "")]
        public void SaveWritesTheFormatTheNameCallsForAndLoadReadsItBack(string name, string marker)
        {
            var file = Path.Combine(_folder, name);
            // A non-ASCII name and an ampersand exercise text encoding and XML or URI escaping.
            // The "sub" folder is never created, because only the playlist file is written.
            var paths = new[] { Path.Combine(_folder, "01 Ünïcode song.mp3"), Path.Combine(_folder, "sub", "two & three.flac") };

            Assert.True(Create(paths).Save(file));
            // The empty markers for .txt and for no extension pass with any content, so those
            // cases check only the round trip.
            Assert.Contains(marker, File.ReadAllText(file));

            var plm = Create("old");
            Assert.True(plm.Load(file));
            Assert.Equal(paths, plm.Select(i => i.Path));
            // Load replaces the existing "old" entry and leaves the list marked as unmodified.
            Assert.False(plm.IsModified);
        }

        [Fact]
        public void SaveOverwritesAnExistingFileOnlyWhenAsked()
        {
            var file = Path.Combine(_folder, "list.m3u");
            File.WriteAllText(file, "keep");
            var plm = Create(Path.Combine(_folder, "a.mp3"));

            Assert.False(plm.Save(file));
            // A refused save leaves the existing file and the modified flag unchanged.
            Assert.Equal("keep", File.ReadAllText(file));
            Assert.True(plm.IsModified);
            Assert.True(plm.Save(file, true));
            Assert.False(plm.IsModified);
            // A blank file name makes Save fail rather than throw.
            Assert.False(plm.Save(" "));
        }

        [Fact]
        public void LoadResolvesRelativeEntriesAgainstThePlaylistFolder()
        {
            var file = Path.Combine(_folder, "list.m3u");
            File.WriteAllLines(file, new[] { "#EXTM3U", "#EXTINF:-1,Song", "song.mp3" });

            var plm = new PlaylistManager();
            Assert.True(plm.Load(file));
            // The #EXTINF line becomes no entry, and the relative entry is resolved against the
            // playlist's folder.
            Assert.Equal(Path.Combine(_folder, "song.mp3"), plm.Single().Path);
        }

        [Fact]
        public void AFailedLoadKeepsTheListAndALoadStartsPlaybackOver()
        {
            var plm = Create("a", "b", "c", "d");
            plm.JumpTo(3);

            Assert.False(plm.Load(Path.Combine(_folder, "missing.m3u")));
            Assert.False(plm.Load(null));
            // A missing file and a null name both fail, and the four items stay in the list.
            Assert.Equal(4, plm.Count);

            var file = Path.Combine(_folder, "short.txt");
            File.WriteAllLines(file, new[] { Path.Combine(_folder, "x.mp3"), Path.Combine(_folder, "y.mp3") });
            Assert.True(plm.Load(file));
            Assert.Equal(-1, plm.PlaybackIndex);
            // A successful load resets PlaybackIndex to -1, so stepping back gives the last loaded
            // path, as on a fresh list.
            Assert.Equal(Path.Combine(_folder, "y.mp3"), plm.PreviousMedia());
        }

        [Fact]
        public void PlaylistItemsAreTitledByFileNameAndNumberedApart()
        {
            var first = new PlaylistItem(Path.Combine(_folder, "01 Song.mp3"));
            var second = new PlaylistItem(Path.Combine(_folder, "01 Song.mp3"));

            Assert.Equal("01 Song", first.Title);
            Assert.NotEqual(first.ID, second.ID);
            // Items with the same path still get different IDs, and a blank path throws
            // ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => new PlaylistItem(" "));
        }
    }
}
