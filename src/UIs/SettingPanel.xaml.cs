/*
 * Binds the settings page's controls to a Setting object that is loaded from and saved to a
 * settings file. LoadSetting reads the file or falls back to defaults, switches console logging,
 * builds the StyleManager, and then copies the values into the controls through the Get… methods;
 * SaveSetting writes the object back. Each option pairs a Get… method (setting to control) with a
 * Set… method (control to setting), called from its event handler. Many handlers then raise a
 * RequiringUpdate… event, rebuild the notifier or reapply the style so the rest of the program
 * follows the change. Setting is shared by all of these methods and is null until LoadSetting has
 * run.
 */
using RalnoBex.Notifiers;
using RalnoBex.Settings;
using RalnoBex.Styles;
using JTool;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ToastNotifications.Position;

namespace RalnoBex.UIs
{
    public partial class SettingPanel : UserControl
    {
        /// <summary>
        /// Relative file name passed unchanged to Setting.LoadFromFile and Setting.SaveToFile.
        /// </summary>
        const string SETTING_FILE = "RalnoBex3.jcfg";
        /// <summary>
        /// Becomes true only in the constructor's last statement. Change handlers that test it
        /// ignore events raised while InitializeComponent and InitializeComboBoxes build the
        /// controls, when Setting is still null. Because it is readonly, it stays true afterwards,
        /// so later programmatic changes, including those made by ApplySettingToUI, do reach the
        /// handlers.
        /// </summary>
        readonly bool INIT_UI;
        /// <summary>
        /// The twelve shade and text color buttons, shown together only for the Manual style type;
        /// their names are the keys SetColorSetting switches on.
        /// </summary>
        readonly List<Button> MANUAL_COLOR_BTNS;
        /// <summary>
        /// Black-and-white and brightness controls, hidden together when the style type is Theme.
        /// </summary>
        readonly List<UIElement> DARK_LIGHT_MODE;

        public SettingPanel()
        {
            InitializeComponent();
            // Fills the language, icon and theme lists while INIT_UI is still false, so any
            // selection events this raises are dropped by the guarded handlers.
            InitializeComboBoxes();
            MANUAL_COLOR_BTNS = new List<Button>
            {
                primaryText, secondaryText, decorativeText,
                primaryLow, secondaryLow, decorativeLow,
                primaryMiddle, secondaryMiddle, decorativeMiddle,
                primaryHigh, secondaryHigh, decorativeHigh
            };
            DARK_LIGHT_MODE = new List<UIElement>()
            {blackAndWhiteOnly, darkStyle, autoStyle, lightStyle};

            INIT_UI = true;
        }

        void InitializeComboBoxes()
        {
            var keys = new List<string>();
            var res = Application.Current.Resources;
            // Takes only application-level resource keys whose value is a ResourceDictionary.
            // Cast<string> expects every key in the application resources to be a string.
            keys.AddRange(res.Keys.Cast<string>().Where(k => (res[k] as ResourceDictionary) != null));
            // Adds .xaml files from the current working directory by base name;
            // GetFileNameWithoutExtension strips only the last extension, so "Theme.Blue.xaml"
            // contributes "Theme.Blue".
            keys.AddRange(
                Directory.GetFiles(".", "*.xaml")
                    .Select(f => Path.GetFileNameWithoutExtension(f)));

            // Keeps keys starting with the prefix, sorts them, strips the prefix and removes
            // duplicates. For example, a resource "Theme.Blue" plus a file "Theme.Blue.xaml" yield
            // one "Blue" item. The query is lazy and is enumerated when a combo box reads its
            // ItemsSource.
            IEnumerable<string> Filter(string key) =>
                keys.Where(k => k.StartsWith(key))
                    .OrderBy(k => k)
                    .Select(k => k.Substring(key.Length))
                    .Distinct();

            this.language.ItemsSource = Filter("Language.");
            this.icon.ItemsSource = Filter("IconSet.");
            this.themes.ItemsSource = Filter("Theme.");
        }

        /// <summary>
        /// Null until LoadSetting; every Get… and Set… method dereferences it.
        /// </summary>
        public Setting Setting { get; private set; }
        /// <summary>
        /// Created in LoadSetting from Setting.Style; ApplyStyle calls through it.
        /// </summary>
        public StyleManager StyleManager { get; private set; }

        public void LoadSetting()
        {
            this.Setting = Setting.LoadFromFile(SETTING_FILE);
            // A null result from LoadFromFile is replaced by a default Setting, so the rest of the
            // class can assume Setting is present.
            if (this.Setting == null) this.Setting = new Setting();
            // Needed here as well as in DebugLog_Click, because GetOutputLogSetting only sets the
            // checkbox and never calls ApplyOutputLog.
            ApplyOutputLog(this.Setting.General.OutputLog);
            // Must be created before ApplySettingToUI. Selecting the theme there can raise
            // Themes_SelectionChanged, which calls ApplyStyle without an INIT_UI check.
            this.StyleManager = new StyleManager(this.Setting.Style);
            ApplySettingToUI();
        }

        public void SaveSetting()
        {
            // Writes the current in-memory Setting. Nothing in this class saves on change, so
            // edits last only if this is called.
            Setting.SaveToFile(SETTING_FILE, this.Setting);
        }

