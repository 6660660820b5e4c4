namespace Ixtelin.GamerAIOGenerator.Tests
{
    using System;
    using System.IO;
    using Xunit;

    public class DeviceManagerTests
    {
        /// <summary>
        /// DeviceManager caches its list, so this is the one test that touches it.
        /// </summary>
        [Fact]
        public void ConnectedDevicesAreNamedFromFixedNamesAndProductList()
        {
            var deviceFile = Path.GetTempFileName();
            File.WriteAllLines(deviceFile, new[]
            {
                "0x1532 278 0",
                "0x1532 524 0",
                "0x1532 0x20C 2",
                "0x1532 524 7",
                "5426 999 0",
            });
            Environment.SetEnvironmentVariable("IXTELIN_DEVICES", deviceFile);
            // A restart enumerates again and must not list each device twice.
            DeviceManager.Instance.Start();

            var devices = DeviceManager.Instance.GetConnectedDeviceNames();

            Assert.Equal(
                new[] { "Ixtelin Blade Pro", "Ixtelin Ridgeback Keyboard", "Ixtelin Ridgeback Keyboard Stealth Edition", null, null },
                devices.ConvertAll(d => d.DeviceName));
            Assert.Equal(
                new uint[] { 278, 524, (2 << 16) | 524, (7 << 16) | 524, 999 },
                devices.ConvertAll(d => d.EditionPID));
            Assert.DoesNotContain(devices, d => d.bSelected);
            File.Delete(deviceFile);
        }
    }
}
