using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct robots_data_sync
{
    public byte reserved;
}
