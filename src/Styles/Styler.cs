using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;

namespace RalnoBex.Styles {
    /// <summary>
    /// Each setter raises PropertyChanged with its own name, even when the new brush equals the old
    /// one.
    /// </summary>
    internal class BrushPalette : INotifyPropertyChanged {
        private Brush _border;
        private Brush _mainB;
        private Brush _mainF;
        private Brush _titleB;
        private Brush _titleF;
        private Brush _configB;
        private Brush _configF;
        private Brush _minimizeB;
        private Brush _minimizeF;
        private Brush _maximizeB;
        private Brush _maximizeF;
        private Brush _closeB;
        private Brush _closeF;

        // プロパティ変更通知
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// With CallerMemberName the name can be omitted inside a setter. A null name tells WPF
        /// bindings that all properties changed.
        /// </summary>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = null) {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public Brush Border {
            get { return _border; }
            set {
                _border = value;
                OnPropertyChanged(nameof(Border));
            }
        }

        public Brush MainB {
            get { return _mainB; }
            set {
                _mainB = value;
                OnPropertyChanged(nameof(MainB));
            }
        }

        public Brush MainF {
            get { return _mainF; }
            set {
                _mainF = value;
                OnPropertyChanged(nameof(MainF));
            }
        }

        public Brush TitleB {
            get { return _titleB; }
            set {
                _titleB = value;
                OnPropertyChanged(nameof(TitleB));
            }
        }

        public Brush TitleF {
            get { return _titleF; }
            set {
                _titleF = value;
                OnPropertyChanged(nameof(TitleF));
            }
        }

        public Brush ConfigB {
            get { return _configB; }
            set {
                _configB = value;
                OnPropertyChanged(nameof(ConfigB));
            }
        }

        public Brush ConfigF {
            get { return _configF; }
            set {
                _configF = value;
                OnPropertyChanged(nameof(ConfigF));
            }
        }

        public Brush MinimizeB {
            get { return _minimizeB; }
            set {
                _minimizeB = value;
                OnPropertyChanged(nameof(MinimizeB));
            }
        }

        public Brush MinimizeF {
            get { return _minimizeF; }
            set {
                _minimizeF = value;
                OnPropertyChanged(nameof(MinimizeF));
            }
        }

        public Brush MaximizeB {
            get { return _maximizeB; }
            set {
                _maximizeB = value;
                OnPropertyChanged(nameof(MaximizeB));
            }
        }

        public Brush MaximizeF {
            get { return _maximizeF; }
            set {
                _maximizeF = value;
                OnPropertyChanged(nameof(MaximizeF));
            }
        }

        public Brush CloseB {
            get { return _closeB; }
            set {
                _closeB = value;
                OnPropertyChanged(nameof(CloseB));
            }
        }

