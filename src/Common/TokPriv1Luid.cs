namespace Ixtelin.GamerAIOGenerator.Common
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// TOKEN_PRIVILEGES holding a single privilege, as AdjustTokenPrivileges takes it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct TokPriv1Luid
    {
        public int Count;
        public long Luid;
        public int Attr;
    }
}
