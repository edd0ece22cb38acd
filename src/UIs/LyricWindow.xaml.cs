/*
 * Borderless lyric display with a main line and a sub line, styled from a LyricSetting. It turns
 * clicks and media keys into Request events for its owner to handle. The offset and adjust buttons
 * get their amounts from two dictionaries. The toolbar, player controls and border appear on mouse
 * enter and hide five seconds after the mouse leaves. ShowLyric changes a line only when its text
 * differs, and brings a topmost window back on top after a change.
 */
namespace RalnoBex.UIs
{
  using RalnoBex.Debugs;
  using RalnoBex.Settings;
  using JTool.Helpers;
  using System;
  using System.Collections.Generic;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Input;
  using System.Windows.Media;
  using System.Windows.Threading;

  public partial class LyricWindow: Window
  {
    public event EventHandler RequestReload;
		protected void OnRequestReload() {
			RequestReload?.Invoke(this, new EventArgs());
		}

    public event EventHandler RequestSave;
		protected void OnRequestSave() {
			RequestSave?.Invoke(this, new EventArgs());
		}

    public event EventHandler<EventArgs<int>> RequestOffset;
		protected void OnRequestOffset(int offset) {
			RequestOffset?.Invoke(this, new EventArgs<int>(offset));
		}

    public event EventHandler<EventArgs<int>> RequestAdjust;
		protected void OnRequestAdjust(int adjustment) {
			RequestAdjust?.Invoke(this, new EventArgs<int>(adjustment));
		}

    public event EventHandler<EventArgs<bool>> RequestPrevious;
		protected void OnRequestPrevious(bool hotkey) {
			RequestPrevious?.Invoke(this, new EventArgs<bool>(hotkey));
		}

    public event EventHandler<EventArgs<bool>> RequestPlay;
		protected void OnRequestPlay(bool hotkey) {
			RequestPlay?.Invoke(this, new EventArgs<bool>(hotkey));
		}

    public event EventHandler<EventArgs<bool>> RequestNext;
		protected void OnRequestNext(bool hotkey) {
			RequestNext?.Invoke(this, new EventArgs<bool>(hotkey));
		}

    /// <summary>
    /// Keys are the button objects themselves, so Offset_Click and Adjust_Click can look up the
    /// clicked sender directly.
    /// </summary>
    private readonly Dictionary<object, int> OFFSET;
    private readonly Dictionary<object, int> ADJUST;

    /// <summary>
    /// Hide delay after the mouse leaves; the timer is started on leave and stopped on enter or on
    /// its first tick.
    /// </summary>
    private readonly DispatcherTimer TIMER = new DispatcherTimer() {
      Interval = new TimeSpan(0, 0, seconds: 5)
    };

    private readonly BorderlessWindowHelper HELPER;

    public LyricWindow(LyricSetting setting)
    {
      InitializeComponent();

      // Filled after InitializeComponent, since the named buttons exist only after it runs.
      // Backward buttons send positive amounts and forward buttons negative ones, with the 10
      // buttons ten times the 1 buttons: forward10 sends -1000.
      OFFSET = new Dictionary<object, int>() {
        {backward10, 1000},
        {backward1,   100},
        {forward1,   -100},
        {forward10, -1000}
      };

      // Unlike OFFSET, the early buttons are negative and the late buttons positive, in steps of
      // 10 and 100.
      ADJUST = new Dictionary<object, int>() {
        {early10, -100},
        {early1 ,  -10},
        {late1  ,   10},
        {late10 ,  100}
      };

      // Position and size come only from the setting given here; ApplySetting does not touch them.
      Left = setting.WindowPosition.X;
      Top = setting.WindowPosition.Y;
      Width = setting.WindowSize.Width;
      Height = setting.WindowSize.Height;

      ApplySetting(setting);

      HELPER = new BorderlessWindowHelper(this) {
        Title = border,
        BottomLeftCorner = lc,
        BottomRightCorner = rc
      };

			TIMER.Tick += TIMER_Tick;
    }

    /// <summary>
    /// Can be called again on a live window to restyle it. The sub line's font size, ruby size and
    /// stroke scale by SubLyricRatio, so FontSize 40 with a ratio of 0.5 gives a sub font size of
    /// 20. The ruby offsets are set separately for each line.
    /// </summary>
    public void ApplySetting(LyricSetting setting) {
      Topmost = setting.Topmost;

			lyric.Opacity = sub.Opacity = setting.Opacity;
			lyric.FontFamily = sub.FontFamily = new FontFamily(setting.Font);
			lyric.FontStretch = sub.FontStretch = setting.FontStretch;
			lyric.FontStyle = sub.FontStyle = setting.FontStyle;
			lyric.FontSize = setting.FontSize;
			sub.FontSize = setting.FontSize * setting.SubLyricRatio;
			lyric.FontWeight = sub.FontWeight = setting.FontWeight;
      lyric.RubyFontSize = setting.RubySize;
      sub.RubyFontSize = setting.RubySize * setting.SubLyricRatio;

			// Color values are strings parsed by ColorConverter, such as "White" or "#FFFF0000".
			lyric.Foreground = sub.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(setting.FontColor));
      lyric.RubyForeground = sub.RubyForeground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(setting.RubyColor));
      lyric.Stroke = sub.Stroke = new SolidColorBrush((Color)ColorConverter.ConvertFromString(setting.StrokeColor));
			lyric.StrokeThickness = setting.StrokeThickness;
      sub.StrokeThickness = setting.StrokeThickness * setting.SubLyricRatio;
      lyric.RubyBaselineOffset = setting.RubyOffset;
      sub.RubyBaselineOffset = setting.SubRubyOffset;

