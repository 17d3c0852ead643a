using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SupplySync
{
    public byte supplyId;
    public byte state;
    public int usableBullets;
    public int makeBullets;

    /// <summary>
    /// Robot ids on the supply's RFID zone; 0 marks an empty slot (SupplyDataItem).
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    public byte[] rfid_robotIdArr;
}
