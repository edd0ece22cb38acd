/*
 * Holds the notification preferences and their defaults, and saves them through ISerializable with
 * each value stored under its property name; Corner comes from the ToastNotifications library.
 */
using System.Runtime.Serialization;
using ToastNotifications.Position;

namespace RalnoBex.Settings
{
    public class NotifierSetting : ISerializable
    {
        public bool IsEnabled { get; set; } = true;
        public NotifierEventType EventFilter { get; set; } = NotifierEventType.All;
        public double AutoHideSeconds { get; set; } = 3.0;
        /// <summary>
        /// Without an initializer, this takes the enum's zero value.
        /// </summary>
        public NotifierScreenMode DisplayScreen { get; set; }
        public Corner DisplayCorner { get; set; } = Corner.BottomRight;

        public NotifierSetting()
        {
            // Used for constructing instances.
        }

        public NotifierSetting(SerializationInfo info, StreamingContext context)
        {
            IsEnabled = info.GetBoolean(nameof(IsEnabled));
            // The two enums and Corner are read back with GetValue and a cast, so each saved value
            // must convert to that type.
            EventFilter = (NotifierEventType)info.GetValue(nameof(EventFilter), typeof(NotifierEventType));
            AutoHideSeconds = info.GetDouble(nameof(AutoHideSeconds));
            DisplayScreen = (NotifierScreenMode)info.GetValue(nameof(DisplayScreen), typeof(NotifierScreenMode));
            DisplayCorner = (Corner)info.GetValue(nameof(DisplayCorner), typeof(Corner));
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(nameof(IsEnabled), IsEnabled);
            info.AddValue(nameof(EventFilter), EventFilter);
            info.AddValue(nameof(AutoHideSeconds), AutoHideSeconds);
            info.AddValue(nameof(DisplayScreen), DisplayScreen);
            info.AddValue(nameof(DisplayCorner), DisplayCorner);
        }
    }
}
