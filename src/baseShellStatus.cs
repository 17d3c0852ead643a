/*
 * Packed one-byte layout whose single field is a reserved byte.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct baseShellStatus
{
    public byte reserved;
}
