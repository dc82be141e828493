using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WELBELOR.HyperV.Common
{
    /// <summary>
    /// Calls into the operating system.
    /// </summary>
    public static class WinAPI
    {
        [DllImport("kernel32.dll")]
        private static extern bool SetProcessWorkingSetSize(IntPtr process, IntPtr minimumSize, IntPtr maximumSize);

        /// <summary>
        /// Collects garbage and, on Windows, trims the process's working set.
        /// </summary>
        public static void ClearMemory()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            if (OperatingSystem.IsWindows())
                SetProcessWorkingSetSize(Process.GetCurrentProcess().Handle, (IntPtr)(-1), (IntPtr)(-1));
        }
    }
}
