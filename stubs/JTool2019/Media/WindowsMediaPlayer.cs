// Stand-in for the missing JTool2019 library: a player built on WPF's MediaPlayer.
using System;
using System.Diagnostics;
using System.Windows.Media;
using System.Windows.Threading;

namespace JTool.Media
{
    /// <summary>
    /// A <see cref="Player"/> over <see cref="MediaPlayer"/>. Use it on the thread of a WPF
    /// dispatcher: <see cref="Open"/> runs that dispatcher while the medium loads.
    /// </summary>
    public class WindowsMediaPlayer : Player
    {
        private static readonly TimeSpan OpenTimeout = TimeSpan.FromSeconds(10);

        // A new MediaPlayer is made for every Open, so late events of an earlier medium can be
        // told apart and ignored.
        private MediaPlayer _player;
        private float _speed = 1f;
        private float _volume = 0.5f; // MediaPlayer's own default

        public override int Position
        {
            get => _player == null ? 0 : (int)_player.Position.TotalMilliseconds;
            set
            {
                if (!HasOpenMedia)
                {
                    return;
                }
                // A playing medium searches and plays on; a paused or stopped one just moves.
                var last = State;
                if (last == PlayerState.Playing)
                {
                    SetState(PlayerState.Searching);
                }
                _player.Position = TimeSpan.FromMilliseconds(value);
                SetState(last);
            }
        }

        public override int Length
        {
            get
            {
                if (_player == null || !_player.NaturalDuration.HasTimeSpan)
                {
                    return 0;
                }
                return (int)_player.NaturalDuration.TimeSpan.TotalMilliseconds;
            }
        }

        public override float Speed
        {
            get => _speed;
            set
            {
                _speed = value;
                // Otherwise applied by Play: setting the rate of a paused MediaPlayer may start it.
                if (State == PlayerState.Playing)
                {
                    _player.SpeedRatio = value;
                }
            }
        }

        public override float Volume
        {
            get => _volume;
            set
            {
                _volume = value;
                if (_player != null)
                {
                    _player.Volume = value;
                }
            }
        }

        /// <summary>True while a medium is open and usable.</summary>
        private bool HasOpenMedia
            => State == PlayerState.Stopped || State == PlayerState.Playing || State == PlayerState.Paused;

        public override bool Open(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            Release();

            var player = new MediaPlayer { Volume = _volume };
            _player = player;
            Path = path;
            SetState(PlayerState.Loading);

            // Run the dispatcher until the medium opens or fails, this player is closed or
            // replaced by a call made meanwhile, or the time is up.
            var frame = new DispatcherFrame();
            bool opened = false;
            Exception failure = null;
            EventHandler onOpened = (s, e) =>
            {
                opened = true;
                frame.Continue = false;
            };
            EventHandler<ExceptionEventArgs> onFailed = (s, e) =>
            {
                failure = e.ErrorException;
                frame.Continue = false;
            };
            var clock = Stopwatch.StartNew();
            var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(50) };
            timer.Tick += (s, e) =>
            {
                if (_player != player || clock.Elapsed > OpenTimeout)
                {
                    frame.Continue = false;
                }
            };
            player.MediaOpened += onOpened;
            player.MediaFailed += onFailed;
            try
            {
                player.Open(new Uri(System.IO.Path.GetFullPath(path)));
            }
            catch (Exception ex)
            {
                failure = ex;
            }
            if (failure == null)
            {
                timer.Start();
                Dispatcher.PushFrame(frame);
                timer.Stop();
            }
            player.MediaOpened -= onOpened;
            player.MediaFailed -= onFailed;

            if (_player != player)
            {
                // Closed, or another medium opened, while this one was loading.
                return false;
            }
            if (!opened)
            {
                Release();
                OnError(failure?.Message ?? "The media did not open within " + OpenTimeout.TotalSeconds + " seconds.");
                // The handlers of this change may already close and open the next medium, so
                // nothing may touch the player after it.
                SetState(PlayerState.Error);
                return false;
            }
            player.MediaFailed += OnMediaFailed;
            player.MediaEnded += OnMediaEnded;
            SetState(PlayerState.Stopped);
            return true;
        }

        public override bool Close()
        {
            bool hadMedia = State != PlayerState.NoMedia;
            Release();
            Path = null;
            SetState(PlayerState.NoMedia);
            return hadMedia;
        }

        public override void Play()
        {
            if (!HasOpenMedia)
            {
                return;
            }
            _player.SpeedRatio = _speed;
            _player.Play();
            SetState(PlayerState.Playing);
        }

        public override void Pause()
        {
            if (State != PlayerState.Playing)
            {
                return;
            }
            _player.Pause();
            SetState(PlayerState.Paused);
        }

        public override void Stop()
        {
            if (!HasOpenMedia)
            {
                return;
            }
            _player.Stop();
            SetState(PlayerState.Stopped);
        }

        /// <summary>Closes the MediaPlayer, if any, and forgets it.</summary>
        private void Release()
        {
            if (_player == null)
            {
                return;
            }
            _player.MediaFailed -= OnMediaFailed;
            _player.MediaEnded -= OnMediaEnded;
            _player.Close();
            _player = null;
        }

        private void OnMediaFailed(object sender, ExceptionEventArgs e)
        {
            if (sender != _player)
            {
                return;
            }
            OnError(e.ErrorException.Message);
            SetState(PlayerState.Error);
        }

        private void OnMediaEnded(object sender, EventArgs e)
        {
            if (sender != _player)
            {
                return;
            }
            // Back to the start and Stopped, so Play replays the medium.
            _player.Stop();
            SetState(PlayerState.Stopped);
            OnPlaybackCompleted();
        }
    }
}