        /// <summary>
        /// INIT_UI is already true here. When assigning a slider value or combo selection changes
        /// it, the matching handler runs, writes the same value back into Setting, and may raise
        /// its event. Setting IsChecked on a radio button or check box raises no Click, so those
        /// handlers stay silent.
        /// </summary>
        public void ApplySettingToUI()
        {
            GetLanguageSetting();
            GetIconSetting();
            GetTopmostSetting();
            GetRememberWindowSetting();
            GetMinimizeTraySetting();
            GetOutputLogSetting();
            GetIgnoreErrorSetting();
            GetPlaybackSpeedSetting();
            GetRememberPlaylistSetting();
            GetRememberPathSetting();
            GetRememberPlayModeSetting();
            GetFileListFilterSetting();
            GetLyricModeSetting();
            GetLyricOffsetSetting();
            GetLyricOpacitySetting();
            GetLyricColorSetting();
            GetLyricFontSetting();
            GetRubySizeSetting();
            GetStrokeSizeSetting();
            GetRubyOffsetSetting();
            GetSubRubyOffsetSetting();
            GetSubLyricRatioSetting();
            GetNotifierEnableSetting();
            GetNotifierEventFilterSetting();
            GetNotifierAutoHideSetting();
            GetNotifierScreenSetting();
            GetNotifierCornerSetting();
            GetThemeSetting();
            GetBrightnessStyle();
            GetBlackAndWhiteTextSetting();
            GetStyleSetting();
        }

        /// <summary>
        /// Carries the language name just stored in Setting.General.Language, without the
        /// "Language." prefix.
        /// </summary>
        public event EventHandler<EventArgs<string>> RequiringUpdateLanguage;
        protected void OnRequiringUpdateLanguage(EventArgs<string> e)
        {
            RequiringUpdateLanguage?.Invoke(this, e);
        }

