/*
 * Generic JSON envelope for API replies: a required status string, an optional message and
 * timestamp, and a payload of type TData.
 */
using System.Text.Json.Serialization;

namespace IxreZo.Core.Models.Response
{
    public class CommonResponse<TData>
    {
        [JsonPropertyName("status")]
        public required string Status { get; set; }
        [JsonPropertyName("message")]
        public string? Message { get; set; }
        [JsonPropertyName("data")]
        public TData? Data { get; set; }
        [JsonPropertyName("timestamp")]
        public long? Timestamp { get; set; }
    }
}
