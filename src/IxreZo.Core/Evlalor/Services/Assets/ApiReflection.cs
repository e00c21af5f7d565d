/*
 * Builds the protobuf file descriptor for the assets API once per process and exposes it through a
 * static property. The static constructor joins the base64 pieces and decodes them into bytes. It
 * then passes those bytes to FileDescriptor.FromGeneratedCode, together with the descriptors of
 * two imported files and a positional table that binds CLR enums and message classes to the
 * described types. The imported descriptors are read as arguments, so their own static
 * constructors run before parsing begins. Only the two enums and the GetApiServers and GetConfigs
 * messages, with their nested Request and Response classes, are bound; every other message slot is
 * null.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Evlalor.Services.Assets {

  /// <summary>Holder for reflection information generated from Evlalor/Services/Assets/api.proto</summary>
  public static partial class ApiReflection {

    #region Descriptor
    /// <summary>File descriptor for Evlalor/Services/Assets/api.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // Reading this property first runs the static constructor, so the field is set by the time
      // it returns. If construction threw, each later access raises TypeInitializationException
      // rather than returning null.
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned only in the static constructor and not written again, so every caller of Descriptor
    /// shares the same instance.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The runtime runs this at most once, before the first access to any static member of the
    /// class. It holds other threads until it finishes, so the descriptor is built a single time
    /// even when several threads touch Descriptor at once.
    /// </summary>
    static ApiReflection() {
      // The pieces are concatenated in the order written before decoding, so splitting them at
      // other points is harmless but reordering them changes the bytes. A character outside the
      // base64 alphabet or wrong padding makes FromBase64String throw FormatException, which then
      // surfaces as a type initialization failure on Descriptor.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CiBhb3h2cG4vc2VydmljZXMvYXNzZXRzL2FwaS5wcm90bxIWYW94dnBuLnNl",
            "cnZpY2VzLmFzc2V0cxoZYW94dnBuL3R5cGVzL2Fzc2V0cy5wcm90bxoZYW94",
            "dnBuL3R5cGVzL2NvbW1vbi5wcm90byJVCgVTaXRlcxITCgtkb21haW5fbmFt",
            "ZRgBIAEoCRI3Cgtkb21haW5fdHlwZRgCIAEoDjIiLmFveHZwbi5zZXJ2aWNl",
            "cy5hc3NldHMuRG9tYWluVHlwZSJHCgRDaXR5EgoKAmlkGAEgASgJEg8KB25h",
            "bWVfZW4YAiABKAkSEAoIbmFtZV96aHMYAyABKAkSEAoIbmFtZV96aHQYBCAB",
            "KAkidQoEWm9uZRIKCgJpZBgBIAEoCRIPCgduYW1lX2VuGAIgASgJEhAKCG5h",
            "bWVfemhzGAMgASgJEhAKCG5hbWVfemh0GAQgASgJEiwKBmNpdGllcxgFIAMo",
            "CzIcLmFveHZwbi5zZXJ2aWNlcy5hc3NldHMuQ2l0eSJGCgNUYWcSCgoCaWQY",
            "ASABKAkSDwoHbmFtZV9lbhgCIAEoCRIQCghuYW1lX3pocxgDIAEoCRIQCghu",
            "YW1lX3podBgEIAEoCSJaChNHZXRXaGl0ZWxpc3REb21haW5zGgkKB1JlcXVl",
            "c3QaOAoIUmVzcG9uc2USLAoFc2l0ZXMYASADKAsyHS5hb3h2cG4uc2Vydmlj",
            "ZXMuYXNzZXRzLlNpdGVzIjkKD0dldFdoaXRlbGlzdElwcxoJCgdSZXF1ZXN0",
            "GhsKCFJlc3BvbnNlEg8KB2lwX2NpZHIYASADKAkigQEKDUdldEFwaVNlcnZl",
            "cnMaTwoHUmVxdWVzdBIzCgRtb2RlGAEgASgOMiUuYW94dnBuLnNlcnZpY2Vz",
            "LmFzc2V0cy5BcGlTZXJ2ZXJNb2RlEg8KB2FwcG5hbWUYAiABKAkaHwoIUmVz",
            "cG9uc2USEwoLYXBpX3NlcnZlcnMYASADKAkiNwoNR2V0RG5zRG9tYWlucxoJ",
            "CgdSZXF1ZXN0GhsKCFJlc3BvbnNlEg8KB2RvbWFpbnMYASADKAkiSwoHR2V0",
            "VGFncxoJCgdSZXF1ZXN0GjUKCFJlc3BvbnNlEikKBHRhZ3MYASADKAsyGy5h",
            "b3h2cG4uc2VydmljZXMuYXNzZXRzLlRhZyJOCghHZXRab25lcxoJCgdSZXF1",
            "ZXN0GjcKCFJlc3BvbnNlEisKBXpvbmVzGAEgAygLMhwuYW94dnBuLnNlcnZp",
            "Y2VzLmFzc2V0cy5ab25lIrkBCglHZXRBbGxBZHMaTQoHUmVxdWVzdBIOCgZh",
            "cHBfaWQYASABKAMSEgoFdG9rZW4YAiABKAlIAIgBARIUCgxsYXN0X3VwZGF0",
            "ZWQYAyABKANCCAoGX3Rva2VuGl0KCFJlc3BvbnNlEicKB2FkX2xpc3QYASAD",
            "KAsyFi5hb3h2cG4udHlwZXMuQWRDb25maWcSFAoMbGFzdF91cGRhdGVkGAIg",
            "ASgDEhIKCnVwX3RvX2RhdGUYAyABKAgiZAoTRG93bmxvYWRBZHNSZXNvdXJj",
            "ZRoeCgdSZXF1ZXN0EhMKC3Jlc291cmNlX2lkGAEgASgJGi0KCFJlc3BvbnNl",
            "EhMKC3Jlc291cmNlX2lkGAEgASgJEgwKBGRhdGEYAiABKAwiTgoOUmVwb3J0",
            "QWRFdmVudHMaMAoHUmVxdWVzdBIlCgZldmVudHMYASADKAsyFS5hb3h2cG4u",
            "dHlwZXMuQWRFdmVudBoKCghSZXNwb25zZSKeCAoKR2V0Q29uZmlncxoJCgdS",
            "ZXF1ZXN0GoQICghSZXNwb25zZRIeChFvc3NfYWNjZXNzX2tleV9pZBgBIAEo",
            "CUgAiAEBEiIKFW9zc19hY2Nlc3Nfa2V5X3NlY3JldBgCIAEoCUgBiAEBEhkK",
            "DG9zc19maWxlcGF0aBgDIAEoCUgCiAEBEhkKDG9zc19lbmRwb2ludBgEIAEo",
            "CUgDiAEBEhcKCm9zc19idWNrZXQYBSABKAlIBIgBARIXCgpvc3NfcmVnaW9u",
            "GAYgASgJSAWIAQESGgoNc3VwcG9ydF9lbWFpbBgHIAEoCUgGiAEBEh4KEXNh",
            "bGVzc21hcnRseV9saW5rGAggASgJSAeIAQESHQoQc2luZ2JveF9pbnRlcnZh",
            "bBgJIAEoCUgIiAEBEh4KEXNpbmdib3hfdG9sZXJhbmNlGAogASgDSAmIAQES",
            "IAoTc2luZ2JveF9waW5nX3VybF9jbhgLIAEoCUgKiAEBEiUKGHNpbmdib3hf",
            "cGluZ191cmxfb3ZlcnNlYRgMIAEoCUgLiAEBEh8KEnNpbmdib3hfZ2Vvc2l0",
            "ZV9jbhgNIAEoCUgMiAEBEh0KEHNpbmdib3hfZ2VvaXBfY24YDiABKAlIDYgB",
            "ARIdChBzaW5nYm94X3N0cmF0ZWd5GA8gASgJSA6IAQESIwoWc2luZ2JveF9j",
            "YWNoZV9jYXBhY2l0eRgQIAEoA0gPiAEBEhoKDXNpbmdib3hfc25pZmYYESAB",
            "KAhIEIgBARIYCgtzaW5nYm94X210dRgSIAEoA0gRiAEBEjAKI3Npbmdib3hf",
            "aW50ZXJydXB0X2V4aXN0X2Nvbm5lY3Rpb25zGBMgASgISBKIAQFCFAoSX29z",
            "c19hY2Nlc3Nfa2V5X2lkQhgKFl9vc3NfYWNjZXNzX2tleV9zZWNyZXRCDwoN",
            "X29zc19maWxlcGF0aEIPCg1fb3NzX2VuZHBvaW50Qg0KC19vc3NfYnVja2V0",
            "Qg0KC19vc3NfcmVnaW9uQhAKDl9zdXBwb3J0X2VtYWlsQhQKEl9zYWxlc3Nt",
            "YXJ0bHlfbGlua0ITChFfc2luZ2JveF9pbnRlcnZhbEIUChJfc2luZ2JveF90",
            "b2xlcmFuY2VCFgoUX3Npbmdib3hfcGluZ191cmxfY25CGwoZX3Npbmdib3hf",
            "cGluZ191cmxfb3ZlcnNlYUIVChNfc2luZ2JveF9nZW9zaXRlX2NuQhMKEV9z",
            "aW5nYm94X2dlb2lwX2NuQhMKEV9zaW5nYm94X3N0cmF0ZWd5QhkKF19zaW5n",
            "Ym94X2NhY2hlX2NhcGFjaXR5QhAKDl9zaW5nYm94X3NuaWZmQg4KDF9zaW5n",
            "Ym94X210dUImCiRfc2luZ2JveF9pbnRlcnJ1cHRfZXhpc3RfY29ubmVjdGlv",
            "bnMqdAoKRG9tYWluVHlwZRISCg5Eb21haW5UeXBlTm9uZRAAEhMKD0RvbWFp",
            "blR5cGVQbGFpbhABEhQKEERvbWFpblR5cGVEb21haW4QAhISCg5Eb21haW5U",
            "eXBlRnVsbBADEhMKD0RvbWFpblR5cGVSZWdleBAEKjoKDUFwaVNlcnZlck1v",
            "ZGUSFgoSTW9kZUNvbm5lY3Rpb25Pbmx5EAASEQoNTW9kZUZ1bGxSb3V0ZRAB",
            "MvIICgNBcGkSggEKE0dldFdoaXRlbGlzdERvbWFpbnMSMy5hb3h2cG4uc2Vy",
            "dmljZXMuYXNzZXRzLkdldFdoaXRlbGlzdERvbWFpbnMuUmVxdWVzdBo0LmFv",
            "eHZwbi5zZXJ2aWNlcy5hc3NldHMuR2V0V2hpdGVsaXN0RG9tYWlucy5SZXNw",
            "b25zZSIAEnYKD0dldFdoaXRlbGlzdElwcxIvLmFveHZwbi5zZXJ2aWNlcy5h",
            "c3NldHMuR2V0V2hpdGVsaXN0SXBzLlJlcXVlc3QaMC5hb3h2cG4uc2Vydmlj",
            "ZXMuYXNzZXRzLkdldFdoaXRlbGlzdElwcy5SZXNwb25zZSIAEnAKDUdldEFw",
            "aVNlcnZlcnMSLS5hb3h2cG4uc2VydmljZXMuYXNzZXRzLkdldEFwaVNlcnZl",
            "cnMuUmVxdWVzdBouLmFveHZwbi5zZXJ2aWNlcy5hc3NldHMuR2V0QXBpU2Vy",
            "dmVycy5SZXNwb25zZSIAEnAKDUdldERuc0RvbWFpbnMSLS5hb3h2cG4uc2Vy",
            "dmljZXMuYXNzZXRzLkdldERuc0RvbWFpbnMuUmVxdWVzdBouLmFveHZwbi5z",
            "ZXJ2aWNlcy5hc3NldHMuR2V0RG5zRG9tYWlucy5SZXNwb25zZSIAEl4KB0dl",
            "dFRhZ3MSJy5hb3h2cG4uc2VydmljZXMuYXNzZXRzLkdldFRhZ3MuUmVxdWVz",
            "dBooLmFveHZwbi5zZXJ2aWNlcy5hc3NldHMuR2V0VGFncy5SZXNwb25zZSIA",
            "EmEKCEdldFpvbmVzEiguYW94dnBuLnNlcnZpY2VzLmFzc2V0cy5HZXRab25l",
            "cy5SZXF1ZXN0GikuYW94dnBuLnNlcnZpY2VzLmFzc2V0cy5HZXRab25lcy5S",
            "ZXNwb25zZSIAEmQKCUdldEFsbEFkcxIpLmFveHZwbi5zZXJ2aWNlcy5hc3Nl",
            "dHMuR2V0QWxsQWRzLlJlcXVlc3QaKi5hb3h2cG4uc2VydmljZXMuYXNzZXRz",
            "LkdldEFsbEFkcy5SZXNwb25zZSIAEoIBChNEb3dubG9hZEFkc1Jlc291cmNl",
            "EjMuYW94dnBuLnNlcnZpY2VzLmFzc2V0cy5Eb3dubG9hZEFkc1Jlc291cmNl",
            "LlJlcXVlc3QaNC5hb3h2cG4uc2VydmljZXMuYXNzZXRzLkRvd25sb2FkQWRz",
            "UmVzb3VyY2UuUmVzcG9uc2UiABJzCg5SZXBvcnRBZEV2ZW50cxIuLmFveHZw",
            "bi5zZXJ2aWNlcy5hc3NldHMuUmVwb3J0QWRFdmVudHMuUmVxdWVzdBovLmFv",
            "eHZwbi5zZXJ2aWNlcy5hc3NldHMuUmVwb3J0QWRFdmVudHMuUmVzcG9uc2Ui",
            "ABJnCgpHZXRDb25maWdzEiouYW94dnBuLnNlcnZpY2VzLmFzc2V0cy5HZXRD",
            "b25maWdzLlJlcXVlc3QaKy5hb3h2cG4uc2VydmljZXMuYXNzZXRzLkdldENv",
            "bmZpZ3MuUmVzcG9uc2UiAEJQWk5naXRsYWIuY29tL2FveHZwbi9jb21tb24v",
            "cHJvdG9zLmdpdC9nZW5lcmF0ZWQtZ28vYW94dnBuL3NlcnZpY2VzL2Fzc2V0",
            "czthc3NldHNiBnByb3RvMw=="));
      // FromGeneratedCode parses the bytes and resolves imported names against the two dependency
      // descriptors, which must follow the import order recorded in the bytes. The table is
      // positional: message slots match messages by index, with null meaning no bound class, so
      // adding or removing a slot shifts later bindings. Each bound entry gives the class, its
      // parser, property names mapped to fields by position, and nested Request and Response
      // entries. For the GetConfigs response, the second array gives each of the nineteen
      // properties its own oneof, so every field records whether it was set, apart from its
      // default.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Evlalor.Types.AssetsReflection.Descriptor, global::Evlalor.Types.CommonReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::Evlalor.Services.Assets.DomainType), typeof(global::Evlalor.Services.Assets.ApiServerMode), }, null, new pbr::GeneratedClrTypeInfo[] {
            null,
            null,
            null,
            null,
            null,
            null,
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.Assets.GetApiServers), global::Evlalor.Services.Assets.GetApiServers.Parser, null, null, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.Assets.GetApiServers.Types.Request), global::Evlalor.Services.Assets.GetApiServers.Types.Request.Parser, new[]{ "Mode", "Appname" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.Assets.GetApiServers.Types.Response), global::Evlalor.Services.Assets.GetApiServers.Types.Response.Parser, new[]{ "ApiServers" }, null, null, null, null)}),
            null,
            null,
            null,
            null,
            null,
            null,
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.Assets.GetConfigs), global::Evlalor.Services.Assets.GetConfigs.Parser, null, null, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.Assets.GetConfigs.Types.Request), global::Evlalor.Services.Assets.GetConfigs.Types.Request.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.Assets.GetConfigs.Types.Response), global::Evlalor.Services.Assets.GetConfigs.Types.Response.Parser, new[]{ "OssAccessKeyId", "OssAccessKeySecret", "OssFilepath", "OssEndpoint", "OssBucket", "OssRegion", "SupportEmail", "SalessmartlyLink", "SingboxInterval", "SingboxTolerance", "SingboxPingUrlCn", "SingboxPingUrlOversea", "SingboxGeositeCn", "SingboxGeoipCn", "SingboxStrategy", "SingboxCacheCapacity", "SingboxSniff", "SingboxMtu", "SingboxInterruptExistConnections" }, new[]{ "OssAccessKeyId", "OssAccessKeySecret", "OssFilepath", "OssEndpoint", "OssBucket", "OssRegion", "SupportEmail", "SalessmartlyLink", "SingboxInterval", "SingboxTolerance", "SingboxPingUrlCn", "SingboxPingUrlOversea", "SingboxGeositeCn", "SingboxGeoipCn", "SingboxStrategy", "SingboxCacheCapacity", "SingboxSniff", "SingboxMtu", "SingboxInterruptExistConnections" }, null, null, null)})
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
