using System.Runtime.InteropServices;

/// <summary>
/// What the referee sends down for the robot named in the frame header.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct robots_data_sync
{
    public robot_data_sync data;
}
