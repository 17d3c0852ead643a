/*
 * Packed one-byte layout; its single field is a reserved byte.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct student_custom
{
    public byte reserved;
}
