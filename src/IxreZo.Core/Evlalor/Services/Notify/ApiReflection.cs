/*
 * Builds the Protocol Buffers file descriptor for the notify service API once per process and
 * exposes it through a static property. The static constructor decodes an embedded serialized
 * descriptor and links it to the common and notify type descriptors it depends on. It then
 * registers the CLR types for GetNotify and its nested Request and Response messages with their
 * parsers. Any read of Descriptor runs the static constructor first, so the field is set before it
 * is read.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Evlalor.Services.Notify {

  /// <summary>Holder for reflection information generated from evlalor/services/notify/api.proto</summary>
  public static class ApiReflection {

    #region Descriptor
    /// <summary>File descriptor for evlalor/services/notify/api.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // The runtime runs the static constructor before this getter's first use, so it never
      // returns the field unset.
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned only in the static constructor and never changed afterwards.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    static ApiReflection() {
      // The concatenated pieces form one base64 string, so splitting it across lines leaves the
      // decoded bytes unchanged.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CiBhb3h2cG4vc2VydmljZXMvbm90aWZ5L2FwaS5wcm90bxIWYW94dnBuLnNl",
            "cnZpY2VzLm5vdGlmeRoZYW94dnBuL3R5cGVzL2NvbW1vbi5wcm90bxoZYW94",
            "dnBuL3R5cGVzL25vdGlmeS5wcm90byLPAQoJR2V0Tm90aWZ5Go8BCgdSZXF1",
            "ZXN0Eg0KBXRva2VuGAEgASgJEhEKCWRldmljZV9pZBgCIAEoCRItCgthcHBf",
            "Y2hhbm5lbBgDIAEoDjIYLmFveHZwbi50eXBlcy5BcHBDaGFubmVsEhAKCGxh",
            "bmd1YWdlGAQgASgJEg8KB3ZlcnNpb24YBSABKAkSEAoIYXBwX25hbWUYBiAB",
            "KAkaMAoIUmVzcG9uc2USJAoGbm90aWZ5GAEgAygLMhQuYW94dnBuLnR5cGVz",
            "Lk5vdGlmeTJrCgNBcGkSZAoJR2V0Tm90aWZ5EikuYW94dnBuLnNlcnZpY2Vz",
            "Lm5vdGlmeS5HZXROb3RpZnkuUmVxdWVzdBoqLmFveHZwbi5zZXJ2aWNlcy5u",
            "b3RpZnkuR2V0Tm90aWZ5LlJlc3BvbnNlIgBCUFpOZ2l0bGFiLmNvbS9hb3h2",
            "cG4vY29tbW9uL3Byb3Rvcy5naXQvZ2VuZXJhdGVkLWdvL2FveHZwbi9zZXJ2",
            "aWNlcy9ub3RpZnk7bm90aWZ5YgZwcm90bzM="));
      // The property-name arrays must follow the message field order so that reflection maps each
      // field to its CLR property: six for Request and one for Response. The nesting of type infos
      // mirrors Request and Response being declared inside GetNotify.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Evlalor.Types.CommonReflection.Descriptor, global::Evlalor.Types.NotifyReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.Notify.GetNotify), global::Evlalor.Services.Notify.GetNotify.Parser, null, null, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.Notify.GetNotify.Types.Request), global::Evlalor.Services.Notify.GetNotify.Types.Request.Parser, new[]{ "Token", "DeviceId", "AppChannel", "Language", "Version", "AppName" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.Notify.GetNotify.Types.Response), global::Evlalor.Services.Notify.GetNotify.Types.Response.Parser, new[]{ "Notify" }, null, null, null, null)})
          }));
    }
    #endregion
  }
}

#endregion Designer generated code
