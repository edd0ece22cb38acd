/*
 * Runs the main player window and ties a media player, a playlist manager, a lyric timeline and a
 * separate lyric window to the controls, the settings panel, the tray and the notifier. Player
 * state changes arrive through StateChanged and go to UpdatePlayerState. That method picks a
 * ChangeUITo* method, which sets the buttons, status text and taskbar progress, and starts or
 * stops the 100 ms PROGRESS timer that moves the slider and shows the current lyric line. Media
 * reaches the playlist by drag and drop, from the file list, from the command line and from
 * WM_COPYDATA messages. Every switch to another track closes the player, takes a path from PLM,
 * opens it and calls PlayNewMedia. Settings are applied once in the constructor, applied again
 * when settingPanel raises its update events, and collected and saved when the window closes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Shell;
using System.Windows.Threading;

using Microsoft.Win32;

using JTool;
using JTool.Helpers;
using JTool.Media;
using JTool.Media.Lyrics;

using RalnoBex.Notifiers;
using RalnoBex.Playlists;
using RalnoBex.Settings;

using Application = System.Windows.Application;
using Clipboard = System.Windows.Clipboard;
using Cursors = System.Windows.Input.Cursors;
using DataFormats = System.Windows.DataFormats;
using DragDrop = System.Windows.DragDrop;
using DragEventArgs = System.Windows.DragEventArgs;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using MessageBox = System.Windows.MessageBox;
using Point = System.Windows.Point;
using Vector = System.Windows.Vector;
using USER32 =JTool.Native.Methods.USER32;
using Window = System.Windows.Window;

namespace RalnoBex
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Borderless window helper bound to the title bar and caption buttons.
        /// ApplyTrayIconSetting swaps its Minimize and Close between the real buttons and null, so
        /// it must exist before ApplySetting runs.
        /// </summary>
        private readonly BorderlessWindowHelper HELPER;

        /// <summary>
        /// Shared application resources, looked up by string key for every status text, button
        /// content and tooltip. The language and icon-set handlers read
        /// Application.Current.Resources directly instead.
        /// </summary>
        private readonly ResourceDictionary RES = Application.Current.Resources;
        /// <summary>
        /// Window handle returned by the message hook in the constructor. Global hotkeys are
        /// registered against it, so InitializeGlobalHotkey can only run after the hook is added.
        /// </summary>
        private readonly IntPtr HWND = IntPtr.Zero;
        /// <summary>
        /// Holds only the global hotkeys that registered successfully, keyed by media key.
        /// Window_PreviewKeyUp and the lyric window requests check a key here so that one press
        /// does not trigger the same action twice.
        /// </summary>
        private readonly Dictionary<Key, GlobalHotkeyHelper> HOTKEY = new Dictionary<Key, GlobalHotkeyHelper>();

        private readonly Player PLAYER = new WindowsMediaPlayer();
        /// <summary>
        /// Ticks every 100 ms while media plays: ChangeUIToPlaying starts it, and ChangeUIToReady
        /// and ChangeUIToPaused stop it.
        /// </summary>
        private readonly DispatcherTimer PROGRESS = new DispatcherTimer() { Interval = new TimeSpan(0, 0, 0, 0, 100) };

        /// <summary>
        /// Last volume taken from the slider. It is kept while muted, so unmuting can restore it
        /// without reading the slider again.
        /// </summary>
        private float _volume = 1.0f;
        /// <summary>
        /// Mute flag. While it is set the player volume stays at 0, and slider changes only update
        /// _volume.
        /// </summary>
        private bool _mute;

        /// <summary>
        /// Playlist model, bound as the list's ItemsSource. It supplies the current, next and
        /// previous media, the loop and random modes and the IsModified flag that drives the save
        /// prompts.
        /// </summary>
        private readonly PlaylistManager PLM = new PlaylistManager();
        /// <summary>
        /// True while the left mouse button is held on the progress slider. The timer then stops
        /// overwriting the slider value, and ValueChanged shows the jump target in the status bar.
        /// </summary>
        private bool _scrolling;
        /// <summary>
        /// Path of the playlist file last loaded or saved. A blank value makes every save path open
        /// a Save dialog instead of overwriting a file.
        /// </summary>
        private string _playlistFile;

        /// <summary>
        /// Lyric timeline. It is indexed with the playback position minus _lyricOffset, divided by
        /// 10, which turns milliseconds into hundredths of a second.
        /// </summary>
        private readonly DynamicLyric LYRIC = new DynamicLyric();
        /// <summary>
        /// Set only by TryLoadLyric. It gates the lyric display on each timer tick and every lyric
        /// command from the lyric window.
        /// </summary>
        private bool _hasLyric;
        /// <summary>
        /// Global lyric delay in milliseconds, derived from the setting's Offset in seconds. It is
        /// separate from LYRIC.Offset, which the lyric window's offset requests change.
        /// </summary>
        private int _lyricOffset;
        /// <summary>
        /// Lyric file path derived from the current media. Lyric_RequestSave writes back to it.
        /// </summary>
        private string _lyricFile;
        private LyricWindow _lyricWindow;

        /// <summary>
        /// The order of steps matters: settings load first, the helper and the lyric window must
        /// exist before ApplySetting uses them, and the window hook must supply HWND before hotkeys
        /// register.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            // Every later step reads settingPanel.Setting, so the saved settings have to be loaded
            // before anything else.
            settingPanel.LoadSetting();

            // The handlers attach before ApplySetting can load a playlist, so no player event can
            // be missed.
            InitializePlayerEventHandler();

            HELPER = new BorderlessWindowHelper(this)
            {
                Title = titleBar,
                Minimize = minimizeButton,
                Maximize = maximizeButton,
                Close = closeButton,
            };

            // The lyric window is created before ApplySetting sets its Topmost, and before any
            // media can play, because PlayNewMedia calls it without a null check.
            InitializeLyricWindow();
            InitializeNotifier();

            // May load a remembered playlist or an unsaved list into PLM before the list control
            // is bound to it on the next line.
            ApplySetting();

            playlist.ItemsSource = PLM;

            // Installs WndProc so that WM_COPYDATA messages reach this window, and keeps the
            // returned handle for hotkey registration.
            HWND = Utility.AddWindowHook(this, WndProc);
            InitializeGlobalHotkey();

            // Runs last, after the remembered playlist has been restored, so a file passed on the
            // command line is handled against that state and can start playing at once.
            CheckCommandLineArguments();
        }

        /// <summary>
        /// 初始化播放器事件处理
        /// </summary>
        private void InitializePlayerEventHandler()
        {
            // 播放完成后自动按照循环模式播放下一首
            PLAYER.PlaybackCompleted += (s, e) =>
            {
                // LoopMedia restarts the same media with Stop and Play, without moving PLM to
                // another entry.
                if (PLM.Loop == LoopMode.LoopMedia)
                {
                    PLAYER.Stop();
                    PLAYER.Play();
                }
                else
                {
                    // Passes auto = true to PLM.NextMedia. The buttons, hotkeys and keys all use
                    // the default false.
                    PlayNextMedia(true);
                }
            };

            // 切换状态后更新界面
            PLAYER.StateChanged += (s, e) => UpdatePlayerState(e.State, e.LastState);

            // 出现错误时在状态栏显示消息
            PLAYER.Error += (s, e) => UpdateStatus("PLAYER", string.Format(RES["ErrorStatus"].ToString(), e.Message), NotifierEventType.Error, NotifyType.Error);

            // 刷新进度显示
            PROGRESS.Tick += (s, e) =>
            {
                // Elapsed time label, formatted from the player position in milliseconds.
                mediaPosition.Content = Utility.ConvertMillisecondsToHumanReadableTime(PLAYER.Position);
                // Taskbar progress as the fraction Position / Length. For example, 30000 of 120000
                // ms gives 0.25.
                progress.ProgressValue = PLAYER.Position / (double)PLAYER.Length;
                // The slider is left alone while the user drags it, so the timer does not pull it
                // back under the mouse.
                if (!_scrolling) progressBar.Value = PLAYER.Position;

                // 显示歌词
                if (_hasLyric) _lyricWindow.ShowLyric(LYRIC[(PLAYER.Position - _lyricOffset) / 10]);
            };
        }

        /// <summary>
        /// 初始化通知器
        /// </summary>
        private void InitializeNotifier()
        {
            // Builds the notifier from the saved notifier setting, once at startup.
            NotifierManager.CreateNotifier(settingPanel.Setting.Notifier);

            // Builds the notifier again whenever the session is reconnected, logged on or
            // unlocked. Other session switch reasons are ignored.
            SystemEvents.SessionSwitch += (s, e) =>
            {
                switch (e.Reason)
                {
                    case SessionSwitchReason.ConsoleConnect:
                    case SessionSwitchReason.SessionLogon:
                    case Microsoft.Win32.SessionSwitchReason.SessionUnlock:
                        NotifierManager.CreateNotifier(settingPanel.Setting.Notifier);
                        break;
                }
            };
        }

        /// <summary>
        /// 初始化全局快捷键
        /// </summary>
        private void InitializeGlobalHotkey()
        {
            // Registers the four media keys as global hotkeys with no modifier. A key that fails
            // to register is skipped, and Window_PreviewKeyUp then handles it only while this
            // window has focus.
            RegisterHotkey(Key.MediaNextTrack, () => PlayNextMedia());
            RegisterHotkey(Key.MediaPreviousTrack, () => PlayPreviousMedia());
            RegisterHotkey(Key.MediaStop, () => StopPlay());
            RegisterHotkey(Key.MediaPlayPause, () => PlayControl());
        }

        /// <summary>
        /// 终止全局快捷键注册
        /// </summary>
        private void TerminateGlobalHotkeys()
        {
            // Each hotkey is disposed in its own try block, so an exception from one does not stop
            // the others from being released.
            foreach (var hotkey in HOTKEY.Values)
            {
                try
                {
                    hotkey.Dispose();
                }
                catch { }
            }

            // Empties the map afterwards, so no key counts as globally handled any more.
            HOTKEY.Clear();
        }

        /// <summary>
        /// 注册全局快捷键
        /// </summary>
        /// <param name="key"></param>
        /// <param name="action"></param>
        private void RegisterHotkey(Key key, Action action)
        {
            // Creates the helper for the bare media key. It only takes effect once Register
            // succeeds against HWND.
            var hotkey = new GlobalHotkeyHelper(ModifierKeys.None, key);
            // Only a successful registration is stored and given a handler. A failed helper is
            // simply dropped.
            if (hotkey.Register(HWND))
            {
                HOTKEY.Add(key, hotkey);
                hotkey.Pressed += (s, e) => action();
            }
        }

        /// <summary>
        /// 解析命令行参数, 判断是否使用当前程序打开
        /// </summary>
        private void CheckCommandLineArguments()
        {
            // Index 0 holds the program itself, so a file to open is expected at index 1. Any
            // further arguments are ignored.
            var args = Environment.GetCommandLineArgs();
            if (args.Length <= 1) return;

            var path = args[1];
            // The playlist test comes before the media test, so a path that passes both is loaded
            // as a playlist. A path that passes neither is ignored.
            if (path.IsPlaylist()) LoadPlaylist(path);
            else if (path.IsMediaFile()) AddMediaThenPlay(path);
        }

        /// <summary>
        /// 截取从 Win32 API 传回的消息
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="msg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <param name="handled"></param>
        /// <returns></returns>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Only WM_COPYDATA is handled here. Every other message leaves handled unchanged, so
            // normal window processing goes on.
            switch (msg)
            {
                case USER32.WM_COPYDATA:
                    // The copied data is read back as a string path and sent the same way as a
                    // command-line argument: as a playlist first, otherwise as media to add and
                    // play.
                    var path = NativeMethods.CopyData.FromIntPtr(lParam).ToDataString();
                    if (path.IsPlaylist()) LoadPlaylist(path);
                    else if (path.IsMediaFile()) AddMediaThenPlay(path);
                    handled = true;
                    break;
            }

            // The return value is always zero. Whether WndProc consumed a message is reported only
            // through handled.
            return IntPtr.Zero;
        }

        /// <summary>
        /// 关闭窗口时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closed(object sender, EventArgs e)
        {
            // Shutdown order: dispose the notifier, release the global hotkeys, copy the live
            // state into the settings, save them, and close the lyric window last.
            NotifierManager.DisposeNotifier();

            TerminateGlobalHotkeys();
            // CollectSetting must run before SaveSetting, otherwise the current window size,
            // volume and playlist state would not reach the saved file.
            CollectSetting();
            settingPanel.SaveSetting();
            _lyricWindow.Close();
        }

        /// <summary>
        /// 收集设置数据
        /// </summary>
        private void CollectSetting()
        {
            // Size, state and position are recorded even when the matching Remember options are
            // off. ApplySetting decides at startup whether to use them.
            var general = settingPanel.Setting.General;
            general.WindowSize = new System.Windows.Size(Width, Height);
            general.WindowState = WindowState;
            general.WindowPosition = new Point(Left, Top);

            var playback = settingPanel.Setting.Playback;
            playback.Volume = volumeBar.Value;
            playback.Playlist = _playlistFile;
            // The paths of the unsaved list are stored only when the playlist has changes since it
            // was last loaded or saved. For example, a modified list of three items stores three
            // paths, and an unmodified one stores an empty array.
            playback.UnsavedList = PLM.IsModified ? PLM.Select(item => item.Path).ToArray() : Array.Empty<string>();
            playback.Path = dirList.Path;
            playback.LoopMode = PLM.Loop;
            playback.RandomMode = PLM.Random;

            // Lyric window geometry is collected only while the window reference is set.
            if (_lyricWindow != null)
            {
                var lyric = settingPanel.Setting.Lyric;
                lyric.WindowSize = new System.Windows.Size(_lyricWindow.Width, _lyricWindow.Height);
                lyric.WindowPosition = new Point(_lyricWindow.Left, _lyricWindow.Top);
            }
        }

        /// <summary>
        /// 初始化程序设置
        /// </summary>
        private void ApplySetting()
        {
            // Language and icon set go first, because the button content and tooltips set later in
            // this method are looked up in the resources they install.
            var general = settingPanel.Setting.General;
            ApplyLanguage(general.Language);
            ApplyIconSet(general.Icon);
            // Decides whether the minimize and close buttons hide the window or use the helper's
            // normal behaviour.
            ApplyTrayIconSetting(general.MinimizeToTray, general.CloseToTray);
            Topmost = general.Topmost;

            // Size and window state are restored only when the user asked to remember them.
            // Otherwise the sizes declared for the window stay in effect.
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
            // Moves the volume slider, which sets _volume and the player volume through
            // VolumeBar_ValueChanged.
            ApplyPlaybackVolume(playback.Volume);

            // A remembered playlist file takes priority. The unsaved list is used only when no
            // playlist file is remembered or the option is off, so the two are never combined.
            if (playback.RememberPlaylist && !string.IsNullOrEmpty(playback.Playlist))
            {
                LoadPlaylist(playback.Playlist);
            }
            else if (playback.RememberUnsavedList)
            {
                PLM.Add(playback.UnsavedList);
            }

            if (playback.RememberPath)
            {
                // The drive picker and the directory list both take the saved folder, so the file
                // list opens where the user left it.
                drive.Drive = playback.Path;
                dirList.Path = playback.Path;
            }

            if (playback.RememberLoopMode)
            {
                PLM.Loop = playback.LoopMode;
                // Resource keys are built from the enum name. For example, LoopMode.LoopPlaylist
                // looks up "LoopButtonContent_LoopPlaylist" and "LoopButtonTooltip_LoopPlaylist".
                loopButton.Content = RES[$"LoopButtonContent_{PLM.Loop}"];
                loopButton.ToolTip = RES[$"LoopButtonTooltip_{PLM.Loop}"];
            }

            if (playback.RememberRandomMode)
            {
                // Restores the random mode and its button in the same way the loop mode is
                // restored.
                PLM.Random = playback.RandomMode;
                randomButton.Content = RES[$"RandomButtonContent_{PLM.Random}"];
                randomButton.ToolTip = RES[$"RandomButtonTooltip_{PLM.Random}"];
            }

            // Restricts the file list to the saved media type filter through the pattern string
            // that Utility builds.
            ApplyFileListFilter(playback.MediaTypeFilter);

            var lyric = settingPanel.Setting.Lyric;
            // Only the lyric window's Topmost is applied here. Its size and position come from the
            // settings object passed to its constructor.
            _lyricWindow.Topmost = lyric.Topmost;

            settingPanel.ApplyStyle();
        }

        /// <summary>
        /// 应用托盘图标设置
        /// </summary>
        /// <param name="minimize"></param>
        /// <param name="close"></param>
        private void ApplyTrayIconSetting(bool minimize, bool close)
        {
            // When minimizing to the tray, the helper is unhooked from the button so that only
            // MinimizeToTray_Click runs and hides the window. The other branch removes that
            // handler first, then hands the button back to the helper.
            if (minimize)
            {
                HELPER.Minimize = null;
                minimizeButton.Click += MinimizeToTray_Click;
            }
            else
            {
                minimizeButton.Click -= MinimizeToTray_Click;
                HELPER.Minimize = minimizeButton;
            }

            // The close button follows the same pattern. When closing to the tray it only hides
            // the window, and Exit_Click is then the way to really close it.
            if (close)
            {
                HELPER.Close = null;
                closeButton.Click += MinimizeToTray_Click;
            }
            else
            {
                closeButton.Click -= MinimizeToTray_Click;
                HELPER.Close = closeButton;
            }
        }

        /// <summary>
        /// 应用播放速度设置
        /// </summary>
        /// <param name="speed"></param>
        private void ApplyPlaybackSpeed(double speed) => PLAYER.Speed = (float)speed;

        /// <summary>
        /// 应用播放音量设置
        /// </summary>
        /// <param name="volume"></param>
        private void ApplyPlaybackVolume(double volume)
        {
            // Setting the slider can raise VolumeBar_ValueChanged, which updates the volume but
            // also opens the percentage tooltip. The next line closes that tooltip, because no
            // drag is in progress.
            volumeBar.Value = volume;
            if (volumeBar.ToolTip is ToolTip tooltip) tooltip.IsOpen = false;
        }

        /// <summary>
        /// 应用文件过滤器
        /// </summary>
        /// <param name="type"></param>
        private void ApplyFileListFilter(MediaTypeFilter type)
        {
            // The file list shows only names that match the pattern generated for the chosen media
            // types.
            fileList.Pattern = Utility.GenerateMediaTypeFilterString(type);
        }

        /// <summary>
        /// 切换设置界面可见性
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SettingButton_Click(object sender, RoutedEventArgs e)
        {
            // Hiding the panel also saves the settings, so changes made in it persist without
            // waiting for the window to close. Visibility.Hidden is not handled and leaves the
            // panel as it is.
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
        /// 处理语言变化通知
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SettingPanel_RequiringUpdateLanguage(object sender, EventArgs<string> e)
        {
            // Installs the new language resources. The following lines rebuild each tooltip and
            // menu header that the code set by hand, because those values do not follow the
            // resource change by themselves.
            ApplyLanguage(e.Value);

            var resources = Application.Current.Resources;
            // The play button tooltip depends on the current state. Only Playing shows the pause
            // wording, matching what ChangeUIToPlaying and the other state methods set.
            playButton.ToolTip = resources[PLAYER.State == PlayerState.Playing ? "PlayButtonTooltip_Pause" : "PlayButtonTooltip_Play"];
            _lyricWindow?.ChangePlayButton(
                resources[PLAYER.State == PlayerState.Playing ? "LyricPlayButtonContent_Pause" : "LyricPlayButtonContent_Play"],
                resources[PLAYER.State == PlayerState.Playing ? "PlayButtonTooltip_Pause" : "PlayButtonTooltip_Play"].ToString());

            volumeButton.ToolTip = resources[_mute ? "VolumeButtonTooltip_Mute" : "VolumeButtonTooltip_Volume"];
            loopButton.ToolTip = resources[$"LoopButtonTooltip_{PLM.Loop}"];
            randomButton.ToolTip = resources[$"RandomButtonTooltip_{PLM.Random}"];

            // The tray menu headers are refreshed from the new language resources one by one.
            menuOpen.Header = resources["MenuOpenText"];
            menuReset.Header = resources["MenuResetText"];
            menuResetWindowSize.Header = resources["MenuResetWindowSizeText"];
            menuResetWindowPosition.Header = resources["MenuResetWindowPositionText"];
            menuResetLyricSize.Header = resources["MenuResetLyricSizeText"];
            menuResetLyricPosition.Header = resources["MenuResetLyricPositionText"];
            menuExit.Header = resources["MenuExitText"];
        }

        /// <summary>
        /// 处理图标集变化通知
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SettingPanel_RequiringUpdateIconSet(object sender, EventArgs<string> e)
        {
            // Same approach as the language handler, but only button content is refreshed, because
            // the icon set supplies the button glyphs.
            ApplyIconSet(e.Value);

            var resources = Application.Current.Resources;
            playButton.Content = resources[PLAYER.State == PlayerState.Playing ? "PlayButtonContent_Pause" : "PlayButtonContent_Play"];
            _lyricWindow?.ChangePlayButton(
                resources[PLAYER.State == PlayerState.Playing ? "LyricPlayButtonContent_Pause" : "LyricPlayButtonContent_Play"],
                resources[PLAYER.State == PlayerState.Playing ? "PlayButtonTooltip_Pause" : "PlayButtonTooltip_Play"].ToString());

            volumeButton.Content = resources[_mute ? "VolumeButtonContent_Mute" : "VolumeButtonContent_Volume"];
            loopButton.Content = resources[$"LoopButtonContent_{PLM.Loop}"];
            randomButton.Content = resources[$"RandomButtonContent_{PLM.Random}"];
        }

        /// <summary>
        /// 处理窗口置顶状态变化通知
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SettingPanel_RequiringUpdateTopMost(object sender, EventArgs<(bool MainWindow, bool LyricWindow)> e)
        {
            // Main and lyric window Topmost are set from one event value, so both change together.
            Topmost = e.Value.MainWindow;
            _lyricWindow.Topmost = e.Value.LyricWindow;
        }

        /// <summary>
        /// 处理托盘设置变化通知
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SettingPanel_RequiringUpdateTraySetting(object sender, EventArgs<(bool minimize, bool close)> e)
        {
            ApplyTrayIconSetting(e.Value.minimize, e.Value.close);
        }

        private void SettingPanel_RequiringUpdateLyricSetting(object sender, System.EventArgs e)
        {
            // Converts the setting's seconds into milliseconds, e.g. 0.25 s becomes 250 ms. The
            // timer and Lyric_RequestAdjust subtract this value from the player position.
            _lyricOffset = (int)(settingPanel.Setting.Lyric.Offset * 1000);
            // Passes the whole lyric settings object to the lyric window, if one exists.
            _lyricWindow?.ApplySetting(settingPanel.Setting.Lyric);
        }

        /// <summary>
        /// 处理播放速度变化通知
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SettingPanel_RequiringUpdatePlaybackSpeed(object sender, EventArgs<double> e)
        {
            // Applies the speed right away, including to media that is already playing.
            ApplyPlaybackSpeed(e.Value);
        }

        /// <summary>
        /// 处理文件过滤器变化通知
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SettingPanel_RequiringUpdateFileFilter(object sender, EventArgs<MediaTypeFilter> e)
        {
            // Changing the filter re-filters the file list at once. Items already in the playlist
            // are not checked again.
            ApplyFileListFilter(e.Value);
        }

        /// <summary>
        /// 隐藏窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MinimizeToTray_Click(object sender, RoutedEventArgs e)
        {
            // Hiding keeps the application running. Show_Click, from the tray menu, brings the
            // window back.
            Hide();
        }

        /// <summary>
        /// 更新播放器状态
        /// </summary>
        /// <param name="current"></param>
        /// <param name="last"></param>
        private void UpdatePlayerState(PlayerState current, PlayerState last = PlayerState.Unknown)
        {
            // Maps a player state to a UI update. The previous state is passed on only where it
            // changes the behaviour: Error after Loading, and Playing after Searching. States not
            // listed change nothing.
            switch (current)
            {
                case PlayerState.Error:
                    ChangeUIToError(last == PlayerState.Loading);
                    break;
                case PlayerState.Loading:
                    ChangeUIToLoading();
                    break;
                case PlayerState.Stopped:
                    ChangeUIToReady();
                    break;
                case PlayerState.Playing:
                    ChangeUIToPlaying(last == PlayerState.Searching);
                    break;
                case PlayerState.Paused:
                    ChangeUIToPaused();
                    break;
                case PlayerState.NoMedia:
                    ChangeUIToNoMedia();
                    break;
            }
        }

        /// <summary>
        /// 播放器发生错误
        /// </summary>
        /// <param name="wasLoading"></param>
        private void ChangeUIToError(bool wasLoading)
        {
            // The taskbar shows the error state for any error, whether it happened while loading
            // or during playback.
            progress.ProgressState = TaskbarItemProgressState.Error;

            // Only a failure while loading media reports the media name and may skip it. An error
            // during playback only sets the taskbar state.
            if (wasLoading)
            {
                UpdateStatus(
                    nameof(ChangeUIToError),
                    string.Format(RES["UnableLoadMediaStatus"].ToString(), PLM.CurrentMedia),
                    NotifierEventType.TrackChanged,
                    NotifyType.Warning
                );

                // With IgnoreBadMedia set, a media that fails to load is followed at once by the
                // next one, in the same way as the Next button.
                if (settingPanel.Setting.Playback.IgnoreBadMedia)
                {
                    PlayNextMedia();
                }
            }
        }

        /// <summary>
        /// 更改 UI 显示为无字媒体
        /// </summary>
        private void ChangeUIToNoMedia()
        {
            UpdateStatus(nameof(ChangeUIToNoMedia), RES["NoMediaStatus"].ToString());

            // Taskbar progress is hidden entirely when there is no media.
            progress.ProgressState = TaskbarItemProgressState.None;
        }

        /// <summary>
        /// 加载媒体, 进度条转圈圈
        /// </summary>
        private void ChangeUIToLoading()
        {
            // Uses the TrackChanged event type, so the loading message also reaches the notifier
            // as a popup.
            UpdateStatus(
                nameof(ChangeUIToLoading),
                string.Format(RES["LoadingStatus"].ToString(), PLM.CurrentMedia),
                NotifierEventType.TrackChanged,
                NotifyType.Information
            );

            // Indeterminate shows the busy animation on the taskbar until the next state arrives.
            progress.ProgressState = TaskbarItemProgressState.Indeterminate;
        }

        /// <summary>
        /// 进入 Ready 状态
        /// </summary>
        private void ChangeUIToReady()
        {
            // Stopped resets the UI to ready: the play wording on both play buttons, the timer
            // stopped and taskbar progress back to zero.
            UpdateStatus(nameof(ChangeUIToReady), RES["ReadyStatus"].ToString());

            playButton.Content = RES["PlayButtonContent_Play"];
            playButton.ToolTip = RES["PlayButtonTooltip_Play"];
            _lyricWindow?.ChangePlayButton(RES["LyricPlayButtonContent_Play"], RES["PlayButtonTooltip_Play"].ToString());

            // The timer is stopped before the progress is cleared, so a late tick cannot write a
            // position back over the reset.
            PROGRESS.Stop();
            progress.ProgressValue = 0;
        }

        /// <summary>
        /// 进入播放状态
        /// </summary>
        private void ChangeUIToPlaying(bool wasSearch)
        {
            // After a seek, the title and buttons are already correct, so only the status line
            // changes. The timer restarts in both branches.
            if (wasSearch)
            {
                UpdateStatus(nameof(ChangeUIToPlaying), string.Format(RES["PlayingStatus"].ToString(), PLAYER.Path));
            }
            else
            {
                // Song name taken from the player's path. It feeds the tray tooltip and the window
                // title.
                var name = PLAYER.Path.GetSongName();
                icon.ToolTipText = name;
                // One chained assignment sets both the window Title and the visible title text.
                title.Text = Title = $"{name} § RalnoBex3";

                UpdateStatus(nameof(ChangeUIToPlaying), string.Format(RES["PlayingStatus"].ToString(), PLAYER.Path), NotifierEventType.Playback);
                playButton.Content = RES["PlayButtonContent_Pause"];
                playButton.ToolTip = RES["PlayButtonTooltip_Pause"];
                // The lyric window gets its own pause content but shares the tooltip text with the
                // main play button.
                _lyricWindow?.ChangePlayButton(RES["LyricPlayButtonContent_Pause"], RES["PlayButtonTooltip_Pause"].ToString());
            }

            // Starts the timer that moves the slider and the lyrics, and sets the taskbar to
            // normal progress.
            PROGRESS.Start();
            progress.ProgressState = TaskbarItemProgressState.Normal;
        }

        /// <summary>
        /// 进入暂停状态
        /// </summary>
        private void ChangeUIToPaused()
        {
            // Pausing reports through the Playback event type and puts the play wording back on
            // both play buttons.
            UpdateStatus(nameof(ChangeUIToPaused), RES["PausedStatus"].ToString(), NotifierEventType.Playback);

            playButton.Content = RES["PlayButtonContent_Play"];
            playButton.ToolTip = RES["PlayButtonTooltip_Play"];
            _lyricWindow?.ChangePlayButton(RES["LyricPlayButtonContent_Play"], RES["PlayButtonTooltip_Play"].ToString());

            // Stopping the timer freezes the slider and the lyric line at the paused position.
            PROGRESS.Stop();
            progress.ProgressState = TaskbarItemProgressState.Paused;
        }

        /// <summary>
        /// 播放/暂停控制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PlayButton_Click(object sender, RoutedEventArgs e)
        {
            PlayControl();
        }

        /// <summary>
        /// 停止播放控制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StopButton_Click(object sender, RoutedEventArgs e)
        {
            StopPlay();
        }

        /// <summary>
        /// 播放上一首
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PreviousButton_Click(object sender, RoutedEventArgs e)
        {
            PlayPreviousMedia();
        }

        /// <summary>
        /// 播放下一首
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NextButton_Click(object sender, RoutedEventArgs e)
        {
            PlayNextMedia();
        }

        /// <summary>
        /// 循环方式切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LoopButton_Click(object sender, RoutedEventArgs e)
        {
            SwitchLoopMode();
        }

        /// <summary>
        /// 随机播放切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RandomButton_Click(object sender, RoutedEventArgs e)
        {
            SwitchRandomMode();
        }

        /// <summary>
        /// 静音/取消静音
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VolumeButton_Click(object sender, RoutedEventArgs e)
        {
            // Mute toggles between volume 0 and the stored _volume. The slider value itself is
            // never changed by muting.
            _mute = !_mute;
            if (_mute)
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
        /// 调节音量
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VolumeBar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            _volume = (float)volumeBar.Value;
            if (volumeBar.ToolTip is ToolTip tooltip)
            {
                // Shows the new volume as a whole percentage above the slider, e.g. 0.35 shows as
                // 35 percent. The tooltip is opened by hand so it follows the drag.
                tooltip.Content = _volume.ToString("P0");
                tooltip.IsOpen = true;
                tooltip.Placement = System.Windows.Controls.Primitives.PlacementMode.Top;
                tooltip.PlacementTarget = volumeBar;
            }
            // While muted, slider moves are only remembered in _volume and take effect on unmute.
            if (!_mute) PLAYER.Volume = _volume;
        }

        /// <summary>
        /// 鼠标抬起时关闭音量提示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VolumeBar_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Closes the percentage tooltip that VolumeBar_ValueChanged opened during the drag.
            if (volumeBar.ToolTip is ToolTip tooltip) tooltip.IsOpen = false;
        }

        /// <summary>
        /// 播放器当前窗口有效时检测按键响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Keys that are registered as global hotkeys are skipped, because the hotkey handler
            // has already acted on the same press.
            var key = e.Key;
            if (HOTKEY.ContainsKey(key)) return;

            switch (key)
            {
                case Key.MediaPreviousTrack:
                    PlayPreviousMedia();
                    break;
                case Key.MediaNextTrack:
                    PlayNextMedia();
                    break;
                case Key.MediaPlayPause:
                    PlayControl();
                    break;
                case Key.MediaStop:
                    StopPlay();
                    break;
            }
        }

        #region 播放控制

        /// <summary>
        /// 停止播放
        /// </summary>
        private void StopPlay()
        {
            PLAYER.Stop();
        }

        /// <summary>
        /// 播放控制
        /// </summary>
        private void PlayControl()
        {
            // Stopped and Paused resume, and Playing pauses. NoMedia and Error start the next
            // playlist entry if there is one. Any other state, such as Loading, ignores the press.
            switch (PLAYER.State)
            {
                case PlayerState.Stopped:
                case PlayerState.Paused:
                    PLAYER.Play();
                    break;
                case PlayerState.Playing:
                    PLAYER.Pause();
                    break;
                case PlayerState.NoMedia:
                case PlayerState.Error:
                    if (!PLM.IsEmpty) PlayNextMedia();
                    break;
            }
        }

        /// <summary>
        /// 播放新媒体的时候初始化 UI
        /// </summary>
        private void PlayNewMedia()
        {
            // Lyrics for the new media are loaded before it plays. The next line clears the line
            // still shown from the previous song.
            TryLoadLyric();
            _lyricWindow.ShowLyric(string.Empty);

            // The slider range is the media length in milliseconds, the same unit the timer writes
            // and the seek reads.
            progressBar.IsEnabled = true;
            progressBar.Maximum = PLAYER.Length;
            mediaLength.Content = Utility.ConvertMillisecondsToHumanReadableTime(PLAYER.Length);

            // The slider value is applied unless muted.
            PLAYER.Volume = _mute ? 0 : (float)volumeBar.Value;
            // The volume set above keeps a muted player silent even though a new media was opened.
            PLAYER.Play();
        }

        /// <summary>
        /// 播放指定媒体
        /// </summary>
        /// <param name="sequence"></param>
        private void PlaySpecifiedMedia(int sequence)
        {
            // JumpTo returns null when it cannot move to that index. The current playback then
            // carries on untouched.
            var path = PLM.JumpTo(sequence);
            if (path == null) return;

            // The old media is closed before the new one opens. If Open fails, the player stays
            // closed and PlayNewMedia is skipped.
            PLAYER.Close();
            if (PLAYER.Open(path)) PlayNewMedia();
        }

        /// <summary>
        /// 播放上一个媒体
        /// </summary>
        private void PlayPreviousMedia()
        {
            // The previous path goes straight into Open. If Open fails, the player is left closed
            // and no UI is reset.
            PLAYER.Close();
            if (PLAYER.Open(PLM.PreviousMedia()))
            {
                PlayNewMedia();
            }
        }

        /// <summary>
        /// 播放下一个媒体
        /// </summary>
        /// <param name="auto"></param>
        private void PlayNextMedia(bool auto = false)
        {
            System.Console.WriteLine(PLAYER.Close());
            // A null result means PLM has no media to move to. The slider is then disabled and
            // zeroed instead of opening anything.
            var media = PLM.NextMedia(auto);
            if (media == null)
            {
                progressBar.IsEnabled = false;
                // One chained assignment zeroes the slider value and then its maximum.
                progressBar.Maximum = progressBar.Value = 0;
            }
            else if (PLAYER.Open(media))
            {
                PlayNewMedia();
            }
        }

        #endregion

        #region 播放模式

        /// <summary>
        /// 切换循环模式
        /// </summary>
        private void SwitchLoopMode()
        {
            // Cycles None, then LoopMedia, then LoopPlaylist, then back to None. The button
            // content and tooltip are refreshed afterwards from keys built on the new value.
            switch (PLM.Loop)
            {
                case LoopMode.None:
                    PLM.Loop = LoopMode.LoopMedia;
                    break;
                case LoopMode.LoopMedia:
                    PLM.Loop = LoopMode.LoopPlaylist;
                    break;
                case LoopMode.LoopPlaylist:
                    PLM.Loop = LoopMode.None;
                    break;
            }

            loopButton.Content = RES[$"LoopButtonContent_{PLM.Loop}"];
            loopButton.ToolTip = RES[$"LoopButtonTooltip_{PLM.Loop}"];
        }

        /// <summary>
        /// 切换随机模式
        /// </summary>
        private void SwitchRandomMode()
        {
            // Cycles Sequence, then Random, then Shuffle, then back to Sequence, and refreshes the
            // button the same way.
            switch (PLM.Random)
            {
                case RandomMode.Sequence:
                    PLM.Random = RandomMode.Random;
                    break;
                case RandomMode.Random:
                    PLM.Random = RandomMode.Shuffle;
                    break;
                case RandomMode.Shuffle:
                    PLM.Random = RandomMode.Sequence;
                    break;
            }

            randomButton.Content = RES[$"RandomButtonContent_{PLM.Random}"];
            randomButton.ToolTip = RES[$"RandomButtonTooltip_{PLM.Random}"];
        }

        #endregion

        #region 进度条控制

        /// <summary>
        /// 拖动进度条
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ProgressBar_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marks the start of a drag, so the timer stops moving the slider and ValueChanged
            // reports the target time.
            _scrolling = true;
        }

        /// <summary>
        /// 拖动进度条
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ProgressBar_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The seek happens only on release. Playback then jumps once to the slider value in
            // milliseconds.
            _scrolling = false;
            PLAYER.Position = (int)progressBar.Value;
            // Passing Searching as the last state makes a playing player take the light path in
            // ChangeUIToPlaying: status text and timer only.
            UpdatePlayerState(PLAYER.State, PlayerState.Searching);
        }

        private void ProgressBar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // While dragging, the status bar shows the time under the thumb. For example, a value
            // of 65000 is passed to the formatter as 65000 ms.
            if (_scrolling) UpdateStatus(nameof(ProgressBar_ValueChanged), string.Format(RES["JumpingStatus"].ToString(), Utility.ConvertMillisecondsToHumanReadableTime((int)progressBar.Value)));
        }

        #endregion

        #region 播放列表管理

        /// <summary>
        /// 双击列表中的媒体时播放它
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Playlist_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The item under the mouse becomes the selection. When the click hits no item, the
            // existing selection is played instead.
            int select = GetPlaylistClickIndex(e);
            if (select != -1) playlist.SelectedIndex = select;
            PlaySpecifiedMedia(playlist.SelectedIndex);
        }

        private void Playlist_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Pressing on a playlist entry starts a move drag carrying that PlaylistItem.
            // Playlist_Drop recognises it and reorders the list.
            if (e.OriginalSource is FrameworkElement element && element.DataContext is PlaylistItem item) DragDrop.DoDragDrop(playlist, item, DragDropEffects.Move);
        }

        /// <summary>
        /// 拖入媒体时更新图标提示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Playlist_DragOver(object sender, DragEventArgs e)
        {
            // Every drag over the playlist shows the move cursor, whatever it carries.
            e.Effects = DragDropEffects.Move;
            e.Handled = true;
        }

        /// <summary>
        /// 拖入媒体后开始处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Playlist_Drop(object sender, DragEventArgs e)
        {
            // Three payloads are accepted: files dropped from outside (FileDrop), a PlaylistItem
            // being reordered, and an array of names dragged from the file list.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                var files = (string[])e.Data.GetData(DataFormats.FileDrop);
                // Dropped files are first filtered by the current media type filter, then inserted
                // where they were dropped.
                PLM.Insert(GetDropIndex(e), Utility.FilterSupportedFiles(files, settingPanel.Setting.Playback.MediaTypeFilter));
                playlist.Items.Refresh();
            }
            else if (e.Data.GetData(typeof(PlaylistItem)) is PlaylistItem currentItem)
            {
                // Reordering removes the item, then inserts its path at the target index. It only
                // happens when the target is a different, valid row, so dropping an item on itself
                // or below the last row does nothing.
                int oldIndex = PLM.IndexOf(currentItem);
                int newIndex = GetDropIndex(e);
                if (oldIndex != newIndex && newIndex >= 0 && newIndex < PLM.Count)
                {
                    PLM.Remove(oldIndex);
                    PLM.Insert(newIndex, currentItem.Path);
                    playlist.Items.Refresh();
                }
            }
            else if (e.Data.GetData(typeof(string[])) is string[] selectedFiles)
            {
                // File list entries are bare names, so the current folder is joined to each one
                // before insertion. The file list selection is then cleared.
                PLM.Insert(GetDropIndex(e), GenerateMediaPaths(fileList.Path, selectedFiles));
                fileList.SelectedIndex = -1;
                playlist.Items.Refresh();
            }
        }

        #endregion

        #region 添加媒体

        /// <summary>
        /// 拖动所选媒体文件到播放列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FileList_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A drag starts only when the press lands on a file entry. It carries all selected
            // names, so a multi-selection moves together.
            if (e.OriginalSource is FrameworkElement element && element.DataContext is string)
            {
                DragDrop.DoDragDrop(playlist, fileList.SelectedItems.Cast<string>().ToArray(), DragDropEffects.Move);
            }
        }

        private void FileList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double click with nothing selected only writes the hit element to the console and
            // adds nothing.
            if (fileList.SelectedItems.Count == 0)
            {
                Console.WriteLine(VisualTreeHelper.HitTest(this, e.GetPosition(this)).VisualHit.ToString());
                return;
            }
            // The selected names are copied into an array, made into full paths and appended to
            // the end of the playlist.
            string[] selectedFiles = new string[fileList.SelectedItems.Count];
            fileList.SelectedItems.CopyTo(selectedFiles, 0);
            PLM.Add(GenerateMediaPaths(fileList.Path, selectedFiles));
            fileList.SelectedIndex = -1;
            playlist.Items.Refresh();
        }

        /// <summary>
        /// 单击添加按钮添加所选媒体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddMedia_Click(object sender, RoutedEventArgs e)
        {
            // The Add button does the same as a double click, but returns quietly when nothing is
            // selected.
            if (0 == fileList.SelectedItems.Count) return;
            string[] selectedFiles = new string[fileList.SelectedItems.Count];
            fileList.SelectedItems.CopyTo(selectedFiles, 0);
            PLM.Add(GenerateMediaPaths(fileList.Path, selectedFiles));
            fileList.SelectedIndex = -1;
            playlist.Items.Refresh();
        }

        /// <summary>
        /// 单击添加全部按钮添加全部媒体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddAllMedia_Click(object sender, RoutedEventArgs e)
        {
            // Adds every entry the file list currently shows, that is all names that pass its
            // pattern, without touching the selection.
            if (0 >= fileList.Items.Count) return;
            string[] mediaList = new string[fileList.Items.Count];
            fileList.Items.CopyTo(mediaList, 0);
            PLM.Add(GenerateMediaPaths(fileList.Path, mediaList));
            playlist.Items.Refresh();
        }

        /// <summary>
        /// 单击移除按钮移除所选媒体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RemoveMedia_Click(object sender, RoutedEventArgs e)
        {
            // Every selected item is turned into its index, and all indices go to PLM.Remove in
            // one call instead of one item at a time.
            if (0 >= playlist.SelectedItems.Count) return;
            PLM.Remove(playlist.SelectedItems.Cast<object>().Select(o => playlist.Items.IndexOf(o)).ToArray());
            playlist.SelectedIndex = -1;
            playlist.Items.Refresh();
        }

        /// <summary>
        /// 单击清空按钮清空播放列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ClearPlaylist_Click(object sender, RoutedEventArgs e)
        {
            // A modified list asks first. Yes saves, and clearing stops if the list is still
            // modified afterwards, because the save failed or its dialog was cancelled. No
            // continues and discards. Cancel stops.
            if (PLM.IsModified)
            {
                switch (MessageBox.Show(RES["PlaylistModifiedMessage"].ToString(), "RalnoBex3", MessageBoxButton.YesNoCancel, MessageBoxImage.Question))
                {
                    case MessageBoxResult.Yes:
                        if (string.IsNullOrWhiteSpace(_playlistFile)) SaveNewPlaylist(); else SavePlaylist();
                        if (PLM.IsModified) return;
                        break;
                    case MessageBoxResult.Cancel:
                        return;
                }
            }
            // After Yes the list is cleared only when the save succeeded. A No answer discards the
            // changes.
            _playlistFile = string.Empty;
            PLM.Clear();
            playlist.Items.Refresh();
        }
        #endregion

        #region 加载/保存播放列表

        /// <summary>
        /// Index of the playlist row under the mouse, or -1.
        /// </summary>
        private int GetPlaylistClickIndex(MouseButtonEventArgs e)
        {
            return GetPlaylistIndexFromVisualHit(VisualTreeHelper.HitTest(playlist, e.GetPosition(playlist)));
        }

        /// <summary>
        /// When the drop point misses a row, for example on the gap between two rows, a second hit
        /// test 5 px lower tries the next row. The result stays -1 if both miss.
        /// </summary>
        private int GetDropIndex(DragEventArgs e)
        {
            Point pos = e.GetPosition(playlist);
            int index = GetPlaylistIndexFromVisualHit(VisualTreeHelper.HitTest(playlist, pos));
            if (index == -1) index = GetPlaylistIndexFromVisualHit(VisualTreeHelper.HitTest(playlist, pos + new Vector(0, 5)));
            return index;
        }

        /// <summary>
        /// Walks up from the element that was hit to its ListBoxItem container and asks the
        /// generator for that container's index. Anything outside a row gives -1.
        /// </summary>
        private int GetPlaylistIndexFromVisualHit(HitTestResult hit)
        {
            var visual = hit?.VisualHit;
            if (visual != null)
            {
                var item = visual.FindAncestor<ListBoxItem>();
                if (item != null) return playlist.ItemContainerGenerator.IndexFromContainer(item);
            }

            return -1;
        }

        /// <summary>
        /// 生成媒体文件的相对路径
        /// </summary>
        /// <param name="files"></param>
        private string[] GenerateMediaPaths(string path, IEnumerable<string> files)
        {
            // A null or empty input gives an empty array, so callers can pass the result straight
            // to PLM.
            if (files == null || files.Count() == 0) return Array.Empty<string>();

            // With no folder, the names are returned as they are, which assumes they are already
            // full paths.
            if (string.IsNullOrWhiteSpace(path)) return files.ToArray();

            var paths = new string[files.Count()];
            int i = 0;
            // Joins with a backslash. For example, folder "D:\Songs" and name "a.mp3" give
            // "D:\Songs\a.mp3".
            foreach (var file in files) paths[i++] = path + '\\' + file;

            return paths;
        }

        private void AddMediaThenPlay(string path)
        {
            // When PLM rejects the path, nothing is selected or played.
            if (!PLM.Add(path)) return;

            playlist.Items.Refresh();
            // The last row is taken to be the one just added. It is selected and played at once.
            int index = playlist.Items.Count - 1;
            playlist.SelectedIndex = index;
            PlaySpecifiedMedia(index);
        }

        /// <summary>
        /// 加载播放列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LoadPlaylist_Click(object sender, RoutedEventArgs e)
        {
            // Opening another playlist over unsaved changes first runs the Yes/No/Cancel prompt.
            // It stops when that prompt returns false.
            if (PLM.IsModified && !AskSavePlaylistFirst()) return;

            LoadPlaylist();
        }

        /// <summary>
        /// 保存播放列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SavePlaylist_Click(object sender, RoutedEventArgs e)
        {
            // Saving is refused with a warning for an empty list and for one that has no changes.
            // A list without a file path goes to the Save As dialog.
            if (PLM.IsEmpty)
            {
                UpdateStatus(nameof(SavePlaylist_Click), RES["PlaylistEmptyStatus"].ToString(), NotifierEventType.Playlist, NotifyType.Warning);
            }
            else if (!PLM.IsModified)
            {
                UpdateStatus(nameof(SavePlaylist_Click), RES["PlaylistNotModifiedStatus"].ToString(), NotifierEventType.Playlist, NotifyType.Warning);
            }
            else
            {
                if (string.IsNullOrWhiteSpace(_playlistFile))
                {
                    SaveNewPlaylist();
                }
                else
                {
                    SavePlaylist();
                }
            }
        }

        /// <summary>
        /// 另存为播放列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SavePlaylistAs_Click(object sender, RoutedEventArgs e)
        {
            // Save As always asks for a new path, even when the list is unmodified or already has
            // a file.
            SaveNewPlaylist();
        }

        /// <summary>
        /// 加载播放列表
        /// </summary>
        private void LoadPlaylist()
        {
            // Loads only when the dialog returns a path. A cancelled dialog gives no string and
            // nothing happens.
            if (Utility.ShowOpenFileDialog() is string file) LoadPlaylist(file);
        }

        /// <summary>
        /// 加载指定路径的播放列表
        /// </summary>
        /// <param name="file"></param>
        private void LoadPlaylist(string file)
        {
            // The path is remembered only after a successful load, so a failed load keeps the
            // previous playlist file and only reports a warning.
            if (PLM.Load(file))
            {
                _playlistFile = file;
                // Refreshes the default collection view over PLM, so the bound list shows the
                // loaded contents.
                CollectionViewSource.GetDefaultView(PLM).Refresh();
                UpdateStatus(nameof(LoadPlaylist), string.Format(RES["PlaylistLoadedStatus"].ToString(), file), NotifierEventType.Playlist, NotifyType.Success);
            }
            else
            {
                UpdateStatus(nameof(LoadPlaylist), string.Format(RES["PlaylistLoadFailedStatus"].ToString(), file), NotifierEventType.Playlist, NotifyType.Warning);
            }
        }

        /// <summary>
        /// 保存播放列表
        /// </summary>
        private void SavePlaylist()
        {
            // Overwrites the remembered file. Success or failure is reported through the notifier,
            // and IsModified is left to PLM.
            if (PLM.Save(_playlistFile, true))
            {
                UpdateStatus(nameof(SavePlaylist), string.Format(RES["PlaylistSavedStatus"].ToString(), _playlistFile), NotifierEventType.Playlist, NotifyType.Success);
            }
            else
            {
                UpdateStatus(nameof(SavePlaylist), string.Format(RES["PlaylistSaveFailedStatus"].ToString(), _playlistFile), NotifierEventType.Playlist, NotifyType.Warning);
            }
        }

        /// <summary>
        /// 保存播放列表到新文件
        /// </summary>
        private void SaveNewPlaylist()
        {
            // A cancelled dialog returns without saving, which leaves IsModified set. The save
            // prompts use that to abort.
            if (!(Utility.ShowSaveFileDialog() is string file)) return;

            if (PLM.Save(file, true))
            {
                // The new path becomes the current playlist file only if the save succeeded.
                _playlistFile = file;
                UpdateStatus(nameof(SaveNewPlaylist), string.Format(RES["PlaylistSavedStatus"].ToString(), _playlistFile), NotifierEventType.Playlist, NotifyType.Success);
            }
            else
            {
                UpdateStatus(nameof(SaveNewPlaylist), string.Format(RES["PlaylistSaveFailedStatus"].ToString(), file), NotifierEventType.Playlist, NotifyType.Warning);
            }
        }

        /// <summary>
        /// 加载 / 切换 / 清空播放列表前弹窗询问是否保存
        /// </summary>
        /// <returns></returns>
        private bool AskSavePlaylistFirst()
        {
            // Returns true when the caller may go on and discard or replace the list. That is the
            // case for No, or for Yes followed by a save that left the list unmodified.
            switch (MessageBox.Show(RES["PlaylistModifiedMessage"].ToString(), "RalnoBex3", MessageBoxButton.YesNoCancel, MessageBoxImage.Question))
            {
                case MessageBoxResult.Yes:
                    // A list never saved to a file asks for a path; a failed or cancelled save aborts.
                    if (string.IsNullOrWhiteSpace(_playlistFile)) SaveNewPlaylist(); else SavePlaylist();
                    return !PLM.IsModified;
                case MessageBoxResult.No:
                    return true;
                case MessageBoxResult.Cancel:
                default:
                    // Cancel and any other result, such as closing the dialog, keep the current
                    // list.
                    return false;
            }
        }

        #endregion

        /// <summary>
        /// Gives other code in the assembly the lyric window as a plain Window.
        /// </summary>
        internal Window LyricWindow => _lyricWindow;

        #region 歌词相关

        /// <summary>
        /// Creates the lyric window from the lyric settings and wires its requests back to the
        /// player methods. The window is shown at once, at startup.
        /// </summary>
        private void InitializeLyricWindow()
        {
            _lyricWindow = new LyricWindow(settingPanel.Setting.Lyric);
            _lyricWindow.RequestReload += Lyric_RequestReload;
            _lyricWindow.RequestSave += Lyric_RequestSave;
            _lyricWindow.RequestOffset += Lyric_RequestOffset;
            _lyricWindow.RequestAdjust += Lyric_RequestAdjust;
            // When e.Value is true and the matching media key is registered as a global hotkey,
            // the request is dropped and the key is left to the hotkey handler. Otherwise the
            // action runs.
            _lyricWindow.RequestPrevious += (s, e) => { if (!e.Value || !HOTKEY.ContainsKey(Key.MediaPreviousTrack)) PlayPreviousMedia(); };
            _lyricWindow.RequestPlay += (s, e) => { if (!e.Value || !HOTKEY.ContainsKey(Key.MediaPlayPause)) PlayControl(); };
            _lyricWindow.RequestNext += (s, e) => { if (!e.Value || !HOTKEY.ContainsKey(Key.MediaNextTrack)) PlayNextMedia(); };

            _lyricWindow.Show();
        }

        private void Lyric_RequestReload(object sender, System.EventArgs e)
        {
            // With lyric loading turned off, a reload only reports that lyrics are disabled.
            if (!settingPanel.Setting.Lyric.LoadLyric)
            {
                Popup(RES["LyricDisabledStatus"].ToString(), NotifierEventType.Lyric, NotifyType.Information);
                return;
            }

            // Reloads from the current media's lyric file. A failure is reported only here,
            // because TryLoadLyric announces successes alone.
            TryLoadLyric();

            if (!_hasLyric) Popup(RES["LyricNotExistStatus"].ToString(), NotifierEventType.Lyric, NotifyType.Warning);
        }

        private void Lyric_RequestSave(object sender, System.EventArgs e)
        {
            if (!settingPanel.Setting.Lyric.LoadLyric)
            {
                Popup(RES["LyricDisabledStatus"].ToString(), NotifierEventType.Lyric, NotifyType.Information);
                return;
            }

            // There is nothing to save when no lyric was loaded.
            if (!_hasLyric)
            {
                Popup(RES["LyricNotExistStatus"].ToString(), NotifierEventType.Lyric, NotifyType.Warning);
                return;
            }

            // Writes the in-memory timeline, including any offset or timestamp changes, back to
            // the file it was loaded from.
            if (LYRIC.SaveToLrc(_lyricFile, true, true))
            {
                Popup(string.Format(RES["LyricSavedStatus"].ToString(), _lyricFile), NotifierEventType.Lyric, NotifyType.Success);
            }
            else
            {
                Popup(string.Format(RES["LyricSaveFailedStatus"].ToString(), _lyricFile), NotifierEventType.Lyric, NotifyType.Warning);
            }
        }

        private void Lyric_RequestOffset(object sender, EventArgs<int> e)
        {
            if (!_hasLyric)
            {
                Popup(RES["LyricNotExistStatus"].ToString(), NotifierEventType.Lyric, NotifyType.Warning);
                return;
            }

            // Changes the timeline's own Offset, not _lyricOffset. The popup shows both values in
            // seconds, e.g. 1500 becomes 1.5.
            int before = LYRIC.Offset;
            LYRIC.Offset += e.Value;

            Popup(string.Format(RES["LyricOffsetChangedStatus"].ToString(), before / 1000.0, LYRIC.Offset / 1000.0), NotifierEventType.Lyric, NotifyType.Information);
        }

        private void Lyric_RequestAdjust(object sender, EventArgs<int> e)
        {
            if (!_hasLyric)
            {
                Popup(RES["LyricNotExistStatus"].ToString(), NotifierEventType.Lyric, NotifyType.Warning);
                return;
            }

            // Timestamp of the line currently playing, in hundredths of a second. For example,
            // position 12340 ms with a 500 ms offset gives (12340 - 500) / 10 = 1184.
            int timestamp = (PLAYER.Position - _lyricOffset) / 10;
            // The line text is read before the adjustment, so the popup names the line that was
            // moved.
            string lyric = LYRIC[timestamp];
            // The popup shows the change divided by 100, e.g. 50 is shown as 0.5 seconds.
            if (LYRIC.AdjustTime(timestamp, e.Value, TimeConflictSolution.AutoAdjust))
            {
                Popup(string.Format(RES["LyricTimestampChangedStatus"].ToString(), lyric, e.Value / 100.0), NotifierEventType.Lyric, NotifyType.Information);
            }
            else
            {
                Popup(string.Format(RES["LyricTimestampChangeFailedStatus"].ToString(), lyric), NotifierEventType.Lyric, NotifyType.Information);
            }
        }

        private void TryLoadLyric()
        {
            // Lyrics are looked up only when loading is enabled and a current media exists. With
            // no current media, _hasLyric and _lyricFile keep their previous values.
            if (settingPanel.Setting.Lyric.LoadLyric)
            {
                if (PLM.CurrentMedia != null)
                {
                    _lyricFile = PLM.CurrentMedia.GetLyricFilename();
                    // _hasLyric follows the load result, so a media without lyrics stops the timer
                    // from showing lines from the last song.
                    _hasLyric = LYRIC.LoadFromLrc(_lyricFile);
                    if (_hasLyric) Popup(string.Format(RES["LyricLoadedStatus"].ToString(), _lyricFile), NotifierEventType.Lyric, NotifyType.Information);
                }
            }
            else
            {
                // Turning lyric loading off also hides lyrics that are already loaded.
                _hasLyric = false;
            }
        }

        #endregion

        #region 窗口操作

        /// <summary>
        /// 将播放器还原至上一状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Show_Click(object sender, RoutedEventArgs e)
        {
            // Brings the hidden or minimized window back and gives it focus, after a hide to the
            // tray.
            this.ShowAndFocus();
        }

        /// <summary>
        /// 还原播放器窗口的位置到默认状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ResetPosition_Click(object sender, RoutedEventArgs e)
        {
            // Resets only the main window's position. The lyric window has its own reset.
            this.ResetPosition();
        }

        /// <summary>
        /// 还原播放器窗口的尺寸到默认状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ResetSize_Click(object sender, RoutedEventArgs e)
        {
            this.ResetSize(450, 800);
        }

        /// <summary>
        /// 还原歌词窗口的位置到默认状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ResetLyricPosition_Click(object sender, RoutedEventArgs e)
        {
            // Lyric window reset, separate from the main window so each can be restored on its
            // own.
            _lyricWindow.ResetPosition();
        }

        /// <summary>
        /// 还原歌词窗口的尺寸到默认状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ResetLyricSize_Click(object sender, RoutedEventArgs e)
        {
            _lyricWindow.ResetSize(160, 800);
        }

        /// <summary>
        /// 从托盘菜单关闭程序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            // Really closes the window, which runs Window_Closed and saves the settings, even when
            // the close button only hides to the tray.
            Close();
        }

        #endregion

        #region UI 界面

        /// <summary>
        /// 设置语言(en_US 保底)
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        private bool ApplyLanguage(string code)
        {
            // Installs the language resources for the code. When they cannot be applied, the en_US
            // resources are used.
            return Utility.ApplyResource("Language", code, "en_US", "Language.en_US");
        }

        /// <summary>
        /// 设置图标集(Dingbat 保底)
        /// </summary>
        /// <param name="set"></param>
        /// <returns></returns>
        private bool ApplyIconSet(string set)
        {
            // Installs the icon set resources. When they cannot be applied, the Dingbat set is
            // used.
            return Utility.ApplyResource("IconSet", set, "Dingbat", "IconSet.Dingbat");
        }

        #endregion

        /// <summary>
        /// 更新状态栏的信息
        /// </summary>
        private void UpdateStatus(string source, string status, NotifierEventType @event = NotifierEventType.None, NotifyType type = NotifyType.Default)
        {
            // The status bar always shows the text. A notifier popup appears only when an event
            // type other than None is given. The source argument is not used.
            if (@event != NotifierEventType.None) Popup(status, @event, type);
            statusBar.Text = status;
        }

        /// <summary>
        /// 小弹窗提示用户
        /// </summary>
        /// <param name="message"></param>
        /// <param name="event"></param>
        /// <param name="type"></param>
        private void Popup(string message, NotifierEventType @event, NotifyType type = NotifyType.Default)
        {
            // Every popup goes through the notifier manager, which receives the event type and the
            // severity.
            NotifierManager.Notify(message, @event, type);
        }
    }
}
