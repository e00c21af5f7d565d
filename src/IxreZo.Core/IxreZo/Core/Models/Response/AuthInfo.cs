/*
 * JSON shape of an authentication payload that maps snake_case keys onto properties. Every member
 * is nullable, so a key missing from the JSON deserializes as null.
 */
using System.Text.Json.Serialization;

namespace IxreZo.Core.Models.Response
{
    public class AuthInfo
    {
        /// <summary>
        /// The JSON key token is stored in AuthData, not in a property named Token.
        /// </summary>
        [JsonPropertyName("token")]
        public string? AuthData { get; set; }
        [JsonPropertyName("email")]
        public string? Email { get; set; }
        [JsonPropertyName("external_id")]
        public string? ExternalId { get; set; }
        [JsonPropertyName("external_token")]
        public string? ExternalToken { get; set; }
        [JsonPropertyName("user_id")]
        public int? UserId { get; set; }
        [JsonPropertyName("profile")]
        public SubscriptionInfo? Profile { get; set; }
        [JsonPropertyName("subscribe")]
        public Data.Root? Subscribe { get; set; }
    }
}
