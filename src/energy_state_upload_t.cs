/*
 * Packed one-byte layout holding nothing but a reserved byte.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct energy_state_upload_t
{
    public byte reserved;
}
