/*
 * Shows a modal text prompt and returns what the user typed. Show builds the window, which fills
 * in the prompt, title and placeholder; OK and Cancel set DialogResult, which Show reads.
 */
namespace RalnoBex.Debugs
{
  using JTool.Helpers;
  using System.Reflection;
  using System.Windows;

  public partial class InputBox: Window
	{
		private static readonly string APP_NAME = Assembly.GetExecutingAssembly().GetName().Name;

		public string Value
		{
			get
			{
				return value.Text;
			}
		}

		private InputBox(string promptText, string title, string placeholder)
		{
			InitializeComponent();
			prompt.Text = promptText;
			Title = (title.Length > 0) ? title : APP_NAME;
			value.Text = placeholder;

			value.Focus();
			value.SelectAll();
		}

		public static string Show(string prompt, string title = "", string placeholder = "")
		{
			InputBox window = new InputBox(prompt, title, placeholder);
			// Only a true DialogResult returns the text, so Cancel, closing the window and an
			// empty answer all give an empty string.
			return window.ShowDialog().Value ? window.Value : ""; 
		}

		private void Ok_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
			Close();
		}

		private void Cancel_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
			Close();
		}
	}
}
