/*
 * Wraps a single ushort value and is packed, so it marshals to exactly two bytes.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct BRIREREL_PRO_VER_LEN_T
{
    public ushort value;
}
