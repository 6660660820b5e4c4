// Stand-in for the maker's device SDK (Ixtelin.Emily.Common): a device listed in the file that
// IXTELIN_DEVICES names, in place of a connected one. See the README.
namespace Ixtelin.Emily.Common
{
    using System;

    public class RzDevice
    {
        public uint VID { get; private set; }
        public uint PID { get; private set; }
        public uint Edition { get; private set; }
        public uint EditionPID { get; private set; }

        /// <summary>
        /// A listed device has no system handle.
        /// </summary>
        public IntPtr Handle
        {
            get { return IntPtr.Zero; }
        }

        internal RzDevice(uint vid, uint pid, uint edition)
        {
            this.VID = vid;
            this.PID = pid;
            this.Edition = edition;
        }

        /// <summary>
        /// The edition sits above the product id, so that two editions of one product differ.
        /// </summary>
        public void RefreshData()
        {
            this.EditionPID = (this.Edition << 16) | this.PID;
        }
    }
}
