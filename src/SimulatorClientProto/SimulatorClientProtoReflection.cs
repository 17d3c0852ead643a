/*
 * Builds the Protobuf reflection descriptor for the SimulatorClientProto schema once per process
 * and exposes it through a static property. The static constructor decodes an embedded Base64
 * string into serialized descriptor bytes. It then passes them to the Protobuf library with the
 * CLR enum and message types, their parsers and their property names, so each descriptor entry is
 * linked to a generated class. The first access to Descriptor runs the constructor before the
 * value is returned.
 */
using pbr = global::Google.Protobuf.Reflection;

namespace SimulatorClientProto {
  /// <summary>
  /// Holds only static reflection state and cannot be instantiated.
  /// </summary>
  public static class SimulatorClientProtoReflection {
    #region Descriptor
    /// <summary>
    /// Returns the cached descriptor without further work; the CLR finishes the static constructor
    /// before this getter can run.
    /// </summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned only by the static constructor, so after a successful initialization it never
    /// changes.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The CLR runs this once per type, thread-safely, before first use. If any step throws, such
    /// as malformed Base64 or a type list that disagrees with the bytes, every later access to the
    /// class raises TypeInitializationException for the rest of the process.
    /// </summary>
    static SimulatorClientProtoReflection() {
      // string.Concat joins the pieces with nothing between them, so the split only affects
      // layout. The decoded bytes are the serialized file descriptor that FromGeneratedCode
      // expects. Changing any piece changes the schema, and the type list below must then still
      // match it.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChpTaW11bGF0b3JDbGllbnRQcm90by5wcm90bxIUU2ltdWxhdG9yQ2xpZW50",
            "UHJvdG8iKgoHVmVjdG9yMxIJCgF4GAEgASgCEgkKAXkYAiABKAISCQoBehgD",
            "IAEoAiI4CgpRdWF0ZXJuaW9uEgkKAXcYASABKAISCQoBeBgCIAEoAhIJCgF5",
            "GAMgASgCEgkKAXoYBCABKAIiNwoHVmVjdG9yNBIJCgF4GAEgASgCEgkKAXkY",
            "AiABKAISCQoBehgDIAEoAhILCgNtYWcYBCABKAIibQoNTmV0d29ya09iamVj",
            "dBIOCgZ1c2VySWQYASABKAUSEQoJbmV0V29ya0lkGAIgASgFEhIKCm9iamVj",
            "dFR5cGUYAyABKAUSEAoIcGFyZW50SWQYBCABKAUSEwoLanNvbkNvbnRlbnQY",
            "BSABKAkiKQoXTm90aWZ5TmV0T2JqZWN0c1Bvb2xSZXESDgoGdXNlcklkGAEg",
            "ASgFIlYKF05vdGlmeU5ldE9iamVjdHNQb29sQWNrEjsKDm5ldHdvcmtPYmpl",
            "Y3RzGAEgAygLMiMuU2ltdWxhdG9yQ2xpZW50UHJvdG8uTmV0d29ya09iamVj",
            "dCKtAQoQSW5zdGFudGlhdGlvblJlcRIOCgZ1c2VySWQYASABKAUSEgoKb2Jq",
            "ZWN0VHlwZRgCIAEoBRIQCghwYXJlbnRJZBgDIAEoBRIvCghwb3NpdGlvbhgE",
            "IAEoCzIdLlNpbXVsYXRvckNsaWVudFByb3RvLlZlY3RvcjMSMgoIcm90YXRp",
            "b24YBSABKAsyIC5TaW11bGF0b3JDbGllbnRQcm90by5RdWF0ZXJuaW9uIsAB",
            "ChBJbnN0YW50aWF0aW9uQWNrEg4KBnVzZXJJZBgBIAEoBRIRCgluZXRXb3Jr",
            "SWQYAiABKAUSEgoKb2JqZWN0VHlwZRgDIAEoBRIQCghwYXJlbnRJZBgEIAEo",
            "BRIvCghwb3NpdGlvbhgFIAEoCzIdLlNpbXVsYXRvckNsaWVudFByb3RvLlZl",
            "Y3RvcjMSMgoIcm90YXRpb24YBiABKAsyIC5TaW11bGF0b3JDbGllbnRQcm90",
            "by5RdWF0ZXJuaW9uIi8KCkRlc3Ryb3lSZXESDgoGdXNlcklkGAEgASgFEhEK",
            "CW5ldFdvcmtJZBgCIAEoBSIvCgpEZXN0cm95QWNrEg4KBnVzZXJJZBgBIAEo",
            "BRIRCgluZXRXb3JrSWQYAiABKAUiVgoJU3luY1Byb3RvEg4KBnVzZXJJZBgB",
            "IAEoBRIRCgluZXRXb3JrSWQYAiABKAUSEQoJcm91dGVUeXBlGAMgASgFEhMK",
            "C2pzb25Db250ZW50GAQgASgJIiMKEVNpbXVsYXRvckxvZ2luUmVxEg4KBnVz",
            "ZXJJZBgBIAEoBSIjChFTaW11bGF0b3JMb2dpbkFjaxIOCgZyZXN1bHQYASAB",
            "KAUiUgoMU2ltdWxhdG9yUnBjEg4KBnVzZXJJZBgBIAEoBRIRCgluZXRXb3Jr",
            "SWQYAiABKAUSEAoIZnVuY05hbWUYAyABKAkSDQoFcGFyYXMYBCABKAwiQgoO",
            "U2VyaWFsaXplUHJvdG8SDgoGdXNlcklkGAEgASgFEhEKCW5ldFdvcmtJZBgC",
            "IAEoBRINCgVwYXJhcxgDIAEoDCI8ChdNYXN0ZXJDbGllbnRWYWxpZGF0ZUFj",
            "axIOCgZ1c2VySWQYASABKAUSEQoJbmV0V29ya0lkGAIgASgFIj0KC1JlbW90",
            "ZUV2ZW50Eg8KB2V2ZW50SWQYASABKAUSDgoGdXNlcklkGAIgASgFEg0KBXBh",
            "cmFzGAMgASgMKkQKCkJ1bGxldFR5cGUSCAoETk9ORRAAEgoKBkJVTExFVBAB",
            "EgkKBVNNQUxMEAESCAoER09MRhACEgcKA0JJRxACGgIQAUIXqgIUU2ltdWxh",
            "dG9yQ2xpZW50UHJvdG9iBnByb3RvMw=="));
      // The empty FileDescriptor array means the schema imports no other proto files. The first
      // type array lists the single top-level enum, BulletType. The second lists seventeen
      // messages, which the library pairs with the descriptor's message entries by position, so
      // their order must follow the declaration order in the bytes. Each property-name array is
      // likewise paired with that message's fields in order; for example, NetworkObject's five
      // names map to its five fields. The three nulls per message mean it has no oneofs, nested
      // enums or nested messages.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::SimulatorClientProto.BulletType), }, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::SimulatorClientProto.Vector3), global::SimulatorClientProto.Vector3.Parser, new[]{ "X", "Y", "Z" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::SimulatorClientProto.Quaternion), global::SimulatorClientProto.Quaternion.Parser, new[]{ "W", "X", "Y", "Z" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::SimulatorClientProto.Vector4), global::SimulatorClientProto.Vector4.Parser, new[]{ "X", "Y", "Z", "Mag" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::SimulatorClientProto.NetworkObject), global::SimulatorClientProto.NetworkObject.Parser, new[]{ "UserId", "NetWorkId", "ObjectType", "ParentId", "JsonContent" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::SimulatorClientProto.NotifyNetObjectsPoolReq), global::SimulatorClientProto.NotifyNetObjectsPoolReq.Parser, new[]{ "UserId" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::SimulatorClientProto.NotifyNetObjectsPoolAck), global::SimulatorClientProto.NotifyNetObjectsPoolAck.Parser, new[]{ "NetworkObjects" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::SimulatorClientProto.InstantiationReq), global::SimulatorClientProto.InstantiationReq.Parser, new[]{ "UserId", "ObjectType", "ParentId", "Position", "Rotation" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::SimulatorClientProto.InstantiationAck), global::SimulatorClientProto.InstantiationAck.Parser, new[]{ "UserId", "NetWorkId", "ObjectType", "ParentId", "Position", "Rotation" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::SimulatorClientProto.DestroyReq), global::SimulatorClientProto.DestroyReq.Parser, new[]{ "UserId", "NetWorkId" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::SimulatorClientProto.DestroyAck), global::SimulatorClientProto.DestroyAck.Parser, new[]{ "UserId", "NetWorkId" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::SimulatorClientProto.SyncProto), global::SimulatorClientProto.SyncProto.Parser, new[]{ "UserId", "NetWorkId", "RouteType", "JsonContent" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::SimulatorClientProto.SimulatorLoginReq), global::SimulatorClientProto.SimulatorLoginReq.Parser, new[]{ "UserId" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::SimulatorClientProto.SimulatorLoginAck), global::SimulatorClientProto.SimulatorLoginAck.Parser, new[]{ "Result" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::SimulatorClientProto.SimulatorRpc), global::SimulatorClientProto.SimulatorRpc.Parser, new[]{ "UserId", "NetWorkId", "FuncName", "Paras" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::SimulatorClientProto.SerializeProto), global::SimulatorClientProto.SerializeProto.Parser, new[]{ "UserId", "NetWorkId", "Paras" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::SimulatorClientProto.MasterClientValidateAck), global::SimulatorClientProto.MasterClientValidateAck.Parser, new[]{ "UserId", "NetWorkId" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::SimulatorClientProto.RemoteEvent), global::SimulatorClientProto.RemoteEvent.Parser, new[]{ "EventId", "UserId", "Paras" }, null, null, null)
          }));
    }
    #endregion

  }
}
