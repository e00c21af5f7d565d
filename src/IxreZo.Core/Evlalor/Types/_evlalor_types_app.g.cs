#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Evlalor.Types {

  /// <summary>Holder for reflection information generated from evlalor/types/app.proto</summary>
  public static partial class AppReflection {
    #region Descriptor
    /// <summary>File descriptor for evlalor/types/app.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    private static pbr::FileDescriptor descriptor;

    static AppReflection() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChZhb3h2cG4vdHlwZXMvYXBwLnByb3RvEgxhb3h2cG4udHlwZXMaHmdvb2ds",
            "ZS9wcm90b2J1Zi93cmFwcGVycy5wcm90byLADgoHQXBwSW5mbxImCgNkZXYY",
            "ASABKAsyGS5hb3h2cG4udHlwZXMuQXBwSW5mby5EZXYSJgoDYXBwGAIgASgL",
            "MhkuYW94dnBuLnR5cGVzLkFwcEluZm8uQXBwGqsDCgNEZXYSCgoCaWQYASAB",
            "KAkSDgoGb2xkX2lkGAggASgJEgwKBGFyY2gYAiABKAkSDAoEbmFtZRgDIAEo",
            "CRI0Cgd3aW5kb3dzGAQgASgLMiEuYW94dnBuLnR5cGVzLkFwcEluZm8uRGV2",
            "LldpbmRvd3NIABI0CgdhbmRyb2lkGAUgASgLMiEuYW94dnBuLnR5cGVzLkFw",
            "cEluZm8uRGV2LkFuZHJvaWRIABIwCgVtYWNvcxgGIAEoCzIfLmFveHZwbi50",
            "eXBlcy5BcHBJbmZvLkRldi5NYWNPU0gAEiwKA2lvcxgHIAEoCzIdLmFveHZw",
            "bi50eXBlcy5BcHBJbmZvLkRldi5JT1NIABoaCgdXaW5kb3dzEg8KB3ZlcnNp",
            "b24YASABKAkaTAoHQW5kcm9pZBIPCgd2ZXJzaW9uGAEgASgJEgsKA3NkaxgC",
            "IAEoCRIUCgxtYW51ZmFjdHVyZXIYAyABKAkSDQoFbW9kZWwYBCABKAkaGAoF",
            "TWFjT1MSDwoHdmVyc2lvbhgBIAEoCRoWCgNJT1MSDwoHdmVyc2lvbhgBIAEo",
            "CUIECgJvcxq2CgoDQXBwEjIKB3ZlcnNpb24YBSABKAsyIS5hb3h2cG4udHlw",
            "ZXMuQXBwSW5mby5BcHAuVmVyc2lvbhI0Cgd3aW5kb3dzGAEgASgLMiEuYW94",
            "dnBuLnR5cGVzLkFwcEluZm8uQXBwLldpbmRvd3NIABI0CgdhbmRyb2lkGAIg",
            "ASgLMiEuYW94dnBuLnR5cGVzLkFwcEluZm8uQXBwLkFuZHJvaWRIABIwCgVt",
            "YWNvcxgDIAEoCzIfLmFveHZwbi50eXBlcy5BcHBJbmZvLkFwcC5NYWNPU0gA",
            "EiwKA2lvcxgEIAEoCzIdLmFveHZwbi50eXBlcy5BcHBJbmZvLkFwcC5JT1NI",
            "ABpBCgdWZXJzaW9uEgwKBG1haW4YASABKAkSDAoEdmlldxgCIAEoCRIMCgRw",
            "b3J0GAMgASgJEgwKBGNvcmUYBCABKAkaCQoHV2luZG93cxrIBgoHQW5kcm9p",
            "ZBIKCgJpZBgCIAEoCRIRCglpbnN0YWxsZXIYAyABKAkSOAoGZmxhdm9yGAQg",
            "ASgOMiguYW94dnBuLnR5cGVzLkFwcEluZm8uQXBwLkFuZHJvaWQuRmxhdm9y",
            "IuMFCgZGbGF2b3ISCwoHREVGQVVMVBAAEg4KClBMQVlfU1RPUkUQARIICgRX",
            "T0xGEAISCAoEV0lORRADEggKBEtZTEUQBBIHCgNHSU4QBRIICgRCRUVSEAYS",
            "CwoHV0hJU0tFWRAHEgcKA1JVTRAIEgoKBkJSQU5EWRAJEggKBFNBS0UQChIJ",
            "CgVWT0RLQRALEggKBEJVTEwQDBIHCgNDT1cQDRIMCghDT0NLVEFJTBAOEgoK",
            "Bk1PSklUTxAPEggKBFNPSlUQEBILCgdTUElSSVRTEBESCwoHTUFSVElOSRAS",
            "EgYKAlhPEBMSCAoEVlNPUBAUEgoKBk1PVVRBSRAVEgsKB1RFUVVJTEEQFhIK",
            "CgZDT0ZGRUUQFxIJCgVMQVRURRAYEgkKBUNBUFBVEBkSCQoFTU9DSEEQGhIM",
            "CghFWFBSRVNTTxAbEg0KCU1BQ0NISUFUTxAcEgkKBUJSRVZFEB0SCAoETUlM",
            "SxAeEgYKAlVDEB8SCAoEUUlIVRAgEgkKBUFQUExFECESCgoGQkFOQU5BECIS",
            "CgoGQ0hFUlJZECMSCwoHQ09DT05VVBAkEgoKBkRVUklBThAlEgoKBkdSQVBF",
            "UxAmEgkKBUdVQVZBECcSCAoES0lXSRAoEgoKBkxZQ0hFRRApEgoKBkxPTkdB",
            "ThAqEgkKBU1BTkdPECsSCgoGT1JBTkdFECwSCgoGUEFQQVlBEC0SCQoFUEVB",
            "Q0gQLhIICgRQRUFSEC8SDQoJUElORUFQUExFEDASDAoIUkFNQlVUQU4QMRIN",
            "CglTVEFSRlJVSVQQMhIOCgpTVFJBV0JFUlJZEDMSDgoKV0FURVJNRUxPThA0",
            "EgoKBkhVQVdFSRA1EgkKBUhPTk9SEDYSCwoHVEVOQ0VOVBA3EgkKBUJBSURV",
            "EDgSCgoGWElBT01JEDkSCAoEVklWTxA6EggKBE9QUE8QOxIQCgxUSFJFRVNJ",
            "WFpFUk8QPBINCglBUFBTRkxZRVIQPRoHCgVNYWNPUxqGAQoDSU9TEg4KBmJ1",
            "bmRsZRgEIAEoCRI0CgZzb3VyY2UYBSABKA4yJC5hb3h2cG4udHlwZXMuQXBw",
            "SW5mby5BcHAuSU9TLlNvdXJjZSI5CgZTb3VyY2USDQoJQVBQX1NUT1JFEAAS",
            "DwoLVEVTVF9GTElHSFQQARIPCgtERVZFTE9QTUVOVBACQgQKAm9zItoDCghB",
            "cHBTdGF0ZRItCgZhc3NldHMYASABKAsyHS5hb3h2cG4udHlwZXMuQXBwU3Rh",
            "dGUuQXNzZXRzEisKBWNvbmZzGAIgASgLMhwuYW94dnBuLnR5cGVzLkFwcFN0",
            "YXRlLkNvbmZzEisKBXByZWZzGAMgASgLMhwuYW94dnBuLnR5cGVzLkFwcFN0",
            "YXRlLlByZWZzGicKBkFzc2V0cxIPCgd2ZXJzaW9uGAEgASgEEgwKBGhhc2gY",
            "AiABKAkaIQoFQ29uZnMSGAoQbm9kZV9zbmFwc2hvdF9pZBgBIAEoCRr4AQoF",
            "UHJlZnMSPgoMcm91dGluZ19ydWxlGAEgASgOMiguYW94dnBuLnR5cGVzLkFw",
            "cFN0YXRlLlByZWZzLlJvdXRpbmdSdWxlEjMKDXpvbmVfc2VsZWN0ZWQYAiAB",
            "KAsyHC5nb29nbGUucHJvdG9idWYuU3RyaW5nVmFsdWUSEAoIZGVidWdfdWkY",
            "AyABKAgSDwoHY2FwdGNoYRgEIAEoCBI0Cg5ub2Rlc19zZWxlY3RlZBgFIAMo",
            "CzIcLmdvb2dsZS5wcm90b2J1Zi5TdHJpbmdWYWx1ZSIhCgtSb3V0aW5nUnVs",
            "ZRIICgRBVVRPEAASCAoERlVMTBABIvMGCgpBcHBWZXJzaW9uEjEKB3dpbmRv",
            "d3MYASABKAsyIC5hb3h2cG4udHlwZXMuQXBwVmVyc2lvbi5XaW5kb3dzEjEK",
            "B2FuZHJvaWQYAiABKAsyIC5hb3h2cG4udHlwZXMuQXBwVmVyc2lvbi5BbmRy",
            "b2lkEi0KBW1hY29zGAMgASgLMh4uYW94dnBuLnR5cGVzLkFwcFZlcnNpb24u",
            "TWFjT1MSKQoDaW9zGAQgASgLMhwuYW94dnBuLnR5cGVzLkFwcFZlcnNpb24u",
            "SU9TGmQKB1dpbmRvd3MSDwoHdmVyc2lvbhgBIAEoCRIxCgdwYWNrYWdlGAIg",
            "ASgLMiAuYW94dnBuLnR5cGVzLkFwcFZlcnNpb24uUGFja2FnZRIVCg1sZWFz",
            "dF92ZXJzaW9uGAMgASgJGqUCCgdBbmRyb2lkEjkKB2RlZmF1bHQYASABKAsy",
            "KC5hb3h2cG4udHlwZXMuQXBwVmVyc2lvbi5BbmRyb2lkLkRlZmF1bHQSNwoG",
            "Z29vZ2xlGAIgASgLMicuYW94dnBuLnR5cGVzLkFwcFZlcnNpb24uQW5kcm9p",
            "ZC5Hb29nbGUaZAoHRGVmYXVsdBIPCgd2ZXJzaW9uGAEgASgJEjEKB3BhY2th",
            "Z2UYAiABKAsyIC5hb3h2cG4udHlwZXMuQXBwVmVyc2lvbi5QYWNrYWdlEhUK",
            "DWxlYXN0X3ZlcnNpb24YAyABKAkaQAoGR29vZ2xlEg8KB3ZlcnNpb24YASAB",
            "KAkSDgoGYXBwX2lkGAIgASgJEhUKDWxlYXN0X3ZlcnNpb24YAyABKAkaYgoF",
            "TWFjT1MSDwoHdmVyc2lvbhgBIAEoCRIxCgdwYWNrYWdlGAIgASgLMiAuYW94",
            "dnBuLnR5cGVzLkFwcFZlcnNpb24uUGFja2FnZRIVCg1sZWFzdF92ZXJzaW9u",
            "GAMgASgJGoMBCgNJT1MSOAoJYXBwX3N0b3JlGAEgASgLMiUuYW94dnBuLnR5",
            "cGVzLkFwcFZlcnNpb24uSU9TLkFwcFN0b3JlGkIKCEFwcFN0b3JlEg8KB3Zl",
            "cnNpb24YASABKAkSDgoGYXBwX2lkGAIgASgJEhUKDWxlYXN0X3ZlcnNpb24Y",
            "AyABKAkaLQoHUGFja2FnZRIMCgRoYXNoGAEgASgJEhQKDGRvd25sb2FkX3Vy",
            "bBgCIAMoCSJbCghNZXRhSW5mbxIQCgh0cmFjZV9pZBgBIAEoCRILCgNjaWQY",
            "AiABKAkSDgoGcmVnaW9uGAMgASgJEhEKCWNsaWVudF9pcBgEIAEoCRINCgV0",
            "b2tlbhgFIAEoCSJfCg5BcHBWZXJzaW9uSW5mbxIPCgd3aW5kb3dzGAEgASgI",
            "Eg8KB2FuZHJvaWQYAiABKAgSDQoFbWFjb3MYAyABKAgSCwoDaW9zGAQgASgI",
            "Eg8KB3ZlcnNpb24YBSABKAkqNQoFQXBwSWQSCgoGQW94VnBuEAASCwoHQW94",
            "Vm5ldBABEgkKBVdlbmV0EAISCAoEUHVyZRADKv8BCgZGbGF2b3ISDgoKZ29v",
            "Z2xlcGxheRAAEgwKCGFwcHN0b3JlEAESBwoDYXBrEAISCAoEd29sZhADEggK",
            "BHdpbmUQBBIICgRreWxlEAUSEAoMcGxhY2Vob2xkZXJCEAYSEAoMcGxhY2Vo",
            "b2xkZXJDEAcSEAoMcGxhY2Vob2xkZXJEEAgSEAoMcGxhY2Vob2xkZXJFEAkS",
            "EAoMcGxhY2Vob2xkZXJGEAoSEAoMcGxhY2Vob2xkZXJHEAsSEAoMcGxhY2Vo",
            "b2xkZXJIEAwSEAoMcGxhY2Vob2xkZXJJEA0SEAoMcGxhY2Vob2xkZXJKEA4S",
            "DgoKREVQUkVDQVRFRBBjKjYKBk9zVHlwZRILCgdXaW5kb3dzEAASCQoFTWFj",
            "b3MQARIHCgNJb3MQAhILCgdBbmRyb2lkEAMq/QIKB0NoYW5uZWwSCAoESE9N",
            "RRAAEhMKD0dPT0xFUExBWV9TVE9SRRABEggKBFdPTEYQAhIICgRXSU5FEAMS",
            "CAoES1lMRRAEEgcKA0dJThAFEggKBEJFRVIQBhILCgdXSElTS0VZEAcSBwoD",
            "UlVNEAgSCgoGQlJBTkRZEAkSCAoEU0FLRRAKEgkKBVZPREtBEAsSCAoEQlVM",
            "TBAMEgcKA0NPVxANEgwKCENPQ0tUQUlMEA4SCgoGTU9KSVRPEA8SCAoEU09K",
            "VRAQEgsKB1NQSVJJVFMQERILCgdNQVJUSU5JEBISBgoCWE8QExIICgRWU09Q",
            "EBQSCgoGTU9VVEFJEBUSCwoHVEVRVUlMQRAWEgoKBkNPRkZFRRAXEgkKBUxB",
            "VFRFEBgSCQoFQ0FQUFUQGRIJCgVNT0NIQRAaEgwKCEVYUFJFU1NPEBsSDQoJ",
            "TUFDQ0hJQVRPEBwSCQoFQlJFVkUQHRIICgRNSUxLEB4SBgoCVUMQHxIICgRR",
            "SUhVECAqdQoJUHJvdG9UeXBlEhAKDFZsZXNzT3JYbGVzcxAAEgoKBlRyb2ph",
            "bhABEgkKBVZsZXNzEAISCQoFWGxlc3MQAxILCgdWbGVzc1JWEAQSGAoUWGxl",
            "c3NPclZsZXNzT3JUcm9qYW4QYxINCghBbGxQcm90bxDnByoxCgdWcG5Nb2Rl",
            "EhIKDkNoaW5hVG9PdmVyc2VhEAASEgoOT3ZlcnNlYVRvQ2hpbmEQASpdCgxB",
            "cmNoaXRlY3R1cmUSHAoYQVJDSElURUNUVVJFX1VOU1BFQ0lGSUVEEAASFwoT",
            "QVJDSElURUNUVVJFX1g4Nl82NBABEhYKEkFSQ0hJVEVDVFVSRV9BUk02NBAC",
            "Qj9aPWdpdGxhYi5jb20vYW94dnBuL2NvbW1vbi9wcm90b3MuZ2l0L2dlbmVy",
            "YXRlZC1nby9hb3h2cG4vdHlwZXNiBnByb3RvMw=="));
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.WrappersReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::Evlalor.Types.AppId), typeof(global::Evlalor.Types.Flavor), typeof(global::Evlalor.Types.OsType), typeof(global::Evlalor.Types.Channel), typeof(global::Evlalor.Types.ProtoType), typeof(global::Evlalor.Types.VpnMode), typeof(global::Evlalor.Types.Architecture), }, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Types.AppInfo), global::Evlalor.Types.AppInfo.Parser, new[]{ "Dev", "App" }, null, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Types.AppInfo.Types.Dev), global::Evlalor.Types.AppInfo.Types.Dev.Parser, new[]{ "Id", "OldId", "Arch", "Name", "Windows", "Android", "Macos", "Ios" }, new[]{ "Os" }, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Types.AppInfo.Types.Dev.Types.Windows), global::Evlalor.Types.AppInfo.Types.Dev.Types.Windows.Parser, new[]{ "Version" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Types.AppInfo.Types.Dev.Types.Android), global::Evlalor.Types.AppInfo.Types.Dev.Types.Android.Parser, new[]{ "Version", "Sdk", "Manufacturer", "Model" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Types.AppInfo.Types.Dev.Types.MacOS), global::Evlalor.Types.AppInfo.Types.Dev.Types.MacOS.Parser, new[]{ "Version" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Types.AppInfo.Types.Dev.Types.IOS), global::Evlalor.Types.AppInfo.Types.Dev.Types.IOS.Parser, new[]{ "Version" }, null, null, null, null)}),
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Types.AppInfo.Types.App), global::Evlalor.Types.AppInfo.Types.App.Parser, new[]{ "Version", "Windows", "Android", "Macos", "Ios" }, new[]{ "Os" }, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Types.AppInfo.Types.App.Types.Version), global::Evlalor.Types.AppInfo.Types.App.Types.Version.Parser, new[]{ "Main", "View", "Port", "Core" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Types.AppInfo.Types.App.Types.Windows), global::Evlalor.Types.AppInfo.Types.App.Types.Windows.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Types.AppInfo.Types.App.Types.Android), global::Evlalor.Types.AppInfo.Types.App.Types.Android.Parser, new[]{ "Id", "Installer", "Flavor" }, null, new[]{ typeof(global::Evlalor.Types.AppInfo.Types.App.Types.Android.Types.Flavor) }, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Types.AppInfo.Types.App.Types.MacOS), global::Evlalor.Types.AppInfo.Types.App.Types.MacOS.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Types.AppInfo.Types.App.Types.IOS), global::Evlalor.Types.AppInfo.Types.App.Types.IOS.Parser, new[]{ "Bundle", "Source" }, null, new[]{ typeof(global::Evlalor.Types.AppInfo.Types.App.Types.IOS.Types.Source) }, null, null)})}),
            null,
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Types.AppVersion), global::Evlalor.Types.AppVersion.Parser, new[]{ "Windows", "Android", "Macos", "Ios" }, null, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Types.AppVersion.Types.Windows), global::Evlalor.Types.AppVersion.Types.Windows.Parser, new[]{ "Version", "Package", "LeastVersion" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Types.AppVersion.Types.Android), global::Evlalor.Types.AppVersion.Types.Android.Parser, new[]{ "Default", "Google" }, null, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Types.AppVersion.Types.Android.Types.Default), global::Evlalor.Types.AppVersion.Types.Android.Types.Default.Parser, new[]{ "Version", "Package", "LeastVersion" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Types.AppVersion.Types.Android.Types.Google), global::Evlalor.Types.AppVersion.Types.Android.Types.Google.Parser, new[]{ "Version", "AppId", "LeastVersion" }, null, null, null, null)}),
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Types.AppVersion.Types.MacOS), global::Evlalor.Types.AppVersion.Types.MacOS.Parser, new[]{ "Version", "Package", "LeastVersion" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Types.AppVersion.Types.IOS), global::Evlalor.Types.AppVersion.Types.IOS.Parser, new[]{ "AppStore" }, null, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Types.AppVersion.Types.IOS.Types.AppStore), global::Evlalor.Types.AppVersion.Types.IOS.Types.AppStore.Parser, new[]{ "Version", "AppId", "LeastVersion" }, null, null, null, null)}),
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Types.AppVersion.Types.Package), global::Evlalor.Types.AppVersion.Types.Package.Parser, new[]{ "Hash", "DownloadUrl" }, null, null, null, null)}),
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Types.MetaInfo), global::Evlalor.Types.MetaInfo.Parser, new[]{ "TraceId", "Cid", "Region", "ClientIp", "Token" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Types.AppVersionInfo), global::Evlalor.Types.AppVersionInfo.Parser, new[]{ "Windows", "Android", "Macos", "Ios", "Version" }, null, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
