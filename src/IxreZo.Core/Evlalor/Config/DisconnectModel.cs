/*
 * Defines a protobuf enum of disconnect modes. OriginalName keeps the wire names, so a wire name
 * like USEDTIME maps to the member Usedtime.
 */
namespace Evlalor.Config;
using global::System;
using global::System.Collections.Generic;
using global::System.IO;
using global::System.Linq;
using global::System.Threading.Tasks;
using global::Google.Protobuf;
using global::Google.Protobuf.Collections;
using global::Grpc.Core;
using pbr = global::Google.Protobuf.Reflection;

public enum DisconnectModel {
  [pbr::OriginalName("NONE")] None = 0,
  [pbr::OriginalName("DURATION_CHANGED")] DurationChanged = 1,
  [pbr::OriginalName("USEDTIME")] Usedtime = 2
}
