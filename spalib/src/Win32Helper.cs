using System;
using System.IO;
using System.Reflection;
using Win32;

namespace spalib
{
    /// <summary>
    /// Finds the files that ship beside the add-in, and calls Windows to freeze and raise the
    /// Microsoft Project window.
    /// </summary>
    public class Win32Helper
    {
        /// <summary>
        /// The full path of a file in the add-in's folder; name may hold backslashes, such as
        /// "help\default.htm".
        /// </summary>
        public static string GetLocalPath(string name)
        {
            string folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            return Path.Combine(folder, name.Replace('\\', Path.DirectorySeparatorChar));
        }

        /// <summary>
        /// Stops the window with this caption from repainting until UnFreezeScreenUpdating.
        /// </summary>
        public static void FreezeScreenUpdating(string caption)
        {
            User32.LockWindowUpdate(User32.FindWindow(null, caption));
        }

        public static void UnFreezeScreenUpdating()
        {
            User32.LockWindowUpdate(IntPtr.Zero);
        }

        public static bool SetForegroundWindow(IntPtr hWnd)
        {
            return User32.SetForegroundWindow(hWnd);
        }
    }
}
