/*
 * Binds the settings panel's controls to a Setting object that is read from and written to a file
 * in the current directory, and tells the host about changes through RequiringUpdate… events.
 * LoadSetting reads the file, or builds a default Setting if that returns null, then switches
 * logging, creates the StyleManager and pushes every stored value into the controls through the
 * Get… methods. Control handlers call the matching Set… method to write the new value back into
 * Setting. Where a change must take effect at once, they also raise an event, rebuild the notifier
 * through NotifierManager, or reapply the style through StyleManager. The readonly INIT_UI flag is
 * set at the end of the constructor, and the handlers that test it ignore anything raised before
 * then, while Setting is still null. Nothing reaches the disk until SaveSetting is called.
 */
using Hardcodet.Wpf.TaskbarNotification;
using RalnoBex.Notifiers;
using RalnoBex.Styles;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Resources;
using ToastNotifications.Position;

namespace RalnoBex.Settings
{
    /// <summary>
    /// SettingPanel.xaml の相互作用ロジック
    /// </summary>
    public partial class SettingPanel : UserControl
    {
        #region Members

        /// <summary>
        /// A relative name, so the file is read and written in the process's current directory.
        /// InitializeComboBoxes scans that same directory for .xaml files.
        /// </summary>
        private const string SETTING_FILE = "RalnoBex3.jcfg";

        /// <summary>
        /// False while the constructor runs and true from its last statement on. Being readonly, it
        /// can only be assigned there. The handlers that test it return early before that point,
        /// when Setting does not exist yet.
        /// </summary>
        private readonly bool INIT_UI;

        // カラーを編集できるボタン
        private readonly List<Button> MANUAL_COLOR_BTNS;
        // ダーク/ライトモードが適用できるボタン
        private readonly List<UIElement> DARK_LIGHT_MODE;

        #endregion

        /// <summary>
        /// Setting and StyleManager stay null after construction; LoadSetting must run before any
        /// control handler that reads or writes Setting.
        /// </summary>
        public SettingPanel()
        {
            // Must come first, because it creates the named controls that InitializeComboBoxes and
            // the two button lists refer to.
            InitializeComponent();

            // コンボボックスを初期化
            InitializeComboBoxes();

            // カラーを編集できるボタン
            MANUAL_COLOR_BTNS = new List<Button>()
            {
                primaryText, secondaryText, decorativeText,
                primaryLow, secondaryLow, decorativeLow,
                primaryMiddle, secondaryMiddle, decorativeMiddle,
                primaryHigh, secondaryHigh, decorativeHigh,
            };

            // ダーク/ライトモードが適用できるボタン
            DARK_LIGHT_MODE = new List<UIElement>()
            {
                blackAndWhiteOnly,
                darkStyle,
                autoStyle,
                lightStyle,
            };

            // UIの初期化が完了
            INIT_UI = true;
        }

        /// <summary>
        /// コンボボックスを初期化
        /// </summary>
        private void InitializeComboBoxes()
        {
            // The names come from two sources: the string keys of application resources whose
            // value is a ResourceDictionary, and the base names of .xaml files in the current
            // directory. For example, a file named Theme.Ocean.xaml contributes "Theme.Ocean",
            // which Find("Theme.") lists as "Ocean". Every key in the application resources must
            // be a string for the Cast to succeed.
            var keys = new List<string>();
            var res = Application.Current.Resources;

            // リソースの中のディクショナリ一覧を取得
            keys.AddRange(res.Keys.Cast<string>().Where(k => res[k] is ResourceDictionary));

            // フォルダ内のリソース一覧を取得
            keys.AddRange(Directory.GetFiles(".", "*.xaml").Select(f => Path.GetFileNameWithoutExtension(f)));

            // リソースから取得して言語コンボボックスに代入
            language.ItemsSource = Find("Language.");

            // リソースから取得してアイコンコンボボックスに代入
            icon.ItemsSource = Find("IconSet.");

            // リソースから取得してテーマコンボボックスに代入
            themes.ItemsSource = Find("Theme.");

            // 指定したキーのリソースを取得する
            IEnumerable<string> Find(string key)
            {
                // The prefix is stripped from each match, so "Theme.Dark" is listed as "Dark". The
                // same stripped name is what gets stored in the settings.
                // Sorting happens before Distinct, so a name found both as a resource and as a
                // file is listed only once, at its sorted position.
                return keys.Where(k => k.StartsWith(key)).OrderBy(k => k).Select(k => k.Substring(key.Length)).Distinct();
            }
        }

        #region Setting

        /// <summary>
        /// 設定値のインスタンス
        /// </summary>
        public Setting Setting { get; private set; }
        /// <summary>
        /// スタイル管理クラスのインスタンス
        /// </summary>
        public StyleManager StyleManager { get; private set; }

        /// <summary>
        /// ファイルから設定値を読み込む
        /// </summary>
        public void LoadSetting()
        {
            // 保存した設定を読み込む
            Setting = Setting.LoadFromFile(SETTING_FILE);

            // 設定値インスタンスがNullだったら新規で作成
            if (Setting == null)
            {
                // After this point Setting is never null. The later steps keep an order: logging
                // is switched before the UI is filled, and StyleManager is built from
                // Setting.Style before ApplySettingToUI. That order matters because selecting the
                // stored theme there can reach Themes_SelectionChanged, which calls
                // StyleManager.ApplyStyle.
                Setting = new Setting();
            }

            // ログ出力を適用
            ApplyOutputLog(Setting.General.OutputLog);

            // スタイル管理クラスを新規作成
            StyleManager = new StyleManager(Setting.Style);

            // 読み込んだ設定をフォームに適用
            ApplySettingToUI();
        }

        /// <summary>
        /// ファイルに設定値を保存
        /// </summary>
        public void SaveSetting()
        {
            // ファイルに保存
            Setting.SaveToFile(SETTING_FILE, Setting);
        }

        /// <summary>
        /// UIに設定値を適用
        /// </summary>
        public void ApplySettingToUI()
        {
            // 各種設定値の読み込み

            // 言語
            GetLanguageSetting();
            // アイコン
            GetIconSetting();

            // トップ表示
            GetTopmostSetting();
            // ウィンドウ復元
            GetRememberWindowSetting();
            // トレイ常駐
            GetMinimizeTraySetting();
            // ログ
            GetOutputLogSetting();

            // エラー無視
            GetIgnoreErrorSetting();
            // 再生速度
            GetPlaybackSpeedSetting();
            // プレイリスト保存
            GetRememberPlaylistSetting();
            // パス保存
            GetRememberPathSetting();
            // 再生モード保存
            GetRememberPlayModeSetting();
            // 表示フィルター
            GetFileListFilterSetting();

            // 歌詞表示
            GetLoadLyricSetting();
            // 歌詞オフセット
            GetLyricOffsetSetting();
            // 歌詞透明度
            GetLyricOpacitySetting();
            // 歌詞文字色
            GetLyricColorSetting();
            // 歌詞フォント
            GetLyricFontSetting();
            // ルビの文字サイズ
            GetRubySizeSetting();
            // 縁取りの太さ
            GetStrokeSizeSetting();
            // ルビオフセット
            GetRubyOffsetSetting();

            // 通知を有効化
            GetNotifierEnableSetting();
            // イベントタイプフィルター
            GetNotifierEventFilterSetting();
            // 通知の表示時間
            GetNotifierAutoHideSetting();
            // 通知を表示するディスプレイ
            GetNotifierScreenSetting();
            // 通知の表示位置
            GetNotifierCornerSetting();

            // テーマ設定
            GetThemeSetting();
            // 明暗適用のモード
            GetBrightnessStyle();
            // 白黒テキストのみ
            GetBlackAndWhiteTextSetting();
            // スタイルモード（テーマ・単色・自動で着色・マニュアル）
            GetStyleSetting();
        }

