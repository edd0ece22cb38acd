/*
 * Shows progress over a step count fixed at construction. Update sets the bar and message and
 * calls DoEvents before running that step's action on the calling thread.
 */
namespace RalnoBex.UIs
{
  using JTool.Helpers;
  using System;
  using System.ComponentModel;
  using System.Windows;

  public partial class LoadingWindow: Window
	{
		public LoadingWindow(int steps) {
			InitializeComponent();
			progress.Maximum = steps;
		}

		public void Update(int step, string message, Action action)
		{
			progress.Value = step;
			status.Content = message;
			Application.Current.DoEvents();
			action();
		}

		protected override void OnClosing(CancelEventArgs e) {
			Application.Current.DoEvents();
			base.OnClosing(e);
		}
	}
}
