/*
 * Drives the music player's main window: it builds the window and its helpers in a fixed order,
 * restores saved settings, and turns button clicks, hotkeys, lyric-window requests, drag-and-drop
 * and messages from other processes into calls on one media player and one playlist manager.
 * Player state changes flow back through UpdatePlayerState into the ChangeUITo methods, which set
 * the buttons, the taskbar progress and the status bar. A 100 ms timer, running only while
 * playing, moves the progress slider and sends the current lyric lines to the lyric window.
 * Settings are read once at start by ApplySetting, changed live through the settings panel events,
 * and gathered back by CollectSetting when the window closes.
 */
using RalnoBex.Notifiers;
using RalnoBex.Playlists;
using RalnoBex.Settings;
using JTool;
using JTool.Helpers;
using JTool.Media;
using JTool.Media.Lyrics;
using System;
using System.Collections.Generic;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Shell;
using System.Windows.Threading;
using ListBox = System.Windows.Controls.ListBox;
using ListBoxItem = System.Windows.Controls.ListBoxItem;

#pragma warning disable IDE0060

namespace RalnoBex.UIs
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            // The loading window is told there are six steps, and each Update call below passes
            // its step number, a label and the work to run.
            LoadingWindow loadingWindow = new LoadingWindow(6);
            loadingWindow.Show();
            InitializeComponent();
            // Settings must be loaded before anything that reads settingPanel.Setting, which
            // covers every later step.
            loadingWindow.Update(1, "Load Setting", settingPanel.LoadSetting);
            InitializePlayerEventHandler();
            // The helper is given the title bar and the three caption buttons.
            // ApplyTrayIconSetting may later take the minimize or close button back from it.
            HELPER = new BorderlessWindowHelper(this)
            {
                Title = titleBar,
                Minimize = minimizeButton,
                Maximize = maximizeButton,
                Close = closeButton
            };
            // The lyric window has to exist before ApplySetting, because ApplySetting sets its
            // Topmost through a null-forgiving access.
            loadingWindow.Update(2, "Create Lyric", InitializeLyricWindow);
            loadingWindow.Update(3, "Create Notifier", InitializeNotifier);
            // Applying settings can load the remembered playlist, so this step also fills PLM
            // before the list is bound on the next line.
            loadingWindow.Update(4, "Apply Setting", ApplySetting);
            playlist.ItemsSource = PLM;
            // The window handle from the hook is needed both to publish it through the
            // memory-mapped file and to register global hotkeys. Those steps come after this line,
            // so the handle is created here, before the window is first shown.
            new WindowInteropHelper(this).EnsureHandle();
            HWND = Utility.AddWindowHook(this, WndProc);
            // The mapped file is kept in a field and disposed only in Window_Closed, so the stored
            // handle stays readable for as long as the window lives.
            MMF = Utility.StoreWindowHandle(HWND, "RalnoBex");
            // Hotkeys are registered against HWND, so this step must come after the hook above has
            // produced the handle.
            loadingWindow.Update(5, "Bind Hotkey", InitializeGlobalHotkey);
            // The command-line path is handled last, so a file given at launch is added after any
            // restored playlist and played from the end of the list.
            loadingWindow.Update(6, "Done", CheckCommandLineArguments);
            loadingWindow.Close();
        }

        /// <summary>
        /// The application-wide resource dictionary. Texts and icons are looked up here by keys
        /// built from names, such as "LoopButtonContent_" plus the loop mode.
        /// </summary>
        private readonly ResourceDictionary RES = Application.Current.Resources;
        private readonly nint HWND = IntPtr.Zero;
        /// <summary>
        /// Holds only the hotkeys whose registration succeeded. Window_PreviewKeyUp and the lyric
        /// window requests check it so that one key press is not handled twice.
        /// </summary>
        private readonly Dictionary<Key, GlobalHotkeyHelper> HOTKEY = [];
        private readonly System.IO.MemoryMappedFiles.MemoryMappedFile MMF;
        private readonly BorderlessWindowHelper HELPER;

        /// <summary>
        /// Ticks every 100 ms. It is started by ChangeUIToPlaying and stopped on pause or stop, so
        /// position and lyric updates run only while playing.
        /// </summary>
        private readonly DispatcherTimer PROGRESS = new DispatcherTimer() { Interval = new TimeSpan(0, 0, 0, 0, 100) };
        private readonly Player PLAYER = new WindowsMediaPlayer();
        /// <summary>
        /// The last slider volume, kept separately so that unmuting restores it after PLAYER.Volume
        /// was set to 0.
        /// </summary>
        private float _volume = 1f;
        private readonly PlaylistManager PLM = new PlaylistManager();

        private readonly DynamicLyric LYRIC = new DynamicLyric();
        private readonly DynamicLyric SUB_LYRIC = new DynamicLyric();

        /// <summary>
        /// True while the user holds the mouse on the progress slider. The timer then leaves the
        /// slider alone so the drag is not overwritten.
        /// </summary>
        private bool _scrolling;
        private bool _mute;
        /// <summary>
        /// Path of the playlist file in use. Null or blank means the list has no file yet, so
        /// saving goes through the Save As dialog.
        /// </summary>
        private string? _playlistFile = null;
        private bool _hasLyric;
        /// <summary>
        /// Lyric offset from the settings in milliseconds, subtracted from the player position
        /// before the lyric lookup.
        /// </summary>
        private int _lyricOffset;
        private string? _lyricFile = null;
        /// <summary>
        /// Null whenever no sub lyric is loaded. The timer's SubLyric and Hybrid modes test this to
        /// choose what to show.
        /// </summary>
        private string? _subLyricFile = null;
        private LyricWindow? _lyricWindow;

        /// <summary>
        ///     歌词窗口对象
        /// </summary>
        internal Window? LyricWindow => _lyricWindow;

        private void InitializePlayerEventHandler()
        {
            // When a track ends, LoopMedia restarts the same track by stopping and playing it
            // again. Any other loop mode advances with auto set to true, which PLM.NextMedia
            // receives.
            PLAYER.PlaybackCompleted += (s, e) =>
            {
                if (PLM.Loop == LoopMode.LoopMedia)
                {
                    PLAYER.Stop();
                    PLAYER.Play();
                    return;
                }
                PlayNextMedia(true);
            };
            PLAYER.StateChanged += (s, e) => UpdatePlayerState(e.State, e.LastState);
            PLAYER.Error += (s, e) => UpdateStatus(nameof(PLAYER), string.Format(RES["ErrorStatus"].ToString()!, e.Message), NotifierEventType.Error, NotifyType.Error);
            // Each tick shows the position as text, sets the taskbar progress as the fraction
            // Position / Length, and moves the slider unless it is being dragged.
            PROGRESS.Tick += (s, e) =>
            {
                mediaPosition.Content = Utility.ConvertMillisecondsToHumanReadableTime(PLAYER.Position);
                progress.ProgressValue = (double)PLAYER.Position / PLAYER.Length;
                if (!_scrolling)
                    progressBar.Value = PLAYER.Position;
                if (_hasLyric)
                {
                    // The millisecond position, less the offset, is divided by 10 to get the lyric
                    // time. For example a position of 12345 ms with a 500 ms offset gives (12345 -
                    // 500) / 10 = 1184.
                    int time = (PLAYER.Position - _lyricOffset) / 10;
                    // A Disabled mode matches no case here, so nothing is sent to the lyric window
                    // even if _hasLyric is still true.
                    switch (settingPanel.Setting.Lyric.LyricMode)
                    {
                        case LyricMode.Standard:
                            _lyricWindow!.ShowLyric(LYRIC[time]);
                            break;
                        case LyricMode.DoubleLine:
                            {
                                // DoubleLine asks for two lines at this time and shows them
                                // together.
                                string[] lyric = LYRIC.GetLyrics(time, 2);
                                _lyricWindow!.ShowLyric(lyric[0], lyric[1]);
                            }
                            break;
                        case LyricMode.SubLyric:
                            // SubLyric shows the main line with the sub lyric line, or with null
                            // when no sub lyric file was loaded.
                            _lyricWindow!.ShowLyric(LYRIC[time], _subLyricFile == null ? null : SUB_LYRIC[time]);
                            break;
                        case LyricMode.Hybrid:
                            // Hybrid uses the sub lyric when one is loaded and otherwise falls
                            // back to two main lines, as DoubleLine does.
                            if (_subLyricFile == null)
                            {
                                string[] lyric = LYRIC.GetLyrics(time, 2);
                                _lyricWindow!.ShowLyric(lyric[0], lyric[1]);
                            }
                            else _lyricWindow!.ShowLyric(LYRIC[time], SUB_LYRIC[time]);
                            break;
                    }
                }
            };
        }

        private void InitializeNotifier()
        {
            NotifierManager.CreateNotifier(settingPanel.Setting.Notifier);
            Utility.HandleSessionSwitch(settingPanel.Setting.Notifier);
        }

        /// <summary>
        /// Binds the four media keys with no modifiers. Next passes auto as false, so a key press
        /// counts as a user skip, not an automatic advance.
        /// </summary>
        private void InitializeGlobalHotkey()
        {
            RegisterHotkey(Key.MediaNextTrack, () => PlayNextMedia(false));
            RegisterHotkey(Key.MediaPreviousTrack, PlayPreviousMedia);
            RegisterHotkey(Key.MediaStop, StopPlay);
            RegisterHotkey(Key.MediaPlayPause, PlayControl);
        }

        /// <summary>
        /// Each hotkey is disposed on its own inside try so one failure does not stop the others
        /// from being released, and the map is then emptied.
        /// </summary>
        private void TerminateGlobalHotkeys()
        {
            foreach (var hotkey in HOTKEY.Values)
                try
                { hotkey.Dispose(); }
                catch { }
            HOTKEY.Clear();
        }

        /// <summary>
        /// A key enters HOTKEY and gets its action only when registration with the window handle
        /// succeeds; otherwise the key is left to Window_PreviewKeyUp.
        /// </summary>
        private void RegisterHotkey(Key key, Action action)
        {
            GlobalHotkeyHelper hotkey = new GlobalHotkeyHelper(ModifierKeys.None, key);
            if (hotkey.Register(HWND))
            {
                HOTKEY.Add(key, hotkey);
                hotkey.Pressed += (s, e) => action();
            }
        }

        /// <summary>
        /// GetCommandLineArgs puts the program path first, so args[1] is the first user argument.
        /// Any further arguments are ignored, and a path that is neither a playlist nor a media
        /// file does nothing.
        /// </summary>
        private void CheckCommandLineArguments()
        {
            var args = Environment.GetCommandLineArgs();
            if (args.Length <= 1) return;
            var path = args[1];
            if (System.StringExtension.IsPlaylist(path)) LoadPlaylist(path);
            else if (System.StringExtension.IsMediaFile(path)) AddMediaThenPlay(path);
        }

        /// <summary>
        /// Receives WM_COPYDATA from other processes and treats the string as a path, loading it as
        /// a playlist or adding and playing it as media. The message is marked handled even when
        /// the string matches neither, and the return value is always zero.
        /// </summary>
        private nint WndProc(nint hwnd, int msg, nint wParam, nint lParam, ref bool handled)
        {
            if (msg == NativeMethods.WM_COPYDATA)
            {
                var data = NativeMethods.CopyData.FromIntPtr(lParam).ToDataString();
                if (System.StringExtension.IsPlaylist(data))
                    LoadPlaylist(data);
                else if (System.StringExtension.IsMediaFile(data))
                    AddMediaThenPlay(data);
                handled = true;
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Order on close: notifiers and hotkeys are released, window state is collected into the
        /// settings before they are saved, then the lyric window is closed and the mapped file is
        /// disposed.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            NotifierManager.DisposeNotifier();
            TerminateGlobalHotkeys();
            CollectSetting();
            settingPanel.SaveSetting();
            _lyricWindow!.Close();
            MMF.Dispose();
        }

        /// <summary>
        /// Copies the current window, playback and lyric window state into the settings object. It
        /// does not write to disk; SaveSetting does that.
        /// </summary>
        private void CollectSetting()
        {
            var general = settingPanel.Setting.General;
            general.WindowSize = new Size(Width, Height);
            general.WindowState = WindowState;
            general.WindowPosition = new(Left, Top);
            var playback = settingPanel.Setting.Playback;
            playback.Volume = volumeBar.Value;
            playback.Playlist = _playlistFile;
            // The list's paths are stored only when the list has changes not saved to a file;
            // otherwise an empty array is stored.
            playback.UnsavedList = PLM.IsModified ? [.. PLM.Select(item => item.Path)] : [];
            playback.Path = dirList.Path;
            playback.LoopMode = PLM.Loop;
            playback.RandomMode = PLM.Random;
            if (_lyricWindow != null)
            {
                var lyric = settingPanel.Setting.Lyric;
                lyric.WindowSize = new Size(_lyricWindow.Width, _lyricWindow.Height);
                lyric.WindowPosition = new(_lyricWindow.Left, _lyricWindow.Top);
            }
        }

        /// <summary>
        /// Pushes the loaded settings onto the window, the player, the playlist and the lyric
        /// window. Size and position are restored only when the matching Remember option is on.
        /// </summary>
        private void ApplySetting()
        {
            var general = settingPanel.Setting.General;
            ApplyLanguage(general.Language);
            ApplyIconSet(general.Icon);
            ApplyTrayIconSetting(general.MinimizeToTray, general.CloseToTray);
            Topmost = general.Topmost;
            if (general.RememberWindowSize)
            {
                Width = general.WindowSize.Width;
                Height = general.WindowSize.Height;
                WindowState = general.WindowState;
            }
            if (general.RememberWindowPosition)
            {
                Left = general.WindowPosition.X;
                Top = general.WindowPosition.Y;
            }
            var playback = settingPanel.Setting.Playback;
            ApplyPlaybackSpeed(playback.PlaybackSpeed);
            ApplyPlaybackVolume(playback.Volume);
            // A remembered playlist file wins over the unsaved list; the unsaved paths are added
            // only when no playlist file is restored.
            if (playback.RememberPlaylist && !string.IsNullOrEmpty(playback.Playlist))
                LoadPlaylist(playback.Playlist!);
            else if (playback.RememberUnsavedList)
                PLM.Add(playback.UnsavedList);
            if (playback.RememberPath)
            {
                drive.Drive = playback.Path;
                dirList.Path = playback.Path;
            }
            if (playback.RememberLoopMode)
            {
                PLM.Loop = playback.LoopMode;
                // Button content and tooltip are re-read because the loop mode changed, and the
                // resource key is built from the enum name.
                loopButton.Content = RES[$"LoopButtonContent_{PLM.Loop}"];
                loopButton.ToolTip = RES[$"LoopButtonTooltip_{PLM.Loop}"];
            }
            if (playback.RememberRandomMode)
            {
                PLM.Random = playback.RandomMode;
                randomButton.Content = RES[$"RandomButtonContent_{PLM.Random}"];
                randomButton.ToolTip = RES[$"RandomButtonTooltip_{PLM.Random}"];
            }
            ApplyFileListFilter(playback.MediaTypeFilter);
            var lyric = settingPanel.Setting.Lyric;
            _lyricWindow!.Topmost = lyric.Topmost;
            settingPanel.StyleManager.ApplyStyle();
        }

        private void ApplyTrayIconSetting(bool minimize, bool close)
        {
            // When a tray option is on, the border helper's button is removed and the click hides
            // the window instead. -= runs before every += and before the helper is given the button
            // back, so repeated calls never leave both behaviours attached.
            if (minimize)
            {
                HELPER.Minimize = null;
                minimizeButton.Click -= MinimizeToTray_Click;
                minimizeButton.Click += MinimizeToTray_Click;
            }
            else
            {
                minimizeButton.Click -= MinimizeToTray_Click;
                HELPER.Minimize = minimizeButton;
            }
            if (close)
            {
                HELPER.Close = null;
                closeButton.Click -= MinimizeToTray_Click;
                closeButton.Click += MinimizeToTray_Click;
            }
            else
            {
                closeButton.Click -= MinimizeToTray_Click;
                HELPER.Close = closeButton;
            }
        }

        /// <summary>
        /// Hides the window instead of minimizing or closing it; the Show menu item brings it back.
        /// </summary>
        private void MinimizeToTray_Click(object sender, RoutedEventArgs e) => Hide();

        private void ApplyPlaybackSpeed(double speed) => PLAYER.Speed = (float)speed;

        /// <summary>
        /// Setting the slider value can open its tooltip through the value-changed handler, so the
        /// tooltip is closed again here.
        /// </summary>
        private void ApplyPlaybackVolume(double volume)
        {
            volumeBar.Value = volume;
            if (volumeBar.ToolTip is ToolTip tt)
                tt.IsOpen = false;
        }

        private void ApplyFileListFilter(MediaTypeFilter type) =>
            fileList.Pattern = Utility.GenerateMediaTypeFilterString(type);

        /// <summary>
        /// Closing the panel saves the settings at once. A Hidden visibility matches neither case
        /// and is left unchanged.
        /// </summary>
        private void SettingButton_Click(object sender, RoutedEventArgs e)
        {
            switch (settingPanel.Visibility)
            {
                case Visibility.Visible:
                    settingPanel.Visibility = Visibility.Collapsed;
                    settingPanel.SaveSetting();
                    break;
                case Visibility.Collapsed:
                    settingPanel.Visibility = Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// After the language resources are swapped, every text that was read from RES into a
        /// control is read again, since those assignments copied the value once and do not follow
        /// later changes.
        /// </summary>
        private void SettingPanel_RequiringUpdateLanguage(object sender, EventArgs<string> e)
        {
            ApplyLanguage(e.Value);
            // The play button shows Pause while playing and Play in every other state.
            playButton.ToolTip = RES[$"PlayButtonTooltip_{(PLAYER.State == PlayerState.Playing ? "Pause" : "Play")}"];
            _lyricWindow?.ChangePlayButton(RES[$"LyricPlayButtonContent_{(PLAYER.State == PlayerState.Playing ? "Pause" : "Play")}"], RES[$"PlayButtonTooltip_{(PLAYER.State == PlayerState.Playing ? "Pause" : "Play")}"].ToString()!);
            volumeButton.ToolTip = RES[_mute ? "VolumeButtonTooltip_Mute" : "VolumeButtonTooltip_Volume"];
            loopButton.ToolTip = RES[$"LoopButtonTooltip_{PLM.Loop}"];
            randomButton.ToolTip = RES[$"RandomButtonTooltip_{PLM.Random}"];
            menuOpen.Header = RES["MenuOpenText"];
            menuReset.Header = RES["MenuResetText"];
            menuResetWindowSize.Header = RES["MenuResetWindowSizeText"];
            menuResetWindowPosition.Header = RES["MenuResetWindowPositionText"];
            menuResetLyricSize.Header = RES["MenuResetLyricSizeText"];
            menuResetLyricPosition.Header = RES["MenuResetLyricPositionText"];
            menuExit.Header = RES["MenuExitText"];
        }

        /// <summary>
        /// Same pattern as the language handler, but for the button contents that come from the
        /// icon set.
        /// </summary>
        private void SettingPanel_RequiringUpdateIconSet(object sender, EventArgs<string> e)
        {
            ApplyIconSet(e.Value);
            playButton.Content = RES[$"PlayButtonContent_{(PLAYER.State == PlayerState.Playing ? "Pause" : "Play")}"];
            _lyricWindow?.ChangePlayButton(RES[$"LyricPlayButtonContent_{(PLAYER.State == PlayerState.Playing ? "Pause" : "Play")}"], RES[$"PlayButtonTooltip_{(PLAYER.State == PlayerState.Playing ? "Pause" : "Play")}"].ToString()!);
            volumeButton.Content = RES[_mute ? "VolumeButtonContent_Mute" : "VolumeButtonContent_Volume"];
            loopButton.Content = RES[$"LoopButtonContent_{PLM.Loop}"];
            randomButton.Content = RES[$"RandomButtonContent_{PLM.Random}"];
        }

        private void SettingPanel_RequiringUpdateTopMost(object sender, EventArgs<(bool, bool)> e)
        {
            Topmost = e.Value.Item1;
            _lyricWindow!.Topmost = e.Value.Item2;
        }

        private void SettingPanel_RequiringUpdateTraySetting(object sender, EventArgs<(bool, bool)> e)
            => ApplyTrayIconSetting(e.Value.Item1, e.Value.Item2);

        private void SettingPanel_RequiringUpdateLyricSetting(object sender, EventArgs e)
        {
            // The setting is multiplied by 1000 and truncated, so for example 0.5 becomes 500 ms.
            _lyricOffset = (int)(settingPanel.Setting.Lyric.Offset * 1000);
            _lyricWindow?.ApplySetting(settingPanel.Setting.Lyric);
        }

        private void SettingPanel_RequiringUpdatePlaybackSpeed(object sender, EventArgs<double> e)
            => ApplyPlaybackSpeed(e.Value);

        private void SettingPanel_RequiringUpdateFileFilter(object sender, EventArgs<MediaTypeFilter> e)
            => ApplyFileListFilter(e.Value);

        /// <summary>
        /// Maps each player state to one ChangeUITo method. The last state is passed where it
        /// changes the reaction; states with no case, such as Searching, change nothing.
        /// </summary>
        private void UpdatePlayerState(PlayerState current, PlayerState last = PlayerState.Unknown)
        {
            switch (current)
            {
                case PlayerState.Error: ChangeUIToError(last == PlayerState.Loading); break;
                case PlayerState.Loading: ChangeUIToLoading(); break;
                case PlayerState.Stopped: ChangeUIToReady(); break;
                case PlayerState.Playing: ChangeUIToPlaying(last == PlayerState.Searching); break;
                case PlayerState.Paused: ChangeUIToPaused(); break;
                case PlayerState.NoMedia: ChangeUIToNoMedia(); break;
            }
        }

        /// <summary>
        /// Any error turns the taskbar progress red. Only a failure during loading is reported, and
        /// with IgnoreBadMedia on it skips to the next track as an automatic advance.
        /// </summary>
        private void ChangeUIToError(bool wasLoading)
        {
            progress.ProgressState = TaskbarItemProgressState.Error;
            if (wasLoading)
            {
                UpdateStatus(nameof(ChangeUIToError), string.Format(RES["UnableLoadMediaStatus"].ToString()!, PLM.CurrentMedia), NotifierEventType.TrackChanged, NotifyType.Warning);
                if (settingPanel.Setting.Playback.IgnoreBadMedia)
                    PlayNextMedia(true);
            }
        }

        private void ChangeUIToNoMedia()
        {
            UpdateStatus(nameof(ChangeUIToNoMedia), (string)RES["NoMediaStatus"], NotifierEventType.None, NotifyType.Default);
            progress.ProgressState = TaskbarItemProgressState.None;
        }

        private void ChangeUIToLoading()
        {
            UpdateStatus(nameof(ChangeUIToLoading), string.Format(RES["LoadingStatus"].ToString()!, PLM.CurrentMedia), NotifierEventType.TrackChanged, NotifyType.Information);
            progress.ProgressState = TaskbarItemProgressState.Indeterminate;
        }

        /// <summary>
        /// Stopping resets the play buttons, halts the timer and empties the taskbar progress.
        /// </summary>
        private void ChangeUIToReady()
        {
            UpdateStatus(nameof(ChangeUIToReady), (string)RES["ReadyStatus"], NotifierEventType.None, NotifyType.Default);
            playButton.Content = RES["PlayButtonContent_Play"];
            playButton.ToolTip = RES["PlayButtonTooltip_Play"];
            _lyricWindow?.ChangePlayButton(RES["LyricPlayButtonContent_Play"], RES["PlayButtonTooltip_Play"].ToString()!);
            PROGRESS.Stop();
            progress.ProgressValue = 0;
        }

        /// <summary>
        /// After a seek only the status text changes and no notification is sent; otherwise the
        /// title, tray tooltip and play buttons are updated and a playback notification is raised.
        /// </summary>
        private void ChangeUIToPlaying(bool wasSearch)
        {
            if (wasSearch) UpdateStatus(nameof(ChangeUIToPlaying), string.Format(RES["PlayingStatus"].ToString()!, PLAYER.Path));
            else
            {
                var title = StringExtension.GetSongName(PLAYER.Path);
                icon.ToolTipText = title;
                // For example a path whose song name is Song gives the title "Song § RalnoBex3" on
                // both the custom title bar and the window.
                this.title.Text = Title = title + " § RalnoBex3";
                UpdateStatus(nameof(ChangeUIToPlaying), string.Format(RES["PlayingStatus"].ToString()!, PLAYER.Path), NotifierEventType.Playback);
                playButton.Content = RES["PlayButtonContent_Pause"];
                playButton.ToolTip = RES["PlayButtonTooltip_Pause"];
                _lyricWindow?.ChangePlayButton(RES["LyricPlayButtonContent_Pause"], RES["PlayButtonTooltip_Pause"].ToString()!);
            }
            PROGRESS.Start();
            progress.ProgressState = TaskbarItemProgressState.Normal;
        }

        private void ChangeUIToPaused()
        {
            UpdateStatus(nameof(ChangeUIToPaused), (string)RES["PausedStatus"], NotifierEventType.Playback, NotifyType.Default);
            playButton.Content = RES["PlayButtonContent_Play"];
            playButton.ToolTip = RES["PlayButtonTooltip_Play"];
            _lyricWindow?.ChangePlayButton(RES["LyricPlayButtonContent_Play"], RES["PlayButtonTooltip_Play"].ToString()!);
            PROGRESS.Stop();
            progress.ProgressState = TaskbarItemProgressState.Paused;
        }

        private void ProgressBar_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) => _scrolling = true;

        /// <summary>
        /// Releasing the slider seeks to its value, then replays the current state with Searching
        /// as the last state, so a playing track only updates its status text.
        /// </summary>
        private void ProgressBar_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _scrolling = false;
            PLAYER.Position = (int)progressBar.Value;
            UpdatePlayerState(PLAYER.State, PlayerState.Searching);
        }

        /// <summary>
        /// While dragging, the status bar previews the target time. No notification is raised,
        /// since UpdateStatus is called with its default event.
        /// </summary>
        private void ProgressBar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (_scrolling)
                UpdateStatus(nameof(ProgressBar_ValueChanged), string.Format(RES["JumpingStatus"].ToString()!, Utility.ConvertMillisecondsToHumanReadableTime((int)progressBar.Value)));
        }

        private void PlayButton_Click(object sender, RoutedEventArgs e) => PlayControl();

        private void StopButton_Click(object sender, RoutedEventArgs e) => StopPlay();

        private void PreviousButton_Click(object sender, RoutedEventArgs e) => PlayPreviousMedia();

        private void NextButton_Click(object sender, RoutedEventArgs e) => PlayNextMedia();

        private void LoopButton_Click(object sender, RoutedEventArgs e) => SwitchLoopMode();

        private void RandomButton_Click(object sender, RoutedEventArgs e) => SwitchRandomMode();

        /// <summary>
        /// The assignment flips _mute and tests the new value, so the first click mutes. Unmuting
        /// restores the remembered _volume rather than reading the slider.
        /// </summary>
        private void VolumeButton_Click(object sender, RoutedEventArgs e)
        {
            if (_mute = !_mute)
            {
                volumeButton.Content = RES["VolumeButtonContent_Mute"];
                PLAYER.Volume = 0;
            }
            else
            {
                volumeButton.Content = RES["VolumeButtonContent_Volume"];
                PLAYER.Volume = _volume;
            }
        }

        /// <summary>
        /// The slider value is remembered even while muted, but it reaches the player only when not
        /// muted. The tooltip shows it as a whole percentage, so 0.35 shows as 35 percent.
        /// </summary>
        private void VolumeBar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            _volume = (float)volumeBar.Value;
            if (volumeBar.ToolTip is ToolTip tt)
            {
                tt.Content = _volume.ToString("P0");
                tt.IsOpen = true;
                tt.Placement = PlacementMode.Top;
                tt.PlacementTarget = volumeBar;
            }
            if (!_mute)
                PLAYER.Volume = _volume;
        }

        private void VolumeBar_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (volumeBar.ToolTip is ToolTip tt)
                tt.IsOpen = false;
        }

        /// <summary>
        /// A media key already bound as a global hotkey is ignored here, because the hotkey fires
        /// its action too.
        /// </summary>
        private void Window_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            var key = e.Key;
            if (HOTKEY.ContainsKey(key)) return;
            switch (key)
            {
                case Key.MediaPreviousTrack: PlayPreviousMedia(); break;
                case Key.MediaNextTrack: PlayNextMedia(); break;
                case Key.MediaPlayPause: PlayControl(); break;
                case Key.MediaStop: StopPlay(); break;
            }
        }

        #region Control

        private void StopPlay() => PLAYER.Stop();

        /// <summary>
        /// Error and NoMedia try the next track when the list has entries; Stopped and Paused
        /// resume; Playing pauses. Other states, such as Loading, do nothing.
        /// </summary>
        private void PlayControl()
        {
            switch (PLAYER.State)
            {
                case PlayerState.Error:
                case PlayerState.NoMedia:
                    if (!PLM.IsEmpty)
                        PlayNextMedia();
                    break;
                case PlayerState.Stopped:
                    PLAYER.Play();
                    break;
                case PlayerState.Playing:
                    PLAYER.Pause();
                    break;
                case PlayerState.Paused:
                    PLAYER.Play();
                    break;
            }
        }

        /// <summary>
        /// Runs after a track has opened: it clears both lyric lines, loads this track's lyrics,
        /// sizes the slider to the track length in milliseconds and starts playback.
        /// </summary>
        private void PlayNewMedia()
        {
            _lyricWindow!.ShowLyric(string.Empty, string.Empty);
            TryLoadLyric();
            progressBar.IsEnabled = true;
            progressBar.Maximum = PLAYER.Length;
            mediaLength.Content = Utility.ConvertMillisecondsToHumanReadableTime(PLAYER.Length);
            // The player volume is set from the slider each time a track opens, so the volume
            // carries over between tracks; a muted player stays silent.
            PLAYER.Volume = _mute ? 0 : (float)volumeBar.Value;
            PLAYER.Play();
        }

        /// <summary>
        /// JumpTo moves the playlist to the given index and returns null when there is nothing to
        /// play, in which case the current track keeps playing. The old track is closed before the
        /// new one opens.
        /// </summary>
        private void PlaySpecifiedMedia(int sequence)
        {
            var path = PLM.JumpTo(sequence);
            if (path == null) return;
            PLAYER.Close();
            if (PLAYER.Open(path))
                PlayNewMedia();
        }

        private void PlayPreviousMedia()
        {
            PLAYER.Close();
            if (PLAYER.Open(PLM.PreviousMedia()))
                PlayNewMedia();
        }

        private void PlayNextMedia(bool auto = false)
        {
            Console.WriteLine(PLAYER.Close());
            // NextMedia returns null when there is no next track. The slider is then disabled and
            // zeroed and nothing new is opened.
            var path = PLM.NextMedia(auto);
            if (path == null)
            {
                progressBar.IsEnabled = false;
                progressBar.Maximum = progressBar.Value = 0;
                return;
            }
            if (PLAYER.Open(path))
                PlayNewMedia();
        }

        /// <summary>
        /// Cycles None, LoopMedia, LoopPlaylist and back to None, then updates the button from
        /// resources named after the new mode.
        /// </summary>
        private void SwitchLoopMode()
        {
            switch (PLM.Loop)
            {
                case LoopMode.None: PLM.Loop = LoopMode.LoopMedia; break;
                case LoopMode.LoopMedia: PLM.Loop = LoopMode.LoopPlaylist; break;
                case LoopMode.LoopPlaylist: PLM.Loop = LoopMode.None; break;
            }
            loopButton.Content = RES[$"LoopButtonContent_{PLM.Loop}"];
            loopButton.ToolTip = RES[$"LoopButtonTooltip_{PLM.Loop}"];
        }

        /// <summary>
        /// Cycles Sequence, Random, Shuffle and back to Sequence, updating the button the same way.
        /// </summary>
        private void SwitchRandomMode()
        {
            switch (PLM.Random)
            {
                case RandomMode.Sequence: PLM.Random = RandomMode.Random; break;
                case RandomMode.Random: PLM.Random = RandomMode.Shuffle; break;
                case RandomMode.Shuffle: PLM.Random = RandomMode.Sequence; break;
            }
            randomButton.Content = RES[$"RandomButtonContent_{PLM.Random}"];
            randomButton.ToolTip = RES[$"RandomButtonTooltip_{PLM.Random}"];
        }

        #endregion Control

        #region Playlist

        /// <summary>
        /// A double click off any item gives -1, so the current selection is played instead.
        /// </summary>
        private void Playlist_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            int index = playlist.GetItemIndexFromPosition(e.GetPosition(playlist));
            if (index != -1)
                playlist.SelectedIndex = index;
            PlaySpecifiedMedia(playlist.SelectedIndex);
        }

        private void SortPlaylist_Click(object sender, RoutedEventArgs e)
        {
            if (!sortPlaylist.ContextMenu.IsOpen)
                sortPlaylist.ContextMenu.IsOpen = true;
        }

        private void SortPlaylistItem_Click(object sender, RoutedEventArgs e)
        {
            // The menu item's Tag must be two characters: a first 'P' sorts by "path" and anything
            // else by "title"; a second 'D' passes true for the second argument. "PD" sorts by
            // path with true, "TA" by title with false. The list is redrawn only when Sort returns
            // zero or more.
            if (sender is MenuItem mi && mi.Tag is string tag && tag?.Length == 2 && PLM.Sort(tag[0] == 'P' ? "path" : "title", tag[1] == 'D') >= 0)
            {
                playlist.Items.Refresh();
            }
        }

        /// <summary>
        /// Starts a move drag with the clicked PlaylistItem as its data, which Playlist_Drop
        /// recognises in its second branch.
        /// </summary>
        private void Playlist_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.OriginalSource is FrameworkElement fe && fe.DataContext is PlaylistItem item)
                _ = DragDrop.DoDragDrop(playlist, item, DragDropEffects.Move);
        }

        private void Playlist_DragOver(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.Move;
            e.Handled = true;
        }

        /// <summary>
        /// Handles three drop sources in turn: files from the shell, filtered by the media type
        /// setting; a playlist item being moved; and the file list's names, joined with the file
        /// list folder.
        /// </summary>
        private void Playlist_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                var files = (string[])e.Data.GetData(DataFormats.FileDrop);
                PLM.Insert(GetDropIndex(e), Utility.FilterSupportedFiles(files, settingPanel.Setting.Playback.MediaTypeFilter));
                playlist.Items.Refresh();
            }
            else if (e.Data.GetData(typeof(PlaylistItem)) is PlaylistItem item)
            {
                int from = PLM.IndexOf(item);
                int to = GetDropIndex(e);
                // The move is skipped when dropped on itself or outside the list. The item is
                // removed first and inserted at the target index of the shortened list: moving C
                // from 2 to 5 in A B C D E F gives A B D E F C.
                if (from != to && to >= 0 && to < PLM.Count)
                {
                    PLM.Remove(from);
                    PLM.Insert(to, item.Path);
                    playlist.Items.Refresh();
                }
            }
            else if (e.Data.GetData(typeof(string[])) is string[] files)
            {
                PLM.Insert(GetDropIndex(e), GenerateMediaPaths(fileList.Path, files));
                fileList.SelectedIndex = -1;
                playlist.Items.Refresh();
            }
        }

        /// <summary>
        /// Drags every selected name plus the clicked one, as a string array, which the third
        /// branch of Playlist_Drop accepts.
        /// </summary>
        private void FileList_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.OriginalSource is FrameworkElement fe && fe.DataContext is string file)
            {
                var files = fileList.SelectedItems.Cast<string>().ToList();
                if (!files.Contains(file)) files.Add(file);
                _ = DragDrop.DoDragDrop(playlist, files.ToArray(), DragDropEffects.Move);
            }
        }

        /// <summary>
        /// Adds the selected file names, made into full paths, to the end of the list and clears
        /// the selection. AddMedia_Click does the same from a button.
        /// </summary>
        private void FileList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (fileList.SelectedItems.Count == 0) return;
            string[] items = new string[fileList.SelectedItems.Count];
            fileList.SelectedItems.CopyTo(items, 0);
            PLM.Add(GenerateMediaPaths(fileList.Path, items));
            fileList.SelectedIndex = -1;
            playlist.Items.Refresh();
        }

        private void AddMedia_Click(object sender, RoutedEventArgs e)
        {
            if (fileList.SelectedItems.Count == 0) return;
            string[] items = new string[fileList.SelectedItems.Count];
            fileList.SelectedItems.CopyTo(items, 0);
            PLM.Add(GenerateMediaPaths(fileList.Path, items));
            fileList.SelectedIndex = -1;
            playlist.Items.Refresh();
        }

        /// <summary>
        /// Adds every name in the file list, selected or not, and leaves the selection as it was.
        /// </summary>
        private void AddAllMedia_Click(object sender, RoutedEventArgs e)
        {
            if (fileList.Items.Count <= 0) return;
            string[] items = new string[fileList.Items.Count];
            fileList.Items.CopyTo(items, 0);
            PLM.Add(GenerateMediaPaths(fileList.Path, items));
            playlist.Items.Refresh();
        }

        private void RemoveMedia_Click(object sender, RoutedEventArgs e)
        {
            if (playlist.SelectedItems.Count <= 0) return;
            // Selected items are turned back into their indexes in the list, and PLM removes them
            // all in one call.
            PLM.Remove(playlist.SelectedItems.Cast<object>().Select(o => playlist.Items.IndexOf(o)).ToArray());
            playlist.SelectedIndex = -1;
            playlist.Items.Refresh();
        }

        /// <summary>
        /// When the list has unsaved changes the user may save, discard or cancel first. The file
        /// is set to empty, which later save logic treats as having no file.
        /// </summary>
        private void ClearPlaylist_Click(object sender, RoutedEventArgs e)
        {
            if (PLM.IsModified && !AskSavePlaylistFirst())
                return;
            _playlistFile = string.Empty;
            PLM.Clear();
            playlist.Items.Refresh();
        }

        private int GetDropIndex(DragEventArgs e) => playlist.GetItemIndexFromPosition(e.GetPosition(playlist), true);

        /// <summary>
        /// Returns an empty array for null or empty input and the names unchanged when no folder is
        /// given. Otherwise each name is joined to the folder with a backslash, so "C:\Music" and
        /// "a.mp3" give "C:\Music\a.mp3".
        /// </summary>
        private string[] GenerateMediaPaths(string? path, IEnumerable<string> files)
        {
            if (files == null || files.Count() == 0)
                return [];
            if (string.IsNullOrWhiteSpace(path))
                return [.. files];
            string[] items = new string[files.Count()];
            int index = 0;
            foreach (var file in files)
                items[index++] = path + '\\' + file;
            return items;
        }

        /// <summary>
        /// Nothing happens when PLM refuses the path. On success the new entry is taken to be the
        /// last item, which is selected and played.
        /// </summary>
        private void AddMediaThenPlay(string path)
        {
            if (PLM.Add(path) == false)
                return;
            playlist.Items.Refresh();
            int index = playlist.Items.Count - 1;
            playlist.SelectedIndex = index;
            PlaySpecifiedMedia(index);
        }

        private void LoadPlaylist_Click(object sender, RoutedEventArgs e)
        {
            if (PLM.IsModified && !AskSavePlaylistFirst())
                return;
            LoadPlaylist();
        }

        /// <summary>
        /// Checks in order: an empty list and an unchanged list only report a warning; a list with
        /// no file asks for one; otherwise it saves over the current file.
        /// </summary>
        private void SavePlaylist_Click(object sender, RoutedEventArgs e)
        {
            if (PLM.IsEmpty)
                UpdateStatus(nameof(SavePlaylist_Click), (string)RES["PlaylistEmptyStatus"], NotifierEventType.Playlist, NotifyType.Warning);
            else if (!PLM.IsModified)
                UpdateStatus(nameof(SavePlaylist_Click), (string)RES["PlaylistNotModifiedStatus"], NotifierEventType.Playlist, NotifyType.Warning);
            else if (string.IsNullOrWhiteSpace(_playlistFile))
                SaveNewPlaylist();
            else SavePlaylist();
        }

        private void SavePlaylistAs_Click(object sender, RoutedEventArgs e) => SaveNewPlaylist();

        private void LoadPlaylist()
        {
            if (Utility.ShowOpenFileDialog() is string file)
                LoadPlaylist(file);
        }

        /// <summary>
        /// The file is remembered as the current playlist only when loading succeeds; on failure
        /// the previous file and list stay and a warning is shown.
        /// </summary>
        private void LoadPlaylist(string file)
        {
            if (PLM.Load(file))
            {
                _playlistFile = file;
                CollectionViewSource.GetDefaultView(PLM).Refresh();
                UpdateStatus(nameof(LoadPlaylist), string.Format((string)RES["PlaylistLoadedStatus"], file), NotifierEventType.Playlist, NotifyType.Success);
            }
            else
                UpdateStatus(nameof(LoadPlaylist), string.Format((string)RES["PlaylistLoadFailedStatus"], file), NotifierEventType.Playlist, NotifyType.Warning);
        }

        /// <summary>
        /// Saves to the current file, so callers must first make sure _playlistFile is not blank.
        /// Returns whether the save worked, which AskSavePlaylistFirst passes on.
        /// </summary>
        private bool SavePlaylist()
        {
            if (PLM.Save(_playlistFile!, true))
            {
                UpdateStatus(nameof(SavePlaylist), string.Format((string)RES["PlaylistSavedStatus"], _playlistFile), NotifierEventType.Playlist, NotifyType.Success);
                return true;
            }
            UpdateStatus(nameof(SavePlaylist), string.Format((string)RES["PlaylistSaveFailedStatus"], _playlistFile), NotifierEventType.Playlist, NotifyType.Warning);
            return false;
        }

        /// <summary>
        /// A cancelled dialog returns false. The chosen file becomes the current playlist only
        /// after it is saved.
        /// </summary>
        private bool SaveNewPlaylist()
        {
            if (Utility.ShowSaveFileDialog() is not string file) return false;
            if (PLM.Save(file, true))
            {
                _playlistFile = file;
                UpdateStatus(nameof(SaveNewPlaylist), string.Format((string)RES["PlaylistSavedStatus"], _playlistFile), NotifierEventType.Playlist, NotifyType.Success);
                return true;
            }
            UpdateStatus(nameof(SaveNewPlaylist), string.Format((string)RES["PlaylistSaveFailedStatus"], file), NotifierEventType.Playlist, NotifyType.Warning);
            return false;
        }

        private bool AskSavePlaylistFirst()
        {
            // Yes saves the list, asking for a file when it has none, and continues only when the
            // save succeeded. No continues without saving. Cancel or closing the box aborts.
            switch (MessageBox.Show(RES["PlaylistModifiedMessage"].ToString(), "RalnoBex3", MessageBoxButton.YesNoCancel, MessageBoxImage.Question))
            {
                case MessageBoxResult.Yes: return string.IsNullOrWhiteSpace(_playlistFile) ? SaveNewPlaylist() : SavePlaylist();
                case MessageBoxResult.No: return true;
                default: return false;
            }
        }

        #endregion Playlist

        #region Window Control

        /// <summary>
        /// Creates the lyric window from the lyric settings and connects its requests. Previous,
        /// Play and Next are ignored when the event flag is true and a global hotkey for that key
        /// is registered, as in Window_PreviewKeyUp.
        /// </summary>
        private void InitializeLyricWindow()
        {
            _lyricWindow = new LyricWindow(settingPanel.Setting.Lyric);
            _lyricWindow.RequestReload += Lyric_RequestReload!;
            _lyricWindow.RequestSave += Lyric_RequestSave!;
            _lyricWindow.RequestOffset += Lyric_RequestOffset!;
            _lyricWindow.RequestAdjust += Lyric_RequestAdjust!;
            _lyricWindow.RequestPrevious += (s, e) => { if (!(e.Value && HOTKEY.ContainsKey(Key.MediaPreviousTrack))) PlayPreviousMedia(); };
            _lyricWindow.RequestPlay += (s, e) => { if (!(e.Value && HOTKEY.ContainsKey(Key.MediaPlayPause))) PlayControl(); };
            _lyricWindow.RequestNext += (s, e) => { if (!(e.Value && HOTKEY.ContainsKey(Key.MediaNextTrack))) PlayNextMedia(); };
            _lyricWindow.Show();
        }

        /// <summary>
        /// Reloads lyrics for the current track unless lyrics are disabled, and warns when none
        /// could be loaded.
        /// </summary>
        private void Lyric_RequestReload(object sender, EventArgs e)
        {
            if (settingPanel.Setting.Lyric.LyricMode == LyricMode.Disabled)
            {
                Popup((string)RES["LyricDisabledStatus"], NotifierEventType.Lyric, NotifyType.Information);
                return;
            }
            TryLoadLyric();
            if (!_hasLyric)
                Popup((string)RES["LyricNotExistStatus"], NotifierEventType.Lyric, NotifyType.Warning);
        }

        private void Lyric_RequestSave(object sender, EventArgs e)
        {
            if (settingPanel.Setting.Lyric.LyricMode == LyricMode.Disabled)
            {
                Popup((string)RES["LyricDisabledStatus"], NotifierEventType.Lyric, NotifyType.Information);
                return;
            }
            if (!_hasLyric)
            {
                Popup((string)RES["LyricNotExistStatus"], NotifierEventType.Lyric, NotifyType.Warning);
                return;
            }
            // Writes the loaded lyrics back to the same file they were read from.
            if (LYRIC.SaveToLrc(_lyricFile!, true, true))
                Popup(string.Format((string)RES["LyricSavedStatus"], _lyricFile), NotifierEventType.Lyric, NotifyType.Success);
            else
                Popup(string.Format((string)RES["LyricSaveFailedStatus"], _lyricFile), NotifierEventType.Lyric, NotifyType.Warning);
        }

        /// <summary>
        /// Changes the loaded lyric's own Offset by the requested amount, separate from the offset
        /// in the settings. The popup shows old and new in seconds, so 0 plus 500 shows 0 and 0.5.
        /// </summary>
        private void Lyric_RequestOffset(object sender, EventArgs<int> e)
        {
            if (!_hasLyric)
            {
                Popup((string)RES["LyricNotExistStatus"], NotifierEventType.Lyric, NotifyType.Warning);
                return;
            }
            int offset = LYRIC.Offset;
            LYRIC.Offset += e.Value;
            Popup(string.Format((string)RES["LyricOffsetChangedStatus"], offset / 1000.0, LYRIC.Offset / 1000.0), NotifierEventType.Lyric, NotifyType.Information);
        }

        private void Lyric_RequestAdjust(object sender, EventArgs<int> e)
        {
            if (!_hasLyric)
            {
                Popup((string)RES["LyricNotExistStatus"], NotifierEventType.Lyric, NotifyType.Warning);
                return;
            }
            // Uses the same time as the timer, and reads the line before adjusting so the message
            // names the line that was moved.
            var position = (PLAYER.Position - _lyricOffset) / 10;
            var text = LYRIC[position];
            if (LYRIC.AdjustTime(position, e.Value, TimeConflictSolution.AutoAdjust))
                Popup(string.Format((string)RES["LyricTimestampChangedStatus"], text, e.Value / 1000.0), NotifierEventType.Lyric, NotifyType.Information);
            else
                Popup(string.Format((string)RES["LyricTimestampChangeFailedStatus"], text), NotifierEventType.Lyric, NotifyType.Information);
        }

        /// <summary>
        /// Loads the main lyric from the filename PLM gives for the current media; the sub lyric is
        /// tried only after the main one loads and only in SubLyric or Hybrid mode. With no current
        /// media, the flags and filenames are left as they were.
        /// </summary>
        private void TryLoadLyric()
        {
            LyricMode mode = settingPanel.Setting.Lyric.LyricMode;
            if (mode != LyricMode.Disabled)
            {
                if (PLM.CurrentMedia != null)
                {
                    _subLyricFile = null;
                    _lyricFile = PLM.CurrentMedia.GetLyricFilename();
                    // The assignment records whether the main lyric loaded, and the rest of the
                    // branch runs only when it did.
                    if (_hasLyric = LYRIC.LoadFromLrc(_lyricFile))
                    {
                        Popup(string.Format((string)RES["LyricLoadedStatus"], _lyricFile), NotifierEventType.Lyric, NotifyType.Information);
                        if (mode == LyricMode.SubLyric || mode == LyricMode.Hybrid)
                        {
                            _subLyricFile = PLM.CurrentMedia.GetSubLyricFilename();
                            if (SUB_LYRIC.LoadFromLrc(_subLyricFile))
                                Popup(string.Format((string)RES["LyricLoadedStatus"], _subLyricFile), NotifierEventType.Lyric, NotifyType.Information);
                            else _subLyricFile = null;
                        }
                    }
                }
            }
            else _hasLyric = false;
        }

        private void Show_Click(object sender, RoutedEventArgs e) => this.ShowAndFocus();

        private void ResetPosition_Click(object sender, RoutedEventArgs e) => this.MoveTo(0, 0, true);

        private void ResetSize_Click(object sender, RoutedEventArgs e) => this.ResizeTo(450, 800, true);

        /// <summary>
        /// The lyric window is moved to the origin and ChangeVisibility is called with true, so a
        /// hidden lyric window can be found again.
        /// </summary>
        private void ResetLyricPosition_Click(object sender, RoutedEventArgs e)
        {
            _lyricWindow!.MoveTo(0, 0, true);
            _lyricWindow!.ChangeVisibility(true);
        }

        private void ResetLyricSize_Click(object sender, RoutedEventArgs e) => _lyricWindow!.ResizeTo(160, 800, true);

        private void Exit_Click(object sender, RoutedEventArgs e) => Close();

        #endregion Window Control

        /// <summary>
        /// One handler serves the three menu items and picks the folder by comparing the sender
        /// with each item.
        /// </summary>
        private void Goto_Click(object sender, RoutedEventArgs e)
        {
            if (sender == gotoMyMusic)
                GotoSpecialFolder(Environment.SpecialFolder.MyMusic);
            else if (sender == gotoDesktop)
                GotoSpecialFolder(Environment.SpecialFolder.DesktopDirectory);
            else if (sender == gotoMyDocument)
                GotoSpecialFolder(Environment.SpecialFolder.Personal);
        }

        private void GotoSpecialFolder(Environment.SpecialFolder folder)
        {
            // The drive control is set from the folder path before the directory list is pointed
            // at the folder.
            var path = Environment.GetFolderPath(folder);
            drive.Drive = path.Left(1);
            dirList.Path = path;
        }

        /// <summary>
        /// The language and icon set are applied through Utility.ApplyResource with fixed fallback
        /// arguments; callers here ignore the result.
        /// </summary>
        private bool ApplyLanguage(string code) => Utility.ApplyResource("Language", code, "en_US", "Language.en_US");

        private bool ApplyIconSet(string set) => Utility.ApplyResource("IconSet", set, "Dingbat", "IconSet.Dingbat");

        #region Status

        /// <summary>
        /// The status bar always gets the text. A notification is raised only when an event other
        /// than None is given.
        /// </summary>
        private void UpdateStatus(string source, string status, NotifierEventType @event = NotifierEventType.None, NotifyType type = NotifyType.Default)
        {
            if (@event != NotifierEventType.None)
                Popup(status, @event, type);
            statusBar.Text = status;
        }

        private void Popup(string message, NotifierEventType @event, NotifyType type = NotifyType.Default)
            => NotifierManager.Notify(message, @event, type);

        #endregion Status
    }
}
