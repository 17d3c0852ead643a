/*
 * Wraps a single byte value and is packed, so it marshals to exactly one byte.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct BRIREREL_PRO_MOUDLE_T
{
    public byte value;
}
