/*
 * Builds the protobuf reflection descriptor for the luckydraw service API once per process and
 * exposes it to callers. A static constructor decodes an embedded base64 serialized file
 * descriptor and links it to the descriptors of two dependency files in Evlalor.Types. It then
 * binds each CLR message class and its Parser to the matching message in that descriptor. The
 * message classes are GetLuckyDraw, GetUserLuckyDraw, StartLuckyDraw, GetLuckydrawAttempts,
 * GetRecentWins and GetLuckydrawRules, each with nested Request and Response types. Callers only
 * read ApiReflection.Descriptor, and the runtime runs the static constructor before that first
 * read.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Evlalor.Services.Luckydraw {

  /// <summary>
  /// Static holder with no instances, so the descriptor is shared process-wide and built exactly
  /// once by the type initializer.
  /// </summary>
  public static class ApiReflection {

    #region Descriptor
    /// <summary>
    /// Assigned only in the static constructor below; if that constructor throws, every later
    /// access to this type raises TypeInitializationException rather than yielding null.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Read-only entry point that returns the shared instance; it has no lazy logic of its own
    /// because the static constructor has already filled the field.
    /// </summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    /// <summary>
    /// Order matters: the bytes are decoded first, and only then is the descriptor built, since
    /// FromGeneratedCode needs the complete serialized data in one call.
    /// </summary>
    static ApiReflection() {
      // The chunks are joined with string.Concat into one base64 string before decoding, so they
      // must stay in this order and unaltered; a malformed string makes Convert.FromBase64String
      // throw FormatException and fail type initialization.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
        "CiNhb3h2cG4vc2VydmljZXMvbHVja3lkcmF3L2FwaS5wcm90bxIZYW94dnBu",
        "LnNlcnZpY2VzLmx1Y2t5ZHJhdxoZYW94dnBuL3R5cGVzL2NvbW1vbi5wcm90",
        "bxocYW94dnBuL3R5cGVzL2x1Y2t5ZHJhdy5wcm90byKlAQoMR2V0THVja3lE",
        "cmF3GlkKB1JlcXVlc3QSLQoLYXBwX2NoYW5uZWwYASABKA4yGC5hb3h2cG4u",
        "dHlwZXMuQXBwQ2hhbm5lbBIQCghsYW5ndWFnZRgCIAEoCRINCgV0b2tlbhgD",
        "IAEoCRo6CghSZXNwb25zZRIuCgdyZXdhcmRzGAEgAygLMh0uYW94dnBuLnR5",
        "cGVzLkx1Y2t5ZHJhd1Jld2FyZCJ7ChBHZXRVc2VyTHVja3lEcmF3GioKB1Jl",
        "cXVlc3QSDQoFdG9rZW4YASABKAkSEAoIbGFuZ3VhZ2UYAiABKAkaOwoIUmVz",
        "cG9uc2USLwoKbHVja3lkcmF3cxgBIAMoCzIbLmFveHZwbi50eXBlcy5Vc2Vy",
        "THVja3lkcmF3IroBCg5TdGFydEx1Y2t5RHJhdxpsCgdSZXF1ZXN0EhEKCWRl",
        "dmljZV9pZBgBIAEoCRINCgV0b2tlbhgCIAEoCRItCgthcHBfY2hhbm5lbBgD",
        "IAEoDjIYLmFveHZwbi50eXBlcy5BcHBDaGFubmVsEhAKCGxhbmd1YWdlGAQg",
        "ASgJGjoKCFJlc3BvbnNlEi4KCWx1Y2t5ZHJhdxgBIAEoCzIbLmFveHZwbi50",
        "eXBlcy5Vc2VyTHVja3lkcmF3Ik4KFEdldEx1Y2t5ZHJhd0F0dGVtcHRzGhgK",
        "B1JlcXVlc3QSDQoFdG9rZW4YASABKAkaHAoIUmVzcG9uc2USEAoIYXR0ZW1w",
        "dHMYASABKAUigAEKDUdldFJlY2VudFdpbnMaOQoHUmVxdWVzdBINCgV0b2tl",
        "bhgBIAEoCRIQCghsYW5ndWFnZRgCIAEoCRINCgVsaW1pdBgDIAEoBRo0CghS",
        "ZXNwb25zZRIoCgdyZWNvcmRzGAEgAygLMhcuYW94dnBuLnR5cGVzLldpblJl",
        "Y29yZCKXAQoRR2V0THVja3lkcmF3UnVsZXMaSgoHUmVxdWVzdBIQCghsYW5n",
        "dWFnZRgBIAEoCRItCgthcHBfY2hhbm5lbBgCIAEoDjIYLmFveHZwbi50eXBl",
        "cy5BcHBDaGFubmVsGjYKCFJlc3BvbnNlEioKBXJ1bGVzGAEgAygLMhsuYW94",
        "dnBuLnR5cGVzLkx1Y2t5ZHJhd1J1bGUygQYKA0FwaRJzCgxHZXRMdWNreURy",
        "YXcSLy5hb3h2cG4uc2VydmljZXMubHVja3lkcmF3LkdldEx1Y2t5RHJhdy5S",
        "ZXF1ZXN0GjAuYW94dnBuLnNlcnZpY2VzLmx1Y2t5ZHJhdy5HZXRMdWNreURy",
        "YXcuUmVzcG9uc2UiABJ/ChBHZXRVc2VyTHVja3lEcmF3EjMuYW94dnBuLnNl",
        "cnZpY2VzLmx1Y2t5ZHJhdy5HZXRVc2VyTHVja3lEcmF3LlJlcXVlc3QaNC5h",
        "b3h2cG4uc2VydmljZXMubHVja3lkcmF3LkdldFVzZXJMdWNreURyYXcuUmVz",
        "cG9uc2UiABJ5Cg5TdGFydEx1Y2t5RHJhdxIxLmFveHZwbi5zZXJ2aWNlcy5s",
        "dWNreWRyYXcuU3RhcnRMdWNreURyYXcuUmVxdWVzdBoyLmFveHZwbi5zZXJ2",
        "aWNlcy5sdWNreWRyYXcuU3RhcnRMdWNreURyYXcuUmVzcG9uc2UiABKLAQoU",
        "R2V0THVja3lkcmF3QXR0ZW1wdHMSNy5hb3h2cG4uc2VydmljZXMubHVja3lk",
        "cmF3LkdldEx1Y2t5ZHJhd0F0dGVtcHRzLlJlcXVlc3QaOC5hb3h2cG4uc2Vy",
        "dmljZXMubHVja3lkcmF3LkdldEx1Y2t5ZHJhd0F0dGVtcHRzLlJlc3BvbnNl",
        "IgASdgoNR2V0UmVjZW50V2lucxIwLmFveHZwbi5zZXJ2aWNlcy5sdWNreWRy",
        "YXcuR2V0UmVjZW50V2lucy5SZXF1ZXN0GjEuYW94dnBuLnNlcnZpY2VzLmx1",
        "Y2t5ZHJhdy5HZXRSZWNlbnRXaW5zLlJlc3BvbnNlIgASggEKEUdldEx1Y2t5",
        "ZHJhd1J1bGVzEjQuYW94dnBuLnNlcnZpY2VzLmx1Y2t5ZHJhdy5HZXRMdWNr",
        "eWRyYXdSdWxlcy5SZXF1ZXN0GjUuYW94dnBuLnNlcnZpY2VzLmx1Y2t5ZHJh",
        "dy5HZXRMdWNreWRyYXdSdWxlcy5SZXNwb25zZSIAQlZaVGdpdGxhYi5jb20v",
        "YW94dnBuL2NvbW1vbi9wcm90b3MuZ2l0L2dlbmVyYXRlZC1nby9hb3h2cG4v",
        "c2VydmljZXMvbHVja3lkcmF3O2x1Y2t5ZHJhd2IGcHJvdG8z"));
      // Reading the two dependency Descriptor properties triggers their own static initializers
      // first, and FromGeneratedCode uses them to resolve the types this file imports. The outer
      // GeneratedClrTypeInfo passes null for top-level enums and extensions and lists one entry
      // per message, in the same order as the messages in the descriptor. For each message, the
      // arguments are the CLR type, its parser, the property names, oneofs, nested enums,
      // extensions and nested types. The outer messages have null property names and two nested
      // types, Request and Response. The property-name arrays must line up one-to-one with the
      // fields of each message in declaration order; for example, StartLuckyDraw.Request has four
      // fields and so lists DeviceId, Token, AppChannel and Language.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Evlalor.Types.CommonReflection.Descriptor, global::Evlalor.Types.LuckydrawReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.Luckydraw.GetLuckyDraw), global::Evlalor.Services.Luckydraw.GetLuckyDraw.Parser, null, null, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.Luckydraw.GetLuckyDraw.Types.Request), global::Evlalor.Services.Luckydraw.GetLuckyDraw.Types.Request.Parser, new[]{ "AppChannel", "Language", "Token" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.Luckydraw.GetLuckyDraw.Types.Response), global::Evlalor.Services.Luckydraw.GetLuckyDraw.Types.Response.Parser, new[]{ "Rewards" }, null, null, null, null)}),
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.Luckydraw.GetUserLuckyDraw), global::Evlalor.Services.Luckydraw.GetUserLuckyDraw.Parser, null, null, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.Luckydraw.GetUserLuckyDraw.Types.Request), global::Evlalor.Services.Luckydraw.GetUserLuckyDraw.Types.Request.Parser, new[]{ "Token", "Language" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.Luckydraw.GetUserLuckyDraw.Types.Response), global::Evlalor.Services.Luckydraw.GetUserLuckyDraw.Types.Response.Parser, new[]{ "Luckydraws" }, null, null, null, null)}),
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.Luckydraw.StartLuckyDraw), global::Evlalor.Services.Luckydraw.StartLuckyDraw.Parser, null, null, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.Luckydraw.StartLuckyDraw.Types.Request), global::Evlalor.Services.Luckydraw.StartLuckyDraw.Types.Request.Parser, new[]{ "DeviceId", "Token", "AppChannel", "Language" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.Luckydraw.StartLuckyDraw.Types.Response), global::Evlalor.Services.Luckydraw.StartLuckyDraw.Types.Response.Parser, new[]{ "Luckydraw" }, null, null, null, null)}),
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.Luckydraw.GetLuckydrawAttempts), global::Evlalor.Services.Luckydraw.GetLuckydrawAttempts.Parser, null, null, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.Luckydraw.GetLuckydrawAttempts.Types.Request), global::Evlalor.Services.Luckydraw.GetLuckydrawAttempts.Types.Request.Parser, new[]{ "Token" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.Luckydraw.GetLuckydrawAttempts.Types.Response), global::Evlalor.Services.Luckydraw.GetLuckydrawAttempts.Types.Response.Parser, new[]{ "Attempts" }, null, null, null, null)}),
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.Luckydraw.GetRecentWins), global::Evlalor.Services.Luckydraw.GetRecentWins.Parser, null, null, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.Luckydraw.GetRecentWins.Types.Request), global::Evlalor.Services.Luckydraw.GetRecentWins.Types.Request.Parser, new[]{ "Token", "Language", "Limit" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.Luckydraw.GetRecentWins.Types.Response), global::Evlalor.Services.Luckydraw.GetRecentWins.Types.Response.Parser, new[]{ "Records" }, null, null, null, null)}),
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.Luckydraw.GetLuckydrawRules), global::Evlalor.Services.Luckydraw.GetLuckydrawRules.Parser, null, null, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.Luckydraw.GetLuckydrawRules.Types.Request), global::Evlalor.Services.Luckydraw.GetLuckydrawRules.Types.Request.Parser, new[]{ "Language", "AppChannel" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.Luckydraw.GetLuckydrawRules.Types.Response), global::Evlalor.Services.Luckydraw.GetLuckydrawRules.Types.Response.Parser, new[]{ "Rules" }, null, null, null, null)})
          }));
    }
    #endregion

  }
}
#endregion Designer generated code
