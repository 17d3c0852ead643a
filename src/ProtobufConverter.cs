using System;
using System.Reflection;
using Google.Protobuf;
using UnityEngine;

/// <summary>
/// Reads the simulator server's frames: a 2-byte length, a 2-byte proto id (both little-endian),
/// then the protobuf message.
/// </summary>
public static class ProtobufConverter
{
    public static int GetProtoIdFromBytesPackWithLen(byte[] pkg)
    {
        return pkg[2] | (pkg[3] << 8);
    }

    /// <summary>
    /// Parses body through the static Parser of the message type t. Returns null, without
    /// throwing, when t is no protobuf message or body does not parse.
    /// </summary>
    public static object Deserialize(byte[] body, Type t)
    {
        try
        {
            PropertyInfo parser = t.GetProperty("Parser", BindingFlags.Public | BindingFlags.Static);
            MessageParser messageParser = parser == null ? null : parser.GetValue(null) as MessageParser;
            if (messageParser == null)
            {
                Debug.LogError("Not a protobuf message: " + t);
                return null;
            }
            return messageParser.ParseFrom(body);
        }
        catch (Exception e)
        {
            Debug.LogError("Deserialize " + t + " failed: " + e.Message);
            return null;
        }
    }
}
