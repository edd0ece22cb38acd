// Stand-in for the missing JTool2019 library: the common face of a media player.
using System;

namespace JTool.Media
{
    /// <summary>
    /// A media player: one medium at a time, opened with <see cref="Open"/> and released with
    /// <see cref="Close"/>. Times are in milliseconds.
    /// </summary>
    public abstract class Player
    {
        /// <summary>Raised when the medium has played to its end.</summary>
        public event EventHandler PlaybackCompleted;

        /// <summary>Raised after <see cref="State"/> has changed.</summary>
        public event EventHandler<PlayerStateChangedEventArgs> StateChanged;

        /// <summary>Raised when the medium fails to open or to play.</summary>
        public event EventHandler<PlayerErrorEventArgs> Error;

        /// <summary>The current state.</summary>
        public PlayerState State { get; private set; } = PlayerState.NoMedia;

        /// <summary>The path of the open medium, or null when none is open.</summary>
        public string Path { get; protected set; }

        /// <summary>The playback position in milliseconds; setting it seeks.</summary>
        public abstract int Position { get; set; }

        /// <summary>The length of the open medium in milliseconds, 0 when unknown.</summary>
        public abstract int Length { get; }

        /// <summary>The playback speed, 1 being normal.</summary>
        public abstract float Speed { get; set; }

        /// <summary>The volume, from 0 to 1.</summary>
        public abstract float Volume { get; set; }

        /// <summary>
        /// Opens a medium and waits until it is ready, leaving the player Stopped at its start.
        /// Returns false when the medium cannot be opened.
        /// </summary>
        public abstract bool Open(string path);

        /// <summary>
        /// Releases the medium and goes to NoMedia. Returns false when there was nothing to close.
        /// </summary>
        public abstract bool Close();

        public abstract void Play();

        public abstract void Pause();

        /// <summary>Stops playback and goes back to the start.</summary>
        public abstract void Stop();

        /// <summary>Changes <see cref="State"/> and raises <see cref="StateChanged"/> if it differs.</summary>
        protected void SetState(PlayerState state)
        {
            var last = State;
            if (state == last)
            {
                return;
            }
            State = state;
            StateChanged?.Invoke(this, new PlayerStateChangedEventArgs(state, last));
        }

        protected void OnPlaybackCompleted()
        {
            PlaybackCompleted?.Invoke(this, EventArgs.Empty);
        }

        protected void OnError(string message)
        {
            Error?.Invoke(this, new PlayerErrorEventArgs(message));
        }
    }
}
