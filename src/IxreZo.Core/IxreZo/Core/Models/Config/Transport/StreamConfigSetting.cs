using System.Text.Json.Serialization;

namespace IxreZo.Core.Models.Config.Transport
{
    /// <summary>
    /// Xray "streamSettings" of an outbound; only one of TlsSettings and RealitySettings is set.
    /// </summary>
    public class StreamConfigSetting
    {
        [JsonPropertyName("network")]
        public string Network { get; set; }

        /// <summary>
        /// "tls" or "reality" (SecurityEnum lower-cased).
        /// </summary>
        [JsonPropertyName("security")]
        public string Security { get; set; }

        [JsonPropertyName("tlsSettings")]
        public TlsConfig TlsSettings { get; set; }

        [JsonPropertyName("realitySettings")]
        public RealityConfig RealitySettings { get; set; }
    }

    /// <summary>
    /// Reality settings of an Xray client.
    /// </summary>
    public class RealityConfig
    {
        [JsonPropertyName("fingerprint")]
        public string Fingerprint { get; set; }

        [JsonPropertyName("serverName")]
        public string ServerName { get; set; }

        [JsonPropertyName("publicKey")]
        public string PublicKey { get; set; }

        /// <summary>
        /// One short id; a client writes it as "shortId" ("shortIds", a list, is the server-side
        /// field).
        /// </summary>
        [JsonPropertyName("shortId")]
        public string ShortIds { get; set; }

        [JsonPropertyName("spiderX")]
        public string SpiderX { get; set; }

        [JsonPropertyName("mldsa65Verify")]
        public string Mldsa65Verify { get; set; }

        [JsonPropertyName("show")]
        public bool Show { get; set; }
    }
}
