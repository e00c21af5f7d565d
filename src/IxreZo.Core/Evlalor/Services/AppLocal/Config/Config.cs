/*
 * Defines protobuf enums for AppLocal configuration: a debug request filter and a routing rule.
 * Each starts at zero, so an unset field reads as All or Auto.
 */
namespace Evlalor.Services.AppLocal.Config;
using global::System;
using global::System.Collections.Generic;
using global::System.IO;
using global::System.Linq;
using pbr = global::Google.Protobuf.Reflection;

#region Enums

public enum DebugRequestModel {
  [pbr::OriginalName("ALL")] All = 0,
  [pbr::OriginalName("ONLY_NODE")] OnlyNode = 1,
  [pbr::OriginalName("ONLY_DNS")] OnlyDns = 2,
  [pbr::OriginalName("ONLY_BACKUP")] OnlyBackup = 3,
  [pbr::OriginalName("ONLY_SSS")] OnlySss = 4,
  [pbr::OriginalName("ONLY_API_IPV4")] OnlyApiIpv4 = 5
}

public enum RoutingRule {
  [pbr::OriginalName("AUTO")] Auto = 0,
  [pbr::OriginalName("FULL")] Full = 1
}

#endregion