        #endregion

        #region Language

        /// <summary>
        /// 言語を変更した際に発生するイベント
        /// </summary>
        public event EventHandler<EventArgs<string>> RequiringUpdateLanguage;
        /// <summary>
        /// Raised from Language_SelectionChanged with the new language name. That name is already
        /// stored in Setting.General.Language by then.
        /// </summary>
        protected void OnRequiringUpdateLanguage(EventArgs<string> e)
        {
            RequiringUpdateLanguage?.Invoke(this, e);
        }

        /// <summary>
        /// コンボボックス：リソース上のすべての言語を表示
        /// </summary>
        private void Language_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores any selection change that arrives before the constructor has finished, since
            // Setting is still null at that time.
            if (!INIT_UI)
                return;

            // The items are the prefix-stripped names from InitializeComboBoxes, so the stored
            // value is the bare name without "Language.". After construction this handler also
            // runs whenever GetLanguageSetting changes the selection, so loading settings can
            // raise RequiringUpdateLanguage as well.
            SetLanguageSetting(language.SelectedItem.ToString());

            OnRequiringUpdateLanguage(new EventArgs<string>(Setting.General.Language));
        }

        /// <summary>
        /// 言語を変更した際の設定値
        /// </summary>
        private void SetLanguageSetting(string lang)
        {
            Setting.General.Language = lang;
        }
        /// <summary>
        /// 言語を変更した際の設定値
        /// </summary>
        private void GetLanguageSetting()
        {
            // A stored name that is not in the list falls back to index 0, the first name in
            // sorted order. The SelectionChanged that follows then stores that fallback name in
            // Setting.General.Language.
            if (language.Items.Contains(Setting.General.Language))
            {
                language.SelectedItem = Setting.General.Language;
            }
            else
            {
                language.SelectedIndex = 0;
            }
        }

        #endregion

        #region IconSet

        /// <summary>
        /// アイコンを変更した際に発生するイベント
        /// </summary>
        public event EventHandler<EventArgs<string>> RequiringUpdateIconSet;
        /// <summary>
        /// Raised from Icon_SelectionChanged with the icon-set name just stored in
        /// Setting.General.Icon.
        /// </summary>
        protected void OnRequiringUpdateIconSet(EventArgs<string> e)
        {
            RequiringUpdateIconSet?.Invoke(this, e);
        }

