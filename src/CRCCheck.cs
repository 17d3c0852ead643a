/// <summary>
/// Frame checksums, table driven: CRC-8 with polynomial 0x31 reflected (0x8C), initial value 0xFF;
/// CRC-16 with polynomial 0x1021 reflected (0x8408), initial value 0xFFFF; neither has a final XOR.
/// Both cover count bytes from offset.
/// </summary>
public static class CRCCheck
{
    static readonly byte[] s_crc8Table = new byte[256];
    static readonly ushort[] s_crc16Table = new ushort[256];

    static CRCCheck()
    {
        for (int i = 0; i < 256; i++)
        {
            int crc8 = i;
            int crc16 = i;
            for (int bit = 0; bit < 8; bit++)
            {
                crc8 = (crc8 & 1) != 0 ? (crc8 >> 1) ^ 0x8C : crc8 >> 1;
                crc16 = (crc16 & 1) != 0 ? (crc16 >> 1) ^ 0x8408 : crc16 >> 1;
            }
            s_crc8Table[i] = (byte)crc8;
            s_crc16Table[i] = (ushort)crc16;
        }
    }

    public static byte GetCRC8(byte[] data, int offset, int count)
    {
        byte crc = 0xFF;
        for (int i = offset; i < offset + count; i++)
        {
            crc = s_crc8Table[crc ^ data[i]];
        }
        return crc;
    }

    public static ushort GetCRC16(byte[] data, int offset, int count)
    {
        ushort crc = 0xFFFF;
        for (int i = offset; i < offset + count; i++)
        {
            crc = (ushort)((crc >> 8) ^ s_crc16Table[(crc ^ data[i]) & 0xFF]);
        }
        return crc;
    }
}
