// Stand-in for the missing JTool2019 library: event data carrying one value.
namespace System
{
    /// <summary>Event data that carries a single value.</summary>
    public class EventArgs<T> : EventArgs
    {
        public EventArgs(T value)
        {
            Value = value;
        }

        /// <summary>The value the event carries.</summary>
        public T Value { get; }
    }
}
