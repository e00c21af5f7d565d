/*
 * TLS settings model with camelCase keys. Cipher suites are held in a list that is not serialized
 * directly. A derived property joins them with colons under the cipherSuites key instead. Members
 * without initializers stay null until set.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace IxreZo.Core.Models.Config.Transport
{
    public class TlsConfig
    {
        [JsonPropertyName("serverName")]
        public string ServerName { get; set; }

        [JsonPropertyName("rejectUnknownSni")]
        public bool RejectUnknownSni { get; set; }

        [JsonPropertyName("alpn")]
        public List<string> Alpn { get; set; }

        [JsonPropertyName("minVersion")]
        public string MinVersion { get; set; }

        [JsonPropertyName("maxVersion")]
        public string MaxVersion { get; set; }

        [JsonIgnore]
        public List<string> CipherSuites { get; set; }

        /// <summary>
        /// For example, ["A", "B"] gives "A:B", and a null list gives an empty string. The property
        /// has no setter, so a cipherSuites value read from JSON is not stored back into
        /// CipherSuites.
        /// </summary>
        [JsonPropertyName("cipherSuites")]
        public string CipherSuitesString => string.Join(":", CipherSuites ?? new List<string>());

        [JsonPropertyName("allowInsecure")]
        public bool AllowInsecure { get; set; }

        [JsonPropertyName("disableSystemRoot")]
        public bool DisableSystemRoot { get; set; }

        [JsonPropertyName("enableSessionResumption")]
        public bool EnableSessionResumption { get; set; }

        [JsonPropertyName("fingerprint")]
        public string Fingerprint { get; set; }
    }
}
