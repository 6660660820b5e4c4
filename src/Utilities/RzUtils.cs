namespace Ixtelin.GamerAIOGenerator.Utilities
{
    using System;

    public static class RzUtils
    {
        public static string GetDatetimeFilename()
        {
            return DateTime.Now.ToString("yyyyMMdd_HHmmss");
        }

        /// <summary>
        /// Windows 7 is Windows NT 6.1.
        /// </summary>
        public static bool IsWin7orabove()
        {
            var os = Environment.OSVersion;
            return os.Platform == PlatformID.Win32NT && os.Version >= new Version(6, 1);
        }

        public static string ConvertStringArrayToString(string[] array)
        {
            return String.Join(" ", array);
        }
    }
}
