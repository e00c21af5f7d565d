/*
 * Builds the protobuf reflection descriptor for the user API schema once, in the static
 * constructor, and hands the same instance out through Descriptor. The embedded bytes are decoded
 * and then linked against five imported descriptors. Reading each import's Descriptor property
 * runs that import's own initializer before this one finishes. Generated message classes reach
 * their field and method metadata through this descriptor, so a failure while building it makes
 * every message in this namespace unusable.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Evlalor.Services.User {

  /// <summary>Holder for reflection information generated from evlalor/services/user/api.proto</summary>
  public static class ApiReflection {
    #region Descriptor
    /// <summary>File descriptor for evlalor/services/user/api.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // Message types reach this property through their own descriptors, so it must stay non-null
      // once the static constructor has run. Other files that import this schema also pass it in
      // their own dependency lists.
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned only in the static constructor and never changed afterwards. Every message type in
    /// this file and the services built on it share this one instance.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Runs once, before the first read of Descriptor and before any message parser is touched, so
    /// every message type sees a complete descriptor. The runtime guards this initializer, so
    /// concurrent first callers wait for it instead of seeing a half-built value.
    /// </summary>
    static ApiReflection() {
      // These bytes are the serialized description of every message and service in this file. The
      // field numbers, names and types used on the wire are read from here at run time, not from
      // the C# classes. Changing any character changes or corrupts the schema, and the error shows
      // only when the type initializer runs. A decode failure here, or an invalid descriptor in
      // the following call, surfaces as a TypeInitializationException on first use of any message
      // in this namespace. After that the type stays unusable for the life of the process.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "Ch5hb3h2cG4vc2VydmljZXMvdXNlci9hcGkucHJvdG8SFGFveHZwbi5zZXJ2",
            "aWNlcy51c2VyGhdhb3h2cG4vdHlwZXMvdXNlci5wcm90bxoWYW94dnBuL3R5",
            "cGVzL2FwcC5wcm90bxobZ29vZ2xlL3Byb3RvYnVmL2VtcHR5LnByb3RvGiBn",
            "b29nbGUvcHJvdG9idWYvZmllbGRfbWFzay5wcm90bxoZYW94dnBuL3R5cGVz",
            "L2NvbW1vbi5wcm90byKBAQoDR2V0Gj0KB1JlcXVlc3QSDQoFdG9rZW4YASAB",
            "KAkSEQoJZGV2aWNlX2lkGAIgASgJEhAKCG5vX2NhY2hlGAMgASgIGjsKCFJl",
            "c3BvbnNlEiAKBHVzZXIYASABKAsyEi5hb3h2cG4udHlwZXMuVXNlchINCgV0",
            "b2tlbhgCIAEoCSJNCg1SZXNldFBhc3N3b3JkGjwKB1JlcXVlc3QSDQoFZW1h",
            "aWwYASABKAkSEAoIbGFuZ3VhZ2UYAiABKAkSEAoIYXBwX25hbWUYAyABKAki",
            "egoOVXBkYXRlUGFzc3dvcmQaaAoHUmVxdWVzdBINCgV0b2tlbhgBIAEoCRIS",
            "CghyZXNldF9pZBgCIAEoCUgAEhQKDG9sZF9wYXNzd29yZBgDIAEoCRIUCgxu",
            "ZXdfcGFzc3dvcmQYBCABKAlCDgoMaGFzX3Jlc2V0X2lkIp0BCgZVcGRhdGUa",
            "kgEKB1JlcXVlc3QSDQoFdG9rZW4YASABKAkSIAoEdXNlchgCIAEoCzISLmFv",
            "eHZwbi50eXBlcy5Vc2VyEi4KCmZpZWxkX21hc2sYAyABKAsyGi5nb29nbGUu",
            "cHJvdG9idWYuRmllbGRNYXNrEhQKCmVtYWlsX2NvZGUYBCABKAlIAEIQCg5o",
            "YXNfZW1haWxfY29kZSIiCgZEZWxldGUaGAoHUmVxdWVzdBINCgV0b2tlbhgB",
            "IAEoCSJfChBDcmVhdGVWZXJpZnlsaW5rGksKB1JlcXVlc3QSDQoFdG9rZW4Y",
            "ASABKAkSDQoFZW1haWwYAiABKAkSEAoIbGFuZ3VhZ2UYAyABKAkSEAoIYXBw",
            "X25hbWUYBCABKAkivAIKBkNyZWF0ZRr0AQoHUmVxdWVzdBINCgVlbWFpbBgB",
            "IAEoCRIQCghwYXNzd29yZBgCIAEoCRISCgplbWFpbF9jb2RlGAMgASgJEhEK",
            "CWRldmljZV9pZBgEIAEoCRIQCghsYW5ndWFnZRgFIAEoCRItCgthcHBfdmVy",
            "c2lvbhgGIAEoCzIYLmFveHZwbi50eXBlcy5BcHBWZXJzaW9uEiQKBG1ldGEY",
            "ByABKAsyFi5hb3h2cG4udHlwZXMuTWV0YUluZm8SJgoHY2hhbm5lbBgIIAEo",
            "DjIVLmFveHZwbi50eXBlcy5DaGFubmVsEhIKCnJlZmVyX2NvZGUYCSABKAka",
            "OwoIUmVzcG9uc2USDQoFdG9rZW4YASABKAkSIAoEdXNlchgCIAEoCzISLmFv",
            "eHZwbi50eXBlcy5Vc2VyItsBCgRCaW5kGpUBCgdSZXF1ZXN0EhAKCHBhc3N3",
            "b3JkGAEgASgJEg0KBWVtYWlsGAIgASgJEg0KBXRva2VuGAMgASgJEhEKCWRl",
            "dmljZV9pZBgEIAEoCRIPCgd1c2VyX2lkGAUgASgJEhAKCGxhbmd1YWdlGAYg",
            "ASgJEhIKCnJlZmVyX2NvZGUYByABKAkSEAoIYXBwX25hbWUYCCABKAkaOwoI",
            "UmVzcG9uc2USIAoEdXNlchgBIAEoCzISLmFveHZwbi50eXBlcy5Vc2VyEg0K",
            "BXRva2VuGAIgASgJIsICCg5HZXRTaGFyaW5nVXJscxqXAQoHUmVxdWVzdBJK",
            "CgdleHRlbmRzGAEgAygLMjkuYW94dnBuLnNlcnZpY2VzLnVzZXIuR2V0U2hh",
            "cmluZ1VybHMuUmVxdWVzdC5FeHRlbmRzRW50cnkSEAoIYXBwX25hbWUYAiAB",
            "KAkaLgoMRXh0ZW5kc0VudHJ5EgsKA2tleRgBIAEoCRINCgV2YWx1ZRgCIAEo",
            "CToCOAEalQEKCFJlc3BvbnNlEgwKBHVybHMYASADKAkSSwoHZXh0ZW5kcxgC",
            "IAMoCzI6LmFveHZwbi5zZXJ2aWNlcy51c2VyLkdldFNoYXJpbmdVcmxzLlJl",
            "c3BvbnNlLkV4dGVuZHNFbnRyeRouCgxFeHRlbmRzRW50cnkSCwoDa2V5GAEg",
            "ASgJEg0KBXZhbHVlGAIgASgJOgI4ASKkAQoKR2V0UXFHcm91cBqVAQoIUmVz",
            "cG9uc2USEAoIcXFfZ3JvdXAYASABKAkSRwoHZXh0ZW5kcxgCIAMoCzI2LmFv",
            "eHZwbi5zZXJ2aWNlcy51c2VyLkdldFFxR3JvdXAuUmVzcG9uc2UuRXh0ZW5k",
            "c0VudHJ5Gi4KDEV4dGVuZHNFbnRyeRILCgNrZXkYASABKAkSDQoFdmFsdWUY",
            "AiABKAk6AjgBImYKC1RyYW5zZmVyVmlwGlcKB1JlcXVlc3QSDQoFdG9rZW4Y",
            "ASABKAkSGAoQcmVjZWl2ZXJfdXNlcl9pZBgCIAEoCRIQCgh2aXBfZGF5cxgD",
            "IAEoBRIRCgl2aXBfaG91cnMYBCABKAUigQIKEkdldFRyYW5zZmVyVmlwTGlz",
            "dBorCgdSZXF1ZXN0Eg0KBXRva2VuGAEgASgJEhEKCXVzZXJfdHlwZRgCIAEo",
            "BRq9AQoIUmVzcG9uc2USMAoHcmVjb3JkcxgBIAMoCzIfLmFveHZwbi50eXBl",
            "cy5UcmFuc2ZlclZpcFJlY29yZBJPCgdleHRlbmRzGAIgAygLMj4uYW94dnBu",
            "LnNlcnZpY2VzLnVzZXIuR2V0VHJhbnNmZXJWaXBMaXN0LlJlc3BvbnNlLkV4",
            "dGVuZHNFbnRyeRouCgxFeHRlbmRzRW50cnkSCwoDa2V5GAEgASgJEg0KBXZh",
            "bHVlGAIgASgJOgI4ASKAAgoSR2V0U3ZpcENvdW50cnlMaXN0GioKB1JlcXVl",
            "c3QSDQoFdG9rZW4YASABKAkSEAoIbGFuZ3VhZ2UYAiABKAkavQEKCFJlc3Bv",
            "bnNlEjAKB3JlY29yZHMYASADKAsyHy5hb3h2cG4udHlwZXMuU3ZpcENvdW50",
            "cnlSZWNvcmQSTwoHZXh0ZW5kcxgCIAMoCzI+LmFveHZwbi5zZXJ2aWNlcy51",
            "c2VyLkdldFN2aXBDb3VudHJ5TGlzdC5SZXNwb25zZS5FeHRlbmRzRW50cnka",
            "LgoMRXh0ZW5kc0VudHJ5EgsKA2tleRgBIAEoCRINCgV2YWx1ZRgCIAEoCToC",
            "OAEi2wMKDEdldEFwcENvbmZpZxqqAQoHUmVxdWVzdBItCgthcHBfY2hhbm5l",
            "bBgBIAEoDjIYLmFveHZwbi50eXBlcy5BcHBDaGFubmVsEhAKCGFwcF9uYW1l",
            "GAIgASgJEisKDGNoYW5uZWxfY29kZRgDIAEoDjIVLmFveHZwbi50eXBlcy5D",
            "aGFubmVsEjEKC2FwcF92ZXJzaW9uGAQgASgLMhwuYW94dnBuLnR5cGVzLkFw",
            "cFZlcnNpb25JbmZvGp0CCghSZXNwb25zZRIWCg5vcmRlcl9yZWRpcmVjdBgB",
            "IAEoBRIaChJtYXhfb25saW5lX2RldmljZXMYAiABKAUSFAoMdHJhbnNmZXJf",
            "dmlwGAMgASgFEkkKB2V4dGVuZHMYBCADKAsyOC5hb3h2cG4uc2VydmljZXMu",
            "dXNlci5HZXRBcHBDb25maWcuUmVzcG9uc2UuRXh0ZW5kc0VudHJ5EjcKFXRy",
            "YW5zZmVyX3ZpcF9taW5fa2VlcBgFIAEoCzIYLmFveHZwbi50eXBlcy5UaW1l",
            "UGVyaW9kEhMKC2lzQ2hpbmFNb2RlGAYgASgIGi4KDEV4dGVuZHNFbnRyeRIL",
            "CgNrZXkYASABKAkSDQoFdmFsdWUYAiABKAk6AjgBIkYKCUdldFVzZXJJZBoc",
            "CgdSZXF1ZXN0EhEKCWRldmljZV9pZBgBIAEoCRobCghSZXNwb25zZRIPCgd1",
            "c2VyX2lkGAEgASgJIv8BCgxDcmVhdGVVc2VyVjIasQEKB1JlcXVlc3QSDQoF",
            "ZW1haWwYASABKAkSEAoIcGFzc3dvcmQYAiABKAkSEQoJZGV2aWNlX2lkGAMg",
            "ASgJEhAKCGxhbmd1YWdlGAQgASgJEiQKBG1ldGEYBSABKAsyFi5hb3h2cG4u",
            "dHlwZXMuTWV0YUluZm8SJgoHY2hhbm5lbBgGIAEoDjIVLmFveHZwbi50eXBl",
            "cy5DaGFubmVsEhIKCnJlZmVyX2NvZGUYByABKAkaOwoIUmVzcG9uc2USDQoF",
            "dG9rZW4YASABKAkSIAoEdXNlchgCIAEoCzISLmFveHZwbi50eXBlcy5Vc2Vy",
            "ItgBCg9HZXRXZWJ1cmxCeVR5cGUaLQoHUmVxdWVzdBIQCgh1cmxfdHlwZRgB",
            "IAEoBRIQCghhcHBfbmFtZRgCIAEoCRqVAQoIUmVzcG9uc2USCwoDdXJsGAEg",
            "ASgJEkwKB2V4dGVuZHMYAiADKAsyOy5hb3h2cG4uc2VydmljZXMudXNlci5H",
            "ZXRXZWJ1cmxCeVR5cGUuUmVzcG9uc2UuRXh0ZW5kc0VudHJ5Gi4KDEV4dGVu",
            "ZHNFbnRyeRILCgNrZXkYASABKAkSDQoFdmFsdWUYAiABKAk6AjgBItUBCgtH",
            "ZXRBdXRoVXNlchodCgdSZXF1ZXN0EhIKCmhhc2hfdG9rZW4YASABKAkapgEK",
            "CFJlc3BvbnNlEiAKBHVzZXIYASABKAsyEi5hb3h2cG4udHlwZXMuVXNlchJI",
            "CgdleHRlbmRzGAIgAygLMjcuYW94dnBuLnNlcnZpY2VzLnVzZXIuR2V0QXV0",
            "aFVzZXIuUmVzcG9uc2UuRXh0ZW5kc0VudHJ5Gi4KDEV4dGVuZHNFbnRyeRIL",
            "CgNrZXkYASABKAkSDQoFdmFsdWUYAiABKAk6AjgBIlQKEEJpbmRFbWFpbFdp",
            "dGhPdHAaNAoHUmVxdWVzdBINCgVlbWFpbBgBIAEoCRILCgNvdHAYAiABKAkS",
            "DQoFdG9rZW4YAyABKAkaCgoIUmVzcG9uc2UiZgoQU2VuZEJpbmRFbWFpbE90",
            "cBpGCgdSZXF1ZXN0Eg0KBWVtYWlsGAEgASgJEgwKBGxhbmcYAiABKAkSDwoH",
            "YXBwbmFtZRgDIAEoCRINCgV0b2tlbhgEIAEoCRoKCghSZXNwb25zZSK5AQoR",
            "Q3JlYXRlQ29vbG1vb1VzZXIaZwoHUmVxdWVzdBIRCgl1c2VyX25hbWUYASAB",
            "KAkSEAoIcGFzc3dvcmQYAiABKAkSEQoJZGV2aWNlX2lkGAMgASgJEiQKBG1l",
            "dGEYBCABKAsyFi5hb3h2cG4udHlwZXMuTWV0YUluZm8aOwoIUmVzcG9uc2US",
            "DQoFdG9rZW4YASABKAkSIAoEdXNlchgCIAEoCzISLmFveHZwbi50eXBlcy5V",
            "c2VyIlkKDlZlcmlmeVBhc3N3b3JkGioKB1JlcXVlc3QSDQoFdG9rZW4YASAB",
            "KAkSEAoIcGFzc3dvcmQYAiABKAkaGwoIUmVzcG9uc2USDwoHc3VjY2VzcxgB",
            "IAEoCCKNAQocUmVzdG9yZUFwcGxlU3Vic2NyaXB0aW9uVXNlchowCgdSZXF1",
            "ZXN0Eg0KBXRva2VuGAEgASgJEhYKDnRyYW5zYWN0aW9uX2lkGAIgASgJGjsK",
            "CFJlc3BvbnNlEiAKBHVzZXIYASABKAsyEi5hb3h2cG4udHlwZXMuVXNlchIN",
            "CgV0b2tlbhgCIAEoCTK4EgoDQXBpEk4KA0dldBIhLmFveHZwbi5zZXJ2aWNl",
            "cy51c2VyLkdldC5SZXF1ZXN0GiIuYW94dnBuLnNlcnZpY2VzLnVzZXIuR2V0",
            "LlJlc3BvbnNlIgASVgoNUmVzZXRQYXNzd29yZBIrLmFveHZwbi5zZXJ2aWNl",
            "cy51c2VyLlJlc2V0UGFzc3dvcmQuUmVxdWVzdBoWLmdvb2dsZS5wcm90b2J1",
            "Zi5FbXB0eSIAElgKDlVwZGF0ZVBhc3N3b3JkEiwuYW94dnBuLnNlcnZpY2Vz",
            "LnVzZXIuVXBkYXRlUGFzc3dvcmQuUmVxdWVzdBoWLmdvb2dsZS5wcm90b2J1",
            "Zi5FbXB0eSIAElcKBkNyZWF0ZRIkLmFveHZwbi5zZXJ2aWNlcy51c2VyLkNy",
            "ZWF0ZS5SZXF1ZXN0GiUuYW94dnBuLnNlcnZpY2VzLnVzZXIuQ3JlYXRlLlJl",
            "c3BvbnNlIgASRAoGVXBkYXRlEiQuYW94dnBuLnNlcnZpY2VzLnVzZXIuVXBk",
            "YXRlLlJlcXVlc3QaEi5hb3h2cG4udHlwZXMuVXNlciIAEkQKBkRlbGV0ZRIk",
            "LmFveHZwbi5zZXJ2aWNlcy51c2VyLkRlbGV0ZS5SZXF1ZXN0GhIuYW94dnBu",
            "LnR5cGVzLlVzZXIiABJcChBDcmVhdGVWZXJpZnlsaW5rEi4uYW94dnBuLnNl",
            "cnZpY2VzLnVzZXIuQ3JlYXRlVmVyaWZ5bGluay5SZXF1ZXN0GhYuZ29vZ2xl",
            "LnByb3RvYnVmLkVtcHR5IgASUQoEQmluZBIiLmFveHZwbi5zZXJ2aWNlcy51",
            "c2VyLkJpbmQuUmVxdWVzdBojLmFveHZwbi5zZXJ2aWNlcy51c2VyLkJpbmQu",
            "UmVzcG9uc2UiABJvCg5HZXRTaGFyaW5nVXJscxIsLmFveHZwbi5zZXJ2aWNl",
            "cy51c2VyLkdldFNoYXJpbmdVcmxzLlJlcXVlc3QaLS5hb3h2cG4uc2Vydmlj",
            "ZXMudXNlci5HZXRTaGFyaW5nVXJscy5SZXNwb25zZSIAElEKCkdldFFxR3Jv",
            "dXASFi5nb29nbGUucHJvdG9idWYuRW1wdHkaKS5hb3h2cG4uc2VydmljZXMu",
            "dXNlci5HZXRRcUdyb3VwLlJlc3BvbnNlIgASUgoLVHJhbnNmZXJWaXASKS5h",
            "b3h2cG4uc2VydmljZXMudXNlci5UcmFuc2ZlclZpcC5SZXF1ZXN0GhYuZ29v",
            "Z2xlLnByb3RvYnVmLkVtcHR5IgASewoSR2V0VHJhbnNmZXJWaXBMaXN0EjAu",
            "YW94dnBuLnNlcnZpY2VzLnVzZXIuR2V0VHJhbnNmZXJWaXBMaXN0LlJlcXVl",
            "c3QaMS5hb3h2cG4uc2VydmljZXMudXNlci5HZXRUcmFuc2ZlclZpcExpc3Qu",
            "UmVzcG9uc2UiABJ7ChJHZXRTdmlwQ291bnRyeUxpc3QSMC5hb3h2cG4uc2Vy",
            "dmljZXMudXNlci5HZXRTdmlwQ291bnRyeUxpc3QuUmVxdWVzdBoxLmFveHZw",
            "bi5zZXJ2aWNlcy51c2VyLkdldFN2aXBDb3VudHJ5TGlzdC5SZXNwb25zZSIA",
            "EmkKDEdldEFwcENvbmZpZxIqLmFveHZwbi5zZXJ2aWNlcy51c2VyLkdldEFw",
            "cENvbmZpZy5SZXF1ZXN0GisuYW94dnBuLnNlcnZpY2VzLnVzZXIuR2V0QXBw",
            "Q29uZmlnLlJlc3BvbnNlIgASYAoJR2V0VXNlcklkEicuYW94dnBuLnNlcnZp",
            "Y2VzLnVzZXIuR2V0VXNlcklkLlJlcXVlc3QaKC5hb3h2cG4uc2VydmljZXMu",
            "dXNlci5HZXRVc2VySWQuUmVzcG9uc2UiABJpCgxDcmVhdGVVc2VyVjISKi5h",
            "b3h2cG4uc2VydmljZXMudXNlci5DcmVhdGVVc2VyVjIuUmVxdWVzdBorLmFv",
            "eHZwbi5zZXJ2aWNlcy51c2VyLkNyZWF0ZVVzZXJWMi5SZXNwb25zZSIAEnIK",
            "D0dldFdlYnVybEJ5VHlwZRItLmFveHZwbi5zZXJ2aWNlcy51c2VyLkdldFdl",
            "YnVybEJ5VHlwZS5SZXF1ZXN0Gi4uYW94dnBuLnNlcnZpY2VzLnVzZXIuR2V0",
            "V2VidXJsQnlUeXBlLlJlc3BvbnNlIgASZgoLR2V0QXV0aFVzZXISKS5hb3h2",
            "cG4uc2VydmljZXMudXNlci5HZXRBdXRoVXNlci5SZXF1ZXN0GiouYW94dnBu",
            "LnNlcnZpY2VzLnVzZXIuR2V0QXV0aFVzZXIuUmVzcG9uc2UiABJ1ChBCaW5k",
            "RW1haWxXaXRoT3RwEi4uYW94dnBuLnNlcnZpY2VzLnVzZXIuQmluZEVtYWls",
            "V2l0aE90cC5SZXF1ZXN0Gi8uYW94dnBuLnNlcnZpY2VzLnVzZXIuQmluZEVt",
            "YWlsV2l0aE90cC5SZXNwb25zZSIAEnUKEFNlbmRCaW5kRW1haWxPdHASLi5h",
            "b3h2cG4uc2VydmljZXMudXNlci5TZW5kQmluZEVtYWlsT3RwLlJlcXVlc3Qa",
            "Ly5hb3h2cG4uc2VydmljZXMudXNlci5TZW5kQmluZEVtYWlsT3RwLlJlc3Bv",
            "bnNlIgASeAoRQ3JlYXRlQ29vbG1vb1VzZXISLy5hb3h2cG4uc2VydmljZXMu",
            "dXNlci5DcmVhdGVDb29sbW9vVXNlci5SZXF1ZXN0GjAuYW94dnBuLnNlcnZp",
            "Y2VzLnVzZXIuQ3JlYXRlQ29vbG1vb1VzZXIuUmVzcG9uc2UiABJvCg5WZXJp",
            "ZnlQYXNzd29yZBIsLmFveHZwbi5zZXJ2aWNlcy51c2VyLlZlcmlmeVBhc3N3",
            "b3JkLlJlcXVlc3QaLS5hb3h2cG4uc2VydmljZXMudXNlci5WZXJpZnlQYXNz",
            "d29yZC5SZXNwb25zZSIAEpkBChxSZXN0b3JlQXBwbGVTdWJzY3JpcHRpb25V",
            "c2VyEjouYW94dnBuLnNlcnZpY2VzLnVzZXIuUmVzdG9yZUFwcGxlU3Vic2Ny",
            "aXB0aW9uVXNlci5SZXF1ZXN0GjsuYW94dnBuLnNlcnZpY2VzLnVzZXIuUmVz",
            "dG9yZUFwcGxlU3Vic2NyaXB0aW9uVXNlci5SZXNwb25zZSIAQkxaSmdpdGxh",
            "Yi5jb20vYW94dnBuL2NvbW1vbi9wcm90b3MuZ2l0L2dlbmVyYXRlZC1nby9h",
            "b3h2cG4vc2VydmljZXMvdXNlcjt1c2VyYgZwcm90bzM="));
      // The dependency array lists the imports in the order the serialized bytes declare them. The
      // outer type info passes null for enums and extensions, then one entry per top-level message
      // by position. A null entry binds no C# class at that position. Each non-null entry binds a
      // class and its Parser, and nests Request and Response entries whose name arrays follow
      // field order, for example "Token", "DeviceId", "NoCache" for Get.Request. The trailing {
      // null } array gives those messages a single nested slot with no class of its own. Any
      // mismatch with the bytes misaligns reflection.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Evlalor.Types.UserReflection.Descriptor, global::Evlalor.Types.AppReflection.Descriptor, global::Google.Protobuf.WellKnownTypes.EmptyReflection.Descriptor, global::Google.Protobuf.WellKnownTypes.FieldMaskReflection.Descriptor, global::Evlalor.Types.CommonReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.User.Get), global::Evlalor.Services.User.Get.Parser, null, null, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.User.Get.Types.Request), global::Evlalor.Services.User.Get.Types.Request.Parser, new[]{ "Token", "DeviceId", "NoCache" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.User.Get.Types.Response), global::Evlalor.Services.User.Get.Types.Response.Parser, new[]{ "User", "Token" }, null, null, null, null)}),
            null,
            null,
            null,
            null,
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.User.CreateVerifylink), global::Evlalor.Services.User.CreateVerifylink.Parser, null, null, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.User.CreateVerifylink.Types.Request), global::Evlalor.Services.User.CreateVerifylink.Types.Request.Parser, new[]{ "Token", "Email", "Language", "AppName" }, null, null, null, null)}),
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.User.Create), global::Evlalor.Services.User.Create.Parser, null, null, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.User.Create.Types.Request), global::Evlalor.Services.User.Create.Types.Request.Parser, new[]{ "Email", "Password", "EmailCode", "DeviceId", "Language", "AppVersion", "Meta", "Channel", "ReferCode" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.User.Create.Types.Response), global::Evlalor.Services.User.Create.Types.Response.Parser, new[]{ "Token", "User" }, null, null, null, null)}),
            null,
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.User.GetSharingUrls), global::Evlalor.Services.User.GetSharingUrls.Parser, null, null, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.User.GetSharingUrls.Types.Request), global::Evlalor.Services.User.GetSharingUrls.Types.Request.Parser, new[]{ "Extends", "AppName" }, null, null, null, new pbr::GeneratedClrTypeInfo[] { null, }),
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.User.GetSharingUrls.Types.Response), global::Evlalor.Services.User.GetSharingUrls.Types.Response.Parser, new[]{ "Urls", "Extends" }, null, null, null, new pbr::GeneratedClrTypeInfo[] { null, })}),
            null,
            null,
            null,
            null,
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.User.GetAppConfig), global::Evlalor.Services.User.GetAppConfig.Parser, null, null, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.User.GetAppConfig.Types.Request), global::Evlalor.Services.User.GetAppConfig.Types.Request.Parser, new[]{ "AppChannel", "AppName", "ChannelCode", "AppVersion" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.User.GetAppConfig.Types.Response), global::Evlalor.Services.User.GetAppConfig.Types.Response.Parser, new[]{ "OrderRedirect", "MaxOnlineDevices", "TransferVip", "Extends", "TransferVipMinKeep", "IsChinaMode" }, null, null, null, new pbr::GeneratedClrTypeInfo[] { null, })}),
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
