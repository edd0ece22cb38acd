// Stand-in for the missing JTool2019 library: a system-wide hotkey registered on a window.
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Input;
using System.Windows.Interop;

namespace JTool.Helpers
{
    /// <summary>
    /// Registers one key combination system-wide with RegisterHotKey and raises
    /// <see cref="Pressed"/> when the window receives WM_HOTKEY for it.
    /// </summary>
    public sealed class GlobalHotkeyHelper : IDisposable
    {
        private const int WM_HOTKEY = 0x0312;
        private const uint MOD_NOREPEAT = 0x4000;

        private static int _lastId;

        private readonly int _id;
        private readonly uint _modifiers;
        private readonly uint _virtualKey;
        private readonly HwndSourceHook _hook;
        private HwndSource _source;

        /// <summary>Raised on the window's thread each time the hotkey is pressed.</summary>
        public event EventHandler Pressed;

        public GlobalHotkeyHelper(ModifierKeys modifiers, Key key)
        {
            _id = Interlocked.Increment(ref _lastId);
            // ModifierKeys.Alt/Control/Shift/Windows share their values with MOD_ALT/CONTROL/SHIFT/WIN.
            _modifiers = (uint)modifiers | MOD_NOREPEAT;
            _virtualKey = (uint)KeyInterop.VirtualKeyFromKey(key);
            _hook = WndProc;
        }

        /// <summary>
        /// Registers the hotkey on the window with the given handle. Returns false when the
        /// window has no HwndSource or another program holds the key.
        /// </summary>
        public bool Register(IntPtr hwnd)
        {
            HwndSource source = HwndSource.FromHwnd(hwnd);
            if (source == null || !RegisterHotKey(hwnd, _id, _modifiers, _virtualKey))
            {
                return false;
            }
            _source = source;
            _source.AddHook(_hook);
            return true;
        }

        /// <summary>Unregisters the hotkey and removes the window hook.</summary>
        public void Dispose()
        {
            if (_source == null)
            {
                return;
            }
            UnregisterHotKey(_source.Handle, _id);
            _source.RemoveHook(_hook);
            _source = null;
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_HOTKEY && wParam.ToInt32() == _id)
            {
                Pressed?.Invoke(this, EventArgs.Empty);
                handled = true;
            }
            return IntPtr.Zero;
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool RegisterHotKey(IntPtr hWnd, int id, uint fsModifiers, uint vk);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool UnregisterHotKey(IntPtr hWnd, int id);
    }
}
