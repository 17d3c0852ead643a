/*
 * Login request body: two unsigned 32-bit fields packed back to back, eight bytes.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct RobotLoginReq
{
    public uint robotIdentifier;
    public uint robot_version;
}