        public Brush CloseF {
            get { return _closeF; }
            set {
                _closeF = value;
                OnPropertyChanged(nameof(CloseF));
            }
        }
    }

    // スタイルを適用するマネージャクラス
    public class StyleManager {

        ///<summary> RGBがすべてこの値のものを灰色とする </summary>
        private const byte GRAY = 128;

        ///<summary> ライトモードゲート値 </summary>
        private const float LIGHT_BG_GATE = 0.97f;

        ///<summary> ダークモードゲート値 </summary>
        private const float DARK_BG_GATE = 0.03f;

        ///<summary> スタイル設定 </summary>
        private readonly Settings.StyleSetting SETTING;


        #region コンストラクタ

        ///<summary> コンストラクタ </summary>
        ///<param name="setting"> スタイル設定 </param>
        ///<exception cref="ArgumentNullException"> setting が null </exception>
        public StyleManager(Settings.StyleSetting setting) {
            // The setting is fixed for the lifetime of the manager, but its values are read again
            // on every ApplyStyle call.
            SETTING = setting ?? throw new ArgumentNullException(nameof(setting));
        }
        #endregion


        #region パブリックメソッド

        ///<summary> スタイルを適用する </summary>
        public void ApplyStyle() {

            switch (SETTING.Type) {
                case StyleType.Theme: {
                        ApplyThemeStyle();
                        break;
                    }
                case StyleType.Monochrome: {
                        ApplyMonochromeStyle();
                        break;
                    }
                case StyleType.AutoColoration: {
                        ApplyAutoColorationStyle();
                        break;
                    }
                case StyleType.AutoGradient: {
                        ApplyAutoGradientStyle();
                        break;
                    }
                // Manual and any undefined enum value both go to the manual style.
                case StyleType.Manual:
                default: {
                        ApplyManualStyle();
                        break;
                    }
            }

        }
        #endregion


        #region プライベートメソッド

        ///<summary> テーマスタイルを適用する </summary>
        private void ApplyThemeStyle() {
            var appRes = System.Windows.Application.Current.Resources;
            ResourceDictionary brushRes = null;

            // テーマ名の取得
            string name = SETTING.ThemeName;
            // A null, empty or whitespace-only name selects Default.
            if (string.IsNullOrWhiteSpace(name)) {
                name = "Default";
            }

            // ローカルフォルダのテーマファイル
            try {
                // The file name is relative, so it resolves against the current working directory
                // rather than the executable folder. Any error here is swallowed and the built-in
                // themes are tried next.
                string tFile = "Theme." + name + ".xaml";
                if (System.IO.File.Exists(tFile)) {
                    brushRes = LoadResource(tFile);
                }
            } catch { }

            // 組み込みテーマファイル
            if (brushRes == null) {
                string tName = "Theme." + name;
                // An unknown theme name falls back to Theme.Default. If that is missing too,
                // brushRes stays null and nothing is changed.
                if (!appRes.Contains(tName)) {
                    tName = "Theme.Default";
                }
                if (appRes.Contains(tName)) {
                    brushRes = appRes[tName] as ResourceDictionary;
                }
            }

            // テーマがなければ終了
            if (brushRes == null) {
                return;
            }

            // 結果を適用する
            foreach (string key in brushRes.Keys) {
                // Keys are copied one at a time into the application resources. Keys the theme
                // does not define keep whatever value they already had.
                appRes[key] = brushRes[key];
            }
        }

        ///<summary> モノクロスタイルを適用する </summary>
        private void ApplyMonochromeStyle() {
            var appRes = System.Windows.Application.Current.Resources;

            // 結果を結合する
            var brushList = CalculateMonochromeColorList();

            // ウィンドウ
            appRes["BackgroundBrush"] = brushList[ "1b" ];

            // 外枠
            appRes["BorderBrush"] = brushList[ "1d" ];

            // タイトルバー
            appRes["TitleBrush"] = brushList[ "1" ];
            appRes["TitleContentBrush"] = brushList[ "1t" ];

            // タイトルボタン
            appRes["TitleButtonBrush"] = brushList[ "1" ];
            appRes["TitleButtonContentBrush"] = brushList[ "1t" ];

            // プレイリスト
            appRes["PlaylistBrush"] = brushList[ "1b" ];
            appRes["PlaylistContentBrush"] = brushList[ "1f" ];
            appRes["PlaylistHighlightBrush"] = brushList[ "1h" ];

            // 再生操作
            appRes["PlaybackBrush"] = brushList[ "1b" ];
            appRes["PlaybackContentBrush"] = brushList[ "1f" ];

            // ステータス
            appRes["StatusBrush"] = brushList[ "1b" ];
            appRes["StatusContentBrush"] = brushList[ "1f" ];

            // 設定
            appRes["SettingBrush"] = brushList[ "1b" ];
            appRes["SettingContentBrush"] = brushList[ "1f" ];
            appRes["SettingSelectionBrush"] = brushList[ "1m" ];
            appRes["SettingHighlightBrush"] = brushList[ "1h" ];

            // 共通
            appRes["SettingContentDisableBrush"] = brushList[ "1d" ];

            // Buttons and list rows share one hover brush, so changing "mask" affects both.
            appRes["ButtonHoverBrush"] = brushList[ "mask" ];
            appRes["ListHoverBrush"] = brushList[ "mask" ];

        }

        ///<summary> 自動着色モードを適用する </summary>
        private void ApplyAutoColorationStyle() {
        }

        ///<summary> 自動グラデーションモードを適用する </summary>
        private void ApplyAutoGradientStyle() {
        }

        ///<summary> マニュアルモードを適用する </summary>
        private void ApplyManualStyle() {
        }


        ///<summary> 指定されたモードで、ダークモードの判定を行う </summary>
        private bool CalculateDarkMode( LuminanceMode mode, Color main ) {
            switch (mode) {
                case LuminanceMode.Light: {
                        return false;
                    }
                case LuminanceMode.Dark: {
                        return true;
                    }
                default: {
                        // In Auto the choice follows the grayscale red channel. Below 128 is dark,
                        // and 128 itself counts as light.
                        return main.Grayscale(AlphaCalculation.UseSource).R < GRAY;
                    }
            }
        }

        ///<summary> モノクロモードのブラシ一覧を計算する </summary>
        private Dictionary<string, Brush> CalculateMonochromeColorList() {
            // HSLを取得
            var hColor = (Color) ColorConverter.ConvertFromString( (string)SETTING.PrimaryColor);
            double low = SETTING.LowBrightness;
            double mid = SETTING.MiddleBrightness;
            double high = SETTING.HighBrightness;

            var hls = hColor.ToHsl();
            double h = hls.Item1;
            double s = hls.Item2;
            double l = hls.Item3;
            double a = hls.Item4;

            // "1", "1m" and "1t" do not depend on the luminance mode. The remaining five keys are
            // added by the branch below, giving eight entries.
            var result = new Dictionary<string, Brush>(10) {
                    { "1", new SolidColorBrush(hColor) },
                    { "1m", new SolidColorBrush( ColorExtension.FromHsl(h, s, l, mid) ) },
                    { "1t", new SolidColorBrush( ColorExtension.FromHsl(h, s, l,
                        ( hColor.Grayscale(AlphaCalculation.UseSource).R > GRAY ? low : high) )
                    ) }
                };

            if (CalculateDarkMode(SETTING.LuminanceMode, hColor) ){

                // Dark mode raises the fourth component by 0.3 for "1b" and by 0.6 for "1f". Light
                // mode lowers them by the same amounts. Both branches must add the same key set,
                // because ApplyMonochromeStyle reads every key.
                result.Add("1b", new SolidColorBrush(ColorExtension.FromHsl(h, s, l - 0.1, a - 0.3)));
                // Lightness is reduced by 0.1 only when it is above 0.05. At or below that it is
                // passed through as is, e.g. l = 0.04 stays 0.04 while l = 0.5 becomes 0.4.
                result.Add("1f", new SolidColorBrush(ColorExtension.FromHsl(h, s,(l > 0.05) ? l - 0.1 : l, a + 0.6)));
                result.Add("1h", new SolidColorBrush(ColorExtension.FromHsl(h, s, l - 0.5, low)));
                result.Add("1d", new SolidColorBrush(ColorExtension.FromHsl(h, s, 0, mid)));
                // The hover mask uses a fixed hue of 0.125 whatever colour was chosen, so only
                // saturation and lightness follow the setting.
                result.Add("mask", new SolidColorBrush(ColorExtension.FromHsl(0.125, s, l - 0.1, a + 0.3)));

            } else {

                // Light mode mirrors the dark branch. Lightness offsets are unchanged, and the
                // signs on the fourth component are flipped.
                result.Add("1b", new SolidColorBrush(ColorExtension.FromHsl(h, s, l - 0.1, a + 0.3)));
                result.Add("1f", new SolidColorBrush(ColorExtension.FromHsl(h, s, (l > 0.05) ? l - 0.1: l, a - 0.6)));
                // The highlight takes HighBrightness in light mode, where the dark branch uses
                // LowBrightness.
                result.Add("1h", new SolidColorBrush(ColorExtension.FromHsl(h, s, l - 0.5, high)));
                result.Add("1d", new SolidColorBrush(ColorExtension.FromHsl(h, s, 0, mid)));
                result.Add("mask", new SolidColorBrush(ColorExtension.FromHsl(0.125, s, l - 0.1, a - 0.3)));

            }
            return result;
        }

        ///<summary> 外部ファイルからリソースを読み込む </summary>
        ///<param name="file"> ファイル名 </param>
        ///<returns> ロードしたリソース、失敗時には null </returns>
        private ResourceDictionary LoadResource(string file) {
            // Any failure, including a root element that is not a ResourceDictionary, makes the
            // cast or load throw. That is caught here and the method returns null.
            try {
                using (var sr = new System.IO.FileStream(file, System.IO.FileMode.Open, System.IO.FileAccess.Read)) {
                    return (ResourceDictionary) XamlReader.Load(sr);
                }
            } catch { }

            return null;
        }
        #endregion
    }
}
