/*
 * Message body packed with no padding, holding one reserved byte.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SetSupplyStateReq
{
    public byte reserved;
}
