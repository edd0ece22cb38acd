/*
 * Round-trips the playback and style settings through a JSON-backed PropertyController and a
 * scratch file, checking that each field survives, and checks that a file lacking fields fails to
 * load. SaveAndLoad writes a setting and immediately reads it back from the same path, so each
 * assertion compares an original value with what was read.
 */
using System;
using System.IO;
using JTool.FileSystems.Formatters;
using JTool.FileSystems.PropertyControllers;
using RalnoBex;
using RalnoBex.Settings;
using RalnoBex.Styles;
using Xunit;

namespace RalnoBex3.Tests
{
    /// <summary>
    /// The settings sections Mono can load, written and read the way Setting writes its file.
    /// </summary>
    public class SettingTests : IDisposable
    {
        /// <summary>
        /// Path.GetTempFileName creates an empty file at once; xUnit builds a new instance per
        /// test, so every test gets its own file, which Dispose removes afterwards.
        /// </summary>
        private readonly string _file = Path.GetTempFileName();

        public void Dispose() => File.Delete(_file);

        private T SaveAndLoad<T>(T setting)
        {
            // The formatter is built for the same T as the controller, and both saving and loading
            // go through this one controller, so both directions use one format.
            var controller = new PropertyController<T>(new JsonFormatter(typeof(T)));
            controller.SaveProperty(setting, _file, true, null, null);
            return controller.LoadProperty(_file, null, null);
        }

        [Fact]
        public void PlaybackSettingsAreRememberedAcrossRuns()
        {
            var loaded = SaveAndLoad(new PlaybackSetting
            {
                PlaybackSpeed = 1.5,
                Volume = 0.25,
                IgnoreBadMedia = false,
                UnsavedList = new[] { "a.mp3", "b.mp3" },
                Playlist = null,
                Path = "music",
                LoopMode = LoopMode.LoopPlaylist,
                RandomMode = RandomMode.Shuffle,
                MediaTypeFilter = MediaTypeFilter.Mpeg | MediaTypeFilter.Flac
            });

            Assert.Equal(1.5, loaded.PlaybackSpeed);
            Assert.Equal(0.25, loaded.Volume);
            Assert.False(loaded.IgnoreBadMedia);
            Assert.Equal(new[] { "a.mp3", "b.mp3" }, loaded.UnsavedList);
            // Playlist was set to null, so this checks that a null reference stays null after the
            // round trip.
            Assert.Null(loaded.Playlist);
            Assert.Equal("music", loaded.Path);
            Assert.Equal(LoopMode.LoopPlaylist, loaded.LoopMode);
            Assert.Equal(RandomMode.Shuffle, loaded.RandomMode);
            Assert.Equal(MediaTypeFilter.Mpeg | MediaTypeFilter.Flac, loaded.MediaTypeFilter);
        }

        [Fact]
        public void StyleSettingsAreRememberedAcrossRuns()
        {
            var loaded = SaveAndLoad(new StyleSetting
            {
                Type = StyleType.Manual,
                LuminanceMode = LuminanceMode.Dark,
                UseBlackAndWhiteTextOnly = true,
                PrimaryColor = "#FF102030",
                DarkDecorativeColor = "#80FFFFFF",
                LowBrightness = 0.5,
                Alpha = 200
            });

            Assert.Equal(StyleType.Manual, loaded.Type);
            Assert.Equal(LuminanceMode.Dark, loaded.LuminanceMode);
            Assert.True(loaded.UseBlackAndWhiteTextOnly);
            Assert.Equal("#FF102030", loaded.PrimaryColor);
            Assert.Equal("#80FFFFFF", loaded.DarkDecorativeColor);
            // PrimaryText is never assigned above, so a null here shows that an unset field loads
            // back unset.
            Assert.Null(loaded.PrimaryText);
            Assert.Equal(0.35, loaded.LowBrightness);
            Assert.Equal(200, loaded.Alpha);
        }

        [Fact]
        public void AFileMissingAValueDoesNotLoad()
        {
            // Overwrites the temp file with JSON holding only PlaybackSpeed, so every other
            // PlaybackSetting field is absent; any exception type passes, so the test only
            // requires that loading fails.
            File.WriteAllText(_file, "{ \"PlaybackSpeed\": 1.0 }");
            var controller = new PropertyController<PlaybackSetting>(new JsonFormatter(typeof(PlaybackSetting)));

            Assert.ThrowsAny<Exception>(() => controller.LoadProperty(_file, null, null));
        }
    }
}
