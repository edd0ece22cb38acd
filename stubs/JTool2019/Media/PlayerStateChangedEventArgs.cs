// Stand-in for the missing JTool2019 library: event data for a player state change.
using System;

namespace JTool.Media
{
    /// <summary>Event data for <see cref="Player.StateChanged"/>.</summary>
    public class PlayerStateChangedEventArgs : EventArgs
    {
        public PlayerStateChangedEventArgs(PlayerState state, PlayerState lastState)
        {
            State = state;
            LastState = lastState;
        }

        /// <summary>The new state.</summary>
        public PlayerState State { get; }

        /// <summary>The state before the change.</summary>
        public PlayerState LastState { get; }
    }
}
