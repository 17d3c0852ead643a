/*
 * Holds one reserved byte and is packed, so it marshals to exactly one byte.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct LiftAck
{
    public byte reserved;
}
