/*
 * Packed one-byte layout with only a reserved byte as content.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct order_server_event_t
{
    public byte reserved;
}
