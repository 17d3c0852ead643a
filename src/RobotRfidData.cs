using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct RobotRfidData
{
    public byte type;
    public byte ifOffocoal;
    public byte CardId;
    public byte effect;

    /// <summary>
    /// The sender fills this with exactly five bytes (RefereeSystem), as SizeConst requires.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
    public byte[] data;
}
