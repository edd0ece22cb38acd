/*
 * Shared helpers: reusable playlist open and save dialogs, a minutes:seconds formatter, media
 * extension filtering driven by MediaTypeFilter flags, and merging of resource dictionaries from
 * loose XAML files or application resources. The window helpers hook a window's messages and
 * publish its handle in a named memory mapping that NativeMethods reads. SwitchConsoleToLog keeps
 * two static writers in step so Console output can move to a log file and back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Text;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Markup;

using Microsoft.Win32;

using RalnoBex.Notifiers;
using RalnoBex.Settings;

namespace RalnoBex
{
    internal static class Utility
    {
        /// <summary>
        /// These instances are shared, so FileName persists between calls unless a new one is
        /// passed. SAVE_FILTER is a const, so it can be used here even though it is declared below.
        /// FilterIndex is 1-based, so 2 preselects Extended M3U.
        /// </summary>
        private static readonly SaveFileDialog SAVE_DIALOG = new SaveFileDialog()
        {
            Filter = SAVE_FILTER,
            FilterIndex = 2
        };

        private static readonly OpenFileDialog LOAD_DIALOG = new OpenFileDialog()
        {
            Filter = LOAD_FILTER
        };

        private static readonly HashSet<string> DEF_FILTER =
            new HashSet<string>() { ".flac", ".m4a", ".mid", ".midi", ".mp2", ".mp3", ".pcm", ".wav", ".wma", ".oga", ".ogg" };

        private const string SAVE_FILTER = "Advanced stream redirector|*.asx" +
                                           "|Extended M3U|*.m3u" +
                                           "|Media Player Classic Playlist|*.mpcpl" +
                                           "|Winamp Playlist|*.pls" +
                                           "|Windows Media Player Playlist|*.wpl" +
                                           "|XML Shareable Playlist|*.xspf" +
                                           "|General Playlist|*.txt";

        private const string LOAD_FILTER = "All supported formats|*.asx;*.m3u;*.m3u8;*.mpcpl;*.pls;*.wpl;*.xspf;*.txt" +
                                           "|Advanced stream redirector|*.asx" +
                                           "|Extended M3U|*.m3u" +
                                           "|Media Player Classic Playlist|*.mpcpl" +
                                           "|Winamp Playlist|*.pls" +
                                           "|Windows Media Player Playlist|*.wpl" +
                                           "|XML Shareable Playlist|*.xspf" +
                                           "|General Playlist|*.txt";

        private const string LOG_FILE = "RalnoBex3.log";

        /// <summary>
        /// The console output that was in use before the log file replaced it; null while the log
        /// is off.
        /// </summary>
        private static TextWriter _consoleOut;

        /// <summary>
        /// Non-null exactly while Console output goes to the log file.
        /// </summary>
        private static StreamWriter _logWriter;

        public static string ShowOpenFileDialog(string file = null)
        {
            return ShowWin32Dialog(LOAD_DIALOG, file);
        }

        public static string ShowSaveFileDialog(string file = null)
        {
            return ShowWin32Dialog(SAVE_DIALOG, file);
        }

        private static string ShowWin32Dialog(FileDialog d, string f)
        {
            if (f != null)
                d.FileName = f;

            if (!d.ShowDialog().GetValueOrDefault())
                return null;

            return d.FileName;
        }

        public static string ConvertMillisecondsToHumanReadableTime(int ms)
        {
            // Traced: 125400 ms gives 2 minutes and a remainder of 5400 ms, so 5 seconds and
            // 02:05; past 99 minutes the field widens, as in 100:00.
            var minutes = ms / 60000;
            var seconds = ms % 60000 / 1000;

            return string.Format("{0:00}:{1:00}", minutes, seconds);
        }

        public static string[] FilterSupportedFiles(IEnumerable<string> source, MediaTypeFilter filter)
        {
            var set = BuildAllowedExtensionNameSet(filter);
            var result = new List<string>();

            foreach (var e in source)
            {
                if (set.Contains(Path.GetExtension(e).ToLower()))
                    result.Add(e);
            }

            return result.ToArray();
        }

        public static string GenerateMediaTypeFilterString(MediaTypeFilter type)
        {
            // Produces dialog patterns for the same extensions that BuildAllowedExtensionNameSet
            // allows, so both lists must change together.
            if (type == 0 || type == MediaTypeFilter.All)
                return "*.flac;*.m4a;*.mid;*.midi;*.mp2;*.mp3;*.pcm;*.wav;*.wma;*.oga;*.ogg";

            var sb = new StringBuilder();

            if (type.HasFlag(MediaTypeFilter.Midi))
                sb.Append("*.mid;*.midi;");

            if (type.HasFlag(MediaTypeFilter.Mpeg))
                sb.Append("*.mp2;*.mp3;*.m4a;");

            if (type.HasFlag(MediaTypeFilter.Wave))
                sb.Append("*.pcm;*.wav;");

            if (type.HasFlag(MediaTypeFilter.Wma))
                sb.Append("*.wma;");

            if (type.HasFlag(MediaTypeFilter.Ogg))
                sb.Append("*.oga;*.ogg;");

            if (type.HasFlag(MediaTypeFilter.Flac))
                sb.Append("*.flac;");

            // Drops the trailing semicolon: Midi and Flac give *.mid;*.midi;*.flac. If no tested
            // flag is set, the builder is empty and Remove throws ArgumentOutOfRangeException.
            sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }

        private static HashSet<string> BuildAllowedExtensionNameSet(MediaTypeFilter filter)
        {
            // Returns the shared DEF_FILTER for zero or All, so callers must only read the result.
            if (filter == 0 || filter == MediaTypeFilter.All)
                return DEF_FILTER;

            var set = new HashSet<string>();

            if (filter.HasFlag(MediaTypeFilter.Midi))
            {
                set.Add(".mid");
                set.Add(".midi");
            }

            if (filter.HasFlag(MediaTypeFilter.Mpeg))
            {
                set.Add(".mp2");
                set.Add(".mp3");
                set.Add(".m4a");
            }

            if (filter.HasFlag(MediaTypeFilter.Wave))
            {
                set.Add(".pcm");
                set.Add(".wav");
            }

            if (filter.HasFlag(MediaTypeFilter.Wma))
                set.Add(".wma");

            if (filter.HasFlag(MediaTypeFilter.Ogg))
            {
                set.Add(".oga");
                set.Add(".ogg");
            }

            if (filter.HasFlag(MediaTypeFilter.Flac))
                set.Add(".flac");

            return set;
        }

        /// <summary>
        /// Tries a loose file named type.name.xaml, then an application resource keyed type.name,
        /// then defaultKey, and merges the first ResourceDictionary it finds. For example, type
        /// Icon and name Dingbat try Icon.Dingbat.xaml, then Icon.Dingbat. It returns false when
        /// none of these gives a dictionary.
        /// </summary>
        public static bool ApplyResource(string type, string name, string defaultName, string defaultKey)
        {
            var resources = Application.Current.Resources;

            if (string.IsNullOrWhiteSpace(name))
                name = defaultName;

            try
            {
                var file = LoadXamlResource(type + "." + name + ".xaml");

                if (file != null)
                {
                    // Among merged dictionaries, the one added last wins on a shared key, so each
                    // successful call overrides earlier merges; nothing is removed.
                    resources.MergedDictionaries.Add(file);
                    return true;
                }
            }
            catch
            {
                // Ignored.
            }

            var key = type + "." + name;

            // An unknown name falls back to defaultKey, and that key must also hold a
            // ResourceDictionary for the merge to happen.
            if (!resources.Contains(key))
                key = defaultKey;

            if (resources.Contains(key) && resources[key] is ResourceDictionary dict)
            {
                resources.MergedDictionaries.Add(dict);
                return true;
            }

            return false;
        }

        public static ResourceDictionary LoadXamlResource(string file)
        {
            // The relative path resolves against the working folder; a missing file, a XAML error,
            // or a root that is not a ResourceDictionary all give null.
            if (!File.Exists(file))
                return null;

            try
            {
                using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read))
                    return (ResourceDictionary)XamlReader.Load(stream);
            }
            catch
            {
                return null;
            }
        }

        public static void HandleSessionSwitch(NotifierSetting setting)
        {
            // Each call subscribes another handler that nothing removes, and the same setting
            // object is captured, so the handler sees later changes to it.
            Microsoft.Win32.SystemEvents.SessionSwitch += (s, e) =>
            {
                switch (e.Reason)
                {
                    // Only connecting, logging on or unlocking a session calls CreateNotifier;
                    // other reasons are ignored.
                    case SessionSwitchReason.ConsoleConnect:
                    case SessionSwitchReason.SessionLogon:
                    case SessionSwitchReason.SessionUnlock:
                        NotifierManager.CreateNotifier(setting);
                        break;
                }
            };
        }

        public static IntPtr AddWindowHook(Window window, HwndSourceHook hook)
        {
            var handle = new WindowInteropHelper(window).Handle;

            // The handle is zero until the window's HWND exists, so this must run after the window
            // is created, for example from SourceInitialized or later.
            if (handle == IntPtr.Zero)
                return IntPtr.Zero;

            var targetWindow = HwndSource.FromHwnd(handle);

            if (targetWindow == null)
                return IntPtr.Zero;

            targetWindow.AddHook(hook);
            return handle;
        }

        public static MemoryMappedFile StoreWindowHandle(IntPtr handle, string name)
        {
            // CreateNew throws if a mapping with this name already exists. The handle is written
            // at offset 0 as a 64-bit value, the layout NativeMethods.FindTargetHandle reads, so a
            // 32-bit handle is widened.
            var mmf = MemoryMappedFile.CreateNew(name, 32);

            using (var accessor = mmf.CreateViewAccessor())
                accessor.Write(0L, (long)handle);

            // The caller must keep this object alive; once every handle to the mapping is closed,
            // Windows destroys it and other processes can no longer open it.
            return mmf;
        }

        /// <summary>
        /// Sends Console output to LOG_FILE in the working folder (the program folder), appending
        /// and flushing every line, or back to the console output it replaced. Calling it again
        /// with the state already in force does nothing; if the file cannot be opened the output
        /// stays on the console.
        /// </summary>
        public static void SwitchConsoleToLog(bool enable)
        {
            if (enable)
            {
                if (_logWriter != null)
                    return;

                try
                {
                    _logWriter = new StreamWriter(LOG_FILE, true, Encoding.UTF8) { AutoFlush = true };
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    // The output has not been switched yet, so this message still goes to the
                    // console.
                    Console.WriteLine(e.Message);
                    return;
                }

                // Saves the current output before replacing it, so the disable branch can restore
                // it.
                _consoleOut = Console.Out;
                Console.SetOut(_logWriter);
            }
            else
            {
                if (_logWriter == null)
                    return;

                // Restores the console before disposing the writer, so no write lands on a closed
                // stream.
                Console.SetOut(_consoleOut);
                _consoleOut = null;

                _logWriter.Dispose();
                _logWriter = null;
            }
        }
    }
}
