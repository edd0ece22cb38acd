using System.Windows;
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
    }
}
