/*
 * Defines two protobuf enums shared by the AppLocal services: a reason code and a four-step
 * lifecycle state. OriginalName holds each wire name, uppercase for State and as written for
 * Reason. Zero is each enum's value when a field is unset.
 */
namespace Evlalor.Services.AppLocal;
using global::System;
using global::System.Collections.Generic;
using global::System.IO;
using global::System.Linq;
using global::System.Threading.Tasks;
using global::Google.Protobuf;
using global::Google.Protobuf.Collections;
using global::Grpc.Core;
using pbr = global::Google.Protobuf.Reflection;

public enum Reason {
  [pbr::OriginalName("None")] None = 0,
  [pbr::OriginalName("Network")] Network = 1,
  [pbr::OriginalName("Failure")] Failure = 2,
  [pbr::OriginalName("Better")] Better = 3
}

public enum State {
  [pbr::OriginalName("STOPPED")] Stopped = 0,
  [pbr::OriginalName("STARTING")] Starting = 1,
  [pbr::OriginalName("RUNNING")] Running = 2,
  [pbr::OriginalName("STOPPING")] Stopping = 3
}
