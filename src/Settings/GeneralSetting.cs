/*
 * Holds the general application and main window preferences with their defaults, and saves them
 * through ISerializable with each value stored under its property name. The parameterless
 * constructor yields the defaults, the serialization constructor fills every property from saved
 * data, and GetObjectData writes the same set of keys.
 */
using System.Runtime.Serialization;
using System.Windows;

namespace RalnoBex.Settings
{
    public class GeneralSetting : ISerializable
    {
        /// <summary>
        /// These initializers run in both constructors, so a deserialized instance starts from
        /// these defaults before each one is overwritten by a saved value.
        /// </summary>
        public string Language { get; set; } = "en_US";
        public string Icon { get; set; } = "Dingbat";
        public bool Portable { get; set; } = true;
        public bool Topmost { get; set; } = true;
        public bool CloseToTray { get; set; }
        public bool OutputLog { get; set; }
        public bool RememberWindowSize { get; set; } = true;
        public bool RememberWindowPosition { get; set; } = true;
        /// <summary>
        /// It has no initializer, so it defaults to the enum's zero value, WindowState.Normal.
        /// </summary>
        public WindowState WindowState { get; set; }
        public Size WindowSize { get; set; } = new Size(800.0, 450.0);
        public Point WindowPosition { get; set; } = new Point(200.0, 200.0);
        public bool MinimizeToTray { get; set; } = true;

        public GeneralSetting()
        {
            // Used for constructing instances.
        }

        /// <summary>
        /// Every key read here must exist in saved data, otherwise SerializationException is
        /// thrown.
        /// </summary>
        public GeneralSetting(SerializationInfo info, StreamingContext context)
        {
            // Keys come from nameof, so renaming a property changes its key, and saved data
            // written under the old name can no longer be read.
            Language = info.GetString(nameof(Language));
            Icon = info.GetString(nameof(Icon));
            Portable = info.GetBoolean(nameof(Portable));
            Topmost = info.GetBoolean(nameof(Topmost));
            RememberWindowSize = info.GetBoolean(nameof(RememberWindowSize));
            // Enum and struct values are read as object and cast back, so the stored value must
            // convert to the type named here.
            WindowState = (WindowState)info.GetValue(nameof(WindowState), typeof(WindowState));
            WindowSize = (Size)info.GetValue(nameof(WindowSize), typeof(Size));
            RememberWindowPosition = info.GetBoolean(nameof(RememberWindowPosition));
            WindowPosition = (Point)info.GetValue(nameof(WindowPosition), typeof(Point));
            MinimizeToTray = info.GetBoolean(nameof(MinimizeToTray));
            CloseToTray = info.GetBoolean(nameof(CloseToTray));
            OutputLog = info.GetBoolean(nameof(OutputLog));
        }

        /// <summary>
        /// Keys written here must stay in step with the constructor above.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Lookups are by name, so the order of these calls does not have to match the
            // constructor.
            info.AddValue(nameof(Language), Language);
            info.AddValue(nameof(Icon), Icon);
            info.AddValue(nameof(Portable), Portable);
            info.AddValue(nameof(Topmost), Topmost);
            info.AddValue(nameof(RememberWindowSize), RememberWindowSize);
            info.AddValue(nameof(WindowState), WindowState);
            info.AddValue(nameof(WindowSize), WindowSize);
            info.AddValue(nameof(RememberWindowPosition), RememberWindowPosition);
            info.AddValue(nameof(WindowPosition), WindowPosition);
            info.AddValue(nameof(MinimizeToTray), MinimizeToTray);
            info.AddValue(nameof(CloseToTray), CloseToTray);
            info.AddValue(nameof(OutputLog), OutputLog);
        }
    }
}
