// Stand-in for the missing JTool2019 library: event data for a player error.
using System;

namespace JTool.Media
{
    /// <summary>Event data for <see cref="Player.Error"/>.</summary>
    public class PlayerErrorEventArgs : EventArgs
    {
        public PlayerErrorEventArgs(string message)
        {
            Message = message;
        }

        /// <summary>What went wrong.</summary>
        public string Message { get; }
    }
}
