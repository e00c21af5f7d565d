/*
 * Holds one recorded gRPC call: Timestamp and Method can only be set when the entry is created,
 * while status, duration, request and response JSON and error can still be changed afterwards.
 */
using System;

namespace IxreZo.Core.Services.DeveloperMode
{
    /// <summary>One logged gRPC call.</summary>
    public class GrpcLogEntry
    {
        public DateTime Timestamp { get; init; } = DateTime.Now;
        public string Method { get; init; } = string.Empty;
        public string Status { get; set; } = string.Empty;
        public long DurationMs { get; set; }
        public string RequestJson { get; set; } = string.Empty;
        public string ResponseJson { get; set; } = string.Empty;
        public string? Error { get; set; }
    }
}
