// Stand-in for the missing JTool2019 library: PlayerSlider, the slider whose track jumps to a click.

using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace System.Windows.Controls
{
    /// <summary>
    /// A slider for progress, volume and settings: a click on the track moves the value straight to
    /// the clicked point (IsMoveToPointEnabled), and the press still reaches the owner's own
    /// PreviewMouseLeftButtonDown handlers, so a seek can be started there and finished on the
    /// button-up.
    /// </summary>
    public class PlayerSlider : Slider
    {
        private Track _track;

        /// <summary>Set when the current press jumped the value, until the press reaches the track.</summary>
        private bool _jumped;

        public PlayerSlider()
        {
            IsMoveToPointEnabled = true;
        }

        public override void OnApplyTemplate()
        {
            if (_track != null)
            {
                _track.PreviewMouseLeftButtonDown -= Track_PreviewMouseLeftButtonDown;
            }

            base.OnApplyTemplate();
            _track = GetTemplateChild("PART_Track") as Track;
            if (_track != null)
            {
                _track.PreviewMouseLeftButtonDown += Track_PreviewMouseLeftButtonDown;
            }
        }

        /// <summary>
        /// Slider jumps to the point here and marks the press handled, which would hide it from the
        /// handlers attached to this slider (they run after this class handler). The press is reopened
        /// for them and stopped again when it reaches the track.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            _jumped = e.Handled;
            e.Handled = false;
        }

        /// <summary>Stops a press that already jumped, so the track's repeat buttons do not step the value again.</summary>
        private void Track_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_jumped)
            {
                _jumped = false;
                e.Handled = true;
            }
        }
    }
}
