using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace RalnoBex
{
    /// <summary>
    /// AboutPanel.xaml 的互動邏輯
    /// </summary>
    public partial class AboutPanel : UserControl
    {
        public AboutPanel()
        {
            InitializeComponent();

            // Assembly資訊
            var assembly = Assembly.GetEntryAssembly();

            title.Content = assembly.GetCustomAttribute<AssemblyTitleAttribute>().Title;
            // The version comes from the assembly name rather than from an attribute, so this
            // shows the assembly version number.
            this.version.Content = assembly.GetName().Version;
            author.Content = assembly.GetCustomAttribute<AssemblyCompanyAttribute>().Company;
            copyright.Content = assembly.GetCustomAttribute<AssemblyCopyrightAttribute>().Copyright;
        }

        // 關閉, 不做任何動作
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Hiding keeps the panel in the visual tree, so setting its Visibility back to Visible
            // shows it again with the same contents.
            Visibility = Visibility.Hidden;
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            System.Diagnostics.Process.Start("https://maker.example");
        }
    }
}
