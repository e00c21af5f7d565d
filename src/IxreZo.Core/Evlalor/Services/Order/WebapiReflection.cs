#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;
namespace Evlalor.Services.Order {

  public static class WebapiReflection {

    #region Descriptor
    /// <summary>
    /// Assigned only once, inside the static constructor, and never reassigned after that, so every
    /// read through Descriptor sees the same instance.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Returns the descriptor built by the static constructor; reading it is what triggers that
    /// constructor on first use.
    /// </summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }

    static WebapiReflection() {
      // The concatenated chunks form a single base64 string whose decoded bytes are a serialized
      // file descriptor; the text is split across lines only for layout, so a chunk must not be
      // edited or reordered on its own, or decoding or parsing fails.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CiJhb3h2cG4vc2VydmljZXMvb3JkZXIvd2ViYXBpLnByb3RvEhVhb3h2cG4u",
            "c2VydmljZXMub3JkZXIaG2dvb2dsZS9wcm90b2J1Zi9lbXB0eS5wcm90bxoY",
            "YW94dnBuL3R5cGVzL29yZGVyLnByb3RvIo4CCg5DcmVhdGVPcmRlcldlYhr7",
            "AQoHUmVxdWVzdBIPCgd1c2VyX2lkGAEgASgJEhIKCnByb2R1Y3RfaWQYAiAB",
            "KAUSKwoKcGF5X21ldGhvZBgDIAEoDjIXLmFveHZwbi50eXBlcy5QYXlNZXRo",
            "b2QSLwoMb3JkZXJfdmVuZG9yGAQgASgOMhkuYW94dnBuLnR5cGVzLk9yZGVy",
            "VmVuZG9yEhAKCGN1cnJlbmN5GAUgASgJEhIKCnZvdWNoZXJfaWQYBiABKAUS",
            "EQoJY2xpZW50X2lwGAcgASgJEhEKCWRldmljZV9pZBgIIAEoCRIhChlnb29n",
            "bGVfYW5hbHl0aWNfY2xpZW50X2lkGAkgASgJImoKC0dldE9yZGVyV2ViGlsK",
            "B1JlcXVlc3QSDwoHdXNlcl9pZBgBIAEoCRIQCghvcmRlcl9pZBgCIAEoAxIt",
            "CgtvcmRlcl9zdGF0ZRgDIAEoDjIYLmFveHZwbi50eXBlcy5PcmRlclN0YXRl",
            "Ij4KDlVwZGF0ZU9yZGVyV2ViGiwKB1JlcXVlc3QSDwoHdXNlcl9pZBgBIAEo",
            "CRIQCghvcmRlcl9pZBgCIAEoAyJbCgxHZXRPcmRlcnNXZWIaGgoHUmVxdWVz",
            "dBIPCgd1c2VyX2lkGAEgASgJGi8KCFJlc3BvbnNlEiMKBm9yZGVycxgBIAMo",
            "CzITLmFveHZwbi50eXBlcy5PcmRlciI+Cg5DYW5jZWxPcmRlcldlYhosCgdS",
            "ZXF1ZXN0Eg8KB3VzZXJfaWQYASABKAkSEAoIb3JkZXJfaWQYAiABKAMidgoa",
            "R2V0Q3VycmVuY3lFeGNoYW5nZVJhdGVXZWIaNQoHUmVxdWVzdBIPCgd1c2Vy",
            "X2lkGAEgASgJEhkKEWN1cnJlbmN5X2V4Y2hhbmdlGAIgASgJGiEKCFJlc3Bv",
            "bnNlEhUKDWV4Y2hhbmdlX3JhdGUYASABKAkijAMKEENyZWF0ZUpjT3JkZXJX",
            "ZWIamwIKB1JlcXVlc3QSDQoFbW9uZXkYASABKAkSEwoLZGV2aWNlX3R5cGUY",
            "AiABKAkSKwoKcGF5X21ldGhvZBgDIAEoDjIXLmFveHZwbi50eXBlcy5QYXlN",
            "ZXRob2QSEAoIY3VycmVuY3kYBCABKAkSDgoGYXBwX2lkGAUgASgFEhEKCWNs",
            "aWVudF9pcBgGIAEoCRISCgpub3RpZnlfdXJsGAcgASgJEhIKCnJldHVybl91",
            "cmwYCCABKAkSFAoMcHJvZHVjdF9uYW1lGAkgASgJEhEKCXNpZ25fZGF0YRgK",
            "IAEoCRIPCgd1c2VyX2lkGAsgASgJEhYKDnZvdWNoZXJfYW1vdW50GAwgASgJ",
            "EhAKCG9yZGVyX2lkGA0gASgJGloKCFJlc3BvbnNlEhAKCG9yZGVyX2lkGAEg",
            "ASgJEg8KB3BheV91cmwYAiABKAkSKwoKcGF5X21ldGhvZBgDIAEoDjIXLmFv",
            "eHZwbi50eXBlcy5QYXlNZXRob2Qi0gIKFUNyZWF0ZVBheW1lbnRPcmRlcldl",
            "YhqJAgoHUmVxdWVzdBIOCgZybWJhbXQYASABKAkSDgoGdXNkYW10GAIgASgJ",
            "EioKCXBheW1ldGhvZBgDIAEoDjIXLmFveHZwbi50eXBlcy5QYXlNZXRob2QS",
            "DAoEcm1idhgEIAEoCRIMCgR1c2R2GAUgASgJEgsKA3ZpZBgGIAEoCRIQCghj",
            "dXJyZW5jeRgHIAEoCRIMCgRkaXNjGAggASgJEgsKA3BpZBgJIAEoCRILCgNj",
            "aWQYCiABKAkSCwoDdWlkGAsgASgJEg0KBWFwcGlkGAwgASgJEgwKBHNpZ24Y",
            "DSABKAkSEwoLY291bnRyeWNvZGUYDiABKAkSEAoIcXVhbnRpdHkYDyABKAka",
            "LQoIUmVzcG9uc2USEAoIb3JkZXJfaWQYASABKAkSDwoHcGF5X3VybBgCIAEo",
            "CSKdAgoaSGFuZGxlQXBwbGVOb3RpZmljYXRpb25XZWIa8gEKB1JlcXVlc3QS",
            "GQoRbm90aWZpY2F0aW9uX3R5cGUYASABKAkSDwoHc3VidHlwZRgCIAEoCRIW",
            "Cg50cmFuc2FjdGlvbl9pZBgDIAEoCRIfChdvcmlnaW5hbF90cmFuc2FjdGlv",
            "bl9pZBgEIAEoCRIZChFub3RpZmljYXRpb25fdXVpZBgFIAEoCRITCgtlbnZp",
            "cm9ubWVudBgGIAEoCRIZChFhcHBfYWNjb3VudF90b2tlbhgIIAEoCRIOCgZh",
            "cHBfaWQYCSABKAUSEgoKcHJvZHVjdF9pZBgKIAEoCRITCgtyYXdfcGF5bG9h",
            "ZBgHIAEoCRoKCghSZXNwb25zZTLvBwoGV2ViQXBpElMKC0NyZWF0ZU9yZGVy",
            "Ei0uYW94dnBuLnNlcnZpY2VzLm9yZGVyLkNyZWF0ZU9yZGVyV2ViLlJlcXVl",
            "c3QaEy5hb3h2cG4udHlwZXMuT3JkZXIiABJNCghHZXRPcmRlchIqLmFveHZw",
            "bi5zZXJ2aWNlcy5vcmRlci5HZXRPcmRlcldlYi5SZXF1ZXN0GhMuYW94dnBu",
            "LnR5cGVzLk9yZGVyIgASUwoLVXBkYXRlT3JkZXISLS5hb3h2cG4uc2Vydmlj",
            "ZXMub3JkZXIuVXBkYXRlT3JkZXJXZWIuUmVxdWVzdBoTLmFveHZwbi50eXBl",
            "cy5PcmRlciIAEmgKCUdldE9yZGVycxIrLmFveHZwbi5zZXJ2aWNlcy5vcmRl",
            "ci5HZXRPcmRlcnNXZWIuUmVxdWVzdBosLmFveHZwbi5zZXJ2aWNlcy5vcmRl",
            "ci5HZXRPcmRlcnNXZWIuUmVzcG9uc2UiABKSAQoXR2V0Q3VycmVuY3lFeGNo",
            "YW5nZVJhdGUSOS5hb3h2cG4uc2VydmljZXMub3JkZXIuR2V0Q3VycmVuY3lF",
            "eGNoYW5nZVJhdGVXZWIuUmVxdWVzdBo6LmFveHZwbi5zZXJ2aWNlcy5vcmRl",
            "ci5HZXRDdXJyZW5jeUV4Y2hhbmdlUmF0ZVdlYi5SZXNwb25zZSIAElYKC0Nh",
            "bmNlbE9yZGVyEi0uYW94dnBuLnNlcnZpY2VzLm9yZGVyLkNhbmNlbE9yZGVy",
            "V2ViLlJlcXVlc3QaFi5nb29nbGUucHJvdG9idWYuRW1wdHkiABJ0Cg1DcmVh",
            "dGVKY09yZGVyEi8uYW94dnBuLnNlcnZpY2VzLm9yZGVyLkNyZWF0ZUpjT3Jk",
            "ZXJXZWIuUmVxdWVzdBowLmFveHZwbi5zZXJ2aWNlcy5vcmRlci5DcmVhdGVK",
            "Y09yZGVyV2ViLlJlc3BvbnNlIgAShgEKFUNyZWF0ZVBheW1lbnRPcmRlcldl",
            "YhI0LmFveHZwbi5zZXJ2aWNlcy5vcmRlci5DcmVhdGVQYXltZW50T3JkZXJX",
            "ZWIuUmVxdWVzdBo1LmFveHZwbi5zZXJ2aWNlcy5vcmRlci5DcmVhdGVQYXlt",
            "ZW50T3JkZXJXZWIuUmVzcG9uc2UiABKVAQoaSGFuZGxlQXBwbGVOb3RpZmlj",
            "YXRpb25XZWISOS5hb3h2cG4uc2VydmljZXMub3JkZXIuSGFuZGxlQXBwbGVO",
            "b3RpZmljYXRpb25XZWIuUmVxdWVzdBo6LmFveHZwbi5zZXJ2aWNlcy5vcmRl",
            "ci5IYW5kbGVBcHBsZU5vdGlmaWNhdGlvbldlYi5SZXNwb25zZSIAQk5aTGdp",
            "dGxhYi5jb20vYW94dnBuL2NvbW1vbi9wcm90b3MuZ2l0L2dlbmVyYXRlZC1n",
            "by9hb3h2cG4vc2VydmljZXMvb3JkZXI7b3JkZXJiBnByb3RvMw=="));
      // FromGeneratedCode parses the bytes and resolves type references against the dependency
      // array, so that array must include every file the schema imports. Reading each dependency's
      // Descriptor property runs that class's static constructor first, so those descriptors are
      // already built when they are passed in. In GeneratedClrTypeInfo the first null means no
      // generated enum types and the second means no extensions. In the inner array each entry is
      // matched by position to a top-level message in the file, and null binds no generated CLR
      // class to that message, so it carries no CLR type for reflection.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.EmptyReflection.Descriptor, global::Evlalor.Types.OrderReflection.Descriptor, },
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
#endregion Designer generated code
