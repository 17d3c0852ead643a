/*
 * Packed 14-byte layout; with Pack = 1 the float and int fields sit unaligned.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct weapon_fire_event_t
{
    public float angle;
    public byte shooterID;
    public float speed;
    public byte bullet_type;
    public int frequency;
}
