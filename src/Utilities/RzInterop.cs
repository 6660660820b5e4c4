namespace Ixtelin.GamerAIOGenerator.Utilities
{
    using System;
    using System.Runtime.InteropServices;
    using Ixtelin.GamerAIOGenerator.Common;

    /// <summary>
    /// The Win32 calls that App.OnRestartSystem makes to gain the shutdown privilege and reboot.
    /// </summary>
    static class RzInterop
    {
        [DllImport("kernel32.dll")]
        internal static extern IntPtr GetCurrentProcess();

        [DllImport("advapi32.dll", SetLastError = true)]
        internal static extern bool OpenProcessToken(IntPtr processHandle, int desiredAccess, ref IntPtr tokenHandle);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        internal static extern bool LookupPrivilegeValue(string systemName, string name, ref long luid);

        [DllImport("advapi32.dll", SetLastError = true)]
        internal static extern bool AdjustTokenPrivileges(IntPtr tokenHandle, bool disableAllPrivileges, ref TokPriv1Luid newState, int bufferLength, IntPtr previousState, IntPtr returnLength);

        [DllImport("user32.dll", SetLastError = true)]
        internal static extern bool ExitWindowsEx(int flags, int reason);
    }
}
