/*
 * Message body packed with no padding, holding one reserved byte.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SupplyClearScaleReq
{
    public byte reserved;
}