        private void Language_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!INIT_UI) return;
            // SelectedItem is one of the prefix-stripped strings produced by Filter("Language.").
            SetLanguageSetting(language.SelectedItem.ToString());
            OnRequiringUpdateLanguage(new EventArgs<string>(this.Setting.General.Language));
        }

        private void SetLanguageSetting(string lang)
        {
            this.Setting.General.Language = lang;
        }

        private void GetLanguageSetting()
        {
            // A stored name that is not in the list selects the first sorted entry instead. That
            // selection change runs Language_SelectionChanged, which stores the fallback and
            // raises RequiringUpdateLanguage.
            if (this.language.Items.Contains(this.Setting.General.Language))
            {
                this.language.SelectedItem = this.Setting.General.Language;
            }
            else
            {
                this.language.SelectedIndex = 0;
            }
        }

        public event EventHandler<EventArgs<string>> RequiringUpdateIconSet;
        protected void OnRequiringUpdateIconSet(EventArgs<string> e)
        {
            RequiringUpdateIconSet?.Invoke(this, e);
        }

        private void Icon_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!INIT_UI) return;
            SetIconSetting(this.icon.SelectedItem.ToString());
            OnRequiringUpdateIconSet(new EventArgs<string>(this.Setting.General.Icon));
        }

        private void SetIconSetting(string icon)
        {
            this.Setting.General.Icon = icon;
        }

        private void GetIconSetting()
        {
            // Same fallback as for language: an unknown icon set selects the first entry, and
            // Icon_SelectionChanged then stores it.
            if (this.icon.Items.Contains(this.Setting.General.Icon))
            {
                this.icon.SelectedItem = this.Setting.General.Icon;
            }
            else
            {
                this.icon.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Payload is the pair of topmost flags for the main window and the lyric window.
        /// </summary>
        public event EventHandler<EventArgs<(bool main, bool lyric)>> RequiringUpdateTopMost;
        protected void OnRequiringUpdateTopMost(bool main, bool lyric)
        {
            RequiringUpdateTopMost?.Invoke(this, new EventArgs<(bool main, bool lyric)>((main, lyric)));
        }

        private void TopmostBoth_Click(object sender, RoutedEventArgs e) { SetTopmostSetting(true, true); }
        private void TopmostMain_Click(object sender, RoutedEventArgs e) { SetTopmostSetting(true, false); }
        private void TopmostLyric_Click(object sender, RoutedEventArgs e) { SetTopmostSetting(false, true); }
        private void TopmostNone_Click(object sender, RoutedEventArgs e) { SetTopmostSetting(false, false); }
        /// <summary>
        /// The four radio handlers above cover all four (main, lyric) combinations. Both flags are
        /// stored before the event is raised, so subscribers reading Setting see the new values.
        /// </summary>
        private void SetTopmostSetting(bool main, bool lyric)
        {
            this.Setting.General.Topmost = main;
            this.Setting.Lyric.Topmost = lyric;
            OnRequiringUpdateTopMost(main, lyric);
        }

        private void GetTopmostSetting()
        {
            // The else binds to the nearest if, so this decodes the pair into one radio button:
            // (true,true) checks topmostBoth, (true,false) topmostMain, (false,true) topmostLyric
            // and (false,false) topmostNone.
            if (this.Setting.General.Topmost)
                if (this.Setting.Lyric.Topmost) this.topmostBoth.IsChecked = true;
                else this.topmostMain.IsChecked = true;
            else
                if (this.Setting.Lyric.Topmost) this.topmostLyric.IsChecked = true;
            else this.topmostNone.IsChecked = true;
        }

        private void RememberWindowBoth_Click(object sender, RoutedEventArgs e) { SetRememberWindowSetting(true, true); }
        private void RememberWindowSize_Click(object sender, RoutedEventArgs e) { SetRememberWindowSetting(false, true); }
        private void RememberWindowPosition_Click(object sender, RoutedEventArgs e) { SetRememberWindowSetting(true, false); }
        private void RememberWindowNone_Click(object sender, RoutedEventArgs e) { SetRememberWindowSetting(false, false); }
        /// <summary>
        /// The parameter order is (position, size), so RememberWindowSize_Click passes (false,
        /// true). Nothing is raised; the flags are only stored.
        /// </summary>
        private void SetRememberWindowSetting(bool pos, bool size)
        {
            this.Setting.General.RememberWindowPosition = pos;
            this.Setting.General.RememberWindowSize = size;
        }

        private void GetRememberWindowSetting()
        {
            // Decodes size first, then position: size-only checks rememberWindowSize,
            // position-only checks rememberWindowPosition.
            if(this.Setting.General.RememberWindowSize)
                if (this.Setting.General.RememberWindowPosition) this.rememberWindowBoth.IsChecked = true;
                else this.rememberWindowSize.IsChecked = true;
            else
                if (this.Setting.General.RememberWindowPosition) this.rememberWindowPosition.IsChecked = true;
            else this.rememberWindowNone.IsChecked = true;
        }

        public event EventHandler<EventArgs<(bool min, bool close)>> RequiringUpdateTraySetting;
        protected void OnRequiringUpdateTraySetting(EventArgs<(bool min, bool close)> e)
        {
            RequiringUpdateTraySetting?.Invoke(this, e);
        }

        private void MinimizeTray_Click(object sender, RoutedEventArgs e)
        {
            // Shared by the tray options. Both radio states are re-read on every click, and
            // GetValueOrDefault turns an unset (null) IsChecked into false.
            SetMinimizeTraySetting(
                this.trayMinimize.IsChecked.GetValueOrDefault(),
                this.trayClose.IsChecked.GetValueOrDefault());
            // Subscribers are told only on click; GetMinimizeTraySetting sets the radios at load
            // without raising this event.
            ApplyMinimizeTraySetting();
        }

        private void SetMinimizeTraySetting(bool min, bool close)
        {
            this.Setting.General.MinimizeToTray = min;
            this.Setting.General.CloseToTray = close;
        }

        private void GetMinimizeTraySetting()
        {
            // When both flags are true, only trayMinimize is checked.
            if (this.Setting.General.MinimizeToTray) this.trayMinimize.IsChecked = true;
            else if (this.Setting.General.CloseToTray) this.trayClose.IsChecked = true;
            else this.trayNone.IsChecked = true;
        }

        private void ApplyMinimizeTraySetting()
        {
            OnRequiringUpdateTraySetting(new EventArgs<(bool min, bool close)>
                ((this.Setting.General.MinimizeToTray, this.Setting.General.CloseToTray)));
        }

        private void DebugLog_Click(object sender, RoutedEventArgs e)
        {
            // Stores the checkbox state, then redirects console output immediately.
            SetOutputLogSetting();
            ApplyOutputLog(this.Setting.General.OutputLog);
        }

        private void SetOutputLogSetting()
        {
            this.Setting.General.OutputLog = this.debugLog.IsChecked.GetValueOrDefault();
        }

        private void GetOutputLogSetting()
        {
            this.debugLog.IsChecked = this.Setting.General.OutputLog;
        }

        /// <summary>
        /// Log sends the Console output to the log file in the program folder, None sends it back
        /// to the console.
        /// </summary>
        private void ApplyOutputLog(bool enable)
        {
            Utility.SwitchConsoleToLog(enable);
        }

        private void About_Click(object sender, RoutedEventArgs e)
        {
            this.about.Visibility = Visibility.Visible;
        }

        private void Website_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("https://vendor.example/software/ralnobex");
        }

        public event EventHandler<EventArgs<MediaTypeFilter>> RequiringUpdateFileFilter;
        protected void OnRequiringUpdateFileFilter(EventArgs<MediaTypeFilter> e)
        {
            RequiringUpdateFileFilter?.Invoke(this, e);
        }

        public event EventHandler<EventArgs<double>> RequiringUpdatePlaybackSpeed;
        protected void OnRequiringUpdatePlaybackSpeed(EventArgs<double> e)
        {
            RequiringUpdatePlaybackSpeed?.Invoke(this, e);
        }

        private void IgnoreError_Click(object sender, RoutedEventArgs e)
        {
            // Only stored; no event is raised, so the value is used wherever
            // Setting.Playback.IgnoreBadMedia is read later.
            SetIgnoreErrorSetting();
        }

        private void SetIgnoreErrorSetting()
        {
            this.Setting.Playback.IgnoreBadMedia = this.errorIgnore.IsChecked.GetValueOrDefault();
        }

        private void GetIgnoreErrorSetting()
        {
            // true checks errorIgnore, false checks errorStop.
            if (this.Setting.Playback.IgnoreBadMedia) this.errorIgnore.IsChecked = true;
            else this.errorStop.IsChecked = true;
        }

        private void PlaybackSpeed_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Construction-time slider events are dropped. Afterwards each slider move stores the
            // speed and forwards it.
            if (!INIT_UI) return;
            SetPlaybackSpeedSetting(e.NewValue);
            OnRequiringUpdatePlaybackSpeed(new EventArgs<double>(e.NewValue));
        }

        private void SetPlaybackSpeedSetting(double speed)
        {
            this.Setting.Playback.PlaybackSpeed = speed;
        }

        private void GetPlaybackSpeedSetting()
        {
            // ValueChanged fires only when the new value differs from the slider's current one.
            this.playbackSpeed.Value = this.Setting.Playback.PlaybackSpeed;
            // Raised explicitly so subscribers always get the loaded speed, even if the slider
            // already held it. When the value did change, they receive it twice.
            OnRequiringUpdatePlaybackSpeed(new EventArgs<double>(this.Setting.Playback.PlaybackSpeed));
        }

        private void RememberPlaylistAuto_Click(object sender, RoutedEventArgs e) { SetRememberPlaylistSetting(true, true); }
        private void RememberPlaylist_Click(object sender, RoutedEventArgs e) { SetRememberPlaylistSetting(true, false); }
        private void RememberPlaylistNone_Click(object sender, RoutedEventArgs e) { SetRememberPlaylistSetting(false, false); }
        /// <summary>
        /// (true,false) keeps saved playlists only, and (true,true) keeps unsaved lists as well.
        /// None of the handlers above sets (false,true).
        /// </summary>
        private void SetRememberPlaylistSetting(bool saved, bool unsaved)
        {
            this.Setting.Playback.RememberPlaylist = saved;
            this.Setting.Playback.RememberUnsavedList = unsaved;
        }

        private void GetRememberPlaylistSetting()
        {
            // RememberUnsavedList is looked at only when RememberPlaylist is true, so a stored
            // (false,true) shows as None.
            if (this.Setting.Playback.RememberPlaylist)
                if (this.Setting.Playback.RememberUnsavedList) this.rememberPlaylistAuto.IsChecked = true;
                else this.rememberPlaylist.IsChecked = true;
            else
                this.rememberPlaylistNone.IsChecked = true;
        }

        private void RememberPath_Click(object sender, RoutedEventArgs e) { SetRememberPathSetting(); }
        private void SetRememberPathSetting()
        {
            // Only the on radio is read; any other choice stores false.
            this.Setting.Playback.RememberPath =
                rememberPathOn.IsChecked.GetValueOrDefault();
        }

        private void GetRememberPathSetting()
        {
            if (this.Setting.Playback.RememberPath) this.rememberPathOn.IsChecked = true;
            else this.rememberPathOff.IsChecked = true;
        }

        private void RememberBothMode_Click(object sender, RoutedEventArgs e) { SetRememberPlayModeSetting(true, true); }
        private void RememberLoopMode_Click(object sender, RoutedEventArgs e) { SetRememberPlayModeSetting(true, false); }
        private void RememberRandomMode_Click(object sender, RoutedEventArgs e) { SetRememberPlayModeSetting(false, true); }
        private void RememberNoneMode_Click(object sender, RoutedEventArgs e) { SetRememberPlayModeSetting(false, false); }

        private void SetRememberPlayModeSetting(bool loop, bool random)
        {
            this.Setting.Playback.RememberLoopMode = loop;
            this.Setting.Playback.RememberRandomMode = random;
        }

        private void GetRememberPlayModeSetting()
        {
            // Same four-way decode as the topmost flags, keyed on loop first and random second.
            if (this.Setting.Playback.RememberLoopMode)
                if (this.Setting.Playback.RememberRandomMode) this.rememberBothMode.IsChecked = true;
                else this.rememberLoopMode.IsChecked = true;
            else
                if (this.Setting.Playback.RememberRandomMode) this.rememberRandomMode.IsChecked = true;
            else this.rememberNoneMode.IsChecked = true;
        }

        private void MediaTypeFilter_Click(object sender, RoutedEventArgs e)
        {
            // Rebuilds the whole filter from all six boxes on any click. The event is sent only
            // once construction is finished.
            SetFileListFilterSetting();
            if (INIT_UI) OnRequiringUpdateFileFilter(new EventArgs<MediaTypeFilter>(this.Setting.Playback.MediaTypeFilter));
        }

        private void SetFileListFilterSetting()
        {
            // Starts from None and ORs one flag per checked box. For example, only MIDI and FLAC
            // checked gives Midi | Flac, and no box checked stores None.
            MediaTypeFilter filter = MediaTypeFilter.None;
            if (this.mediaTypeMidi.IsChecked.GetValueOrDefault()) filter |= MediaTypeFilter.Midi;
            if (this.mediaTypeMpeg.IsChecked.GetValueOrDefault()) filter |= MediaTypeFilter.Mpeg;
            if (this.mediaTypeWave.IsChecked.GetValueOrDefault()) filter |= MediaTypeFilter.Wave;
            if (this.mediaTypeWindowsMedia.IsChecked.GetValueOrDefault()) filter |= MediaTypeFilter.Wma;
            if (this.mediaTypeOgg.IsChecked.GetValueOrDefault()) filter |= MediaTypeFilter.Ogg;
            if (this.mediaTypeFlac.IsChecked.GetValueOrDefault()) filter |= MediaTypeFilter.Flac;
            this.Setting.Playback.MediaTypeFilter = filter;
        }

        private void GetFileListFilterSetting()
        {
            // Each of the six boxes is set to true or false from its own flag, so a None filter
            // clears all six.
            var filter = this.Setting.Playback.MediaTypeFilter;
            this.mediaTypeMidi.IsChecked = filter.HasFlag(MediaTypeFilter.Midi);
            this.mediaTypeMpeg.IsChecked = filter.HasFlag(MediaTypeFilter.Mpeg);
            this.mediaTypeWave.IsChecked = filter.HasFlag(MediaTypeFilter.Wave);
            this.mediaTypeWindowsMedia.IsChecked = filter.HasFlag(MediaTypeFilter.Wma);
            this.mediaTypeOgg.IsChecked = filter.HasFlag(MediaTypeFilter.Ogg);
            this.mediaTypeFlac.IsChecked = filter.HasFlag(MediaTypeFilter.Flac);
        }

        /// <summary>
        /// Carries no data, so subscribers must read the changed values from Setting.Lyric.
        /// </summary>
        public event EventHandler RequiringUpdateLyricSetting;
        protected void OnRequiringUpdateLyricSetting()
        {
            RequiringUpdateLyricSetting?.Invoke(this, new EventArgs());
        }

        private void LyricMode_Click(object sender, RoutedEventArgs e) { SetLyricModeSetting(); }
        private void SetLyricModeSetting()
        {
            // The first checked radio wins, in the order off, double line, sub, hybrid. If none of
            // those is checked, the mode is Standard. The mode is stored without raising
            // RequiringUpdateLyricSetting.
            if (this.lyricOff.IsChecked.GetValueOrDefault()) this.Setting.Lyric.LyricMode = LyricMode.Disabled;
            else if (this.lyricDoubleLine.IsChecked.GetValueOrDefault()) this.Setting.Lyric.LyricMode = LyricMode.DoubleLine;
            else if (this.lyricSub.IsChecked.GetValueOrDefault()) this.Setting.Lyric.LyricMode = LyricMode.SubLyric;
            else if (this.lyricHybrid.IsChecked.GetValueOrDefault()) this.Setting.Lyric.LyricMode = LyricMode.Hybrid;
            else this.Setting.Lyric.LyricMode = LyricMode.Standard;
        }

        private void GetLyricModeSetting()
        {
            switch (this.Setting.Lyric.LyricMode)
            {
                case LyricMode.Disabled: lyricOff.IsChecked = true; break;
                case LyricMode.DoubleLine: lyricDoubleLine.IsChecked = true; break;
                case LyricMode.SubLyric: lyricSub.IsChecked = true; break;
                case LyricMode.Hybrid: lyricHybrid.IsChecked = true; break;
                // Any value not listed, Standard included, checks lyricStandard.
                default: lyricStandard.IsChecked = true; break;
            }
        }

        private void LyricOffset_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The same pattern is used by every lyric slider below: drop construction-time events,
            // store e.NewValue, then raise RequiringUpdateLyricSetting.
            if (!INIT_UI) return;
            SetLyricOffsetSetting(e.NewValue);
            OnRequiringUpdateLyricSetting();
        }

        private void SetLyricOffsetSetting(double offset)
        {
            this.Setting.Lyric.Offset = offset;
        }

        private void GetLyricOffsetSetting()
        {
            this.lyricOffset.Value = this.Setting.Lyric.Offset;
        }

        private void LyricOpacity_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!INIT_UI) return;
            SetLyricOpacitySetting(e.NewValue);
            OnRequiringUpdateLyricSetting();
        }

        private void SetLyricOpacitySetting(double opacity)
        {
            this.Setting.Lyric.Opacity = opacity;
        }

        private void GetLyricOpacitySetting()
        {
            this.lyricOpacity.Value = this.Setting.Lyric.Opacity;
        }

        private void LyricColor_Click(object sender, RoutedEventArgs e)
        {
            // Shared by the three lyric color buttons. The sender must be a Button with a solid
            // background, and that color seeds the picker.
            if (!(sender is Button b)) return;
            if (!(b.Background is SolidColorBrush brush)) return;

            var dialog = new ColorPickerDialog()
            {
                Owner = this.GetParentWindow(),
                Color = brush.Color
            };

            // Cancelling the dialog leaves both the button and the setting unchanged.
            if (!dialog.ShowDialog().GetValueOrDefault()) return;
            b.Background = new SolidColorBrush(dialog.Color);
            // The button's Name selects the setting field; an unlisted name updates only the
            // button's background.
            SetLyricColorSetting(b.Name, dialog.Color);
            OnRequiringUpdateLyricSetting();
        }

        private void SetLyricColorSetting(string name, Color color)
        {
            switch (name)
            {
                // Color.ToString() produces "#AARRGGBB" text; opaque red is stored as "#FFFF0000",
                // which ColorConverter parses back in GetLyricColorSetting.
                case "lyricColor": this.Setting.Lyric.FontColor = color.ToString(); break;
                case "rubyColor": this.Setting.Lyric.RubyColor = color.ToString(); break;
                case "strokeColor": this.Setting.Lyric.StrokeColor = color.ToString(); break;
            }
        }

        private void GetLyricColorSetting()
        {
            // Each stored string must be one that ColorConverter can parse.
            this.lyricColor.Background =
                new SolidColorBrush((Color)ColorConverter.ConvertFromString(this.Setting.Lyric.FontColor));
            this.rubyColor.Background =
                new SolidColorBrush((Color)ColorConverter.ConvertFromString(this.Setting.Lyric.RubyColor));
            this.strokeColor.Background =
                new SolidColorBrush((Color)ColorConverter.ConvertFromString(Setting.Lyric.StrokeColor));
        }

        private void LyricFont_Click(object sender, RoutedEventArgs e)
        {
            // The dialog starts from the stored font values, so cancelling it needs no restore.
            var dialog = new FontDialog()
            {
                Owner = this.GetParentWindow(),
                Font = this.Setting.Lyric.Font,
                FontSize = this.Setting.Lyric.FontSize,
                FontStretch = this.Setting.Lyric.FontStretch,
                FontStyle = this.Setting.Lyric.FontStyle,
                FontWeight = this.Setting.Lyric.FontWeight
            };

            if (!dialog.ShowDialog().GetValueOrDefault()) return;

            // Stores first, then refreshes the label from the stored values, then notifies, so the
            // label and subscribers both see the same values.
            SetLyricFontSetting(dialog);
            GetLyricFontSetting();
            OnRequiringUpdateLyricSetting();
        }

        private void SetLyricFontSetting(FontDialog f)
        {
            this.Setting.Lyric.Font = f.Font;
            this.Setting.Lyric.FontSize = f.FontSize;
            this.Setting.Lyric.FontStretch = f.FontStretch;
            this.Setting.Lyric.FontStyle = f.FontStyle;
            this.Setting.Lyric.FontWeight = f.FontWeight;
        }

        private void GetLyricFontSetting()
        {
            // With FontSize 24 the label ends in ", 24pt". Style and weight are previewed on the
            // label; stretch is stored but not shown.
            this.lyricFontLabel.Content =
                $"{this.Setting.Lyric.Font}, {this.Setting.Lyric.FontSize}pt";
            this.lyricFontLabel.FontStyle = this.Setting.Lyric.FontStyle;
            this.lyricFontLabel.FontWeight = this.Setting.Lyric.FontWeight;
        }

        private void RubySize_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!INIT_UI) return;
            SetRubySizeSetting(e.NewValue);
            OnRequiringUpdateLyricSetting();
        }

        private void SetRubySizeSetting(double size)
        {
            this.Setting.Lyric.RubySize = size;
        }

        private void GetRubySizeSetting()
        {
            this.rubySize.Value = this.Setting.Lyric.RubySize;
        }

        private void StrokeSize_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!INIT_UI) return;
            SetStrokeSizeSetting(e.NewValue);
            OnRequiringUpdateLyricSetting();
        }

        private void SetStrokeSizeSetting(double size)
        {
            // The stroke slider maps to StrokeThickness.
            this.Setting.Lyric.StrokeThickness = size;
        }

        private void GetStrokeSizeSetting()
        {
            this.strokeSize.Value = this.Setting.Lyric.StrokeThickness;
        }

        private void RubyOffset_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!INIT_UI) return;
            SetRubyOffsetSetting(e.NewValue);
            OnRequiringUpdateLyricSetting();
        }

        private void SetRubyOffsetSetting(double offset)
        {
            this.Setting.Lyric.RubyOffset = offset;
        }

        private void GetRubyOffsetSetting()
        {
            // This slider is named lyricRubyOffset in the markup even though the setting is
            // RubyOffset.
            this.lyricRubyOffset.Value = this.Setting.Lyric.RubyOffset;
        }

        private void SubLyricRatio_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!INIT_UI) return;
            SetSubLyricRatioSetting(e.NewValue);
            OnRequiringUpdateLyricSetting();
        }

        private void SetSubLyricRatioSetting(double ratio)
        {
            this.Setting.Lyric.SubLyricRatio = ratio;
        }

        private void GetSubLyricRatioSetting()
        {
            this.subLyricRatio.Value = this.Setting.Lyric.SubLyricRatio;
        }

        private void SubRubyOffset_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!INIT_UI) return;
            SetSubRubyOffsetSetting(e.NewValue);
            OnRequiringUpdateLyricSetting();
        }

        private void SetSubRubyOffsetSetting(double offset)
        {
            this.Setting.Lyric.SubRubyOffset = offset;
        }

        private void GetSubRubyOffsetSetting()
        {
            this.subRubyOffset.Value = this.Setting.Lyric.SubRubyOffset;
        }

        private void NotifierEnable_Click(object sender, RoutedEventArgs e)
        {
            SetNotifierEnableSetting();
        }

        private void SetNotifierEnableSetting()
        {
            // Chained assignment: the test button is enabled exactly when notifications are on.
            // The notifier is not rebuilt here.
            this.notifierTest.IsEnabled =
                this.Setting.Notifier.IsEnabled =
                notifierOn.IsChecked.GetValueOrDefault();
        }

        private void GetNotifierEnableSetting()
        {
            if (this.Setting.Notifier.IsEnabled) this.notifierOn.IsChecked = true;
            else this.notifierOff.IsChecked = true;
            // Keeps the test button in step with the loaded flag.
            this.notifierTest.IsEnabled = this.Setting.Notifier.IsEnabled;
        }

        private void NotifierEventFilter_Click(object sender, RoutedEventArgs e)
        {
            SetNotifierEventFilterSetting();
        }

        private void SetNotifierEventFilterSetting()
        {
            // Built the same way as the media filter: None, plus one flag for each checked box.
            NotifierEventType filter = NotifierEventType.None;
            if (notifierError.IsChecked.GetValueOrDefault()) filter |= NotifierEventType.Error;
            if (notifierTrack.IsChecked.GetValueOrDefault()) filter |= NotifierEventType.TrackChanged;
            if (notifierPlayback.IsChecked.GetValueOrDefault()) filter |= NotifierEventType.Playback;
            if (notifierPlaylist.IsChecked.GetValueOrDefault()) filter |= NotifierEventType.Playlist;
            if (notifierLyric.IsChecked.GetValueOrDefault()) filter |= NotifierEventType.Lyric;
            this.Setting.Notifier.EventFilter = filter;
        }

        private void GetNotifierEventFilterSetting()
        {
            var filter = this.Setting.Notifier.EventFilter;
            this.notifierError.IsChecked = filter.HasFlag(NotifierEventType.Error);
            this.notifierTrack.IsChecked = filter.HasFlag(NotifierEventType.TrackChanged);
            this.notifierPlayback.IsChecked = filter.HasFlag(NotifierEventType.Playback);
            this.notifierPlaylist.IsChecked = filter.HasFlag(NotifierEventType.Playlist);
            this.notifierLyric.IsChecked = filter.HasFlag(NotifierEventType.Lyric);
        }

        private void NotifierAutoHide_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!INIT_UI) return;
            // No lyric event; the value goes to SetNotifierAutoHideSetting, which may rebuild the
            // notifier.
            SetNotifierAutoHideSetting(e.NewValue);
        }

        private void SetNotifierAutoHideSetting(double seconds)
        {
            // Skips unchanged values so the notifier is not recreated. When ApplySettingToUI moves
            // the slider to the stored value, the handler receives that same value and returns
            // here, unless the slider changed it.
            if (this.Setting.Notifier.AutoHideSeconds == seconds) return;
            this.Setting.Notifier.AutoHideSeconds = seconds;
            UpdateNotifier();
        }

        private void GetNotifierAutoHideSetting()
        {
            this.notifierAutoHide.Value = this.Setting.Notifier.AutoHideSeconds;
        }

        private void NotifierScreen_Click(object sender, RoutedEventArgs e)
        {
            SetNotifierScreenSetting();
        }

        private void SetNotifierScreenSetting()
        {
            // The first checked radio wins. If none of the first three is checked, the mode is
            // Cursor.
            if (this.notifierPrimaryScreen.IsChecked.GetValueOrDefault()) this.Setting.Notifier.DisplayScreen = NotifierScreenMode.PrimaryScreen;
            else if (this.notifierMainWindow.IsChecked.GetValueOrDefault()) this.Setting.Notifier.DisplayScreen = NotifierScreenMode.MainWindow;
            else if (this.notifierLyricWindow.IsChecked.GetValueOrDefault()) this.Setting.Notifier.DisplayScreen = NotifierScreenMode.LyricWindow;
            else this.Setting.Notifier.DisplayScreen = NotifierScreenMode.Cursor;
            // Recreates the notifier so later pop-ups use the new screen.
            UpdateNotifier();
        }

        private void GetNotifierScreenSetting()
        {
            switch (this.Setting.Notifier.DisplayScreen)
            {
                case NotifierScreenMode.MainWindow: this.notifierMainWindow.IsChecked = true; break;
                case NotifierScreenMode.LyricWindow: this.notifierLyricWindow.IsChecked = true; break;
                case NotifierScreenMode.Cursor: this.notifierCursor.IsChecked = true; break;
                // Any unlisted value, PrimaryScreen included, checks the primary screen radio.
                default: this.notifierPrimaryScreen.IsChecked = true; break;
            }
        }

        private void NotifierCorner_Click(object sender, RoutedEventArgs e)
        {
            SetNotifierCornerSetting();
        }

        private void SetNotifierCornerSetting()
        {
            // Same first-checked rule; the fall-through corner is BottomCenter.
            if (this.notifierTopLeftCorner.IsChecked.GetValueOrDefault()) this.Setting.Notifier.DisplayCorner = Corner.TopLeft;
            else if (this.notifierTopRightCorner.IsChecked.GetValueOrDefault()) this.Setting.Notifier.DisplayCorner = Corner.TopRight;
            else if (this.notifierBottomLeftCorner.IsChecked.GetValueOrDefault()) this.Setting.Notifier.DisplayCorner = Corner.BottomLeft;
            else if (this.notifierBottomRightCorner.IsChecked.GetValueOrDefault()) this.Setting.Notifier.DisplayCorner = Corner.BottomRight;
            else this.Setting.Notifier.DisplayCorner = Corner.BottomCenter;
            UpdateNotifier();
        }

        private void GetNotifierCornerSetting()
        {
            switch (this.Setting.Notifier.DisplayCorner)
            {
                case Corner.TopLeft: this.notifierTopLeftCorner.IsChecked = true; break;
                case Corner.TopRight: this.notifierTopRightCorner.IsChecked = true; break;
                case Corner.BottomLeft: this.notifierBottomLeftCorner.IsChecked = true; break;
                case Corner.BottomRight: this.notifierBottomRightCorner.IsChecked = true; break;
                default: this.notifierBottomCenterCorner.IsChecked = true; break;
            }
        }

        private void NotifierTest_Click(object sender, RoutedEventArgs e)
        {
            // Sends a sample pop-up through the current notifier. The button is enabled only while
            // notifications are on.
            NotifierManager.Notify("POP-UP >.O", NotifierEventType.None, NotifyType.Default);
        }

        private void UpdateNotifier()
        {
            // Rebuilds from the whole Setting.Notifier, so the screen, corner and auto-hide values
            // all take effect together.
            NotifierManager.CreateNotifier(this.Setting.Notifier);
        }

        private void StyleButton_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is RadioButton r)) return;
            if (r.Tag == null) return;
            // Tag must hold a boxed StyleType, because unboxing to a different type throws. A null
            // Tag is ignored.
            SetStyleSetting((StyleType)(r.Tag));
            ApplyStyle();
        }

        private void SetStyleSetting(StyleType type)
        {
            this.Setting.Style.Type = type;
            // Refreshes the radios and swatch visibility so the panel matches the new type before
            // ApplyStyle runs.
            GetStyleSetting();
        }

        private void GetStyleSetting()
        {
            StyleType style = this.Setting.Style.Type;
            // There is no default branch, so an unlisted type leaves the radio buttons as they
            // were.
            switch (style)
            {
                case StyleType.Theme: this.themeStyle.IsChecked = true; break;
                case StyleType.Monochrome: this.monoStyle.IsChecked = true; break;
                case StyleType.AutoColoration: this.colorStyle.IsChecked = true; break;
                case StyleType.AutoGradient: this.gradientStyle.IsChecked = true; break;
                case StyleType.Manual: this.manualStyle.IsChecked = true; break;
            }

            // Swatch visibility by type: Theme hides all three, Monochrome shows only primary, and
            // the auto and Manual types show all three.
            this.primaryColor.Visibility = style == StyleType.Theme ? Visibility.Collapsed : Visibility.Visible;
            (this.primaryColor.Background as SolidColorBrush).Color = (Color)ColorConverter.ConvertFromString(this.Setting.Style.PrimaryColor);
            this.secondaryColor.Visibility = this.decorativeColor.Visibility =
                (style == StyleType.Theme || style == StyleType.Monochrome) ? Visibility.Collapsed : Visibility.Visible;
            (this.secondaryColor.Background as SolidColorBrush).Color = (Color)ColorConverter.ConvertFromString(this.Setting.Style.SecondaryColor);
            (this.decorativeColor.Background as SolidColorBrush).Color = (Color)ColorConverter.ConvertFromString(this.Setting.Style.DecorativeColor);

            // Only Manual shows the twelve shade and text buttons.
            var vis = style == StyleType.Manual ? Visibility.Visible : Visibility.Collapsed;
            foreach (var b in this.MANUAL_COLOR_BTNS) b.Visibility = vis;

            // Hidden for Theme, visible for every other type.
            vis = (style == StyleType.Theme) ? Visibility.Collapsed : Visibility.Visible;
            foreach (var e in this.DARK_LIGHT_MODE) e.Visibility = vis;

            // The theme list is the one control shown only for Theme.
            this.themes.Visibility = style == StyleType.Theme ? Visibility.Visible : Visibility.Collapsed;
        }

        private void ApplyStyle()
        {
            // Relies on LoadSetting having created StyleManager.
            this.StyleManager.ApplyStyle();
        }

        private void Themes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Has no INIT_UI check, so it also runs when GetThemeSetting selects the stored or
            // fallback theme during ApplySettingToUI, which applies the style at load.
            SetThemeSetting(this.themes.SelectedItem.ToString());
            ApplyStyle();
        }

        private void SetThemeSetting(string theme)
        {
            this.Setting.Style.ThemeName = theme;
        }

        private void GetThemeSetting()
        {
            // An unknown theme name falls back to the first sorted entry, which is then stored by
            // Themes_SelectionChanged.
            if (themes.Items.Contains(this.Setting.Style.ThemeName)) themes.SelectedItem = this.Setting.Style.ThemeName;
            else themes.SelectedIndex = 0;
        }

        private void BlackAndWhiteOnly_Click(object sender, RoutedEventArgs e)
        {
            // Stores the checkbox state and reapplies the style immediately.
            SetBlackAndWhiteTextSetting(this.blackAndWhiteOnly.IsChecked.GetValueOrDefault());
            ApplyStyle();
        }

        private void SetBlackAndWhiteTextSetting(bool enable)
        {
            this.Setting.Style.UseBlackAndWhiteTextOnly = enable;
        }

        private void GetBlackAndWhiteTextSetting()
        {
            blackAndWhiteOnly.IsChecked = this.Setting.Style.UseBlackAndWhiteTextOnly;
        }

        private void BrightnessStyle_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is RadioButton r)) return;
            if (r.Tag == null) return;
            // Tag must hold a boxed LuminanceMode; a null Tag is ignored.
            SetBrightnessStyle((LuminanceMode)r.Tag);
            ApplyStyle();
        }

        private void SetBrightnessStyle(LuminanceMode mode)
        {
            this.Setting.Style.LuminanceMode = mode;
        }

        private void GetBrightnessStyle()
        {
            switch (this.Setting.Style.LuminanceMode)
            {
                case LuminanceMode.Light: lightStyle.IsChecked = true; break;
                case LuminanceMode.Dark: darkStyle.IsChecked = true; break;
                // Any value other than Light or Dark checks autoStyle.
                default: autoStyle.IsChecked = true; break;
            }
        }

        private void StyleColorButton_Click(object sender, RoutedEventArgs e)
        {
            // Shared by the three base swatches and the twelve shade buttons. It works the same
            // way as LyricColor_Click but reapplies the style instead of raising a lyric event.
            if (!(sender is Button b)) return;
            if (!(b.Background is SolidColorBrush brush)) return;

            var dialog = new ColorPickerDialog()
            {
                Owner = this.GetParentWindow(),
                Color = brush.Color
            };

            if (!dialog.ShowDialog().GetValueOrDefault()) return;
            b.Background = new SolidColorBrush(dialog.Color);
            SetColorSetting(b.Name, dialog.Color);
            ApplyStyle();
        }

        private void SetColorSetting(string name, Color color)
        {
            // The suffix of the button name picks the field: Color goes to the base color, Text to
            // the text color, Low to Dark…, Middle to Middle… and High to Bright…. For example,
            // "secondaryHigh" writes BrightSecondaryColor. Unknown names change only the button.
            switch (name)
            {
                case "primaryColor": this.Setting.Style.PrimaryColor = color.ToString(); break;
                case "primaryText": this.Setting.Style.PrimaryText = color.ToString(); break;
                case "primaryLow": this.Setting.Style.DarkPrimaryColor = color.ToString(); break;
                case "primaryMiddle": this.Setting.Style.MiddlePrimaryColor = color.ToString(); break;
                case "primaryHigh": this.Setting.Style.BrightPrimaryColor = color.ToString(); break;

                case "secondaryColor": this.Setting.Style.SecondaryColor = color.ToString(); break;
                case "secondaryText": this.Setting.Style.SecondaryText = color.ToString(); break;
                case "secondaryLow": this.Setting.Style.DarkSecondaryColor = color.ToString(); break;
                case "secondaryMiddle": this.Setting.Style.MiddleSecondaryColor = color.ToString(); break;
                case "secondaryHigh": this.Setting.Style.BrightSecondaryColor = color.ToString(); break;

                case "decorativeColor": this.Setting.Style.DecorativeColor = color.ToString(); break;
                case "decorativeText": this.Setting.Style.DecorativeText = color.ToString(); break;
                case "decorativeLow": this.Setting.Style.DarkDecorativeColor = color.ToString(); break;
                case "decorativeMiddle": this.Setting.Style.MiddleDecorativeColor = color.ToString(); break;
                case "decorativeHigh": this.Setting.Style.BrightDecorativeColor = color.ToString(); break;
            }
        }
    }
}
