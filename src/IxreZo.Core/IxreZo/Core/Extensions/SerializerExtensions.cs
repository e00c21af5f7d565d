/*
 * Wraps System.Text.Json with one shared options object, so every call serializes and deserializes
 * with the same settings.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace IxreZo.Core.Extensions;

public static class SerializerExtensions
{
    /// <summary>
    /// Null properties are left out of the output, so an unset config section produces no key at
    /// all rather than a null value.
    /// </summary>
    private static readonly JsonSerializerOptions
        DefaultSerializerOptions = new()
        {
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
        };

    public static string SerializeJson<TData>(this TData data) where TData : class
    {
        return JsonSerializer.Serialize(data, DefaultSerializerOptions);
    }

    public static TData DeserializeJson<TData>(this string data) where TData : class
    {
        // Null or empty input returns null instead of letting the parser throw; malformed
        // non-empty text still throws JsonException.
        return string.IsNullOrEmpty(data)
            ? null
            : JsonSerializer.Deserialize<TData>(data, DefaultSerializerOptions);
    }
}
