/*
 * Holds the visual style: style type, theme name, luminance mode, black-and-white text choice, and
 * three colour families stored as strings, each with derived variants. It also holds three clamped
 * brightness levels and alpha, gloss and shadow bytes. Every value is serialized under its
 * property name by GetObjectData and read back by the serialization constructor. The brightness
 * setters clamp into adjoining ranges, so low ≤ middle ≤ high always holds.
 */
using RalnoBex.Styles;
using System;
using System.Runtime.Serialization;

namespace RalnoBex.Settings
{
    public class StyleSetting : ISerializable
    {
        #region Fields

        /// <summary>
        /// Defaults here apply to new instances. The serialization constructor overwrites all of
        /// them.
        /// </summary>
        public StyleType Type { get; set; } = StyleType.Monochrome;

        public String ThemeName { get; set; } = "Default";

        /// <summary>
        /// No initializer, so it starts at the enum's zero value.
        /// </summary>
        public LuminanceMode LuminanceMode { get; set; }

        public Boolean UseBlackAndWhiteTextOnly { get; set; } = false;

        /// <summary>
        /// Only the base colour of each family has a default. Its variants start as null strings.
        /// </summary>
        public String PrimaryColor { get; set; } = "Gray";

        public String PrimaryBrightBackground { get; set; }

        public String PrimaryDarkBackground { get; set; }

        public String PrimaryGrayscale { get; set; }

        public String PrimaryText { get; set; }

        public String DarkPrimaryColor { get; set; }

        public String MiddlePrimaryColor { get; set; }

        public String BrightPrimaryColor { get; set; }


        public String SecondaryColor { get; set; } = "White";

        public String SecondaryBrightBackground { get; set; }

        public String SecondaryDarkBackground { get; set; }

        public String SecondaryGrayscale { get; set; }

        public String SecondaryText { get; set; }

        public String DarkSecondaryColor { get; set; }

        public String MiddleSecondaryColor { get; set; }

        public String BrightSecondaryColor { get; set; }


        /// <summary>
        /// Default decorative colour, kept as a string like the other colours.
        /// </summary>
        public String DecorativeColor { get; set; } = "#CCF";

        public String DecorativeBrightBackground { get; set; }

        public String DecorativeDarkBackground { get; set; }

        public String DecorativeGrayscale { get; set; }

        public String DecorativeText { get; set; }

        public String DarkDecorativeColor { get; set; }

        public String MiddleDecorativeColor { get; set; }

        public String BrightDecorativeColor { get; set; }

        /// <summary>
        /// Backing value for LowBrightness, starting at 0.2, inside its range of 0.01 to 0.35.
        /// </summary>
        private Double _lowBrightness = 0.2;
        public Double LowBrightness
        {
            get => _lowBrightness;
            set
            {
                // Clamps instead of throwing. For example, 0.5 is stored as 0.35, and 0.005 is
                // stored as 0.01.
                if (value < 0.01)
                { value = 0.01; }
                else if (value > 0.35)
                { value = 0.35; }

                // An equal value returns early, and the field keeps the same value either way.
                if (value == _lowBrightness) { return; }

                _lowBrightness = value;
            }
        }

        /// <summary>
        /// Starts at 0.5. Its range of 0.35 to 0.65 meets the low and high ranges at their shared
        /// bounds.
        /// </summary>
        private Double _middleBrightness = 0.5;
        public Double MiddleBrightness
        {
            get => _middleBrightness;
            set
            {
                // For example, 0.3 is stored as 0.35, and 0.7 is stored as 0.65.
                if (value < 0.35)
                { value = 0.35; }
                else if (value > 0.65)
                { value = 0.65; }

                if (value == _middleBrightness) { return; }

                _middleBrightness = value;
            }
        }

        /// <summary>
        /// Starts at 0.8, inside its range of 0.65 to 0.99.
        /// </summary>
        private Double _highBrightness = 0.8;
        public Double HighBrightness
        {
            get => _highBrightness;
            set
            {
                // For example, 1.0 is stored as 0.99, and 0.6 is stored as 0.65.
                if (value < 0.65)
                { value = 0.65; }
                else if (value > 0.99)
                { value = 0.99; }

                if (value == _highBrightness) { return; }

                _highBrightness = value;
            }
        }

        /// <summary>
        /// These three bytes have no initializer and start at 0.
        /// </summary>
        public Byte Alpha { get; set; }

        public Byte Gloss { get; set; }

        public Byte Shadow { get; set; }

        #endregion Fields


        #region Constructors

        public StyleSetting() { /* Creator */ }

