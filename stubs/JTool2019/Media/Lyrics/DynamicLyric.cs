// Stand-in for the missing JTool2019 library: timed lyrics read from and written to .lrc files.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace JTool.Media.Lyrics
{
    /// <summary>
    /// Timed lyric lines from an .lrc file. Lookup times are in hundredths of a second;
    /// <see cref="Offset"/> is in milliseconds.
    /// </summary>
    public class DynamicLyric
    {
        private static readonly Regex TimeTag = new Regex(@"\G\[(\d+):(\d{1,2})(?:[.:](\d{1,3}))?\]");
        private static readonly Regex OffsetTag = new Regex(@"^\[offset:\s*([+-]?\d+)\s*\]$", RegexOptions.IgnoreCase);
        private static readonly Regex IdTag = new Regex(@"^\[[A-Za-z#]+:.*\]$");

        // Sorted by time; lines with equal times keep their file order.
        private List<Line> _lines = new List<Line>();

        // Id tags other than [offset:], kept as read so saving writes them back.
        private readonly List<string> _tags = new List<string>();

        /// <summary>
        /// Milliseconds the lines are shown early, as the LRC [offset:] tag means it: a positive
        /// offset makes them appear earlier.
        /// </summary>
        public int Offset { get; set; }

        /// <summary>The line showing at <paramref name="time"/> (hundredths of a second), or "" before the first.</summary>
        public string this[int time]
        {
            get
            {
                int index = IndexAt(time);
                return index < 0 ? string.Empty : _lines[index].Text;
            }
        }

        /// <summary>
        /// The line showing at <paramref name="time"/> and the ones after it, <paramref name="count"/>
        /// entries padded with "". Before the first line, entry 0 is "" and entry 1 the first line.
        /// </summary>
        public string[] GetLyrics(int time, int count)
        {
            int index = IndexAt(time);
            var result = new string[count];
            for (int i = 0; i < count; i++)
            {
                int at = index + i;
                result[i] = at >= 0 && at < _lines.Count ? _lines[at].Text : string.Empty;
            }
            return result;
        }

        /// <summary>
        /// Replaces the content and offset with those of an .lrc file. Returns false when the file
        /// is missing, unreadable or has no timed lines.
        /// </summary>
        public bool LoadFromLrc(string file)
        {
            _lines.Clear();
            _tags.Clear();
            Offset = 0;

            string[] text;
            try
            {
                // UTF-8 unless the file starts with a byte order mark saying otherwise.
                text = File.ReadAllLines(file, Encoding.UTF8);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return false;
            }

            var lines = new List<Line>();
            foreach (string raw in text)
            {
                string line = raw.Trim();
                var times = new List<int>();
                int position = 0;
                for (var m = TimeTag.Match(line); m.Success; m = TimeTag.Match(line, position))
                {
                    times.Add(ParseTime(m));
                    position = m.Index + m.Length;
                }
                if (times.Count > 0)
                {
                    string lyric = line.Substring(position);
                    lines.AddRange(times.Select(t => new Line(t, lyric)));
                    continue;
                }
                var offset = OffsetTag.Match(line);
                if (offset.Success)
                {
                    Offset = int.Parse(offset.Groups[1].Value, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
                }
                else if (IdTag.IsMatch(line))
                {
                    _tags.Add(line);
                }
            }
            _lines = lines.OrderBy(l => l.Time).ToList();
            return _lines.Count > 0;
        }

        /// <summary>
        /// Writes the lines to an .lrc file in UTF-8, one time tag per line.
        /// </summary>
        /// <param name="overwrite">Whether an existing file may be replaced.</param>
        /// <param name="writeTags">Whether the id tags and the offset are written before the lines.</param>
        /// <returns>False when the file exists and may not be replaced, or cannot be written.</returns>
        public bool SaveToLrc(string file, bool overwrite, bool writeTags)
        {
            if (!overwrite && File.Exists(file))
            {
                return false;
            }
            var text = new List<string>();
            if (writeTags)
            {
                text.AddRange(_tags);
                if (Offset != 0)
                {
                    text.Add("[offset:" + Offset.ToString(CultureInfo.InvariantCulture) + "]");
                }
            }
            foreach (var line in _lines)
            {
                text.Add(string.Format(CultureInfo.InvariantCulture, "[{0:00}:{1:00}.{2:00}]{3}",
                    line.Time / 6000, line.Time / 100 % 60, line.Time % 100, line.Text));
            }
            try
            {
                File.WriteAllLines(file, text, new UTF8Encoding(true));
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>
        /// Moves the line showing at <paramref name="time"/> (hundredths of a second, looked up as
        /// the indexer does) by <paramref name="adjustment"/> milliseconds, not below zero.
        /// Returns false when no line shows there or its time does not change.
        /// </summary>
        public bool AdjustTime(int time, int adjustment, TimeConflictSolution solution)
        {
            int index = IndexAt(time);
            if (index < 0)
            {
                return false;
            }
            var line = _lines[index];
            int moved = Math.Max(0, line.Time + adjustment / 10);
            if (moved == line.Time)
            {
                return false;
            }
            // AutoAdjust: the line goes after every line at or before its new time, so the list
            // stays in time order and the moved line is the one showing at its new time.
            _lines.RemoveAt(index);
            int at = 0;
            while (at < _lines.Count && _lines[at].Time <= moved)
            {
                at++;
            }
            _lines.Insert(at, new Line(moved, line.Text));
            return true;
        }

        /// <summary>Index of the last line at or before <paramref name="time"/> with the offset applied, or -1.</summary>
        private int IndexAt(int time)
        {
            // Compared in milliseconds so an offset that is not a whole hundredth still counts.
            long now = time * 10L + Offset;
            int index = -1;
            while (index + 1 < _lines.Count && _lines[index + 1].Time * 10L <= now)
            {
                index++;
            }
            return index;
        }

        /// <summary>Hundredths of a second in a [mm:ss], [mm:ss.x], [mm:ss.xx] or [mm:ss.xxx] tag.</summary>
        private static int ParseTime(Match m)
        {
            int minutes = int.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
            int seconds = int.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture);
            string fraction = m.Groups[3].Value;
            int hundredths = fraction.Length == 0 ? 0 : int.Parse(fraction.PadRight(3, '0'), CultureInfo.InvariantCulture) / 10;
            return (minutes * 60 + seconds) * 100 + hundredths;
        }

        private sealed class Line
        {
            public Line(int time, string text)
            {
                Time = time;
                Text = text;
            }

            /// <summary>Hundredths of a second.</summary>
            public int Time { get; }

            public string Text { get; }
        }
    }
}
