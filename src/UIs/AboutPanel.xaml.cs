namespace RalnoBex.UIs
{
  using System.Diagnostics;
  using System.Reflection;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Navigation;

  public partial class AboutPanel : UserControl
	{
		/// <summary>
		/// Labels come from the entry assembly's attributes, not from this library.
		/// </summary>
		public AboutPanel()
		{
			InitializeComponent();
			title.Content = Assembly.GetEntryAssembly().GetCustomAttribute<AssemblyTitleAttribute>().Title;
			version.Content = Assembly.GetEntryAssembly().GetName().Version;
			author.Content = Assembly.GetEntryAssembly().GetCustomAttribute<AssemblyCompanyAttribute>().Company;
			copyright.Content = Assembly.GetEntryAssembly().GetCustomAttribute<AssemblyCopyrightAttribute>().Copyright;
		}

		private void Button_Click(object sender, RoutedEventArgs e)
		{
			// Collapsing only hides the panel. It stays loaded and shows again when Visibility is
			// set back.
			Visibility = Visibility.Collapsed;
		}

		private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
		{
			// Opens the fixed address with the shell's default handler.
			Process.Start("https://studio.example");
		}
	}
}
