/*
 * Groups five setting sections and moves them to and from a JSON file through one static property
 * controller. Each section is written and read under its property name. Loading returns null when
 * the file is missing or when loading throws. Saving reports any exception as false instead of
 * throwing.
 */
using System;
using System.Runtime.Serialization;
using JTool.FileSystems.Formatters;
using JTool.FileSystems.PropertyControllers;

namespace RalnoBex.Settings
{
    public class Setting : ISerializable
    {
        /// <summary>
        /// One controller shared by all loads and saves, built with a JSON formatter for this type.
        /// </summary>
        private static readonly IPropertyController<Setting> PC
            = new PropertyController<Setting>(new JsonFormatter(typeof(Setting)));

        public GeneralSetting General { get; set; } = new GeneralSetting();

        public PlaybackSetting Playback { get; set; } = new PlaybackSetting();

        public LyricSetting Lyric { get; set; } = new LyricSetting();

        public NotifierSetting Notifier { get; set; } = new NotifierSetting();

        public StyleSetting Style { get; set; } = new StyleSetting();

        public Setting() { /* Creator */ }

        /// <summary>
        /// Reads each section under the same names GetObjectData writes. Renaming a property
        /// changes its key, and files written under the old name no longer match it.
        /// </summary>
        public Setting(SerializationInfo info, StreamingContext context)
        {
            General = (GeneralSetting)info.GetValue(nameof(General), typeof(GeneralSetting));
            Playback = (PlaybackSetting)info.GetValue(nameof(Playback), typeof(PlaybackSetting));
            Lyric = (LyricSetting)info.GetValue(nameof(Lyric), typeof(LyricSetting));
            Notifier = (NotifierSetting)info.GetValue(nameof(Notifier), typeof(NotifierSetting));
            Style = (StyleSetting)info.GetValue(nameof(Style), typeof(StyleSetting));
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(nameof(General), General);
            info.AddValue(nameof(Playback), Playback);
            info.AddValue(nameof(Lyric), Lyric);
            info.AddValue(nameof(Notifier), Notifier);
            info.AddValue(nameof(Style), Style);
        }

        /* Static Methods */

        public static Setting LoadFromFile(String file)
        {
            // A missing file gives null without calling the controller.
            if (!System.IO.File.Exists(file)) { return null; }

            try
            {
                return PC.LoadProperty(file, null, null);
            }
            catch (Exception)
            {
                // Every exception becomes null, so callers see a bad file the same way as a
                // missing one.
                return null;
            }
        }

        public static Boolean SaveToFile(String file, Setting setting)
        {
            try
            {
                PC.SaveProperty(setting, file, true, null, null);
            }
            catch (Exception)
            {
                // Any failure while saving is reported only as false.
                return false;
            }

            return true;
        }
    }
}
