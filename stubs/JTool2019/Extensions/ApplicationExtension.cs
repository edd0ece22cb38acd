// Stand-in for the missing JTool2019 library: letting the dispatcher catch up on pending work.
using System.Windows;
using System.Windows.Threading;

namespace JTool.Helpers
{
    /// <summary>Extension methods for <see cref="Application"/>.</summary>
    public static class ApplicationExtension
    {
        /// <summary>
        /// Runs the dispatcher until all work queued above Background priority (layout,
        /// rendering, input) is done, then returns.
        /// </summary>
        public static void DoEvents(this Application app)
        {
            var frame = new DispatcherFrame();
            app.Dispatcher.BeginInvoke(
                DispatcherPriority.Background,
                new DispatcherOperationCallback(f =>
                {
                    ((DispatcherFrame)f).Continue = false;
                    return null;
                }),
                frame);
            Dispatcher.PushFrame(frame);
        }
    }
}
