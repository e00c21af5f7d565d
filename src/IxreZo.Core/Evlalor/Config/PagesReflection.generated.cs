/*
 * Holds the protobuf file descriptor for pages.proto, built once from an embedded base64-encoded
 * serialized descriptor when the class is first used, and exposes it for reflection over the
 * described messages.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Evlalor.Config {

  /// <summary>Holder for reflection information generated from pages.proto</summary>
  public static class PagesReflection {

    #region Descriptor
    /// <summary>File descriptor for pages.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // Reads the field filled by the static constructor, so it is already set by the time any
      // caller gets here.
      get { return descriptor; }
    }
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Runs once, before the first access to any member.
    /// </summary>
    static PagesReflection() {
      // A malformed string here would make the class unusable, surfacing as a
      // TypeInitializationException.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "Chlhb3h2cG4vY29uZmlnL3BhZ2VzLnByb3RvEg1hb3h2cG4uY29uZmlnIrsB",
            "CgVQYWdlcxInCgRob21lGAEgASgLMhkuYW94dnBuLmNvbmZpZy5QYWdlcy5I",
            "b21lEisKBmhpZGRlbhgCIAEoCzIbLmFveHZwbi5jb25maWcuUGFnZXMuSGlk",
            "ZGVuGkEKBEhvbWUSDwoHZG9tYWlucxgBIAMoDBIVCg1kb3dubG9hZF9wYXRo",
            "GAIgASgJEhEKCWhlbHBfcGF0aBgDIAEoCRoZCgZIaWRkZW4SDwoHZG9tYWlu",
            "cxgBIAMoDEJAWj5naXRsYWIuY29tL2FveHZwbi9jb21tb24vcHJvdG9zLmdp",
            "dC9nZW5lcmF0ZWQtZ28vYW94dnBuL2NvbmZpZ2IGcHJvdG8z"));
      // The empty array declares no dependency descriptors.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            null
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
