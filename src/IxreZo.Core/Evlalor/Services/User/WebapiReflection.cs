/*
 * Builds, once per process, the protobuf file descriptor for a set of user-service messages and an
 * RPC service, so the protobuf runtime can reflect over them. The static constructor decodes an
 * embedded base64 payload into bytes. It hands those bytes, together with the descriptors of the
 * files they depend on, to the protobuf library and stores the result. Callers only read the
 * finished descriptor through the Descriptor property. The first read triggers construction, and
 * every later read returns the same instance.
 */
using System;
using System.Buffers;
using System.Linq;
using System.Runtime.CompilerServices;
using Grpc.Core;
using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.Reflection;
using Google.Protobuf.WellKnownTypes;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Evlalor.Services.User {
  /// <summary>
  /// Static holder with no instance state; its only public member is the descriptor.
  /// </summary>
  public static class WebapiReflection {

    #region Descriptor
    /// <summary>
    /// Assigned once inside the static constructor and not reassigned afterwards, so every caller
    /// shares this one value.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The runtime finishes the static constructor before this getter first returns, so callers see
    /// a fully built descriptor. If construction throws, each access raises a
    /// TypeInitializationException instead.
    /// </summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }

    /// <summary>
    /// Order matters here: the payload is decoded first. Then each dependency's Descriptor is read,
    /// which runs that class's own static constructor, so it is built before this file is linked
    /// against it.
    /// </summary>
    static WebapiReflection() {
      // The chunks join into one base64 string, and FromBase64String throws FormatException if the
      // joined text is not valid base64. The decoded bytes are a serialized file descriptor that
      // the protobuf library parses; this class does not interpret them.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CiFhb3h2cG4vc2VydmljZXMvdXNlci93ZWJhcGkucHJvdG8SFGFveHZwbi5z",
            "ZXJ2aWNlcy51c2VyGhdhb3h2cG4vdHlwZXMvdXNlci5wcm90bxobZ29vZ2xl",
            "L3Byb3RvYnVmL2VtcHR5LnByb3RvGhlhb3h2cG4vdHlwZXMvY29tbW9uLnBy",
            "b3RvGhZhb3h2cG4vdHlwZXMvYXBwLnByb3RvGh5hb3h2cG4vc2VydmljZXMv",
            "dXNlci9hcGkucHJvdG8iaQoLR2V0VXNlckJ5SWQaLAoHUmVxdWVzdBIPCgd1",
            "c2VyX2lkGAEgASgJEhAKCG5vX2NhY2hlGAIgASgIGiwKCFJlc3BvbnNlEiAK",
            "BHVzZXIYASABKAsyEi5hb3h2cG4udHlwZXMuVXNlciKEAQoWVXBkYXRlUGFz",
            "c3dvcmRCeVVzZXJJZBpqCgdSZXF1ZXN0Eg8KB3VzZXJfaWQYASABKAkSEgoI",
            "cmVzZXRfaWQYAiABKAlIABIUCgxvbGRfcGFzc3dvcmQYAyABKAkSFAoMbmV3",
            "X3Bhc3N3b3JkGAQgASgJQg4KDGhhc19yZXNldF9pZCKPAgoTQ3JlYXRlVXNl",
            "ckJ5T3JkZXJJZBrJAQoHUmVxdWVzdBIQCghvcmRlcl9pZBgBIAEoAxIQCghw",
            "YXNzd29yZBgCIAEoCRINCgVlbWFpbBgDIAEoCRIkCgZzb3VyY2UYBCABKA4y",
            "FC5hb3h2cG4udHlwZXMuU291cmNlEhAKCGxhbmd1YWdlGAUgASgJEi0KC2Fw",
            "cF92ZXJzaW9uGAYgASgLMhguYW94dnBuLnR5cGVzLkFwcFZlcnNpb24SJAoE",
            "bWV0YRgHIAEoCzIWLmFveHZwbi50eXBlcy5NZXRhSW5mbxosCghSZXNwb25z",
            "ZRIgCgR1c2VyGAEgASgLMhIuYW94dnBuLnR5cGVzLlVzZXIioAEKCkNyZWF0",
            "ZVVzZXIaZAoHUmVxdWVzdBINCgVlbWFpbBgBIAEoCRIQCghwYXNzd29yZBgC",
            "IAEoCRISCgplbWFpbF9jb2RlGAMgASgJEhAKCGxhbmd1YWdlGAQgASgJEhIK",
            "CnJlZmVyX2NvZGUYBSABKAkaLAoIUmVzcG9uc2USIAoEdXNlchgBIAEoCzIS",
            "LmFveHZwbi50eXBlcy5Vc2VyIlcKGENyZWF0ZVZlcmlmeWxpbmtCeVVzZXJJ",
            "ZBo7CgdSZXF1ZXN0Eg8KB3VzZXJfaWQYASABKAkSDQoFZW1haWwYAiABKAkS",
            "EAoIbGFuZ3VhZ2UYAyABKAkiLAoLVmVyaWZ5RW1haWwaHQoHUmVxdWVzdBIS",
            "Cgp2ZXJpZnlsaW5rGAEgASgJImIKEUdldFRlc3RmbGlnaHRMaW5rGjMKB1Jl",
            "cXVlc3QSDwoHdXNlcl9pZBgBIAEoCRIXCg9pc19tYWNib29rX29ubHkYAiAB",
            "KAgaGAoIUmVzcG9uc2USDAoEbGluaxgBIAEoCSJXChdHZXRUZXN0ZmxpZ2h0",
            "TGlua05vQXV0aBoiCgdSZXF1ZXN0EhcKD2lzX21hY2Jvb2tfb25seRgCIAEo",
            "CBoYCghSZXNwb25zZRIMCgRsaW5rGAEgASgJIoABChBHZXREb3dubG9hZExp",
            "bmtzGjUKB1JlcXVlc3QSKgoIcGxhdGZvcm0YASABKA4yGC5hb3h2cG4udHlw",
            "ZXMuQXBwQ2hhbm5lbBo1CghSZXNwb25zZRIpCgVsaW5rcxgBIAMoCzIaLmFv",
            "eHZwbi50eXBlcy5Eb3dubG9hZExpbmsy0gcKBldlYkFwaRJOCgtHZXRVc2Vy",
            "QnlJZBIpLmFveHZwbi5zZXJ2aWNlcy51c2VyLkdldFVzZXJCeUlkLlJlcXVl",
            "c3QaEi5hb3h2cG4udHlwZXMuVXNlciIAEmMKCkNyZWF0ZVVzZXISKC5hb3h2",
            "cG4uc2VydmljZXMudXNlci5DcmVhdGVVc2VyLlJlcXVlc3QaKS5hb3h2cG4u",
            "c2VydmljZXMudXNlci5DcmVhdGVVc2VyLlJlc3BvbnNlIgASaAoWVXBkYXRl",
            "UGFzc3dvcmRCeVVzZXJJZBI0LmFveHZwbi5zZXJ2aWNlcy51c2VyLlVwZGF0",
            "ZVBhc3N3b3JkQnlVc2VySWQuUmVxdWVzdBoWLmdvb2dsZS5wcm90b2J1Zi5F",
            "bXB0eSIAEmwKGENyZWF0ZVZlcmlmeWxpbmtCeVVzZXJJZBI2LmFveHZwbi5z",
            "ZXJ2aWNlcy51c2VyLkNyZWF0ZVZlcmlmeWxpbmtCeVVzZXJJZC5SZXF1ZXN0",
            "GhYuZ29vZ2xlLnByb3RvYnVmLkVtcHR5IgASUgoLVmVyaWZ5RW1haWwSKS5h",
            "b3h2cG4uc2VydmljZXMudXNlci5WZXJpZnlFbWFpbC5SZXF1ZXN0GhYuZ29v",
            "Z2xlLnByb3RvYnVmLkVtcHR5IgASaQoMR2V0QXBwQ29uZmlnEiouYW94dnBu",
            "LnNlcnZpY2VzLnVzZXIuR2V0QXBwQ29uZmlnLlJlcXVlc3QaKy5hb3h2cG4u",
            "c2VydmljZXMudXNlci5HZXRBcHBDb25maWcuUmVzcG9uc2UiABJ4ChFHZXRU",
            "ZXN0ZmxpZ2h0TGluaxIvLmFveHZwbi5zZXJ2aWNlcy51c2VyLkdldFRlc3Rm",
            "bGlnaHRMaW5rLlJlcXVlc3QaMC5hb3h2cG4uc2VydmljZXMudXNlci5HZXRU",
            "ZXN0ZmxpZ2h0TGluay5SZXNwb25zZSIAEooBChdHZXRUZXN0ZmxpZ2h0TGlu",
            "a05vQXV0aBI1LmFveHZwbi5zZXJ2aWNlcy51c2VyLkdldFRlc3RmbGlnaHRM",
            "aW5rTm9BdXRoLlJlcXVlc3QaNi5hb3h2cG4uc2VydmljZXMudXNlci5HZXRU",
            "ZXN0ZmxpZ2h0TGlua05vQXV0aC5SZXNwb25zZSIAEnUKEEdldERvd25sb2Fk",
            "TGlua3MSLi5hb3h2cG4uc2VydmljZXMudXNlci5HZXREb3dubG9hZExpbmtz",
            "LlJlcXVlc3QaLy5hb3h2cG4uc2VydmljZXMudXNlci5HZXREb3dubG9hZExp",
            "bmtzLlJlc3BvbnNlIgBCTFpKZ2l0bGFiLmNvbS9hb3h2cG4vY29tbW9uL3By",
            "b3Rvcy5naXQvZ2VuZXJhdGVkLWdvL2FveHZwbi9zZXJ2aWNlcy91c2VyO3Vz",
            "ZXJiBnByb3RvMw=="));
      // The dependency descriptors go in next to the bytes so that type names the payload refers
      // to can be resolved against descriptors that are already built. This list must cover the
      // imports the payload declares.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Evlalor.Types.UserReflection.Descriptor, global::Google.Protobuf.WellKnownTypes.EmptyReflection.Descriptor, global::Evlalor.Types.CommonReflection.Descriptor, global::Evlalor.Types.AppReflection.Descriptor, global::Evlalor.Services.User.ApiReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            null,
            null,
            null,
            null,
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
