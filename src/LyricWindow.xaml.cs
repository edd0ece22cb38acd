/*
 * A borderless window shows one lyric line using the fonts, colours, ruby and stroke given by a
 * LyricSetting. Its buttons and the media keys do not act on playback themselves. They raise
 * Request events, carrying an offset, an adjustment or a hotkey flag, for the owner to handle. The
 * border, player and toolbar appear when the mouse enters. They hide five seconds after the mouse
 * leaves, through TIMER. ShowLyric replaces the text and, when the window is topmost, raises it
 * above other topmost windows.
 */
using RalnoBex.Debugs;
using RalnoBex.Settings;
using JTool;
using JTool.Helpers;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;


namespace RalnoBex
{
    /// <summary>
    /// LyricWindow.xaml 的互動邏輯
    /// </summary>
    public partial class LyricWindow : Window
    {
        public LyricWindow(LyricSetting setting)
        {
            InitializeComponent();

            // The click sender is the key into this table, so only these four buttons may be wired
            // to Offset_Click. Backward buttons send positive values and forward buttons negative
            // ones, and the 10 buttons send ten times the 1 buttons (backward10 sends +1000).
            this.OFFSET = new Dictionary<object, int>
            {
                [backward10] = +1000,
                [backward1] = +100,
                [forward1] = -100,
                [forward10] = -1000,
            };

            // Keyed by sender for Adjust_Click. Early buttons send negative values and late
            // buttons positive ones, and early10 and late10 send ten times the single step, -100
            // and +100.
            this.ADJUST = new Dictionary<object, int>
            {
                [early10] = -100,
                [early1] = -10,
                [late1] = +10,
                [late10] = +100,
            };

            // 設定物件
            Left = setting.WindowPosition.X;
            Top = setting.WindowPosition.Y;

            // Position and size are restored from the setting before ApplySetting, which covers
            // only appearance and Topmost and can be called again later to restyle the window.
            Width = setting.WindowSize.Width;
            Height = setting.WindowSize.Height;

            this.ApplySetting(setting);

            // The helper gets the border element as a title area and the two bottom corner
            // elements. Storing it in HELPER keeps it referenced for the window's lifetime.
            HELPER = new BorderlessWindowHelper(this)
            {
                Title = this.border,
                BottomLeftCorner = this.lc,
                BottomRightCorner = this.rc,
            };

            // Each tick performs the delayed hide that HideMenu schedules.
            TIMER.Tick += TIMER_Tick;
        }

        private readonly Dictionary<object, int> OFFSET;

        private readonly Dictionary<object, int> ADJUST;

        #region " 自動隱藏按鈕群組 "

        /// <summary>
        /// 檢查是否 按鈕進入此視窗之中
        /// </summary>
        private readonly DispatcherTimer TIMER = new DispatcherTimer()
        {
            Interval = new TimeSpan(0, 0, 5)
        };

        private void Window_MouseEnter(object sender, MouseEventArgs e)
        {
            this.ShowMenu();
        }

        private void Window_MouseLeave(object sender, MouseEventArgs e)
        {
            this.HideMenu();
        }

        private void ShowMenu()
        {
            // Stopping first cancels a pending hide from an earlier mouse leave, so the chrome is
            // not hidden while the pointer is back inside.
            TIMER.Stop();

            ChangeVisibility(true);
        }

        private void HideMenu()
        {
            // The chrome stays visible until TIMER_Tick fires after the five second interval.
            TIMER.Start(); // 讓計時器啟動
        }

        private void TIMER_Tick(object sender, EventArgs e)
        {
            // Stopping makes the hide happen once per leave instead of repeating every five
            // seconds.
            TIMER.Stop();

            ChangeVisibility(false);
        }
        #endregion
        #region " 事件 "

        public event EventHandler RequestReload;

