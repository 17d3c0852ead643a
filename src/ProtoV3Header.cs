using System.Runtime.InteropServices;

/// <summary>
/// Header of the 0x5A frames on the robot gate and the referee-server link, laid out as T_HEADER:
/// flag, length, sequence number, robot, receiver, sender, command id, then the crc8 of the bytes
/// before it (14 bytes).
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct ProtoV3Header
{
    public byte flag;
    public ushort datalen;
    public ushort seqnum;
    public T_ROBOT robot;
    public T_MODULE receiver;
    public T_MODULE sender;
    public ushort protoid;
    public byte crc8;
}
