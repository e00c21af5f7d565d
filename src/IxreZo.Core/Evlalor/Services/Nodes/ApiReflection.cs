/*
 * Builds, once per process, the protobuf reflection descriptor for a proto file from a serialized
 * descriptor embedded as Base64 text. The static constructor decodes the bytes, then links them
 * against the descriptors of four files it depends on, so those must be loadable first. The result
 * is exposed through a read-only property. No message in the file is bound to a generated CLR
 * class here, because every entry in the type-info table is null.
 */
#pragma warning disable 0414, 1591, 8981
#region Designer generated code

using grpc = global::Grpc.Core;
using pbr = global::Google.Protobuf.Reflection;

namespace Evlalor.Services.Nodes {
  /// <summary>
  /// 节点服务相关接口定义
  /// </summary>
  public static class ApiReflection
  {
    #region Descriptor
    /// <summary>
    /// Set exactly once, by the static constructor. The runtime runs that constructor before the
    /// first access to any static member, so readers never see null.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Returns the same cached instance on every call; nothing rebuilds or replaces it.
    /// </summary>
    public static pbr::FileDescriptor Descriptor => descriptor;

    static ApiReflection()
    {
      // The concatenated chunks must form valid Base64. A malformed chunk makes FromBase64String
      // throw FormatException, which, thrown inside a static constructor, surfaces as
      // TypeInitializationException and leaves the type unusable for the rest of the process.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "Ch9hb3h2cG4vc2VydmljZXMvbm9kZXMvYXBpLnByb3RvEhVhb3h2cG4uc2Vy",
            "dmljZXMubm9kZXMaF2FveHZwbi90eXBlcy9ub2RlLnByb3RvGhtnb29nbGUv",
            "cHJvdG9idWYvZW1wdHkucHJvdG8aF2FveHZwbi90eXBlcy96b25lLnByb3Rv",
            "GhZhb3h2cG4vdHlwZXMvYXBwLnByb3RvIo8BCg1HZXRJcExvY2F0aW9uGmIK",
            "B1JlcXVlc3QSMQoLYXBwX3ZlcnNpb24YASABKAsyHC5hb3h2cG4udHlwZXMu",
            "QXBwVmVyc2lvbkluZm8SJAoEbWV0YRgCIAEoCzIWLmFveHZwbi50eXBlcy5N",
            "ZXRhSW5mbxoaCghSZXNwb25zZRIOCgZyZWdpb24YASABKAwilwEKEUdldE5v",
            "ZGVTbmFwc2hvdElkGoEBCgdSZXF1ZXN0EgsKA2NpZBgBIAEoCRIQCghub19j",
            "YWNoZRgCIAEoCBIxCgthcHBfdmVyc2lvbhgDIAEoCzIcLmFveHZwbi50eXBl",
            "cy5BcHBWZXJzaW9uSW5mbxIkCgRtZXRhGAQgASgLMhYuYW94dnBuLnR5cGVz",
            "Lk1ldGFJbmZvInUKDk5vZGVTbmFwc2hvdElkEgoKAmlkGAEgASgJEjEKC2Fw",
            "cF92ZXJzaW9uGAIgASgLMhwuYW94dnBuLnR5cGVzLkFwcFZlcnNpb25JbmZv",
            "EiQKBG1ldGEYAyABKAsyFi5hb3h2cG4udHlwZXMuTWV0YUluZm8iggEKB0dl",
            "dE1ldGEadwoHUmVxdWVzdBITCgtzbmFwc2hvdF9pZBgBIAEoCRIxCgthcHBf",
            "dmVyc2lvbhgCIAEoCzIcLmFveHZwbi50eXBlcy5BcHBWZXJzaW9uSW5mbxIk",
            "CgRtZXRhGAMgASgLMhYuYW94dnBuLnR5cGVzLk1ldGFJbmZvIlcKC0dldFZp",
            "cFpvbmVzGhkKB1JlcXVlc3QSDgoGcmVnaW9uGAEgASgJGi0KCFJlc3BvbnNl",
            "EiEKBXpvbmVzGAEgAygLMhIuYW94dnBuLnR5cGVzLlpvbmUyugQKA0FwaRJu",
            "ChFHZXROb2RlU25hcHNob3RJZBIwLmFveHZwbi5zZXJ2aWNlcy5ub2Rlcy5H",
            "ZXROb2RlU25hcHNob3RJZC5SZXF1ZXN0GiUuYW94dnBuLnNlcnZpY2VzLm5v",
            "ZGVzLk5vZGVTbmFwc2hvdElkIgASTwoPR2V0Tm9kZVNuYXBzaG90EiUuYW94",
            "dnBuLnNlcnZpY2VzLm5vZGVzLk5vZGVTbmFwc2hvdElkGhMuYW94dnBuLnR5",
            "cGVzLk5vZGVzIgASYgoFR2V0SWQSMC5hb3h2cG4uc2VydmljZXMubm9kZXMu",
            "R2V0Tm9kZVNuYXBzaG90SWQuUmVxdWVzdBolLmFveHZwbi5zZXJ2aWNlcy5u",
            "b2Rlcy5Ob2RlU25hcHNob3RJZCIAEkgKB0dldE1ldGESJi5hb3h2cG4uc2Vy",
            "dmljZXMubm9kZXMuR2V0TWV0YS5SZXF1ZXN0GhMuYW94dnBuLnR5cGVzLk5v",
            "ZGVzIgASVAoLR2V0VmlwWm9uZXMSFi5nb29nbGUucHJvdG9idWYuRW1wdHka",
            "Ky5hb3h2cG4uc2VydmljZXMubm9kZXMuR2V0VmlwWm9uZXMuUmVzcG9uc2Ui",
            "ABJuCg1HZXRJcExvY2F0aW9uEiwuYW94dnBuLnNlcnZpY2VzLm5vZGVzLkdl",
            "dElwTG9jYXRpb24uUmVxdWVzdBotLmFveHZwbi5zZXJ2aWNlcy5ub2Rlcy5H",
            "ZXRJcExvY2F0aW9uLlJlc3BvbnNlIgBCTlpMZ2l0bGFiLmNvbS9hb3h2cG4v",
            "Y29tbW9uL3Byb3Rvcy5naXQvZ2VuZXJhdGVkLWdvL2FveHZwbi9zZXJ2aWNl",
            "cy9ub2Rlcztub2Rlc2IGcHJvdG8z"));
      // FromGeneratedCode parses the bytes and resolves type references against the dependency
      // array, which must correspond to the imports recorded in the serialized data or building
      // fails. Reading each dependency's Descriptor first triggers that class's own static
      // initialization. The outer type info carries no enum or extension info, and its five null
      // children bind no generated CLR type or parser.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Evlalor.Types.NodeReflection.Descriptor, global::Google.Protobuf.WellKnownTypes.EmptyReflection.Descriptor, global::Evlalor.Types.ZoneReflection.Descriptor, global::Evlalor.Types.AppReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            null,
            null,
            null,
            null,
            null
          }));
    }
    #endregion
  }
}
#endregion
