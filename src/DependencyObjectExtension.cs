using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RalnoBex
{
    internal static class DependencyObjectExtension
    {
        /// <summary>
        /// Checks o itself first, then each visual parent. Returns null when none is a T.
        /// </summary>
        public static T FindAncestor<T>(this DependencyObject o) where T : DependencyObject
        {
            while (o != null)
            {
                var target = o as T;

                if (target != null)
                {
                    return target;
                }

                o = VisualTreeHelper.GetParent(o);
            }

            return null;
        }

        /// <summary>
        /// Index of the list item under the point, or -1 when the point is off every row. With
        /// tryBelow, a point in the gap between rows also tries the point 5 units lower, as a drop
        /// does.
        /// </summary>
        public static int GetItemIndexFromPosition(this ListBox list, Point point, bool tryBelow = false)
        {
            int index = GetItemIndexFromVisualHit(list, VisualTreeHelper.HitTest(list, point));

            if (index == -1 && tryBelow)
            {
                index = GetItemIndexFromVisualHit(list, VisualTreeHelper.HitTest(list, point + new Vector(0, 5)));
            }

            return index;
        }

        private static int GetItemIndexFromVisualHit(ListBox list, HitTestResult hit)
        {
            var item = hit?.VisualHit?.FindAncestor<ListBoxItem>();

            return item == null ? -1 : list.ItemContainerGenerator.IndexFromContainer(item);
        }
    }
}
