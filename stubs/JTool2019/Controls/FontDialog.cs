// Stand-in for the missing JTool2019 library: FontDialog, a modal dialog to pick a font.

using System.Linq;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;

namespace System.Windows.Controls
{
    /// <summary>
    /// Picks a font family, size, style, weight and stretch, with a preview. The picked values are
    /// <see cref="Font"/> and the window's own FontSize, FontStyle, FontWeight and FontStretch: set
    /// them before ShowDialog and read them after OK (DialogResult true). The dialog's own controls
    /// use the system message font, so those values only change the preview.
    /// </summary>
    public class FontDialog : Window
    {
        private static readonly double[] Sizes = { 8, 9, 10, 11, 12, 14, 16, 18, 20, 24, 28, 32, 36, 40, 48, 56, 64, 72, 96 };
        private static readonly FontStyle[] Styles = { FontStyles.Normal, FontStyles.Italic, FontStyles.Oblique };
        private static readonly FontWeight[] Weights =
        {
            FontWeights.Thin, FontWeights.ExtraLight, FontWeights.Light, FontWeights.Normal, FontWeights.Medium,
            FontWeights.SemiBold, FontWeights.Bold, FontWeights.ExtraBold, FontWeights.Black, FontWeights.ExtraBlack
        };
        private static readonly FontStretch[] Stretches =
        {
            FontStretches.UltraCondensed, FontStretches.ExtraCondensed, FontStretches.Condensed, FontStretches.SemiCondensed,
            FontStretches.Normal, FontStretches.SemiExpanded, FontStretches.Expanded, FontStretches.ExtraExpanded, FontStretches.UltraExpanded
        };

        private readonly ListBox _families = new ListBox { Margin = new Thickness(4) };
        private readonly TextBlock _preview = new TextBlock
        {
            Text = "AaBbYyZz 0123 あいう 漢字",
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center
        };
        private string _font = SystemFonts.MessageFontFamily.Source;

        public FontDialog()
        {
            Title = "Font";
            Width = 520;
            Height = 460;
            ShowInTaskbar = false;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            var root = new DockPanel { Margin = new Thickness(8) };

            // The caller sets the window's FontSize etc. as the picked values; the dialog's own
            // controls get the system message font so they do not follow them.
            TextElement.SetFontFamily(root, SystemFonts.MessageFontFamily);
            TextElement.SetFontSize(root, SystemFonts.MessageFontSize);
            TextElement.SetFontStyle(root, SystemFonts.MessageFontStyle);
            TextElement.SetFontWeight(root, SystemFonts.MessageFontWeight);
            TextElement.SetFontStretch(root, FontStretches.Normal);

            var ok = new Button { Content = "OK", IsDefault = true, Width = 80, Margin = new Thickness(4) };
            ok.Click += (s, e) => DialogResult = true;
            var cancel = new Button { Content = "Cancel", IsCancel = true, Width = 80, Margin = new Thickness(4) };
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            DockPanel.SetDock(buttons, Dock.Bottom);
            root.Children.Add(buttons);

            // The preview shows the picked values, which live on this window.
            _preview.FontFamily = new FontFamily(_font);
            _preview.SetBinding(TextBlock.FontSizeProperty, new Binding(nameof(FontSize)) { Source = this });
            _preview.SetBinding(TextBlock.FontStyleProperty, new Binding(nameof(FontStyle)) { Source = this });
            _preview.SetBinding(TextBlock.FontWeightProperty, new Binding(nameof(FontWeight)) { Source = this });
            _preview.SetBinding(TextBlock.FontStretchProperty, new Binding(nameof(FontStretch)) { Source = this });
            var preview = new Border
            {
                Height = 110,
                Margin = new Thickness(4),
                BorderBrush = Brushes.Gray,
                BorderThickness = new Thickness(1),
                ClipToBounds = true,
                Child = _preview
            };
            DockPanel.SetDock(preview, Dock.Bottom);
            root.Children.Add(preview);

            var size = new ComboBox { IsEditable = true, ItemsSource = Sizes, Margin = new Thickness(4) };
            size.SetBinding(ComboBox.TextProperty, new Binding(nameof(FontSize))
            {
                Source = this,
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                ValidatesOnExceptions = true
            });
            var options = new StackPanel { Width = 160 };
            options.Children.Add(new Label { Content = "Size" });
            options.Children.Add(size);
            options.Children.Add(new Label { Content = "Style" });
            options.Children.Add(Choice(Styles, nameof(FontStyle)));
            options.Children.Add(new Label { Content = "Weight" });
            options.Children.Add(Choice(Weights, nameof(FontWeight)));
            options.Children.Add(new Label { Content = "Stretch" });
            options.Children.Add(Choice(Stretches, nameof(FontStretch)));
            DockPanel.SetDock(options, Dock.Right);
            root.Children.Add(options);

            var familyLabel = new Label { Content = "Font" };
            DockPanel.SetDock(familyLabel, Dock.Top);
            root.Children.Add(familyLabel);
            _families.ItemsSource = Fonts.SystemFontFamilies
                .Select(family => family.Source)
                .OrderBy(name => name, StringComparer.CurrentCultureIgnoreCase)
                .ToList();
            _families.SelectionChanged += (s, e) =>
            {
                if (_families.SelectedItem is string name)
                {
                    Font = name;
                }
            };
            root.Children.Add(_families);

            Content = root;
            Loaded += (s, e) =>
            {
                if (_families.SelectedItem != null)
                {
                    _families.ScrollIntoView(_families.SelectedItem);
                }
            };
        }

        /// <summary>The picked font family name, e.g. "Meiryo".</summary>
        public string Font
        {
            get => _font;
            set
            {
                _font = value;
                _families.SelectedItem = value;
                _preview.FontFamily = new FontFamily(value);
            }
        }

        /// <summary>A drop-down of <paramref name="values"/> whose selection is bound two-way to this window's property.</summary>
        private ComboBox Choice<T>(T[] values, string property)
        {
            var choice = new ComboBox { ItemsSource = values, Margin = new Thickness(4) };
            choice.SetBinding(ComboBox.SelectedItemProperty, new Binding(property) { Source = this, Mode = BindingMode.TwoWay });
            return choice;
        }
    }
}