        /// <summary>
        /// Chains to the parameterless constructor so the property initializers run first. Every
        /// key must still be present in info, because SerializationInfo throws when a name is not
        /// found.
        /// </summary>
        public StyleSetting(SerializationInfo info, StreamingContext context) : this()
        {
            // Enums are read with GetValue and a type, then cast back.
            Type = (StyleType)info.GetValue(nameof(Type), typeof(StyleType));
            ThemeName = info.GetString(nameof(ThemeName));
            LuminanceMode = (LuminanceMode)info.GetValue(nameof(LuminanceMode), typeof(LuminanceMode));
            UseBlackAndWhiteTextOnly = info.GetBoolean(nameof(UseBlackAndWhiteTextOnly));

            PrimaryColor = info.GetString(nameof(PrimaryColor));
            PrimaryBrightBackground = info.GetString(nameof(PrimaryBrightBackground));
            PrimaryDarkBackground = info.GetString(nameof(PrimaryDarkBackground));
            PrimaryGrayscale = info.GetString(nameof(PrimaryGrayscale));
            PrimaryText = info.GetString(nameof(PrimaryText));
            DarkPrimaryColor = info.GetString(nameof(DarkPrimaryColor));
            MiddlePrimaryColor = info.GetString(nameof(MiddlePrimaryColor));
            BrightPrimaryColor = info.GetString(nameof(BrightPrimaryColor));

            SecondaryColor = info.GetString(nameof(SecondaryColor));
            SecondaryBrightBackground =  info.GetString(nameof(SecondaryBrightBackground));
            SecondaryDarkBackground = info.GetString(nameof(SecondaryDarkBackground));
            SecondaryGrayscale = info.GetString(nameof(SecondaryGrayscale));
            SecondaryText = info.GetString(nameof(SecondaryText));
            DarkSecondaryColor = info.GetString(nameof(DarkSecondaryColor));
            MiddleSecondaryColor = info.GetString(nameof(MiddleSecondaryColor));
            BrightSecondaryColor = info.GetString(nameof(BrightSecondaryColor));

            DecorativeColor = info.GetString(nameof(DecorativeColor));
            DecorativeBrightBackground = info.GetString(nameof(DecorativeBrightBackground));
            DecorativeDarkBackground = info.GetString(nameof(DecorativeDarkBackground));
            DecorativeGrayscale = info.GetString(nameof(DecorativeGrayscale));
            DecorativeText = info.GetString(nameof(DecorativeText));
            DarkDecorativeColor = info.GetString(nameof(DarkDecorativeColor));
            MiddleDecorativeColor = info.GetString(nameof(MiddleDecorativeColor));
            BrightDecorativeColor = info.GetString(nameof(BrightDecorativeColor));

            // Stored brightness values pass through the clamping setters, so an out-of-range value
            // in a file is pulled back into its range on load.
            LowBrightness = info.GetDouble(nameof(LowBrightness));
            MiddleBrightness = info.GetDouble(nameof(MiddleBrightness));
            HighBrightness = info.GetDouble(nameof(HighBrightness));

            // Read back as bytes, matching the Byte values written by GetObjectData.
            Alpha = info.GetByte(nameof(Alpha));
            Gloss = info.GetByte(nameof(Gloss));
            Shadow = info.GetByte(nameof(Shadow));
        }

        #endregion Constructors


        #region Methods

        /// <summary>
        /// Writes every key the serialization constructor reads. Adding a property means adding it
        /// in both places under the same nameof key.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(nameof(Type), Type);
            info.AddValue(nameof(ThemeName), ThemeName);
            info.AddValue(nameof(LuminanceMode), LuminanceMode);
            info.AddValue(nameof(UseBlackAndWhiteTextOnly), UseBlackAndWhiteTextOnly);

            info.AddValue(nameof(PrimaryColor), PrimaryColor);
            info.AddValue(nameof(PrimaryBrightBackground), PrimaryBrightBackground);
            info.AddValue(nameof(PrimaryDarkBackground), PrimaryDarkBackground);
            info.AddValue(nameof(PrimaryGrayscale), PrimaryGrayscale);
            info.AddValue(nameof(PrimaryText), PrimaryText);
            info.AddValue(nameof(DarkPrimaryColor), DarkPrimaryColor);
            info.AddValue(nameof(MiddlePrimaryColor), MiddlePrimaryColor);
            info.AddValue(nameof(BrightPrimaryColor), BrightPrimaryColor);

            info.AddValue(nameof(SecondaryColor), SecondaryColor);
            info.AddValue(nameof(SecondaryBrightBackground), SecondaryBrightBackground);
            info.AddValue(nameof(SecondaryDarkBackground), SecondaryDarkBackground);
            info.AddValue(nameof(SecondaryGrayscale), SecondaryGrayscale);
            info.AddValue(nameof(SecondaryText), SecondaryText);
            info.AddValue(nameof(DarkSecondaryColor), DarkSecondaryColor);
            info.AddValue(nameof(MiddleSecondaryColor), MiddleSecondaryColor);
            info.AddValue(nameof(BrightSecondaryColor), BrightSecondaryColor);

            info.AddValue(nameof(DecorativeColor), DecorativeColor);
            info.AddValue(nameof(DecorativeBrightBackground), DecorativeBrightBackground);
            info.AddValue(nameof(DecorativeDarkBackground), DecorativeDarkBackground);
            info.AddValue(nameof(DecorativeGrayscale), DecorativeGrayscale);
            info.AddValue(nameof(DecorativeText), DecorativeText);
            info.AddValue(nameof(DarkDecorativeColor), DarkDecorativeColor);
            info.AddValue(nameof(MiddleDecorativeColor), MiddleDecorativeColor);
            info.AddValue(nameof(BrightDecorativeColor), BrightDecorativeColor);

            info.AddValue(nameof(LowBrightness), LowBrightness);
            info.AddValue(nameof(MiddleBrightness), MiddleBrightness);
            info.AddValue(nameof(HighBrightness), HighBrightness);

            info.AddValue(nameof(Alpha), Alpha);
            info.AddValue(nameof(Gloss), Gloss);
            info.AddValue(nameof(Shadow), Shadow);
        }

        #endregion Methods
    }
}
