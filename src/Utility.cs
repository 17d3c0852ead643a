/*
 * Static helpers for byte packets: marshalling structs to and from raw bytes, reversing byte
 * order, framing payloads behind a 2-byte length header (with or without a 2-byte protocol id),
 * reading such a frame back out of a buffer, appending a line-feed terminator, Base64 conversion,
 * and pulling a bit field out of a 16-bit value. SimulatorNetPack writes its length high byte
 * first on little-endian hosts by reversing the BitConverter bytes, while SimulatorProtoPack and
 * GetPackageLenFromSmallEndian use BitConverter's machine order as is.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;


public class Utility
{
    /// <summary>
    /// Copies the object through an unmanaged buffer of Marshal.SizeOf bytes, so the result follows
    /// the type's marshalled layout, not its managed layout; a null argument returns null.
    /// </summary>
    public static Byte[] StructToBytes(System.Object structObj)
    {
        if (structObj == null)
        {
            return null;
        }
        //得到结构体的大小  
        int rawDatasize = Marshal.SizeOf(structObj);

        //创建byte数组  
        byte[] rawData = new byte[rawDatasize];

        //分配结构体大小的内存空间  
        IntPtr intPtrAlloc = Marshal.AllocHGlobal(rawDatasize);

        //将结构体拷到分配好的内存空间  
        Marshal.StructureToPtr(structObj, intPtrAlloc, false);

        //从内存空间拷到byte数组  
        Marshal.Copy(intPtrAlloc, rawData, 0, rawDatasize);

        //释放内存空间  
        Marshal.FreeHGlobal(intPtrAlloc);
        return rawData;
    }


    /// <summary>
    /// Returns null when fewer than Marshal.SizeOf(type) bytes remain after startIndex; for example
    /// a 12-byte struct read at index 10 of a 20-byte array is refused, since only 10 bytes remain.
    /// </summary>
    public static System.Object BytesToStruct(Byte[] bytes, int startIndex, Type type)
    {
        //得到结构体的大小  
        int size = Marshal.SizeOf(type);

        //byte数组长度小于结构体的大小  
        if (size > (bytes.Length - startIndex))
        {
            //返回空  
            return null;
        }
        //分配结构体大小的内存空间  
        IntPtr structPtr = Marshal.AllocHGlobal(size);
        //将byte数组拷到分配好的内存空间  
        Marshal.Copy(bytes, startIndex, structPtr, size);
        //将内存空间转换为目标结构体  
        object obj = Marshal.PtrToStructure(structPtr, type);
        //释放内存空间  
        Marshal.FreeHGlobal(structPtr);
        return obj;
    }

    public static void ReverseBytes(byte[] bytes)
    {
        int dataLen = bytes.Length;
        // Swaps mirror positions up to the middle; with an odd length the centre byte stays put,
        // e.g. 5 bytes swap 0 with 4 and 1 with 3.
        for(int i = 0; i < dataLen / 2; ++i)
        {
            byte temp = bytes[dataLen - 1 - i];
            bytes[dataLen - 1 - i] = bytes[i];
            bytes[i] = temp;
        }
    }
    /// <summary>
    /// Swaps the two bytes of a 16-bit value, e.g. 0x1234 becomes 0x3412, on any host.
    /// </summary>
    public static short ReverseShort(short n)
    {
        byte[] data = BitConverter.GetBytes(n);
        System.Array.Reverse(data);
        return BitConverter.ToInt16(data, 0);
    }

    /// <summary>
    /// Prefixes the payload with its length in two bytes; on a little-endian host a 300-byte
    /// payload gets header 0x01 0x2C before the 300 bytes.
    /// </summary>
    public static byte[] SimulatorNetPack(byte[] data)
    {
        if(data.Length > 65535)
        {
            throw new Exception("包长度过长");
        }
        ushort dataLen = (ushort)data.Length;
        byte[] lenData = BitConverter.GetBytes(dataLen);
        System.Array.Reverse(lenData);

        byte[] result = new byte[2 + dataLen];
        Array.Copy(lenData, 0, result, 0, lenData.Length);
        Array.Copy(data, 0, result, 2, dataLen);
        return result;
    }

    public static byte[] SimulatorProtoPack(byte[] data, ushort protoid)
    {
        // The length counts the 2-byte protoid too, so data and protoid together must fit in 16 bits.
        if (data.Length > 65533)
        {
            throw new Exception("包长度过长");
        }
        // The written length counts the protoid plus the data, so a 10-byte payload gives length
        // 12 and a 14-byte frame; length and protoid are both left in machine byte order.
        ushort dataLen = (ushort)(data.Length + 2);
        byte[] lenData = BitConverter.GetBytes(dataLen);
        byte[] protoidData = BitConverter.GetBytes(protoid);

        byte[] result = new byte[2 + dataLen];
        Array.Copy(lenData, 0, result, 0, lenData.Length);
        Array.Copy(protoidData, 0, result, lenData.Length, protoidData.Length);
        Array.Copy(data, 0, result, lenData.Length + protoidData.Length, data.Length);
        return result;
    }

    public static UInt16 GetPackageLenFromSmallEndian(byte[] data, int startIndex)
    {
        byte[] tempData = new byte[2];
        Array.Copy(data, startIndex, tempData, 0, 2);
        UInt16 len = BitConverter.ToUInt16(tempData, 0);
        return len;
    }

    /// <summary>
    /// Reads the 2-byte length at startIndex and copies that many bytes from just after it; for a
    /// frame built by SimulatorProtoPack the returned body still begins with the 2-byte protoid.
    /// </summary>
    public static byte[] GetDataFromBuffer(byte[] data, int startIndex)
    {
        int dataLen = GetPackageLenFromSmallEndian(data, startIndex);
        byte[] body = new byte[dataLen];
        //80 01 是包头占用， 所以从index 2 开始读取
        Array.Copy(data, startIndex + 2, body, 0, dataLen);
        return body;
    }

    /// <summary>
    /// Copies the data and appends byte 10, a line feed, as a terminator; the input array is left
    /// unchanged.
    /// </summary>
    public static byte[] LFEndProtoMaker(byte[] data)
    {
        byte[] result = new byte[data.Length + 1];
        Array.Copy(data, 0, result, 0, data.Length);
        result[data.Length] = 10;
        return result;
    }

    /// <summary>
    /// byte数组直接转为Base64，然后再ToBytes
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static byte[] ConvertToBase64(byte[] data)
    {
        // Base64 text is pure ASCII, so its UTF-8 bytes map one to one to its characters; every 3
        // input bytes become 4 output bytes.
        string tmpBase64 = System.Convert.ToBase64String(data);
        return Encoding.UTF8.GetBytes(tmpBase64);
    }
    public static string ConvertToBase64String(byte[] data)
    {
        return System.Convert.ToBase64String(data);
    }

    public static byte[] ConvertToBase64(string str)
    {
        // The string is encoded to UTF-8 before Base64, so ParseFromBase64 returns those UTF-8
        // bytes, not the string.
        string tmpBase64 = System.Convert.ToBase64String(Encoding.UTF8.GetBytes(str));
        return Encoding.UTF8.GetBytes(tmpBase64);
    }
    public static string ConvertToBase64String(string str)
    {
        return System.Convert.ToBase64String(Encoding.UTF8.GetBytes(str));
    }
    /// <summary>
    /// 从BASE64恢复原样
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static byte[] ParseFromBase64(byte[] data, int index, int len)
    {
        // Undoes ConvertToBase64 by reading len bytes from index as text and decoding them; input
        // that is not valid Base64 makes FromBase64String throw a FormatException.
        string str = Encoding.UTF8.GetString(data, index, len);
        byte[] result = System.Convert.FromBase64String(str);
        return result;
    }

    /// <summary>
    ///  unint16，从右至左排索引
    /// </summary>
    /// <param name="destInt"></param>
    /// <param name="startIndex"></param>
    /// <param name="length"></param>
    /// <returns></returns>
    public static ushort BitFromUInt16(ushort destInt, int startIndex, int length)
    {
        // A field running past bit 15 returns 0, which is also what an all-zero field returns.
        if(startIndex + length > 16)
        {
            return 0;
        }
        ushort moveBitCount = System.Convert.ToUInt16(16 - (startIndex + length));
        // The left shift moves the field's top bit to bit 15, and the mask then drops everything
        // above it.
        int resultInt = destInt << moveBitCount;
        resultInt = resultInt & 65535;
        // Since + binds tighter than >>, the shift is by moveBitCount + startIndex, leaving only
        // the field. Example: destInt 0xABCD, startIndex 4, length 4 gives moveBitCount 8, 0xCD00
        // after masking, then a shift of 12 yields 0xC.
        ushort resultShort = System.Convert.ToUInt16(resultInt >> moveBitCount + startIndex);
        return resultShort;
    }

}
