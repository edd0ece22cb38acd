// Stand-in for the missing JTool2019 library: finding the window that holds an element.
namespace System.Windows
{
    /// <summary>Extension methods for <see cref="DependencyObject"/>.</summary>
    public static class DependencyObjectExtension
    {
        /// <summary>The window that holds the element, or null when it is in none.</summary>
        public static Window GetParentWindow(this DependencyObject o)
        {
            return Window.GetWindow(o);
        }
    }
}
