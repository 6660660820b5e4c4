// Stand-in for the maker's device SDK (Ixtelin.Emily.Common): enumerates the devices listed in
// the plain text file that the environment variable IXTELIN_DEVICES names, one "VID PID Edition"
// a line (decimal, or hex with 0x). No variable or no file: no devices. See the README.
namespace Ixtelin.Emily.Common
{
    using System;
    using System.Globalization;
    using System.IO;

    public enum DeviceChangeType
    {
        DeviceAttached,
        DeviceDetached
    }

    public class DeviceChangeEventArgs : EventArgs
    {
        public DeviceChangeType ChangeType { get; private set; }
        public RzDevice Device { get; private set; }

        public DeviceChangeEventArgs(DeviceChangeType changeType, RzDevice device)
        {
            this.ChangeType = changeType;
            this.Device = device;
        }
    }

    public class RzDeviceManager : IDisposable
    {
        public event EventHandler<DeviceChangeEventArgs> DeviceChange;

        /// <summary>
        /// Raises DeviceAttached for each listed device before it returns; a line that doesn't
        /// parse is skipped.
        /// </summary>
        public void Enumerate()
        {
            var path = Environment.GetEnvironmentVariable("IXTELIN_DEVICES");
            if (String.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return;
            }
            foreach (var line in File.ReadAllLines(path))
            {
                var fields = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                uint vid, pid, edition;
                if (fields.Length != 3 || !TryParse(fields[0], out vid) || !TryParse(fields[1], out pid) || !TryParse(fields[2], out edition))
                {
                    continue;
                }
                var handler = this.DeviceChange;
                if (handler != null)
                {
                    handler(this, new DeviceChangeEventArgs(DeviceChangeType.DeviceAttached, new RzDevice(vid, pid, edition)));
                }
            }
        }

        private static bool TryParse(string text, out uint value)
        {
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                return UInt32.TryParse(text.Substring(2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out value);
            }
            return UInt32.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out value);
        }

        public void Dispose()
        {
            this.DeviceChange = null;
        }
    }
}
