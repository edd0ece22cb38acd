/*
 * Writes brush resources into the running WPF application's resource dictionary according to a
 * style setting. StyleManager.ApplyStyle dispatches on the setting's style type. A theme copies
 * brushes from a XAML file in the working directory or from a built-in dictionary. The other types
 * derive sets of brushes from configured colours through CalculateMonochromeColorList, keyed by a
 * group prefix plus a suffix, and assign them to fixed resource keys; manual mode runs the
 * coloration pass first and then overwrites the keys whose colour string is set. An optional final
 * pass recolours text brushes black or white by reading the background brushes the earlier pass
 * wrote, so it has to run last.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;

namespace RalnoBex.Styles {
    /// <summary>
    /// Holds thirteen brushes as properties. Each setter stores the value and raises
    /// PropertyChanged with that property's name, so a WPF binding to the property re-reads it.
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
        /// CallerMemberName fills name with the calling member's name when it is omitted, although
        /// every setter here passes nameof explicitly. The null-conditional invoke makes raising
        /// with no subscribers a no-op.
        /// </summary>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = null) {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public Brush Border {
            get { return _border; }
            // There is no equality check, so notification fires on every assignment, including one
            // that stores the brush already held.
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
            // The null check happens once here, so later methods read SETTING without guarding.
            // The setting is held by reference, so edits made to it afterwards are picked up by
            // the next ApplyStyle call.
            SETTING = setting ?? throw new ArgumentNullException(nameof(setting));
        }
        #endregion


        #region パブリックメソッド

        ///<summary> スタイルを適用する </summary>
        public void ApplyStyle() {

            // Each branch writes into Application.Current.Resources, so this must run inside a WPF
            // application whose Current is set.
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
                // Manual shares its block with default, so any StyleType value outside the listed
                // ones is styled as manual.
                case StyleType.Manual:
                default: {
                        ApplyManualStyle();
                        break;
                    }
            }

            // テーマ以外のスタイルでは白黒テキストを適用する
            if (SETTING.Type != StyleType.Theme && SETTING.UseBlackAndWhiteTextOnly) {
                // This runs after the switch because it reads TitleBrush, PlaylistBrush and the
                // other background entries that the chosen style has just written. Theme styles
                // are excluded, so a theme keeps its own text colours even when the flag is on.
                ApplyBlackAndWhiteText();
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
            // A null, empty or whitespace-only name becomes "Default", so both the file lookup and
            // the built-in lookup then target Theme.Default.
            if (string.IsNullOrWhiteSpace(name)) {
                name = "Default";
            }

            // ローカルフォルダのテーマファイル
            try {
                // The name is relative, so File.Exists and the later open resolve it against the
                // process's current working directory. For example, the name "Blue" looks for
                // "Theme.Blue.xaml". The empty catch leaves brushRes null, so the built-in lookup
                // still runs.
                string tFile = "Theme." + name + ".xaml";
                if (System.IO.File.Exists(tFile)) {
                    // LoadResource returns null instead of throwing when a file cannot be read or
                    // parsed, so a broken file falls through to the built-in theme.
                    brushRes = LoadResource(tFile);
                }
            } catch { }

            // 組み込みテーマファイル
            if (brushRes == null) {
                string tName = "Theme." + name;
                // An unknown built-in name falls back to Theme.Default. The second Contains check
                // covers the case where even that entry is missing.
                if (!appRes.Contains(tName)) {
                    tName = "Theme.Default";
                }
                if (appRes.Contains(tName)) {
                    // The as cast yields null when the entry is not a ResourceDictionary, and the
                    // null check below then ends the method.
                    brushRes = appRes[tName] as ResourceDictionary;
                }
            }

            // テーマがなければ終了
            if (brushRes == null) {
                // With no theme found, the application keeps whatever brushes it already had.
                return;
            }

            // 結果を適用する
            foreach (var key in brushRes.Keys) {
                // Only the keys the theme defines are overwritten. Application keys the theme
                // lacks keep their previous values, for example brushes left over from an earlier
                // monochrome style.
                appRes[key] = brushRes[key];
            }
        }

        ///<summary> モノクロスタイルを適用する </summary>
        private void ApplyMonochromeStyle() {
            // Every key draws from the single group "1" built from PrimaryColor, so the whole
            // window shares one hue and varies only in lightness and saturation.
            var appRes = System.Windows.Application.Current.Resources;

            // 結果を結合する
            var brushList = CalculateMonochromeColorList(ConvertColor(SETTING.PrimaryColor), "1");

            // ウィンドウ
            appRes["BackgroundBrush"] = brushList[ "1b" ];

            // 外枠
            appRes["BorderBrush"] = brushList[ "1d" ];

            // タイトルバー
            appRes["TitleBrush"] = brushList[ "1" ];
            // The "t" brush uses low lightness on a light base and high lightness on a dark base,
            // so text stays readable on the title bar, which is painted with the unmodified base
            // colour.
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
            // The "m" brush is the base hue and saturation at MiddleBrightness, independent of the
            // luminance mode.
            appRes["SettingSelectionBrush"] = brushList[ "1m" ];
            appRes["SettingHighlightBrush"] = brushList[ "1h" ];

            // 共通
            appRes["SettingContentDisableBrush"] = brushList[ "1d" ];

            // The "mask" brushes carry a fixed alpha of 0.125, so the hover brushes tint whatever
            // lies beneath them rather than hiding it.
            appRes["ButtonHoverBrush"] = brushList[ "1mask" ];
            appRes["ListHoverBrush"] = brushList[ "1mask" ];

        }

        ///<summary> 自動着色モードを適用する </summary>
        private void ApplyAutoColorationStyle() {
            // The dictionary holds all three groups: keys beginning "1" come from PrimaryColor,
            // "2" from SecondaryColor and "3" from DecorativeColor. All three colour strings must
            // therefore parse, even if a key is unused.
            var appRes = System.Windows.Application.Current.Resources;

            // 結果を結合する
            var brushList = CalculateColorGroupList();

            // ウィンドウ（外枠・タイトルはプライマリ）
            appRes["BackgroundBrush"] = brushList[ "1b" ];

            // 外枠
            appRes["BorderBrush"] = brushList[ "1d" ];

            // タイトルバー
            appRes["TitleBrush"] = brushList[ "1" ];
            appRes["TitleContentBrush"] = brushList[ "1t" ];

            // タイトルボタン
            appRes["TitleButtonBrush"] = brushList[ "1" ];
            appRes["TitleButtonContentBrush"] = brushList[ "1t" ];

            // プレイリスト（リスト・バーはセカンダリ、強調はデコレーション）
            appRes["PlaylistBrush"] = brushList[ "2b" ];
            appRes["PlaylistContentBrush"] = brushList[ "2f" ];
            // The highlight comes from the decoration group, while the list body uses the
            // secondary group, so highlights differ in hue from the list they sit on.
            appRes["PlaylistHighlightBrush"] = brushList[ "3h" ];

            // 再生操作
            appRes["PlaybackBrush"] = brushList[ "2b" ];
            appRes["PlaybackContentBrush"] = brushList[ "2f" ];

            // ステータス
            appRes["StatusBrush"] = brushList[ "2b" ];
            appRes["StatusContentBrush"] = brushList[ "2f" ];

            // 設定
            appRes["SettingBrush"] = brushList[ "2b" ];
            appRes["SettingContentBrush"] = brushList[ "2f" ];
            appRes["SettingSelectionBrush"] = brushList[ "3m" ];
            appRes["SettingHighlightBrush"] = brushList[ "3h" ];

            // 共通
            appRes["SettingContentDisableBrush"] = brushList[ "2d" ];

            // ホバーはデコレーション
            appRes["ButtonHoverBrush"] = brushList[ "3mask" ];
            appRes["ListHoverBrush"] = brushList[ "3mask" ];

        }

        ///<summary> 自動グラデーションモードを適用する </summary>
        private void ApplyAutoGradientStyle() {
            // Each background is a two-stop vertical gradient whose top stop is the same group and
            // suffix auto coloration uses, and whose bottom stop is the neighbouring group with
            // the same suffix.
            var appRes = System.Windows.Application.Current.Resources;

            // 結果を結合する
            var brushList = CalculateColorGroupList();

            // 自動着色と同じグループで、隣のグループの色へ上から下にグラデーションする
            // （プライマリ→セカンダリ→デコレーション、デコレーション→セカンダリ）
            // 文字色は読みやすさのため単色のままにする

            // ウィンドウ
            appRes["BackgroundBrush"] = CreateGradientBrush(brushList[ "1b" ], brushList[ "2b" ]);

            // 外枠
            appRes["BorderBrush"] = CreateGradientBrush(brushList[ "1d" ], brushList[ "2d" ]);

            // タイトルバー
            appRes["TitleBrush"] = CreateGradientBrush(brushList[ "1" ], brushList[ "2" ]);
            // Text stays solid here. When black-and-white text is enabled, ApplyBlackAndWhiteText
            // later judges these gradient backgrounds by averaging their stops.
            appRes["TitleContentBrush"] = brushList[ "1t" ];

            // タイトルボタン
            appRes["TitleButtonBrush"] = CreateGradientBrush(brushList[ "1" ], brushList[ "2" ]);
            appRes["TitleButtonContentBrush"] = brushList[ "1t" ];

            // プレイリスト
            appRes["PlaylistBrush"] = CreateGradientBrush(brushList[ "2b" ], brushList[ "3b" ]);
            appRes["PlaylistContentBrush"] = brushList[ "2f" ];
            // The highlight runs from decoration at the top to secondary at the bottom, the
            // reverse of the list background's secondary-to-decoration direction.
            appRes["PlaylistHighlightBrush"] = CreateGradientBrush(brushList[ "3h" ], brushList[ "2h" ]);

            // 再生操作
            appRes["PlaybackBrush"] = CreateGradientBrush(brushList[ "2b" ], brushList[ "3b" ]);
            appRes["PlaybackContentBrush"] = brushList[ "2f" ];

            // ステータス
            appRes["StatusBrush"] = CreateGradientBrush(brushList[ "2b" ], brushList[ "3b" ]);
            appRes["StatusContentBrush"] = brushList[ "2f" ];

            // 設定
            appRes["SettingBrush"] = CreateGradientBrush(brushList[ "2b" ], brushList[ "3b" ]);
            appRes["SettingContentBrush"] = brushList[ "2f" ];
            // The selection brush pairs "3m" with "2m", both at MiddleBrightness, so this gradient
            // changes hue but not lightness.
            appRes["SettingSelectionBrush"] = CreateGradientBrush(brushList[ "3m" ], brushList[ "2m" ]);
            appRes["SettingHighlightBrush"] = CreateGradientBrush(brushList[ "3h" ], brushList[ "2h" ]);

            // 共通
            appRes["SettingContentDisableBrush"] = brushList[ "2d" ];

            // ホバー
            appRes["ButtonHoverBrush"] = CreateGradientBrush(brushList[ "3mask" ], brushList[ "2mask" ]);
            // Both ends come from "mask" keys, so the whole hover gradient stays at alpha 0.125.
            appRes["ListHoverBrush"] = CreateGradientBrush(brushList[ "3mask" ], brushList[ "2mask" ]);

        }

        ///<summary> マニュアルモードを適用する </summary>
        private void ApplyManualStyle() {
            // Calling ApplyAutoColorationStyle first gives every key a value, so any colour string
            // left blank shows the auto-colored brush. It also means the primary, secondary and
            // decorative colours must parse even in manual mode.
            var appRes = System.Windows.Application.Current.Resources;

            // 未設定の色は自動着色で計算したブラシのままにする
            ApplyAutoColorationStyle();

            // ウィンドウ
            ApplyManualBrush(appRes, "BackgroundBrush", SETTING.BrightPrimaryColor);

            // 外枠
            ApplyManualBrush(appRes, "BorderBrush", SETTING.DarkPrimaryColor);

            // タイトルバー
            ApplyManualBrush(appRes, "TitleContentBrush", SETTING.PrimaryText);

            // タイトルボタン（記号はデコレーションの文字色）
            ApplyManualBrush(appRes, "TitleButtonBrush", SETTING.MiddlePrimaryColor);
            // The symbols use DecorativeText. Only the button layer gets a manual colour:
            // TitleBrush is not overwritten anywhere in this method, so the title bar keeps the
            // primary base colour set by auto coloration.
            ApplyManualBrush(appRes, "TitleButtonContentBrush", SETTING.DecorativeText);

            // プレイリスト
            ApplyManualBrush(appRes, "PlaylistBrush", SETTING.BrightSecondaryColor);
            ApplyManualBrush(appRes, "PlaylistContentBrush", SETTING.SecondaryText);
            // The highlight takes the bright decorative colour, while the selection below takes
            // the middle one, which keeps the two distinguishable.
            ApplyManualBrush(appRes, "PlaylistHighlightBrush", SETTING.BrightDecorativeColor);

            // 再生操作
            ApplyManualBrush(appRes, "PlaybackBrush", SETTING.MiddleSecondaryColor);
            ApplyManualBrush(appRes, "PlaybackContentBrush", SETTING.SecondaryText);

            // ステータス
            ApplyManualBrush(appRes, "StatusBrush", SETTING.MiddleSecondaryColor);
            ApplyManualBrush(appRes, "StatusContentBrush", SETTING.SecondaryText);

            // 設定
            ApplyManualBrush(appRes, "SettingBrush", SETTING.BrightSecondaryColor);
            ApplyManualBrush(appRes, "SettingContentBrush", SETTING.SecondaryText);
            ApplyManualBrush(appRes, "SettingSelectionBrush", SETTING.MiddleDecorativeColor);
            ApplyManualBrush(appRes, "SettingHighlightBrush", SETTING.BrightDecorativeColor);

            // 共通
            ApplyManualBrush(appRes, "SettingContentDisableBrush", SETTING.DarkSecondaryColor);

            // ホバー
            ApplyManualBrush(appRes, "ButtonHoverBrush", SETTING.DarkDecorativeColor);
            // Both hover keys share DarkDecorativeColor, so setting that one string changes hover
            // on buttons and lists together.
            ApplyManualBrush(appRes, "ListHoverBrush", SETTING.DarkDecorativeColor);

        }

        ///<summary> 文字色を背景に合わせて黒または白にする </summary>
        private void ApplyBlackAndWhiteText() {
            // At this point each background entry holds a SolidColorBrush or, after the gradient
            // style, a LinearGradientBrush. Text gets alpha 1 (opaque). Disabled text is judged
            // against SettingBrush and uses MiddleBrightness as its alpha, so a value of 0.5 gives
            // half-transparent black or white.
            var appRes = System.Windows.Application.Current.Resources;

            // タイトルバー
            appRes["TitleContentBrush"] = CalculateBlackOrWhite(appRes["TitleBrush"], 1);

            // タイトルボタン
            appRes["TitleButtonContentBrush"] = CalculateBlackOrWhite(appRes["TitleButtonBrush"], 1);

            // プレイリスト
            appRes["PlaylistContentBrush"] = CalculateBlackOrWhite(appRes["PlaylistBrush"], 1);

            // 再生操作
            appRes["PlaybackContentBrush"] = CalculateBlackOrWhite(appRes["PlaybackBrush"], 1);

            // ステータス
            appRes["StatusContentBrush"] = CalculateBlackOrWhite(appRes["StatusBrush"], 1);

            // 設定
            appRes["SettingContentBrush"] = CalculateBlackOrWhite(appRes["SettingBrush"], 1);

            // 共通（無効な文字は中間の明るさの透明度で薄くする）
            appRes["SettingContentDisableBrush"] = CalculateBlackOrWhite(appRes["SettingBrush"], SETTING.MiddleBrightness);

        }

        ///<summary> 設定された色でブラシを上書きする（未設定の場合は何もしない） </summary>
        private void ApplyManualBrush(ResourceDictionary appRes, string key, string color) {
            // Null, empty and whitespace-only strings leave the existing brush untouched, which is
            // what lets manual mode override only chosen keys.
            if (string.IsNullOrWhiteSpace(color)) {
                return;
            }
            // The string goes through WPF's ColorConverter, which accepts forms such as
            // "#FF336699" or named colours. Text it cannot parse makes it throw, and nothing here
            // catches that.
            appRes[key] = new SolidColorBrush(ConvertColor(color));
        }

        ///<summary> 背景に対して見やすい黒または白のブラシを計算する </summary>
        ///<param name="background"> 背景のブラシ（グラデーションは各色の平均で判定） </param>
        ///<param name="alpha"> 透明度（0～1） </param>
        private Brush CalculateBlackOrWhite(object background, double alpha) {
            IEnumerable<Color> colors;
            if (background is GradientBrush gradient) {
                // Every stop counts equally, whatever its offset. For example, two stops whose
                // grayscale red values are 200 and 40 average to 120.
                colors = gradient.GradientStops.Select(stop => stop.Color);
            } else {
                colors = new[] { ((SolidColorBrush) background).Color };
            }

            // 暗い背景には白、明るい背景には黒
            bool dark = colors.Average(c => c.Grayscale(AlphaCalculation.UseSource).R) < GRAY;
            // Saturation 0 with lightness 1 or 0 is pure white or pure black, so the hue argument
            // has no effect. An average below 128 counts as dark and gets white; exactly 128 or
            // more gets black, so the 120 example above gives white.
            return new SolidColorBrush(ColorExtension.FromHsl(alpha, 0, 0, dark ? 1 : 0));
        }

        ///<summary> 2つの単色ブラシの色で上から下へのグラデーションブラシを作成する </summary>
        private Brush CreateGradientBrush(Brush from, Brush to) {
            // With an angle of 90 degrees, this LinearGradientBrush constructor turns its default
            // left-to-right axis into top-to-bottom, so from sits at the top. Callers here pass
            // only brushes built by CalculateMonochromeColorList, which are all SolidColorBrush.
            return new LinearGradientBrush(((SolidColorBrush) from).Color, ((SolidColorBrush) to).Color, 90);
        }

        ///<summary> 色の文字列を変換する </summary>
        private Color ConvertColor(string color) {
            // ColorConverter returns object, hence the unboxing cast to Color.
            return (Color) ColorConverter.ConvertFromString(color);
        }


        ///<summary> 指定されたモードで、ダークモードの判定を行う </summary>
        private bool CalculateDarkMode( LuminanceMode mode, Color main ) {
            // Light and Dark force the result whatever the colour. Auto, and any other value,
            // decide from the colour itself.
            switch (mode) {
                case LuminanceMode.Light: {
                        return false;
                    }
                case LuminanceMode.Dark: {
                        return true;
                    }
                default: {
                        // A colour whose grayscale red channel is 100 counts as dark; 128 or more
                        // counts as light. This uses the same threshold as the black-or-white text
                        // choice.
                        return main.Grayscale(AlphaCalculation.UseSource).R < GRAY;
                    }
            }
        }

        ///<summary> プライマリ・セカンダリ・デコレーションの色グループのブラシ一覧を計算する </summary>
        private Dictionary<string, Brush> CalculateColorGroupList() {
            // キーの先頭がグループ（"1"：プライマリ、"2"：セカンダリ、"3"：デコレーション）
            return CalculateMonochromeColorList(ConvertColor(SETTING.PrimaryColor), "1")
                .Concat(CalculateMonochromeColorList(ConvertColor(SETTING.SecondaryColor), "2"))
                .Concat(CalculateMonochromeColorList(ConvertColor(SETTING.DecorativeColor), "3"))
                .ToDictionary(pair => pair.Key, pair => pair.Value);
        }

        ///<summary> モノクロモードの計算で、指定された色のブラシ一覧を計算する </summary>
        ///<param name="baseColor"> 基本の色 </param>
        ///<param name="group"> キーの先頭に付けるグループ名 </param>
        private Dictionary<string, Brush> CalculateMonochromeColorList( Color baseColor, string group ) {
            // HSLを取得
            double low = SETTING.LowBrightness;
            // The three brightness settings are used directly as absolute HSL lightness values,
            // not as offsets from the base.
            double mid = SETTING.MiddleBrightness;
            double high = SETTING.HighBrightness;

            // ToHsl returns alpha, hue, saturation and lightness (Item1..Item4), the order FromHsl
            // takes.
            var ahsl = baseColor.ToHsl();
            double alpha = ahsl.Item1;
            double hue = ahsl.Item2;
            double saturation = ahsl.Item3;
            double lightness = ahsl.Item4;

            // The base, "m" and "t" keys do not depend on the luminance mode. The remaining five
            // keys are added by the branch below, giving eight entries.
            var result = new Dictionary<string, Brush>(10) {
                    { group, new SolidColorBrush(baseColor) },
                    { group + "m", new SolidColorBrush( ColorExtension.FromHsl(alpha, hue, saturation, mid) ) },
                    { group + "t", new SolidColorBrush( ColorExtension.FromHsl(alpha, hue, saturation,
                        ( baseColor.Grayscale(AlphaCalculation.UseSource).R > GRAY ? low : high) )
                    ) }
                };

            // In Auto mode the test uses this group's own base colour, so groups can land in
            // different branches, for example a dark primary alongside a light secondary. With a
            // base lightness of 0.3 in dark mode, "b" gets 0.0, "f" 0.9 and "mask" 0.6.
            if (CalculateDarkMode(SETTING.LuminanceMode, baseColor) ){

                // Dark mode lowers the lightness by 0.3 for "b" and raises it by 0.6 for "f". Light
                // mode flips both signs. Both branches must add the same key set, because the
                // Apply*Style methods read every key.
                result.Add(group + "b", new SolidColorBrush(ColorExtension.FromHsl(alpha, hue, saturation - 0.1, lightness - 0.3)));
                // Saturation is reduced by 0.1 only when it is above 0.05. At or below that it is
                // passed through as is, e.g. 0.04 stays 0.04 while 0.5 becomes 0.4.
                result.Add(group + "f", new SolidColorBrush(ColorExtension.FromHsl(alpha, hue,(saturation > 0.05) ? saturation - 0.1 : saturation, lightness + 0.6)));
                // The highlight ignores the base lightness: it uses LowBrightness here and
                // HighBrightness in the light branch, with saturation lowered by 0.5.
                result.Add(group + "h", new SolidColorBrush(ColorExtension.FromHsl(alpha, hue, saturation - 0.5, low)));
                // "d" drops saturation to 0 at MiddleBrightness in both branches, so it is a gray
                // that depends on neither hue nor luminance mode.
                result.Add(group + "d", new SolidColorBrush(ColorExtension.FromHsl(alpha, hue, 0, mid)));
                // The hover mask uses a fixed alpha of 0.125 whatever colour was chosen, so it stays
                // see-through while hue, saturation and lightness follow the setting.
                result.Add(group + "mask", new SolidColorBrush(ColorExtension.FromHsl(0.125, hue, saturation - 0.1, lightness + 0.3)));

            } else {

                // Light mode mirrors the dark branch. Saturation offsets are unchanged, and the
                // signs on the lightness offsets are flipped.
                result.Add(group + "b", new SolidColorBrush(ColorExtension.FromHsl(alpha, hue, saturation - 0.1, lightness + 0.3)));
                // With a base lightness of 0.7 in light mode, "b" gets 1.0, "f" 0.1 and "mask"
                // 0.4.
                result.Add(group + "f", new SolidColorBrush(ColorExtension.FromHsl(alpha, hue, (saturation > 0.05) ? saturation - 0.1: saturation, lightness - 0.6)));
                result.Add(group + "h", new SolidColorBrush(ColorExtension.FromHsl(alpha, hue, saturation - 0.5, high)));
                result.Add(group + "d", new SolidColorBrush(ColorExtension.FromHsl(alpha, hue, 0, mid)));
                result.Add(group + "mask", new SolidColorBrush(ColorExtension.FromHsl(0.125, hue, saturation - 0.1, lightness - 0.3)));

            }
            // The returned dictionary holds eight brushes, each keyed by the group prefix plus a
            // suffix. The prefixes keep the keys distinct when CalculateColorGroupList merges
            // three groups with ToDictionary.
            return result;
        }

        ///<summary> 外部ファイルからリソースを読み込む </summary>
        ///<param name="file"> ファイル名 </param>
        ///<returns> ロードしたリソース、失敗時には null </returns>
        private ResourceDictionary LoadResource(string file) {
            // The empty catch turns a missing file, an access failure, malformed XAML or a root
            // element that is not a ResourceDictionary (failing the cast) into a null return.
            try {
                using (var sr = new System.IO.FileStream(file, System.IO.FileMode.Open, System.IO.FileAccess.Read)) {
                    // XamlReader.Load builds the object tree from the stream before returning, so
                    // disposing the stream on leaving the using block does not affect the returned
                    // dictionary.
                    return (ResourceDictionary) XamlReader.Load(sr);
                }
            } catch { }

            return null;
        }
        #endregion
    }
}
