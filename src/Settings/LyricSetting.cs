/*
 * Holds the lyric window's display preferences and saves them through ISerializable, each value
 * under its property name, in the same way as the other setting classes. LoadLyric is derived from
 * LyricMode rather than stored, so GetObjectData skips it, and it is restored through the saved
 * LyricMode.
 */
using System.Runtime.Serialization;
using System.Windows;

namespace RalnoBex.Settings
{
    public class LyricSetting : ISerializable
    {
        public LyricMode LyricMode { get; set; } = LyricMode.Standard;
        public bool Topmost { get; set; } = true;
        /// <summary>
        /// Size, Point and the font structs are WPF value types; they are stored with AddValue as
        /// objects and cast back on reading.
        /// </summary>
        public Size WindowSize { get; set; } = new Size(800.0, 150.0);
        public Point WindowPosition { get; set; } = new Point(600.0, 800.0);
        public double Offset { get; set; } = default(double);
        public double RubyOffset { get; set; } = default(double);
        public double SubRubyOffset { get; set; } = default(double);
        /// <summary>
        /// The font family and the colors are kept as plain strings such as White and Black, not as
        /// FontFamily or brush objects.
        /// </summary>
        public string Font { get; set; } = "microsoft jhenghei";
        public FontStyle FontStyle { get; set; } = FontStyles.Normal;
        public FontWeight FontWeight { get; set; } = FontWeights.Normal;
        public FontStretch FontStretch { get; set; } = FontStretches.Normal;
        public double FontSize { get; set; } = 48.0;
        public string FontColor { get; set; } = "White";
        public double RubySize { get; set; } = 24.0;
        public string RubyColor { get; set; } = "White";
        public string StrokeColor { get; set; } = "Black";
        public double StrokeThickness { get; set; } = 4.0;
        public double Opacity { get; set; } = 1.0;
        public double SubLyricRatio { get; set; } = 0.5;
        /// <summary>
        /// The older windows' on/off switch over LyricMode; turning it on keeps an enabled mode.
        /// </summary>
        public bool LoadLyric
        {
            get => LyricMode != LyricMode.Disabled;
            // Traced: Disabled set to true becomes Standard; an enabled mode set to true stays as
            // it is, because the getter sees it as on; any mode set to false becomes Disabled. The
            // getter reads the old mode before the assignment.
            set => LyricMode = value ? (LoadLyric ? LyricMode : LyricMode.Standard) : LyricMode.Disabled;
        }

        public LyricSetting()
        {
            // Used for constructing instances.
        }

        public LyricSetting(SerializationInfo info, StreamingContext context)
        {
            // Saved data lacking any one of these keys, such as SubLyricRatio, makes the matching
            // Get call throw SerializationException.
            LyricMode = (LyricMode)info.GetValue(nameof(LyricMode), typeof(LyricMode));
            Topmost = info.GetBoolean(nameof(Topmost));
            WindowSize = (Size)info.GetValue(nameof(WindowSize), typeof(Size));
            WindowPosition = (Point)info.GetValue(nameof(WindowPosition), typeof(Point));
            Offset = info.GetDouble(nameof(Offset));
            RubyOffset = info.GetDouble(nameof(RubyOffset));
            SubRubyOffset = info.GetDouble(nameof(SubRubyOffset));
            Font = info.GetString(nameof(Font));
            // FontStyle, FontWeight and FontStretch go through GetValue with their own types,
            // matching the struct values GetObjectData adds.
            FontStyle = (FontStyle)info.GetValue(nameof(FontStyle), typeof(FontStyle));
            FontWeight = (FontWeight)info.GetValue(nameof(FontWeight), typeof(FontWeight));
            FontStretch = (FontStretch)info.GetValue(nameof(FontStretch), typeof(FontStretch));
            FontSize = info.GetDouble(nameof(FontSize));
            FontColor = info.GetString(nameof(FontColor));
            RubySize = info.GetDouble(nameof(RubySize));
            RubyColor = info.GetString(nameof(RubyColor));
            StrokeColor = info.GetString(nameof(StrokeColor));
            StrokeThickness = info.GetDouble(nameof(StrokeThickness));
            Opacity = info.GetDouble(nameof(Opacity));
            SubLyricRatio = info.GetDouble(nameof(SubLyricRatio));
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Writes every stored property; a new property must be added both here and in the
            // constructor above, under the same nameof key.
            info.AddValue(nameof(LyricMode), LyricMode);
            info.AddValue(nameof(Topmost), Topmost);
            info.AddValue(nameof(WindowSize), WindowSize);
            info.AddValue(nameof(WindowPosition), WindowPosition);
            info.AddValue(nameof(Offset), Offset);
            info.AddValue(nameof(RubyOffset), RubyOffset);
            info.AddValue(nameof(SubRubyOffset), SubRubyOffset);
            info.AddValue(nameof(Font), Font);
            info.AddValue(nameof(FontStyle), FontStyle);
            info.AddValue(nameof(FontWeight), FontWeight);
            info.AddValue(nameof(FontStretch), FontStretch);
            info.AddValue(nameof(FontSize), FontSize);
            info.AddValue(nameof(FontColor), FontColor);
            info.AddValue(nameof(RubySize), RubySize);
            info.AddValue(nameof(RubyColor), RubyColor);
            info.AddValue(nameof(StrokeColor), StrokeColor);
            info.AddValue(nameof(StrokeThickness), StrokeThickness);
            info.AddValue(nameof(Opacity), Opacity);
            info.AddValue(nameof(SubLyricRatio), SubLyricRatio);
        }
    }
}