			// The main line's height is fixed from the setting, so it no longer depends on the
			// text it shows.
			lyric.Height = this.CalculateLyricHeight(setting);
    }

    /// <summary>
    /// Measures a throwaway RubyTextBlock styled like the main line and holding a fixed sample
    /// text, so the result depends only on the setting. Unbounded available space yields the
    /// block's natural height.
    /// </summary>
    private double CalculateLyricHeight(LyricSetting setting) {
      RubyTextBlock dummy = new RubyTextBlock() {
        FontFamily = new FontFamily(setting.Font),
        FontSize = setting.FontSize,
        FontStretch = setting.FontStretch,
        FontStyle = setting.FontStyle,
        FontWeight = setting.FontWeight,
        RubyFontSize = setting.RubySize,
        RubyBaselineOffset = setting.RubyOffset,
        StrokeThickness = setting.StrokeThickness,
        Text = "※國(をる)qy"
      };

      dummy.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
      return dummy.DesiredSize.Height;
    }

    /// <summary>
    /// A null argument leaves that line as it is, while an empty string clears it. Repeating the
    /// current text counts as no update and does not raise the window.
    /// </summary>
    public void ShowLyric(string text, string sub = null)
    {
      var updated = false;

      if (text != null && lyric.Text != text) {
        lyric.Text = text;
        updated = true;
      }

      if (sub != null && this.sub.Text != sub) {
        this.sub.Text = sub;
        updated = true;
      }

      if (Topmost && updated) {
        this.BringToTopmost();
      }
    }

    public void ChangePlayButton(object content, string tooltip) {
      play.Content = content;
      play.ToolTip = tooltip;
    }

      private void Window_MouseEnter(object sender, MouseEventArgs e) {
      ShowMenu();
    }

    private void Window_MouseLeave(object sender, MouseEventArgs e) {
      HideMenu();
    }

    private void ShowMenu() {
      // Stopping the timer cancels a pending hide, so coming back within five seconds keeps the
      // menus shown.
      TIMER.Stop();
      ChangeVisibility(visible: true);
    }

    private void HideMenu() {
      // Only arms the timer; the menus hide on its first tick.
      TIMER.Start();
    }

    private void TIMER_Tick(object sender, EventArgs e) {
      // Stopped first so one leave causes only one hide.
      TIMER.Stop();
      ChangeVisibility(visible: false);
    }

    public void ChangeVisibility(bool visible) {
      // Hidden rather than Collapsed, so these elements keep their layout space while invisible.
      toolbar.Visibility = player.Visibility = border.Visibility = visible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
    }

    private void Test_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
      // A cancelled or empty input comes back as an empty string and changes nothing. Only the
      // main line is set, and the sub line keeps its text.
      var value = InputBox.Show(Application.Current.Resources["InputSampleLyricMessage"].ToString(), placeholder: "これは五十鈴(いすず)の車(くるま)");
      if (value.Length > 0) ShowLyric(value);
    }

    private void Reload_Click(object sender, RoutedEventArgs e) {
      OnRequestReload();
		}

    private void Save_Click(object sender, RoutedEventArgs e) {
      OnRequestSave();
    }

		private void Offset_Click(object sender, RoutedEventArgs e) {
      // The amount comes from OFFSET for the clicked button, so backward1 raises RequestOffset
      // with 100.
      OnRequestOffset(OFFSET[sender]);
		}

    private void Adjust_Click(object sender, RoutedEventArgs e) {
      OnRequestAdjust(ADJUST[sender]);
    }

    private void Previous_Click(object sender, RoutedEventArgs e) {
      // hotkey false marks a button click; the media key handler below passes true.
      OnRequestPrevious(hotkey: false);
    }

    private void Play_Click(object sender, RoutedEventArgs e) {
      OnRequestPlay(hotkey: false);
    }

    private void Next_Click(object sender, RoutedEventArgs e) {
      OnRequestNext(hotkey: false);
    }

    private void Window_PreviewKeyUp(object sender, KeyEventArgs e) {
      // Handled on key-up in the preview phase. Only the three media keys raise events; every
      // other key is ignored.
      switch (e.Key) {
        case Key.MediaPreviousTrack: OnRequestPrevious(hotkey: true); break;
        case Key.MediaPlayPause: OnRequestPlay(hotkey: true); break;
        case Key.MediaNextTrack: OnRequestNext(hotkey: true); break;
      }
    }
  }
}
