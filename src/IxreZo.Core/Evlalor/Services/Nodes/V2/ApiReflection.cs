/*
 * Builds the protobuf file descriptor for the nodes v2 API once and exposes it through Descriptor.
 * The static constructor decodes embedded descriptor bytes and links them to the Node, App and
 * Zone descriptors from Evlalor.Types. It then maps the GetNodes and GetVipZones messages, and
 * their nested Request and Response types, onto their C# classes and parsers.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Evlalor.Services.Nodes.V2 {

  /// <summary>Holder for reflection information generated from evlalor/services/nodes/v2/api.proto</summary>
  public static class ApiReflection {

    #region Descriptor
    /// <summary>File descriptor for evlalor/services/nodes/v2/api.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // Reading this makes the runtime finish the static constructor first, so callers see the
      // fully built descriptor.
      get { return descriptor; }
    }
    /// <summary>
    /// Written only by the static constructor and never reassigned.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The runtime runs this once, thread-safely, before the first access to any member of the
    /// class.
    /// </summary>
    static ApiReflection() {
      // The concatenated base64 text is the serialized descriptor. A malformed string makes
      // FromBase64String throw, which surfaces as a TypeInitializationException on this and every
      // later access to the class.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CiJhb3h2cG4vc2VydmljZXMvbm9kZXMvdjIvYXBpLnByb3RvEhhhb3h2cG4u",
            "c2VydmljZXMubm9kZXMudjIaF2FveHZwbi90eXBlcy9ub2RlLnByb3RvGhZh",
            "b3h2cG4vdHlwZXMvYXBwLnByb3RvGhdhb3h2cG4vdHlwZXMvem9uZS5wcm90",
            "byL6AgoIR2V0Tm9kZXMa+wEKB1JlcXVlc3QSEwoLc25hcHNob3RfaWQYASAB",
            "KAkSMgoMdmVyc2lvbl9pbmZvGAIgASgLMhwuYW94dnBuLnR5cGVzLkFwcFZl",
            "cnNpb25JbmZvEiQKBG1ldGEYAyABKAsyFi5hb3h2cG4udHlwZXMuTWV0YUlu",
            "Zm8SKwoKcHJvdG9fdHlwZRgEIAEoDjIXLmFveHZwbi50eXBlcy5Qcm90b1R5",
            "cGUSKwoMY2hhbm5lbF9jb2RlGAUgASgOMhUuYW94dnBuLnR5cGVzLkNoYW5u",
            "ZWwSJwoIdnBuX21vZGUYBiABKA4yFS5hb3h2cG4udHlwZXMuVnBuTW9kZRpw",
            "CghSZXNwb25zZRITCgtzbmFwc2hvdF9pZBgBIAEoCRIiCgVub2RlcxgCIAEo",
            "CzITLmFveHZwbi50eXBlcy5Ob2RlcxITCgtzdGF0dXNfY29kZRgDIAEoBRIW",
            "Cg5zdGF0dXNfbWVzc2FnZRgEIAEoCSK/AQoLR2V0VmlwWm9uZXMagAEKB1Jl",
            "cXVlc3QSKwoMY2hhbm5lbF9jb2RlGAEgASgOMhUuYW94dnBuLnR5cGVzLkNo",
            "YW5uZWwSNwoMdmVyc2lvbl9pbmZvGAIgASgLMhwuYW94dnBuLnR5cGVzLkFw",
            "cFZlcnNpb25JbmZvSACIAQFCDwoNX3ZlcnNpb25faW5mbxotCghSZXNwb25z",
            "ZRIhCgV6b25lcxgBIAMoCzISLmFveHZwbi50eXBlcy5ab25lMtwBCgNBcGkS",
            "ZQoIR2V0Tm9kZXMSKi5hb3h2cG4uc2VydmljZXMubm9kZXMudjIuR2V0Tm9k",
            "ZXMuUmVxdWVzdBorLmFveHZwbi5zZXJ2aWNlcy5ub2Rlcy52Mi5HZXROb2Rl",
            "cy5SZXNwb25zZSIAEm4KC0dldFZpcFpvbmVzEi0uYW94dnBuLnNlcnZpY2Vz",
            "Lm5vZGVzLnYyLkdldFZpcFpvbmVzLlJlcXVlc3QaLi5hb3h2cG4uc2Vydmlj",
            "ZXMubm9kZXMudjIuR2V0VmlwWm9uZXMuUmVzcG9uc2UiAEJUWlJnaXRsYWIu",
            "Y29tL2FveHZwbi9jb21tb24vcHJvdG9zLmdpdC9nZW5lcmF0ZWQtZ28vYW94",
            "dnBuL3NlcnZpY2VzL25vZGVzL3YyO25vZGVzX3YyYgZwcm90bzM="));
      // The three dependency descriptors are read first, which runs their own static initializers.
      // The outer GetNodes and GetVipZones entries have null field names because they only nest
      // Request and Response. Each property-name array must follow the field order in the
      // descriptor bytes. GetVipZones.Request also lists VersionInfo as a one-field oneof, the
      // form protobuf uses to track presence of an optional proto3 field.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Evlalor.Types.NodeReflection.Descriptor, global::Evlalor.Types.AppReflection.Descriptor, global::Evlalor.Types.ZoneReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.Nodes.V2.GetNodes), global::Evlalor.Services.Nodes.V2.GetNodes.Parser, null, null, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.Nodes.V2.GetNodes.Types.Request), global::Evlalor.Services.Nodes.V2.GetNodes.Types.Request.Parser, new[]{ "SnapshotId", "VersionInfo", "Meta", "ProtoType", "ChannelCode", "VpnMode" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.Nodes.V2.GetNodes.Types.Response), global::Evlalor.Services.Nodes.V2.GetNodes.Types.Response.Parser, new[]{ "SnapshotId", "Nodes", "StatusCode", "StatusMessage" }, null, null, null, null)}),
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.Nodes.V2.GetVipZones), global::Evlalor.Services.Nodes.V2.GetVipZones.Parser, null, null, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.Nodes.V2.GetVipZones.Types.Request), global::Evlalor.Services.Nodes.V2.GetVipZones.Types.Request.Parser, new[]{ "ChannelCode", "VersionInfo" }, new[]{ "VersionInfo" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.Nodes.V2.GetVipZones.Types.Response), global::Evlalor.Services.Nodes.V2.GetVipZones.Types.Response.Parser, new[]{ "Zones" }, null, null, null, null)})
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
