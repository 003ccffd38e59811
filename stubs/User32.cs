// Stand-in for the window calls of the Windows DLL user32.dll, which this machine lacks. On
// Windows these are platform calls into user32; here there is no Project window to find, freeze
// or raise, so each call reports that nothing was done.
using System;

namespace Win32
{
    public static class User32
    {
        public static IntPtr FindWindow(string className, string windowName)
        {
            return IntPtr.Zero;
        }

        public static bool LockWindowUpdate(IntPtr hWnd)
        {
            return false;
        }

        public static bool SetForegroundWindow(IntPtr hWnd)
        {
            return false;
        }
    }
}
