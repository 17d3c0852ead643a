/*
 * Packed two-byte layout: the armor number byte, then the hit type byte.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct on_hit_event_t
{
    public byte armorNumber;
    public byte onHitType;
}