        /// <summary>
        /// コンボボックス：リソース上のすべてのアイコンを表示
        /// </summary>
        private void Icon_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!INIT_UI)
                return;

            // The stored value is the name without its "IconSet." prefix. As with the language,
            // GetIconSetting reaches this handler whenever it changes the selection.
            SetIconSetting(icon.SelectedItem.ToString());

            OnRequiringUpdateIconSet(new EventArgs<string>(Setting.General.Icon));
        }

        /// <summary>
        /// アイコンを変更した際の設定値
        /// </summary>
        private void SetIconSetting(string icon)
        {
            Setting.General.Icon = icon;
        }
        /// <summary>
        /// アイコンを変更した際の設定値
        /// </summary>
        private void GetIconSetting()
        {
            // An unknown icon-set name falls back to the first name in sorted order, which the
            // resulting SelectionChanged then writes back into the setting.
            if (icon.Items.Contains(Setting.General.Icon))
            {
                icon.SelectedItem = Setting.General.Icon;
            }
            else
            {
                icon.SelectedIndex = 0;
            }
        }

        #endregion

        #region Topmost

        /// <summary>
        /// ウィンドウトップ表示・非表示を変更した際に発生するイベント
        /// </summary>
        public event EventHandler<EventArgs<(bool, bool)>> RequiringUpdateTopMost;
        /// <summary>
        /// Packs the two flags into one tuple argument: Item1 is the main-window flag and Item2 the
        /// lyric-window flag.
        /// </summary>
        protected void OnRequiringUpdateTopMost(bool main, bool lyric)
        {
            RequiringUpdateTopMost?.Invoke(this, new EventArgs<(bool, bool)>((main, lyric)));
        }

        /// <summary>
        /// ラジオボタン：メインウィンドウ表示・歌詞表示
        /// </summary>
        private void TopmostBoth_Click(object sender, RoutedEventArgs e)
        {
            // Setting IsChecked from code does not raise Click, so the four Topmost handlers run
            // only for user clicks. Loading settings therefore neither rewrites these values nor
            // raises RequiringUpdateTopMost.
            SetTopmostSetting(true, true);
        }
        /// <summary>
        /// ラジオボタン：メインウィンドウ表示のみ
        /// </summary>
        private void TopmostMain_Click(object sender, RoutedEventArgs e)
        {
            SetTopmostSetting(true, false);
        }
        /// <summary>
        /// ラジオボタン：歌詞表示のみ
        /// </summary>
        private void TopmostLyric_Click(object sender, RoutedEventArgs e)
        {
            SetTopmostSetting(false, true);
        }
        /// <summary>
        /// ラジオボタン：制限なし
        /// </summary>
        private void TopmostNone_Click(object sender, RoutedEventArgs e)
        {
            SetTopmostSetting(false, false);
        }

        /// <summary>
        /// ウィンドウトップ表示・非表示を変更した際のイベント
        /// </summary>
        private void SetTopmostSetting(bool main, bool lyric)
        {
            // The four buttons map to the pairs Both (true, true), Main (true, false), Lyric
            // (false, true) and None (false, false). The main flag goes to General and the lyric
            // flag to Lyric.
            Setting.General.Topmost = main;
            Setting.Lyric.Topmost = lyric;

            OnRequiringUpdateTopMost(main, lyric);
        }
        /// <summary>
        /// ウィンドウトップ表示・非表示を変更した際の設定値
        /// </summary>
        private void GetTopmostSetting()
        {
            // Reverses that mapping from the two stored flags. For example, General.Topmost false
            // with Lyric.Topmost true checks topmostLyric.
            if (Setting.General.Topmost)
            {
                if (Setting.Lyric.Topmost)
                {
                    topmostBoth.IsChecked = true;
                }
                else
                {
                    topmostMain.IsChecked = true;
                }
            }
            else
            {
                if (Setting.Lyric.Topmost)
                {
                    topmostLyric.IsChecked = true;
                }
                else
                {
                    topmostNone.IsChecked = true;
                }
            }
        }

        #endregion

        #region Window Remember

        /// <summary>
        /// ラジオボタン：終了時のウィンドウサイズ・位置を復元
        /// </summary>
        private void RememberWindowBoth_Click(object sender, RoutedEventArgs e)
        {
            SetRememberWindowSetting(true, true);
        }
        /// <summary>
        /// ラジオボタン：終了時のウィンドウサイズを復元
        /// </summary>
        private void RememberWindowSize_Click(object sender, RoutedEventArgs e)
        {
            // The parameters are (position, size), so the size-only button passes false first and
            // true second.
            SetRememberWindowSetting(false, true);
        }
        /// <summary>
        /// ラジオボタン：終了時のウィンドウ位置を復元
        /// </summary>
        private void RememberWindowPosition_Click(object sender, RoutedEventArgs e)
        {
            // The position-only button passes (true, false).
            SetRememberWindowSetting(true, false);
        }
        /// <summary>
        /// ラジオボタン：復元しない
        /// </summary>
        private void RememberWindowNone_Click(object sender, RoutedEventArgs e)
        {
            SetRememberWindowSetting(false, false);
        }

        /// <summary>
        /// ウィンドウ復元を変更した際のイベント
        /// </summary>
        private void SetRememberWindowSetting(bool pos, bool size)
        {
            // Only stored: no event is raised, so the new choice takes effect wherever these flags
            // are read later.
            Setting.General.RememberWindowPosition = pos;
            Setting.General.RememberWindowSize = size;
        }
        /// <summary>
        /// ウィンドウ復元を変更した際の設定値
        /// </summary>
        private void GetRememberWindowSetting()
        {
            // Tests size first, then position. For example, size true with position false checks
            // rememberWindowSize.
            if (Setting.General.RememberWindowSize)
            {
                if (Setting.General.RememberWindowPosition)
                {
                    rememberWindowBoth.IsChecked = true;
                }
                else
                {
                    rememberWindowSize.IsChecked = true;
                }
            }
            else
            {
                if (Setting.General.RememberWindowPosition)
                {
                    rememberWindowPosition.IsChecked = true;
                }
                else
                {
                    rememberWindowNone.IsChecked = true;
                }
            }
        }

        #endregion

        #region MinimizeToTray

        /// <summary>
        /// トレイ常駐を変更した際に発生するイベント
        /// </summary>
        public event EventHandler<EventArgs<(bool, bool)>> RequiringUpdateTraySetting;
        /// <summary>
        /// Item1 carries MinimizeToTray and Item2 CloseToTray.
        /// </summary>
        protected void OnRequiringUpdateTraySetting(EventArgs<(bool, bool)> e)
        {
            RequiringUpdateTraySetting?.Invoke(this, e);
        }

        /// <summary>
        /// ラジオボタン：常駐トレイの制御を変更できる処理
        /// </summary>
        private void MinimizeTray_Click(object sender, RoutedEventArgs e)
        {
            // Reads the radio buttons instead of the sender, so one handler serves all of them.
            // With trayNone checked, both flags become false. Casting IsChecked to bool needs a
            // non-null value.
            SetMinimizeTraySetting((bool)trayMinimize.IsChecked, (bool)trayClose.IsChecked);

            // The host is told only here, after a click. GetMinimizeTraySetting updates the radio
            // buttons without raising this event.
            ApplyMinimizeTraySetting();
        }
        /// <summary>
        /// トレイ常駐を変更した際の設定値
        /// </summary>
        private void SetMinimizeTraySetting(bool min, bool close)
        {
            Setting.General.MinimizeToTray = min;
            Setting.General.CloseToTray = close;
        }
        /// <summary>
        /// トレイ常駐を変更した際の設定値
        /// </summary>
        private void GetMinimizeTraySetting()
        {
            // MinimizeToTray takes precedence: when both stored flags are true, trayMinimize is
            // checked and CloseToTray is not looked at.
            if (Setting.General.MinimizeToTray)
            {
                trayMinimize.IsChecked = true;
            }
            else
            {
                if (Setting.General.CloseToTray)
                {
                    trayClose.IsChecked = true;
                }
                else
                {
                    trayNone.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// トレイ常駐の設定値を適用するイベント
        /// </summary>
        private void ApplyMinimizeTraySetting()
        {
            // Sends the two stored flags rather than the radio states, so the host sees exactly
            // what was just written.
            OnRequiringUpdateTraySetting(new EventArgs<(bool, bool)>((Setting.General.MinimizeToTray, Setting.General.CloseToTray)));
        }
        #endregion

        #region Log

        /// <summary>
        /// ラジオボタン：ログ出力を有効化
        /// </summary>
        private void DebugLog_Click(object sender, RoutedEventArgs e)
        {
            // The flag is stored first and that stored value is passed on, so the log switch and
            // Setting agree.
            SetOutputLogSetting();
            ApplyOutputLog(Setting.General.OutputLog);
        }
        /// <summary>
        /// ログ出力を変更した際の設定値
        /// </summary>
        private void SetOutputLogSetting()
        {
            // debugLog is a two-state control here; its IsChecked after the click becomes the new
            // flag.
            Setting.General.OutputLog = (bool)debugLog.IsChecked;
        }
        /// <summary>
        /// ログ出力を変更した際の設定値
        /// </summary>
        private void GetOutputLogSetting()
        {
            // Setting IsChecked raises no Click, so logging is not switched a second time while
            // loading; LoadSetting has already applied the flag.
            debugLog.IsChecked = Setting.General.OutputLog;
        }

        /// <summary>
        /// ログ出力を変更するイベント
        /// </summary>
        private void ApplyOutputLog(bool enable)
        {
            // 出力する：プログラムのフォルダのログファイル、出力しない：コンソール
            Utility.SwitchConsoleToLog(enable);
        }

        #endregion

        #region About

        /// <summary>
        /// ボタン：バージョン情報を表示
        /// </summary>
        private void About_Click(object sender, RoutedEventArgs e)
        {
            // Only makes the about element visible; nothing in Setting changes.
            about.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// ボタン：RalnoBexのサポートサイトをブラウザで開く
        /// </summary>
        private void Website_Click(object sender, RoutedEventArgs e)
        {
            // Passes the support site address to Process.Start; no setting is read or written.
            System.Diagnostics.Process.Start("https://studio.example/software/ralnobex");
        }

        #endregion

        #region Playback

        /// <summary>
        /// 再生ファイルフィルターを変更した場合に発生するイベント
        /// </summary>
        public event EventHandler<EventArgs<MediaTypeFilter>> RequiringUpdateFileFilter;
        /// <summary>
        /// Raised with the combined MediaTypeFilter flags after the check boxes change.
        /// </summary>
        protected void OnRequiringUpdateFileFilter(EventArgs<MediaTypeFilter> e)
        {
            RequiringUpdateFileFilter?.Invoke(this, e);
        }

        /// <summary>
        /// 再生速度を変更した際に発生するイベント
        /// </summary>
        public event EventHandler<EventArgs<double>> RequiringUpdatePlaybackSpeed;
        /// <summary>
        /// Raised with the playback speed, both from the slider handler and from
        /// GetPlaybackSpeedSetting.
        /// </summary>
        protected void OnRequiringUpdatePlaybackSpeed(EventArgs<double> e)
        {
            RequiringUpdatePlaybackSpeed?.Invoke(this, e);
        }

        /// <summary>
        /// ラジオボタン：エラー無視
        /// </summary>
        private void IgnoreError_Click(object sender, RoutedEventArgs e)
        {
            // Only stored in Setting.Playback; no event is raised for this option.
            SetIgnoreErrorSetting();
        }
        /// <summary>
        /// 再生エラーを無視する際の設定値
        /// </summary>
        private void SetIgnoreErrorSetting()
        {
            Setting.Playback.IgnoreBadMedia = (bool)errorIgnore.IsChecked;
        }
        /// <summary>
        /// 再生エラーを無視する際の設定値
        /// </summary>
        private void GetIgnoreErrorSetting()
        {
            // IgnoreBadMedia true checks errorIgnore; false checks errorStop.
            if (Setting.Playback.IgnoreBadMedia)
            {
                errorIgnore.IsChecked = true;
            }
            else
            {
                errorStop.IsChecked = true;
            }
        }

        /// <summary>
        /// スライダー：再生速度
        /// </summary>
        private void PlaybackSpeed_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Skips values the slider reports before construction ends, while Setting is still
            // null.
            if (!INIT_UI)
                return;

            SetPlaybackSpeedSetting(e.NewValue);
            // The slider value is both stored and sent unchanged. For example, moving to 1.5
            // stores 1.5 and raises the event with 1.5.
            OnRequiringUpdatePlaybackSpeed(new EventArgs<double>(e.NewValue));
        }

        /// <summary>
        /// 再生速度を変更した際の設定値
        /// </summary>
        private void SetPlaybackSpeedSetting(double speed)
        {
            Setting.Playback.PlaybackSpeed = speed;
        }

        /// <summary>
        /// 再生速度を適用させるために発生するイベント
        /// </summary>
        private void GetPlaybackSpeedSetting()
        {
            // Assigning a value the slider already holds raises no ValueChanged, so the event is
            // raised here explicitly to give the host the loaded speed. When the value does
            // change, the handler raises it too, so the host can receive the same speed twice.
            playbackSpeed.Value = Setting.Playback.PlaybackSpeed;
            OnRequiringUpdatePlaybackSpeed(new EventArgs<double>(Setting.Playback.PlaybackSpeed));
        }

        /// <summary>
        /// ラジオボタン：プレイリスト保存・保存されていないプレイリストも復元
        /// </summary>
        private void RememberPlaylistAuto_Click(object sender, RoutedEventArgs e)
        {
            // The playlist buttons pass (saved, unsaved) pairs: Auto (true, true), Playlist (true,
            // false) and None (false, false).
            SetRememberPlaylistSetting(true, true);
        }
        /// <summary>
        /// ラジオボタン：プレイリスト保存
        /// </summary>
        private void RememberPlaylist_Click(object sender, RoutedEventArgs e)
        {
            SetRememberPlaylistSetting(true, false);
        }
        /// <summary>
        /// ラジオボタン：プレイリスト復元しない
        /// </summary>
        private void RememberPlaylistNone_Click(object sender, RoutedEventArgs e)
        {
            SetRememberPlaylistSetting(false, false);
        }
        /// <summary>
        /// プレイリスト保存を変更した際の設定値
        /// </summary>
        private void SetRememberPlaylistSetting(bool saved, bool unsaved)
        {
            // saved maps to RememberPlaylist and unsaved to RememberUnsavedList. Nothing else is
            // notified.
            Setting.Playback.RememberPlaylist = saved;
            Setting.Playback.RememberUnsavedList = unsaved;
        }
        /// <summary>
        /// プレイリスト保存を変更した際の設定値
        /// </summary>
        private void GetRememberPlaylistSetting()
        {
            // When RememberPlaylist is false, the unsaved flag is not looked at, so the stored
            // pair (false, true) shows rememberPlaylistNone.
            if (Setting.Playback.RememberPlaylist)
            {
                if (Setting.Playback.RememberUnsavedList)
                {
                    rememberPlaylistAuto.IsChecked = true;
                }
                else
                {
                    rememberPlaylist.IsChecked = true;
                }
            }
            else
            {
                rememberPlaylistNone.IsChecked = true;
            }
        }

        /// <summary>
        /// ラジオボタン：ファイルパスのキャッシュを有効化
        /// </summary>
        private void RememberPath_Click(object sender, RoutedEventArgs e)
        {
            SetRememberPathSetting();
        }
        /// <summary>
        /// ファイルパスのキャッシュを変更した際の設定値
        /// </summary>
        private void SetRememberPathSetting()
        {
            // Stored straight from rememberPathOn, which is true for on and false for off.
            Setting.Playback.RememberPath = (bool)rememberPathOn.IsChecked;
        }
        /// <summary>
        /// ファイルパスのキャッシュを変更した際の設定値
        /// </summary>
        private void GetRememberPathSetting()
        {
            if (Setting.Playback.RememberPath)
            {
                rememberPathOn.IsChecked = true;
            }
            else
            {
                rememberPathOff.IsChecked = true;
            }
        }

        /// <summary>
        /// ラジオボタン：再生モードを保存
        /// </summary>
        private void RememberBothMode_Click(object sender, RoutedEventArgs e)
        {
            // The parameters are (loop, random): Both is (true, true), Loop (true, false), Random
            // (false, true) and None (false, false).
            SetRememberPlayModeSetting(true, true);
        }
        /// <summary>
        /// ラジオボタン：ループモードを保存
        /// </summary>
        private void RememberLoopMode_Click(object sender, RoutedEventArgs e)
        {
            SetRememberPlayModeSetting(true, false);
        }
        /// <summary>
        /// ラジオボタン：シャッフルモードを保存
        /// </summary>
        private void RememberRandomMode_Click(object sender, RoutedEventArgs e)
        {
            SetRememberPlayModeSetting(false, true);
        }
        /// <summary>
        /// ラジオボタン：再生モードを保存しない
        /// </summary>
        private void RememberNoneMode_Click(object sender, RoutedEventArgs e)
        {
            SetRememberPlayModeSetting(false, false);
        }

        /// <summary>
        /// 再生モード保存を変更した際の設定値
        /// </summary>
        private void SetRememberPlayModeSetting(bool loop, bool random)
        {
            // Only stored; no event is raised for which modes are remembered.
            Setting.Playback.RememberLoopMode = loop;
            Setting.Playback.RememberRandomMode = random;
        }
        /// <summary>
        /// 再生モード保存を変更した際の設定値
        /// </summary>
        private void GetRememberPlayModeSetting()
        {
            // Tests loop first, then random, giving one of the four buttons. For example, loop
            // false with random true checks rememberRandomMode.
            if (Setting.Playback.RememberLoopMode)
            {
                if (Setting.Playback.RememberRandomMode)
                {
                    rememberBothMode.IsChecked = true;
                }
                else
                {
                    rememberLoopMode.IsChecked = true;
                }
            }
            else
            {
                if (Setting.Playback.RememberRandomMode)
                {
                    rememberRandomMode.IsChecked = true;
                }
                else
                {
                    rememberNoneMode.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// チェックボックス：表示する形式 (全形式共通)
        /// </summary>
        private void MediaTypeFilter_Click(object sender, RoutedEventArgs e)
        {
            // The filter is rebuilt from all five check boxes whichever box was clicked, so one
            // handler serves every box.
            SetFileListFilterSetting();

            // RequiringUpdateFileFilter is raised only once construction has finished.
            if (INIT_UI)
                OnRequiringUpdateFileFilter(new EventArgs<MediaTypeFilter>(Setting.Playback.MediaTypeFilter));
        }
        /// <summary>
        /// 表示フィルターを変更した際の設定値
        /// </summary>
        private void SetFileListFilterSetting()
        {
            // Starts from None and ORs in one flag per checked box. For example, only MIDI and WAV
            // checked gives Midi | Wave, and no box checked leaves None.
            var f = MediaTypeFilter.None;

            // MIDI
            if ((bool)mediaTypeMidi.IsChecked)
                f |= MediaTypeFilter.Midi;
            // MPEG
            if ((bool)mediaTypeMpeg.IsChecked)
                f |= MediaTypeFilter.Mpeg;
            // WAV
            if ((bool)mediaTypeWave.IsChecked)
                f |= MediaTypeFilter.Wave;
            // WMA
            if ((bool)mediaTypeWindowsMedia.IsChecked)
                f |= MediaTypeFilter.Wma;
            // VORBIS
            if ((bool)mediaTypeOgg.IsChecked)
                f |= MediaTypeFilter.Ogg;

            Setting.Playback.MediaTypeFilter = f;
        }
        /// <summary>
        /// 表示フィルターを変更した際の設定値
        /// </summary>
        private void GetFileListFilterSetting()
        {
            // HasFlag tests each format separately, so any stored combination maps onto the boxes
            // one by one. Setting IsChecked here raises no Click, so loading does not notify the
            // host.
            var f = Setting.Playback.MediaTypeFilter;

            // MIDI
            mediaTypeMidi.IsChecked = f.HasFlag(MediaTypeFilter.Midi);
            // MPEG
            mediaTypeMpeg.IsChecked = f.HasFlag(MediaTypeFilter.Mpeg);
            // WAV
            mediaTypeWave.IsChecked = f.HasFlag(MediaTypeFilter.Wave);
            // WMA
            mediaTypeWindowsMedia.IsChecked = f.HasFlag(MediaTypeFilter.Wma);
            // VORBIS
            mediaTypeOgg.IsChecked = f.HasFlag(MediaTypeFilter.Ogg);
        }

        #endregion

        #region LyricEmbedding

        /// <summary>
        /// Carries no data: each caller stores the new value in Setting.Lyric before raising it.
        /// </summary>
        public event EventHandler RequiringUpdateLyricSetting;
        protected void OnRequiringUpdateLyricSetting()
        {
            RequiringUpdateLyricSetting?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// ラジオボタン：歌詞を読み込む
        /// </summary>
        private void LoadLyric_Click(object sender, RoutedEventArgs e)
        {
            // Only stores the flag; unlike the sliders, this option raises no lyric update.
            SetLoadLyricSetting();
        }
        /// <summary>
        /// 歌詞を読み込むかない関する設定値
        /// </summary>
        private void SetLoadLyricSetting()
        {
            Setting.Lyric.LoadLyric = (bool)lyricOn.IsChecked;
        }
        /// <summary>
        /// 歌詞を読み込むかない関する設定値
        /// </summary>
        private void GetLoadLyricSetting()
        {
            // LoadLyric true checks lyricOn; false checks lyricOff.
            if (Setting.Lyric.LoadLyric)
            {
                lyricOn.IsChecked = true;
            }
            else
            {
                lyricOff.IsChecked = true;
            }
        }

        /// <summary>
        /// スライダー：歌詞オフセット
        /// </summary>
        private void LyricOffset_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Skips slider reports from before construction ends.
            if (!INIT_UI)
                return;

            SetLyricOffsetSetting(e.NewValue);

            // When GetLyricOffsetSetting changes the slider during ApplySettingToUI, this path
            // also runs and raises the update with the loaded value.
            OnRequiringUpdateLyricSetting();
        }
        /// <summary>
        /// 歌詞のオフセットを適用させる際のイベント
        /// </summary>
        private void SetLyricOffsetSetting(double offset)
        {
            Setting.Lyric.Offset = offset;
        }
        /// <summary>
        /// 歌詞のオフセットを適用させる際のイベント
        /// </summary>
        private void GetLyricOffsetSetting()
        {
            // Writing the slider can raise LyricOffset_ValueChanged, which stores the same value
            // again.
            lyricOffset.Value = Setting.Lyric.Offset;
        }

        /// <summary>
        /// スライダー：歌詞透明度
        /// </summary>
        private void LyricOpacity_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Skips slider reports from before construction ends.
            if (!INIT_UI)
                return;

            SetLyricOpacitySetting(e.NewValue);

            // Each opacity step raises a separate lyric update.
            OnRequiringUpdateLyricSetting();
        }
        /// <summary>
        /// 歌詞の透明度を変更した際の設定値
        /// </summary>
        private void SetLyricOpacitySetting(double opacity)
        {
            Setting.Lyric.Opacity = opacity;
        }
        /// <summary>
        /// 歌詞の透明度を適用させる際のイベント
        /// </summary>
        private void GetLyricOpacitySetting()
        {
            // Like the other lyric sliders, this write can run the ValueChanged handler, which
            // raises a lyric update.
            lyricOpacity.Value = Setting.Lyric.Opacity;
        }
        /// <summary>
        /// ボタン：文字色を変更したあとに適用ボタンへ色を表示
        /// <para>ボタン：背景色・文字色・フチ色を変更したあとに適用ボタンへ色を表示</para>
        /// </summary>
        private void LyricColor_Click(object sender, RoutedEventArgs e)
        {
            // Shared by the lyricColor, rubyColor and strokeColor buttons. The starting colour is
            // read from the button's own brush, so a button whose Background is not a
            // SolidColorBrush is ignored; GetLyricColorSetting gives each one such a brush.
            if (!(sender is Button btn))
                return;

            if (!(btn.Background is SolidColorBrush color))
                return;

            // ダイアログを作成
            var c = new ColorPickerDialog { Owner = this.GetParentWindow(), Color = color.Color };

            // ダイアログを表示
            if (!c.ShowDialog().GetValueOrDefault())
                return;

            // Reached only when ShowDialog returned true; false or null returned above, leaving
            // the button, Setting and the host unchanged. The button gets a new brush rather than
            // having its old one changed.
            btn.Background = new SolidColorBrush(c.Color);

            // The button's Name selects the field, so a name not listed in SetLyricColorSetting
            // recolours the button but stores nothing.
            SetLyricColorSetting(btn.Name, c.Color);

            // Raised after the colour is stored, so anything acting on the update finds the new
            // value in Setting.Lyric.
            OnRequiringUpdateLyricSetting();
        }
        /// <summary>
        /// 色を変更した際の設定値
        /// </summary>
        private void SetLyricColorSetting(string name, Color color)
        {
            // Colours are stored as Color.ToString(), the #AARRGGBB form. For example, opaque pure
            // red becomes "#FFFF0000", which ColorConverter reads back in GetLyricColorSetting.
            switch (name)
            {
                case "lyricColor":
                    Setting.Lyric.FontColor = color.ToString();
                    break;
                case "rubyColor":
                    Setting.Lyric.RubyColor = color.ToString();
                    break;
                case "strokeColor":
                    Setting.Lyric.StrokeColor = color.ToString();
                    break;
            }
        }
        /// <summary>
        /// 色を変更した際の設定値
        /// </summary>
        private void GetLyricColorSetting()
        {
            // All three stored strings must be readable by ColorConverter. Each button gets a
            // fresh SolidColorBrush, which is the type LyricColor_Click looks for.
            lyricColor.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(Setting.Lyric.FontColor));
            rubyColor.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(Setting.Lyric.RubyColor));
            strokeColor.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(Setting.Lyric.StrokeColor));
        }

        /// <summary>
        /// ボタン：歌詞のフォントを変更
        /// </summary>
        private void LyricFont_Click(object sender, RoutedEventArgs e)
        {
            // The dialog starts from the stored family, size, stretch, style and weight.
            var ld = new FontDialog { Owner = this.GetParentWindow(), Font = Setting.Lyric.Font, FontSize = Setting.Lyric.FontSize, FontStretch = Setting.Lyric.FontStretch, FontStyle = Setting.Lyric.FontStyle, FontWeight = Setting.Lyric.FontWeight };

            // Cancel or a null result returns here with Setting.Lyric, the label and the host left
            // unchanged.
            if (!ld.ShowDialog().GetValueOrDefault())
                return;

            // All five dialog values are stored before anything reads them.
            SetLyricFontSetting(ld);

            // Refreshes the label from the values just stored, so the label mirrors Setting rather
            // than the dialog.
            GetLyricFontSetting();

            // Raised last, after both Setting and the label carry the new font.
            OnRequiringUpdateLyricSetting();
        }
        /// <summary>
        /// 歌詞のフォントを変更する際の設定値
        /// </summary>
        private void SetLyricFontSetting(FontDialog f)
        {
            // Copies family, size, stretch, style and weight together, so all five always come
            // from the same dialog result.
            Setting.Lyric.Font = f.Font;
            Setting.Lyric.FontSize = f.FontSize;
            Setting.Lyric.FontStretch = f.FontStretch;
            Setting.Lyric.FontStyle = f.FontStyle;
            Setting.Lyric.FontWeight = f.FontWeight;
        }
        /// <summary>
        /// 歌詞のフォントを変更する際の設定値
        /// </summary>
        private void GetLyricFontSetting()
        {
            // The text is the family, a comma, then the size with "pt"; a size of 24 ends in
            // "24pt". Style and weight are applied to the label itself, while stretch is not
            // shown.
            lyricFontLabel.Content = $"{Setting.Lyric.Font}, {Setting.Lyric.FontSize}pt";
            lyricFontLabel.FontStyle = Setting.Lyric.FontStyle;
            lyricFontLabel.FontWeight = Setting.Lyric.FontWeight;
        }

        /// <summary>
        /// スライダー：ルビの文字サイズ
        /// </summary>
        private void RubySize_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Skips slider reports from before construction ends.
            if (!INIT_UI)
                return;

            SetRubySizeSetting(e.NewValue);

            // Raised after RubySize is stored.
            OnRequiringUpdateLyricSetting();
        }
        /// <summary>
        /// ルビの文字サイズを変更した際の設定値
        /// </summary>
        private void SetRubySizeSetting(double size)
        {
            Setting.Lyric.RubySize = size;
        }
        /// <summary>
        /// ルビの文字サイズを変更した際の設定値
        /// </summary>
        private void GetRubySizeSetting()
        {
            // The slider handler may run from this write and raise a lyric update.
            rubySize.Value = Setting.Lyric.RubySize;
        }

        /// <summary>
        /// スライダー：縁取りの太さ
        /// </summary>
        private void StrokeSize_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Skips slider reports from before construction ends.
            if (!INIT_UI)
                return;

            SetStrokeSizeSetting(e.NewValue);

            // Raised after StrokeThickness is stored.
            OnRequiringUpdateLyricSetting();
        }
        /// <summary>
        /// 歌詞のフチの太さを変更した場合の設定値
        /// </summary>
        private void SetStrokeSizeSetting(double size)
        {
            // The slider value is stored as the stroke thickness without conversion.
            Setting.Lyric.StrokeThickness = size;
        }
        /// <summary>
        /// 歌詞のフチの太さを変更した場合の設定値
        /// </summary>
        private void GetStrokeSizeSetting()
        {
            // The slider handler may run from this write and raise a lyric update.
            strokeSize.Value = Setting.Lyric.StrokeThickness;
        }

        /// <summary>
        /// スライダー：ルビオフセット
        /// </summary>
        private void RubyOffset_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Skips slider reports from before construction ends.
            if (!INIT_UI)
                return;

            SetRubyOffsetSetting(e.NewValue);

            // Raised after RubyOffset is stored.
            OnRequiringUpdateLyricSetting();
        }
        /// <summary>
        /// ルビの位置を変更した際の設定値
        /// </summary>
        private void SetRubyOffsetSetting(double offset)
        {
            Setting.Lyric.RubyOffset = offset;
        }
        /// <summary>
        /// ルビの位置を変更した際の設定値
        /// </summary>
        private void GetRubyOffsetSetting()
        {
            // The slider handler may run from this write and raise a lyric update.
            lyricRubyOffset.Value = Setting.Lyric.RubyOffset;
        }

        #endregion

        #region Notifier

        /// <summary>
        /// ラジオボタン：通知を有効化
        /// </summary>
        private void NotifierEnable_Click(object sender, RoutedEventArgs e)
        {
            // Stores the flag and toggles the test button. Neither a notifier rebuild nor an event
            // follows.
            SetNotifierEnableSetting();
        }
        /// <summary>
        /// 通知を有効化を変更した際の設定値
        /// </summary>
        private void SetNotifierEnableSetting()
        {
            // Chained assignment: the radio state is stored first, and the same value enables or
            // disables notifierTest, so the test button is usable only while notifications are on.
            notifierTest.IsEnabled = Setting.Notifier.IsEnabled = (bool)notifierOn.IsChecked;
        }
        /// <summary>
        /// 通知を有効化を変更した際の設定値
        /// </summary>
        private void GetNotifierEnableSetting()
        {
            if (Setting.Notifier.IsEnabled)
            {
                notifierOn.IsChecked = true;
            }
            else
            {
                notifierOff.IsChecked = true;
            }

            // Set separately from the radio buttons because setting IsChecked from code raises no
            // Click, so SetNotifierEnableSetting would not run to do it.
            notifierTest.IsEnabled = Setting.Notifier.IsEnabled;
        }

        /// <summary>
        /// チェックボックス：表示する方法 (全方法共通)
        /// </summary>
        private void NotifierEventFilter_Click(object sender, RoutedEventArgs e)
        {
            // One handler serves every event-type box, since the whole filter is rebuilt each
            // time.
            SetNotifierEventFilterSetting();
        }
        /// <summary>
        /// 表示する方法を変更した際の設定値
        /// </summary>
        private void SetNotifierEventFilterSetting()
        {
            // Starts from None and ORs in one flag per checked box. For example, only Error and
            // Lyric checked gives Error | Lyric, and unchecking all stores None. A filter change
            // is only stored; the notifier is not rebuilt.
            var f = NotifierEventType.None;

            // エラー
            if ((bool)notifierError.IsChecked)
                f |= NotifierEventType.Error;
            // 曲が変わったとき
            if ((bool)notifierTrack.IsChecked)
                f |= NotifierEventType.TrackChanged;
            // 再生中・停止・再開の状態が変わったとき
            if ((bool)notifierPlayback.IsChecked)
                f |= NotifierEventType.Playback;
            // プレイリスト
            if ((bool)notifierPlaylist.IsChecked)
                f |= NotifierEventType.Playlist;
            // 歌詞
            if ((bool)notifierLyric.IsChecked)
                f |= NotifierEventType.Lyric;

            Setting.Notifier.EventFilter = f;
        }
        /// <summary>
        /// 表示する方法を変更した際の設定値
        /// </summary>
        private void GetNotifierEventFilterSetting()
        {
            // Each event type is tested separately with HasFlag, so any stored combination shows
            // box by box.
            var f = Setting.Notifier.EventFilter;

            // エラー
            notifierError.IsChecked = f.HasFlag(NotifierEventType.Error);
            // 曲が変わったとき
            notifierTrack.IsChecked = f.HasFlag(NotifierEventType.TrackChanged);
            // 再生中・停止・再開の状態が変わったとき
            notifierPlayback.IsChecked = f.HasFlag(NotifierEventType.Playback);
            // プレイリスト
            notifierPlaylist.IsChecked = f.HasFlag(NotifierEventType.Playlist);
            // 歌詞
            notifierLyric.IsChecked = f.HasFlag(NotifierEventType.Lyric);
        }

        /// <summary>
        /// スライダー：通知の表示時間
        /// </summary>
        private void NotifierAutoHide_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Skips slider reports from before construction ends.
            if (!INIT_UI)
                return;

            SetNotifierAutoHideSetting(e.NewValue);
        }
        /// <summary>
        /// 通知の表示時間を変更した際の設定値
        /// </summary>
        private void SetNotifierAutoHideSetting(double seconds)
        {
            // 値が同じだったら何もしない
            if (Setting.Notifier.AutoHideSeconds == seconds)
                return;

            // Reached only for a new value. Loading the stored value into the slider raises
            // ValueChanged with that same number and stops above, so the notifier is not rebuilt
            // then. Each real change rebuilds it.
            Setting.Notifier.AutoHideSeconds = seconds;

            // CreateNotifier is given the whole Setting.Notifier, so display time, screen and
            // corner changes all go through the same rebuild.
            UpdateNotifier();
        }
        /// <summary>
        /// 通知の表示時間を変更した際の設定値
        /// </summary>
        private void GetNotifierAutoHideSetting()
        {
            notifierAutoHide.Value = Setting.Notifier.AutoHideSeconds;
        }

        /// <summary>
        /// ラジオボタン：表示するディスプレイ
        /// </summary>
        private void NotifierScreen_Click(object sender, RoutedEventArgs e)
        {
            SetNotifierScreenSetting();
        }
        /// <summary>
        /// 表示するディスプレイを変更した際の設定値
        /// </summary>
        private void SetNotifierScreenSetting()
        {
            // Tests the radio buttons in a fixed order. If none of the first three is checked, the
            // mode becomes Cursor, the choice notifierCursor stands for.
            if ((bool)notifierPrimaryScreen.IsChecked)
            {
                Setting.Notifier.DisplayScreen = NotifierScreenMode.PrimaryScreen;
            }
            else if ((bool)notifierMainWindow.IsChecked)
            {
                Setting.Notifier.DisplayScreen = NotifierScreenMode.MainWindow;
            }
            else if ((bool)notifierLyricWindow.IsChecked)
            {
                Setting.Notifier.DisplayScreen = NotifierScreenMode.LyricWindow;
            }
            else
            {
                Setting.Notifier.DisplayScreen = NotifierScreenMode.Cursor;
            }

            // Rebuilds the notifier so the new screen takes effect at once.
            UpdateNotifier();
        }
        /// <summary>
        /// 表示するディスプレイを変更した際の設定値
        /// </summary>
        private void GetNotifierScreenSetting()
        {
            // Any value other than MainWindow, LyricWindow or Cursor checks notifierPrimaryScreen.
            // Since SetNotifierScreenSetting writes PrimaryScreen for that button, all four named
            // modes come back to the same button.
            switch (Setting.Notifier.DisplayScreen)
            {
                case NotifierScreenMode.MainWindow:
                    notifierMainWindow.IsChecked = true;
                    break;
                case NotifierScreenMode.LyricWindow:
                    notifierLyricWindow.IsChecked = true;
                    break;
                case NotifierScreenMode.Cursor:
                    notifierCursor.IsChecked = true;
                    break;
                default:
                    notifierPrimaryScreen.IsChecked = true;
                    break;
            }
        }

        /// <summary>
        /// ラジオボタン：表示する位置
        /// </summary>
        private void NotifierCorner_Click(object sender, RoutedEventArgs e)
        {
            SetNotifierCornerSetting();
        }
        /// <summary>
        /// 表示する位置を変更した際の設定値
        /// </summary>
        private void SetNotifierCornerSetting()
        {
            // Same pattern as the screen: four corners are tested in turn, and BottomCenter is
            // stored when none of them is checked.
            if ((bool)notifierTopLeftCorner.IsChecked)
            {
                Setting.Notifier.DisplayCorner = Corner.TopLeft;
            }
            else if ((bool)notifierTopRightCorner.IsChecked)
            {
                Setting.Notifier.DisplayCorner = Corner.TopRight;
            }
            else if ((bool)notifierBottomLeftCorner.IsChecked)
            {
                Setting.Notifier.DisplayCorner = Corner.BottomLeft;
            }
            else if ((bool)notifierBottomRightCorner.IsChecked)
            {
                Setting.Notifier.DisplayCorner = Corner.BottomRight;
            }
            else
            {
                Setting.Notifier.DisplayCorner = Corner.BottomCenter;
            }

            // Rebuilds the notifier so the new corner takes effect at once.
            UpdateNotifier();
        }
        /// <summary>
        /// 表示する位置を変更した際の設定値
        /// </summary>
        private void GetNotifierCornerSetting()
        {
            // The default branch covers BottomCenter and every other Corner value, so a corner
            // without its own button shows as bottom centre.
            switch (Setting.Notifier.DisplayCorner)
            {
                case Corner.TopLeft:
                    notifierTopLeftCorner.IsChecked = true;
                    break;
                case Corner.TopRight:
                    notifierTopRightCorner.IsChecked = true;
                    break;
                case Corner.BottomLeft:
                    notifierBottomLeftCorner.IsChecked = true;
                    break;
                case Corner.BottomRight:
                    notifierBottomRightCorner.IsChecked = true;
                    break;
                default:
                    notifierBottomCenterCorner.IsChecked = true;
                    break;
            }
        }

        /// <summary>
        /// ボタン：テスト (ポップアップ表示)
        /// </summary>
        private void NotifierTest_Click(object sender, RoutedEventArgs e)
        {
            // Sends a fixed test text with NotifierEventType.None and NotifyType.Default. The
            // button is enabled only while Setting.Notifier.IsEnabled is true.
            NotifierManager.Notify("POP-UP >.O", NotifierEventType.None, NotifyType.Default);
        }

        /// <summary>
        /// 通知を更新
        /// </summary>
        private void UpdateNotifier()
        {
            // Called after every display-time, screen or corner change, always with the current
            // Setting.Notifier.
            NotifierManager.CreateNotifier(Setting.Notifier);
        }

        #endregion

        #region Style

        /// <summary>
        /// ラジオボタン：カラーを変更できる処理
        /// </summary>
        private void StyleButton_Click(object sender, RoutedEventArgs e)
        {
            // Tag must hold a StyleType. A button without a Tag is ignored, and a Tag of another
            // type would make the cast below throw.
            if (!(sender is RadioButton btn) || btn.Tag == null)
                return;

            // Visibility is refreshed inside SetStyleSetting before the style is applied.
            SetStyleSetting((StyleType)btn.Tag);
            ApplyStyle();
        }

        /// <summary>
        /// スタイルモードを変更した際の設定値
        /// </summary>
        private void SetStyleSetting(StyleType type)
        {
            // Stored first, because GetStyleSetting reads the type back from Setting.
            Setting.Style.Type = type;

            // カラーボタンの表示を適用するために更新
            GetStyleSetting();
        }

        /// <summary>
        /// スタイルモードを変更した際の設定値
        /// </summary>
        private void GetStyleSetting()
        {
            // テーマ
            var sty = Setting.Style.Type;
            // There is no default branch: a type outside these five leaves the radio buttons as
            // they are, while the visibility rules below still run.
            switch (sty)
            {
                case StyleType.Theme:
                    themeStyle.IsChecked = true;
                    break;

                // 単色
                case StyleType.Monochrome:
                    monoStyle.IsChecked = true;
                    break;

                // 自動で着色
                case StyleType.AutoColoration:
                    colorStyle.IsChecked = true;
                    break;

                // 自動でグラデーション
                case StyleType.AutoGradient:
                    gradientStyle.IsChecked = true;
                    break;

                // マニュアル
                case StyleType.Manual:
                    manualStyle.IsChecked = true;
                    break;
            }

            // プライマリカラー：テーマ以外で表示
            primaryColor.Visibility = sty == StyleType.Theme ? Visibility.Collapsed : Visibility.Visible;
            (primaryColor.Background as SolidColorBrush).Color = (Color)ColorConverter.ConvertFromString(Setting.Style.PrimaryColor);

            // セカンダリーカラー：単色・テーマ以外で表示
            secondaryColor.Visibility = decorativeColor.Visibility = sty == StyleType.Theme || sty == StyleType.Monochrome ? Visibility.Collapsed : Visibility.Visible;
            (secondaryColor.Background as SolidColorBrush).Color = (Color)ColorConverter.ConvertFromString(Setting.Style.SecondaryColor);

            // デコレイションカラー：単色・テーマ以外で表示
            (decorativeColor.Background as SolidColorBrush).Color = (Color)ColorConverter.ConvertFromString(Setting.Style.DecorativeColor);

            // マニュアル：マニュアルのみ表示
            var v = sty == StyleType.Manual ? Visibility.Visible : Visibility.Collapsed;
            // For example, Theme shows only the themes combo box. Monochrome shows primaryColor
            // plus the brightness and black-and-white controls. AutoColoration and AutoGradient
            // also show secondaryColor and decorativeColor. Manual shows all of those plus the
            // twelve buttons in MANUAL_COLOR_BTNS. The three swatch colours are refreshed even
            // while hidden.
            foreach (var bb in MANUAL_COLOR_BTNS)
            {
                bb.Visibility = v;
            }

            // 明るさ・黒白表示：テーマ以外で表示
            v = sty == StyleType.Theme ? Visibility.Collapsed : Visibility.Visible;
            // The brightness and black-and-white controls are hidden only in Theme mode.
            foreach (var b in DARK_LIGHT_MODE)
            {
                // DARK_LIGHT_MODE holds blackAndWhiteOnly and the three brightness buttons, so all
                // four change together.
                b.Visibility = v;
            }

            // テーマ：テーマのみ表示
            themes.Visibility = sty == StyleType.Theme ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// スタイル適用
        /// </summary>
        public void ApplyStyle()
        {
            // StyleManager is created in LoadSetting from Setting.Style, so this must not run
            // before LoadSetting.
            StyleManager.ApplyStyle();
        }

        #endregion

        #region Theme

        /// <summary>
        /// コンボボックス：リソース上のすべてのテーマを表示
        /// </summary>
        private void Themes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // There is no INIT_UI check here. Selecting the stored theme in GetThemeSetting during
            // ApplySettingToUI can land here and apply the style, which is why LoadSetting creates
            // StyleManager first.
            SetThemeSetting(themes.SelectedItem.ToString());
            ApplyStyle();
        }

        /// <summary>
        /// テーマを切り替える際の設定値
        /// </summary>
        private void SetThemeSetting(string theme)
        {
            // The name is stored without its "Theme." prefix, as listed by InitializeComboBoxes.
            Setting.Style.ThemeName = theme;
        }
        /// <summary>
        /// テーマを切り替える際の設定値
        /// </summary>
        private void GetThemeSetting()
        {
            // A theme name not in the list falls back to the first theme in sorted order. The
            // SelectionChanged that follows stores it and applies the style.
            if (themes.Items.Contains(Setting.Style.ThemeName))
            {
                themes.SelectedItem = Setting.Style.ThemeName;
            }
            else
            {
                themes.SelectedIndex = 0;
            }
        }

        #endregion

        #region TextStyle

        /// <summary>
        /// トグルボタン：黒白のみ
        /// </summary>
        private void BlackAndWhiteOnly_Click(object sender, RoutedEventArgs e)
        {
            // A toggle: its IsChecked after the click is the new value, and the style is applied
            // at once.
            SetBlackAndWhiteTextSetting((bool)blackAndWhiteOnly.IsChecked);
            ApplyStyle();
        }
        /// <summary>
        /// 白黒テキストのみの表示を変更した際の設定値
        /// </summary>
        private void SetBlackAndWhiteTextSetting(bool enable)
        {
            Setting.Style.UseBlackAndWhiteTextOnly = enable;
        }
        /// <summary>
        /// 白黒テキストのみの表示を変更した際の設定値
        /// </summary>
        private void GetBlackAndWhiteTextSetting()
        {
            // Setting IsChecked raises no Click, so loading does not reapply the style from here.
            blackAndWhiteOnly.IsChecked = Setting.Style.UseBlackAndWhiteTextOnly;
        }

        #endregion

        #region Style Brightness

        /// <summary>
        /// ラジオボタン：ダーク/明暗モードを変更して適用ボタンへ色を表示
        /// </summary>
        private void BrightnessStyle_Click(object sender, RoutedEventArgs e)
        {
            // Shared by the light, dark and auto buttons, each of which carries its LuminanceMode
            // in Tag.
            if (!(sender is RadioButton btn))
                return;

            if (btn.Tag == null)
                return;

            // A Tag of another type would make this cast throw; null Tags were filtered out above.
            SetBrightnessStyle((LuminanceMode)btn.Tag);
            ApplyStyle();
        }
        /// <summary>
        /// ダーク/明暗モードを変更した際の設定値
        /// </summary>
        private void SetBrightnessStyle(LuminanceMode mode)
        {
            Setting.Style.LuminanceMode = mode;
        }
        /// <summary>
        /// ダーク/明暗モードを変更した際の設定値
        /// </summary>
        private void GetBrightnessStyle()
        {
            // Light and Dark have their own buttons; every other value checks autoStyle.
            switch (Setting.Style.LuminanceMode)
            {
                case LuminanceMode.Light:
                    lightStyle.IsChecked = true;
                    break;
                case LuminanceMode.Dark:
                    darkStyle.IsChecked = true;
                    break;
                default:
                    autoStyle.IsChecked = true;
                    break;
            }
        }

        /// <summary>
        /// ボタン：ボタン：テーマを変更したあとに適用ボタンへ色を表示
        /// <para>ボタン：背景色・文字色を変更したあとに適用ボタンへ色を表示</para>
        /// </summary>
        private void StyleColorButton_Click(object sender, RoutedEventArgs e)
        {
            // Serves primaryColor, secondaryColor, decorativeColor and the twelve manual buttons.
            // The button's Name decides the field in SetColorSetting.
            if (!(sender is Button btn))
                return;

            if (!(btn.Background is SolidColorBrush color))
                return;

            // ダイアログを作成
            var c = new ColorPickerDialog { Owner = this.GetParentWindow(), Color = color.Color };

            // ダイアログを表示
            if (!c.ShowDialog().GetValueOrDefault())
                return;

            // Reached only when the dialog returned true. The button shows the chosen colour
            // through a new brush.
            btn.Background = new SolidColorBrush(c.Color);

            SetColorSetting(btn.Name, c.Color);

            // Unlike the lyric colours, which raise RequiringUpdateLyricSetting, style colours go
            // straight to StyleManager.
            ApplyStyle();
        }
        /// <summary>
        /// 色を変更した際の設定値
        /// </summary>
        private void SetColorSetting(string name, Color color)
        {
            // Names follow a base-plus-suffix pattern. Color sets the base colour and Text the
            // text colour, while Low, Middle and High map to the Dark, Middle and Bright fields;
            // for example, secondaryLow writes DarkSecondaryColor. Values are stored in the same
            // #AARRGGBB form as the lyric colours, and an unlisted name stores nothing.
            switch (name)
            {
                // primaryColor, secondaryColor and decorativeColor are the swatches that
                // GetStyleSetting shows outside Theme mode.
                case "primaryColor":
                    Setting.Style.PrimaryColor = color.ToString();
                    break;
                // The remaining primary, secondary and decorative cases come from the manual
                // buttons, visible only in Manual mode.
                case "primaryText":
                    Setting.Style.PrimaryText = color.ToString();
                    break;
                case "primaryLow":
                    Setting.Style.DarkPrimaryColor = color.ToString();
                    break;
                case "primaryMiddle":
                    Setting.Style.MiddlePrimaryColor = color.ToString();
                    break;
                case "primaryHigh":
                    Setting.Style.BrightPrimaryColor = color.ToString();
                    break;

                case "secondaryColor":
                    Setting.Style.SecondaryColor = color.ToString();
                    break;
                case "secondaryText":
                    Setting.Style.SecondaryText = color.ToString();
                    break;
                case "secondaryLow":
                    Setting.Style.DarkSecondaryColor = color.ToString();
                    break;
                case "secondaryMiddle":
                    Setting.Style.MiddleSecondaryColor = color.ToString();
                    break;
                case "secondaryHigh":
                    Setting.Style.BrightSecondaryColor = color.ToString();
                    break;

                case "decorativeColor":
                    Setting.Style.DecorativeColor = color.ToString();
                    break;
                case "decorativeText":
                    Setting.Style.DecorativeText = color.ToString();
                    break;
                case "decorativeLow":
                    Setting.Style.DarkDecorativeColor = color.ToString();
                    break;
                case "decorativeMiddle":
                    Setting.Style.MiddleDecorativeColor = color.ToString();
                    break;
                case "decorativeHigh":
                    Setting.Style.BrightDecorativeColor = color.ToString();
                    break;
            }
        }

        #endregion
    }
}
