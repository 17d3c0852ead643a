using System;
using System.Runtime.InteropServices;

/// <summary>
/// Turns the marshalled wire messages (structs and classes with a sequential layout) into bytes and
/// back, in the same way as Utility.
/// </summary>
public static class ProtoManager
{
    public static byte[] StructToBytes(object structObj)
    {
        return Utility.StructToBytes(structObj);
    }

    public static object BytesToStruct(byte[] bytes, int startIndex, Type type)
    {
        if (bytes == null || type == null)
        {
            return null;
        }
        return Utility.BytesToStruct(bytes, startIndex, type);
    }

    public static int GetV3HeaderLen()
    {
        return Marshal.SizeOf(typeof(ProtoV3Header));
    }
}
