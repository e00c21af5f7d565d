/*
 * JSON model of a user's subscription profile: plan, expiry times in Unix seconds, traffic
 * counters, subscription URL lists and query strings. System.Text.Json requires the JSON to
 * contain the keys behind the required members Token, Email and Uuid. The two URL lists start
 * empty, so a missing key leaves an empty list rather than null.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using IxreZo.Core.Models.Data;

namespace IxreZo.Core.Models.Response
{
    public class SubscriptionInfo
    {
        [JsonPropertyName("plan_id")]
        public long? PlanId { get; set; }
        [JsonPropertyName("token")]
        public required string Token { get; set; }
        [JsonPropertyName("expired_at")]
        public long? ExpiredAt { get; set; }
        [JsonPropertyName("svip_expire_at")]
        public long? SVIP_ExpiredAt { get; set; }
        /// <summary>
        /// Converts ExpiredAt from Unix seconds to a UTC clock value whose DateTimeKind is
        /// Unspecified. For example, 3600 gives one hour past the epoch, and a null ExpiredAt gives
        /// null. JsonIgnore keeps this value out of serialized output.
        /// </summary>
        [JsonIgnore]
        public DateTime? ExpiredAtDate => ExpiredAt.HasValue
            ? DateTimeOffset.FromUnixTimeSeconds(ExpiredAt.Value).DateTime
            : null;
        [JsonPropertyName("u")]
        public long Upload { get; set; }
        [JsonPropertyName("d")]
        public long Download { get; set; }
        [JsonPropertyName("transfer_enable")]
        public long TransferEnable { get; set; }
        [JsonPropertyName("email")]
        public required string Email { get; set; }
        [JsonPropertyName("uuid")]
        public required string Uuid { get; set; }
        [JsonPropertyName("plan")]
        public SubscriptionPlan? Plan { get; set; }
        [JsonPropertyName("subscribe_url_list")]
        public List<string> SubscribeUrlList { get; set; } = [];
        [JsonPropertyName("subscribe_url_ip_list")]
        public List<string> SubscribeUrlIpList { get; set; } = [];
        [JsonPropertyName("domain_query_string")]
        public string? DomainQueryString { get; set; }
        [JsonPropertyName("ip_query_string")]
        public string? IpQueryString { get; set; }
        [JsonPropertyName("reset_day")]
        public int? ResetDay { get; set; }
        [JsonPropertyName("period")]
        public string? Period { get; set; }
        [JsonPropertyName("has_active_package")]
        public bool HasActivePackage { get; set; }
        /// <summary>
        /// The verification flag is read as a number, not a boolean.
        /// </summary>
        [JsonPropertyName("is_email_verified")]
        public long IsEmailVerified { get; set; }
    }

    /// <summary>
    /// It declares no members, so any plan object in the JSON deserializes to an empty instance.
    /// </summary>
    public class SubscriptionPlan
    {
    }

}
