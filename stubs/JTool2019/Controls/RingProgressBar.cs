// Stand-in for the missing JTool2019 library: RingProgressBar, a progress value drawn as a ring.

using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace System.Windows.Controls
{
    /// <summary>
    /// Shows Value between Minimum and Maximum as an arc running clockwise from the top, over a faint
    /// full circle, both in the Foreground brush. The ring fills the smaller side of the control.
    /// </summary>
    public class RingProgressBar : RangeBase
    {
        static RingProgressBar()
        {
            ForegroundProperty.OverrideMetadata(typeof(RingProgressBar), new FrameworkPropertyMetadata(
                SystemColors.ControlTextBrush, FrameworkPropertyMetadataOptions.Inherits | FrameworkPropertyMetadataOptions.AffectsRender));
        }

        protected override void OnValueChanged(double oldValue, double newValue)
        {
            base.OnValueChanged(oldValue, newValue);
            InvalidateVisual();
        }

        protected override void OnMinimumChanged(double oldMinimum, double newMinimum)
        {
            base.OnMinimumChanged(oldMinimum, newMinimum);
            InvalidateVisual();
        }

        protected override void OnMaximumChanged(double oldMaximum, double newMaximum)
        {
            base.OnMaximumChanged(oldMaximum, newMaximum);
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            double size = Math.Min(ActualWidth, ActualHeight);
            double thickness = size / 10;
            double radius = (size - thickness) / 2;
            if (radius <= 0)
            {
                return;
            }

            var center = new Point(ActualWidth / 2, ActualHeight / 2);
            var pen = new Pen(Foreground, thickness);

            drawingContext.PushOpacity(0.25);
            drawingContext.DrawEllipse(null, pen, center, radius, radius);
            drawingContext.Pop();

            double range = Maximum - Minimum;
            double fraction = range > 0 ? (Value - Minimum) / range : 0;
            if (fraction >= 1)
            {
                drawingContext.DrawEllipse(null, pen, center, radius, radius);
            }
            else if (fraction > 0)
            {
                // Angles run clockwise from the top (12 o'clock).
                double angle = fraction * 2 * Math.PI;
                var start = new Point(center.X, center.Y - radius);
                var end = new Point(center.X + radius * Math.Sin(angle), center.Y - radius * Math.Cos(angle));
                var arc = new StreamGeometry();
                using (StreamGeometryContext context = arc.Open())
                {
                    context.BeginFigure(start, false, false);
                    context.ArcTo(end, new Size(radius, radius), 0, fraction > 0.5, SweepDirection.Clockwise, true, false);
                }

                arc.Freeze();
                drawingContext.DrawGeometry(null, pen, arc);
            }
        }
    }
}