        protected void OnRequestReload()
        {
            RequestReload?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// 請求輸出歌詞
        /// </summary>
        public event EventHandler RequestSave;

        protected void OnRequestSave()
        {
            RequestSave?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// 請求歌詞位移
        /// </summary>
        public event EventHandler<EventArgs<int>> RequestOffset;

        /// <summary>
        /// The value is taken unchanged from OFFSET. For example, forward1 raises this with -100.
        /// </summary>
        protected void OnRequestOffset(int offset)
        {
            RequestOffset?.Invoke(this, new EventArgs<int>(offset));
        }

        /// <summary>
        /// 請求調整歌詞速度
        /// </summary>
        public event EventHandler<EventArgs<int>> RequestAdjust;

        protected void OnRequestAdjust(int adjustment)
        {
            RequestAdjust?.Invoke(this, new EventArgs<int>(adjustment));
        }

        public event EventHandler<EventArgs<bool>> RequestPrevious;

        /// <summary>
        /// The hotkey flag is true when a media key raised the request and false when a button
        /// click did. The same flag is used for play and next.
        /// </summary>
        protected void OnRequestPrevious(bool hotkey)
        {
            RequestPrevious?.Invoke(this, new EventArgs<bool>(hotkey));
        }

        public event EventHandler<EventArgs<bool>> RequestPlay;

        protected void OnRequestPlay(bool hotkey)
        {
            RequestPlay?.Invoke(this, new EventArgs<bool>(hotkey));
        }

        public event EventHandler<EventArgs<bool>> RequestNext;

        protected void OnRequestNext(bool hotkey)
        {
            RequestNext?.Invoke(this, new EventArgs<bool>(hotkey));
        }

        #endregion
        /// <summary>
        /// 套用設定
        /// </summary>
        /// <param name="setting"></param>
        public void ApplySetting(LyricSetting setting)
        {
            this.Topmost = setting.Topmost;

            // TextBlock
            this.lyric.Opacity = setting.Opacity;

            // 字體
            this.lyric.FontFamily = new FontFamily(setting.Font);
            this.lyric.FontStretch = setting.FontStretch;
            this.lyric.FontStyle = setting.FontStyle;
            this.lyric.FontSize = setting.FontSize;
            this.lyric.FontWeight = setting.FontWeight;
            this.lyric.RubyFontSize = setting.RubySize;

            // ColorConverter accepts hex strings such as #AARRGGBB or named colours. The result is
            // boxed, so it is unboxed to Color before building the brush.
            this.lyric.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(setting.FontColor));
            this.lyric.RubyForeground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(setting.RubyColor));
            this.lyric.Stroke = new SolidColorBrush((Color)ColorConverter.ConvertFromString(setting.StrokeColor));
            this.lyric.StrokeThickness = setting.StrokeThickness;
            this.lyric.RubyBaselineOffset = setting.RubyOffset;
        }

        public void ShowLyric(string text)
        {
            // 檢查是否有跟之前一樣的內容
            if (this.lyric.Text == text)
            {
                // Returning when the text is unchanged avoids reassigning it and re-raising the
                // window on every call with the same line.
                return;
            }

            lock (this.lyric)
            {
                this.lyric.Text = text;

                // 重設位階
                if (Topmost)
                {
                    // BringToTopmost is called without keep, so it toggles Topmost to move above
                    // other topmost windows and then restores the current value, which is true
                    // here.
                    this.BringToTopmost();
                }
            }
        }

        /// <summary>
        /// 一定要代入字串或是圖片, 否則容易出事
        /// </summary>
        /// <param name="content"></param>
        public void ChangePlayButton(object content, string tooltip)
        {
            // Content can be any object, and the tooltip text is replaced together with it.
            this.play.Content = content;
            this.play.ToolTip = tooltip;
        }

        // 隱藏或是顯示左右按鈕
        public void ChangeVisibility(bool visible)
        {
            // Hidden, unlike Collapsed, keeps the elements' layout space, so the lyric does not
            // shift when the chrome appears or disappears.
            var vis = visible ? Visibility.Visible : Visibility.Hidden;

            this.border.Visibility = this.player.Visibility = this.toolbar.Visibility = vis;
        }

        private void Test_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // 檢查是否正常輸入文字
            var result = InputBox.Show(
                Application.Current.Resources["InputSampleLyricMessage"].ToString(),
                "",
                "これは五十鈴(いすず)の車(くるま)");

            // An empty result leaves the current lyric unchanged.
            if (result.Length > 0)
            {
                this.ShowLyric(result);
            }
        }

        private void Reload_Click(object sender, RoutedEventArgs e)
        {
            OnRequestReload();
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            OnRequestSave();
        }

        private void Offset_Click(object sender, RoutedEventArgs e)
        {
            OnRequestOffset(this.OFFSET[sender]);
        }

        private void Adjust_Click(object sender, RoutedEventArgs e)
        {
            OnRequestAdjust(this.ADJUST[sender]);
        }

        private void Previous_Click(object sender, RoutedEventArgs e)
        {
            OnRequestPrevious(false);
        }

        private void Play_Click(object sender, RoutedEventArgs e)
        {
            OnRequestPlay(false);
        }

        private void Next_Click(object sender, RoutedEventArgs e)
        {
            OnRequestNext(false);
        }

        // 監聽鍵盤輸入
        private void Window_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Only the three media keys are handled, and only while this window receives keyboard
            // input. All other keys pass through.
            switch (e.Key)
            {
                case Key.MediaPreviousTrack: // 上一曲
                    OnRequestPrevious(true);
                    break;

                case Key.MediaPlayPause:
                    OnRequestPlay(true);
                    break;

                case Key.MediaNextTrack: // 下一曲
                    OnRequestNext(true);
                    break;
            }
        }

        private readonly BorderlessWindowHelper HELPER;
    }
}
