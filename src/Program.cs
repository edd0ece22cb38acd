/*
 * Hooks assembly resolution before the WPF application starts, so referenced assemblies that the
 * runtime cannot find on disk are loaded from resources embedded in this executable.
 */
using System;
using System.Reflection;

namespace RalnoBex
{
    internal class Program
    {
        [STAThread]
        public static void Main()
        {
            AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
            App.Main();
        }

        private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            var thisAssembly = Assembly.GetExecutingAssembly();
            var assemblyName = new AssemblyName(args.Name);
            var dllName = assemblyName.Name + ".dll";

            if (!assemblyName.CultureInfo.Equals(global::System.Globalization.CultureInfo.InvariantCulture))
                dllName = string.Format("{0}\\{1}", assemblyName.CultureInfo, dllName);

            using (var dllStream = thisAssembly.GetManifestResourceStream(dllName))
            {
                if (dllStream == null)
                    return null;

                var buffer = new byte[dllStream.Length];
                dllStream.Read(buffer, 0, buffer.Length);

                return Assembly.Load(buffer);
            }
        }
    }
}
