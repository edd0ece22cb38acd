/*
 * Lets only one copy run: the first launch takes a named mutex and shows the main window, while a
 * later launch forwards its first argument, if any, to the running copy and shuts down.
 */
using System;
using System.Windows;

namespace RalnoBex
{
    public partial class App : Application
    {
        private System.Threading.Mutex _mutex;
        private UIs.MainWindow _main;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // Pins relative paths, such as loose XAML files and the log file, to the program
            // folder.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;

            // Take advantage of the mutex instead of explicitly detecting running instances.
            _mutex = new System.Threading.Mutex(true, "RalnoBex3Mutex", out bool instanceCreated);

            if (!instanceCreated)
            {
                if (e.Args.Length > 0)
                    NativeMethods.SendMediaPath(e.Args[0]);

                Shutdown();
                return;
            }

            _main = new UIs.MainWindow();
            _main.Show();

        }

        protected override void OnExit(ExitEventArgs e)
        {
            try
            {
                // Throws when this process does not own the mutex, as in a later launch, hence the
                // empty catch.
                _mutex.ReleaseMutex();
            }
            catch
            {
            }

            base.OnExit(e);
        }
    }
}
