/*
 * Sends a file path to another running copy of the program as a WM_COPYDATA message. The payload
 * is an unmanaged UTF-16 copy of the path, freed once the send returns. When no target window is
 * found, the path is dropped without any message.
 */
using System;
using System.Diagnostics;
using System.IO.MemoryMappedFiles;
using System.Runtime.InteropServices;

namespace RalnoBex
{
    internal static class NativeMethods
    {
        /// <summary>
        /// Field order and types follow the Win32 COPYDATASTRUCT layout that SendMessage marshals;
        /// ToDataString reads the payload back as a null-terminated UTF-16 string.
        /// </summary>
        public struct CopyData
        {
            public IntPtr Type;
            public int Length;
            public IntPtr DataPointer;

            public string ToDataString()
            {
                return Marshal.PtrToStringUni(DataPointer);
            }

            public static CopyData FromIntPtr(IntPtr ptr)
            {
                return (CopyData)Marshal.PtrToStructure(ptr, typeof(CopyData));
            }
        }

        internal const uint WM_COPYDATA = 0x4A;

        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(
            IntPtr window,
            uint msg,
            IntPtr wParam,
            ref CopyData lParam
        );

        public static void SendMediaPath(string path)
        {
            var window = FindTargetHandle();

            // No target window found.
            if (window == IntPtr.Zero)
                return;

            // Length is the byte count of the UTF-16 text plus its terminator: a 5-character path
            // gives (5 + 1) * 2 = 12.
            var data = new CopyData()
            {
                DataPointer = Marshal.StringToHGlobalUni(path),
                Length = (path.Length + 1) * 2
            };

            SendMessage(window, WM_COPYDATA, IntPtr.Zero, ref data);
            // SendMessage returns only after the receiving window has handled the message, so the
            // unmanaged copy can be freed here.
            Marshal.FreeHGlobal(data.DataPointer);
        }

        /// <summary>
        /// First reads the handle published in the shared "RalnoBex" mapping, then falls back to
        /// any other "RalnoBex3" process with a main window.
        /// </summary>
        private static IntPtr FindTargetHandle()
        {
            try
            {
                using (var mmf = MemoryMappedFile.OpenExisting("RalnoBex"))
                using (var accessor = mmf.CreateViewAccessor())
                {
                    // Reads the 64-bit value at offset 0, the layout Utility.StoreWindowHandle
                    // writes; a missing mapping throws, and the catch falls through to the process
                    // scan.
                    var handle = (IntPtr)accessor.ReadInt64(0);

                    if (handle != IntPtr.Zero)
                        return handle;
                }
            }
            catch
            {
            }

            foreach (var p in Process.GetProcessesByName("RalnoBex3"))
            {
                // Skips a handle equal to this process's own main window.
                if (p.MainWindowHandle != IntPtr.Zero && p.MainWindowHandle != Process.GetCurrentProcess().MainWindowHandle)
                    return p.MainWindowHandle;
            }

            return IntPtr.Zero;
        }
    }
}
