/*
 * Three packed floats, twelve bytes, for a vector's x, y and z.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct VectorPhysic
{
    public float x;
    public float y;
    public float z;
}
