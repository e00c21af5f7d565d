#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Evlalor.Types {

  /// <summary>Holder for reflection information generated from evlalor/types/promotion.proto</summary>
  public static class PromotionReflection {
    #region Descriptor
    /// <summary>File descriptor for evlalor/types/promotion.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // Reading this property runs the static constructor first, so the value is never seen before
      // it is assigned. No lock or lazy wrapper is needed, because the CLR runs a type initializer
      // once and blocks other threads that touch the type during that first run.
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned exactly once, in the static constructor, and not changed afterwards.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// If anything in here throws, such as a malformed Base64 string or a descriptor that fails to
    /// link, the runtime wraps it in a TypeInitializationException. Every later use of this class
    /// then fails with that same exception.
    /// </summary>
    static PromotionReflection() {
      // The literals are concatenated before decoding because the Base64 text has to be decoded as
      // one string. The split into pieces only keeps lines short, and dropping or reordering any
      // piece would corrupt the decoded bytes.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "Chxhb3h2cG4vdHlwZXMvcHJvbW90aW9uLnByb3RvEgxhb3h2cG4udHlwZXMa",
            "GWFveHZwbi90eXBlcy9jb21tb24ucHJvdG8ioQUKCFJlZmVycmFsEgoKAmlk",
            "GAEgASgFEi4KCXByb21vdHlwZRgCIAEoDjIbLmFveHZwbi50eXBlcy5Qcm9t",
            "b3Rpb25UeXBlEhIKCmNsYWltX3R5cGUYAyABKAUSEgoKcm1iX2Ftb3VudBgE",
            "IAEoARISCgp1c2RfYW1vdW50GAUgASgBEi0KC3RpbWVfcGVyaW9kGAYgASgL",
            "MhguYW94dnBuLnR5cGVzLlRpbWVQZXJpb2QSEAoIZGlzY291bnQYByABKAES",
            "LgoMdmFsaWRfcGVyaW9kGAggASgLMhguYW94dnBuLnR5cGVzLlRpbWVQZXJp",
            "b2QSMgoNcmVmX3Byb21vdHlwZRgJIAEoDjIbLmFveHZwbi50eXBlcy5Qcm9t",
            "b3Rpb25UeXBlEhYKDnJlZl9ybWJfYW1vdW50GAogASgBEhYKDnJlZl91c2Rf",
            "YW1vdW50GAsgASgBEhQKDHJlZl9kaXNjb3VudBgMIAEoARIxCg9yZWZfdGlt",
            "ZV9wZXJpb2QYDSABKAsyGC5hb3h2cG4udHlwZXMuVGltZVBlcmlvZBI0Cgdl",
            "eHRlbmRzGA4gAygLMiMuYW94dnBuLnR5cGVzLlJlZmVycmFsLkV4dGVuZHNF",
            "bnRyeRIcChRsdWNreWRyYXdfY2xhaW1fdHlwZRgPIAEoBRIVCg1udW1fbHVj",
            "a3lkcmF3GBAgASgFEiAKGHJlZl9sdWNreWRyYXdfY2xhaW1fdHlwZRgRIAEo",
            "BRIZChFyZWZfbnVtX2x1Y2t5ZHJhdxgSIAEoBRIRCglkZXNjX3VzZXIYEyAB",
            "KAkSFAoMZGVzY19yZWZ1c2VyGBQgASgJGi4KDEV4dGVuZHNFbnRyeRILCgNr",
            "ZXkYASABKAkSDQoFdmFsdWUYAiABKAk6AjgBIoMDCg1Vc2VyUHJvbW90aW9u",
            "EgoKAmlkGAEgASgFEi4KCXByb21vdHlwZRgCIAEoDjIbLmFveHZwbi50eXBl",
            "cy5Qcm9tb3Rpb25UeXBlEiQKB3ZvdWNoZXIYAyADKAsyEy5hb3h2cG4udHlw",
            "ZXMuUHJpY2USKgoIZnJlZV92aXAYBCABKAsyGC5hb3h2cG4udHlwZXMuVGlt",
            "ZVBlcmlvZBIQCghkaXNjb3VudBgFIAEoARISCgpzdGFydF90aW1lGAYgASgD",
            "EhAKCGVuZF90aW1lGAcgASgDEisKBnN0YXR1cxgIIAEoDjIbLmFveHZwbi50",
            "eXBlcy5Wb3VjaGVyU3RhdHVzEjkKB2V4dGVuZHMYCSADKAsyKC5hb3h2cG4u",
            "dHlwZXMuVXNlclByb21vdGlvbi5FeHRlbmRzRW50cnkSFAoMcHJvbW90aW9u",
            "X2lkGAogASgFGi4KDEV4dGVuZHNFbnRyeRILCgNrZXkYASABKAkSDQoFdmFs",
            "dWUYAiABKAk6AjgBIpkDCglQcm9tb3Rpb24SCgoCaWQYASABKAUSEQoJcHJv",
            "bW90eXBlGAIgASgFEiQKB3ZvdWNoZXIYAyADKAsyEy5hb3h2cG4udHlwZXMu",
            "UHJpY2USKgoIZnJlZV92aXAYBCABKAsyGC5hb3h2cG4udHlwZXMuVGltZVBl",
            "cmlvZBIQCghkaXNjb3VudBgFIAEoARINCgV0aXRsZRgGIAEoCRIPCgdjb250",
            "ZW50GAcgASgJEi4KDHZhbGlkX3BlcmlvZBgIIAEoCzIYLmFveHZwbi50eXBl",
            "cy5UaW1lUGVyaW9kEhIKCnJlZGVlbV9tYXgYCSABKAUSGAoQZGFpbHlfcmVk",
            "ZWVtX21heBgKIAEoBRISCgpzdGFydF90aW1lGAsgASgDEhAKCGVuZF90aW1l",
            "GAwgASgDEjUKB2V4dGVuZHMYDSADKAsyJC5hb3h2cG4udHlwZXMuUHJvbW90",
            "aW9uLkV4dGVuZHNFbnRyeRouCgxFeHRlbmRzRW50cnkSCwoDa2V5GAEgASgJ",
            "Eg0KBXZhbHVlGAIgASgJOgI4ASLbAQoMVXNlclJlZmVycmFsEhQKDG51bV9y",
            "ZWZfdXNlchgBIAEoBRI0ChJmcmVlX3ZpcF9jb2xsZWN0ZWQYAiADKAsyGC5h",
            "b3h2cG4udHlwZXMuVGltZVBlcmlvZBI4CgdleHRlbmRzGAMgAygLMicuYW94",
            "dnBuLnR5cGVzLlVzZXJSZWZlcnJhbC5FeHRlbmRzRW50cnkSFQoNbnVtX2x1",
            "Y2t5ZHJhdxgEIAEoAxouCgxFeHRlbmRzRW50cnkSCwoDa2V5GAEgASgJEg0K",
            "BXZhbHVlGAIgASgJOgI4ASKxAQoRUHJvbW90aW9uT3ZlcnZpZXcSDQoFdGl0",
            "bGUYASABKAkSDwoHY29udGVudBgCIAEoCRINCgVpbWFnZRgDIAEoCRI9Cgdl",
            "eHRlbmRzGAQgAygLMiwuYW94dnBuLnR5cGVzLlByb21vdGlvbk92ZXJ2aWV3",
            "LkV4dGVuZHNFbnRyeRouCgxFeHRlbmRzRW50cnkSCwoDa2V5GAEgASgJEg0K",
            "BXZhbHVlGAIgASgJOgI4ASLgAgoPUHJvbW9jb2RlUmV3YXJkEgoKAmlkGAEg",
            "ASgFEhIKCnByb21vX2NvZGUYAiABKAkSNgoLcmV3YXJkX3R5cGUYAyABKA4y",
            "IS5hb3h2cG4udHlwZXMuUHJvbW9jb2RlUmV3YXJkVHlwZRIkCgd2b3VjaGVy",
            "GAQgAygLMhMuYW94dnBuLnR5cGVzLlByaWNlEioKCGZyZWVfdmlwGAUgASgL",
            "MhguYW94dnBuLnR5cGVzLlRpbWVQZXJpb2QSEAoIZGlzY291bnQYBiABKAES",
            "EgoKc3RhcnRfdGltZRgHIAEoAxIQCghlbmRfdGltZRgIIAEoAxI7CgdleHRl",
            "bmRzGAkgAygLMiouYW94dnBuLnR5cGVzLlByb21vY29kZVJld2FyZC5FeHRl",
            "bmRzRW50cnkaLgoMRXh0ZW5kc0VudHJ5EgsKA2tleRgBIAEoCRINCgV2YWx1",
            "ZRgCIAEoCToCOAEqNwoNUHJvbW90aW9uVHlwZRILCgdWT1VDSEVSEAASDAoI",
            "RElTQ09VTlQQARILCgdGUkVFVklQEAIqKAoNVm91Y2hlclN0YXR1cxINCglB",
            "VkFJTEFCTEUQABIICgRVU0VEEAEqewoTUHJvbW9jb2RlUmV3YXJkVHlwZRIU",
            "ChBQcm9tb2NvZGVVbmtub3duEAASFAoQUHJvbW9jb2RlRnJlZVZpcBABEhoK",
            "FlByb21vY29kZVZvdWNoZXJBbW91bnQQAhIcChhQcm9tb2NvZGVWb3VjaGVy",
            "RGlzY291bnQQA0I/Wj1naXRsYWIuY29tL2FveHZwbi9jb21tb24vcHJvdG9z",
            "LmdpdC9nZW5lcmF0ZWQtZ28vYW94dnBuL3R5cGVzYgZwcm90bzM="));
      // FromGeneratedCode parses the bytes and resolves imported type references against the
      // dependency array, so CommonReflection.Descriptor must describe every imported type;
      // touching it here also runs its own initializer. The enum CLR types are listed in the order
      // the descriptor declares its enums. Each message entry pairs a class with its static Parser
      // and its property names, which must match that message's fields in count and order. Each
      // message entry also carries one nested entry set to null, for a nested descriptor that has
      // no class of its own.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Evlalor.Types.CommonReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::Evlalor.Types.PromotionType), typeof(global::Evlalor.Types.VoucherStatus), typeof(global::Evlalor.Types.PromocodeRewardType), }, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Types.Referral), global::Evlalor.Types.Referral.Parser, new[]{ "Id", "Promotype", "ClaimType", "RmbAmount", "UsdAmount", "TimePeriod", "Discount", "ValidPeriod", "RefPromotype", "RefRmbAmount", "RefUsdAmount", "RefDiscount", "RefTimePeriod", "Extends", "LuckydrawClaimType", "NumLuckydraw", "RefLuckydrawClaimType", "RefNumLuckydraw", "DescUser", "DescRefuser" }, null, null, null, new pbr::GeneratedClrTypeInfo[] { null, }),
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Types.UserPromotion), global::Evlalor.Types.UserPromotion.Parser, new[]{ "Id", "Promotype", "Voucher", "FreeVip", "Discount", "StartTime", "EndTime", "Status", "Extends", "PromotionId" }, null, null, null, new pbr::GeneratedClrTypeInfo[] { null, }),
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Types.Promotion), global::Evlalor.Types.Promotion.Parser, new[]{ "Id", "Promotype", "Voucher", "FreeVip", "Discount", "Title", "Content", "ValidPeriod", "RedeemMax", "DailyRedeemMax", "StartTime", "EndTime", "Extends" }, null, null, null, new pbr::GeneratedClrTypeInfo[] { null, }),
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Types.UserReferral), global::Evlalor.Types.UserReferral.Parser, new[]{ "NumRefUser", "FreeVipCollected", "Extends", "NumLuckydraw" }, null, null, null, new pbr::GeneratedClrTypeInfo[] { null, }),
            null,
            null
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
