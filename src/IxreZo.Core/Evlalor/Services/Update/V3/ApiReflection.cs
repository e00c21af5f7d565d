/*
 * Builds the protobuf file descriptor for the V3 update API once, in the static constructor. It
 * works from a serialized descriptor embedded as Base64 text and links that descriptor to the
 * types descriptor it depends on and to the CLR message classes. Reading Descriptor triggers the
 * static constructor first, so the property never returns an unset value.
 */
using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;
namespace Evlalor.Services.Update.V3;
public static class ApiReflection
{
    #region Descriptor
    private static pbr::FileDescriptor descriptor;

    public static pbr::FileDescriptor Descriptor
    {
        get { return descriptor; }
    }

    static ApiReflection()
    {
        // The Base64 pieces are joined in order and decoded into one byte array. Changing or
        // reordering any piece changes the decoded descriptor, or makes it fail to parse.
        byte[] descriptorData = global::System.Convert.FromBase64String(
            string.Concat(
                "CiNhb3h2cG4vc2VydmljZXMvdXBkYXRlL3YzL2FwaS5wcm90bxIZYW94dnBu",
                "LnNlcnZpY2VzLnVwZGF0ZS52MxoWYW94dnBuL3R5cGVzL2FwcC5wcm90byLv",
                "AQoNR2V0QXBwVmVyc2lvbhrdAQoHUmVxdWVzdBITCgtjdXJfdmVyc2lvbhgB",
                "IAEoCRIjCgZhcHBfaWQYAiABKA4yEy5hb3h2cG4udHlwZXMuQXBwSWQSJgoI",
                "cGxhdGZvcm0YAyABKA4yFC5hb3h2cG4udHlwZXMuT3NUeXBlEiYKB2NoYW5u",
                "ZWwYBSABKA4yFS5hb3h2cG4udHlwZXMuQ2hhbm5lbBIRCglidW5kbGVfaWQY",
                "BiABKAkSNQoRY2hpcF9hcmNoaXRlY3R1cmUYByABKA4yGi5hb3h2cG4udHlw",
                "ZXMuQXJjaGl0ZWN0dXJlMmQKA0FwaRJdCg1HZXRBcHBWZXJzaW9uEjAuYW94",
                "dnBuLnNlcnZpY2VzLnVwZGF0ZS52My5HZXRBcHBWZXJzaW9uLlJlcXVlc3Qa",
                "GC5hb3h2cG4udHlwZXMuQXBwVmVyc2lvbiIAQlZaVGdpdGxhYi5jb20vYW94",
                "dnBuL2NvbW1vbi9wcm90b3MuZ2l0L2dlbmVyYXRlZC1nby9hb3h2cG4vc2Vy",
                "dmljZXMvdXBkYXRlL3YzO3VwZGF0ZV92M2IGcHJvdG8z"));
        // The dependency must already be built, because its descriptor is read here. The six names
        // bind the fields of Request to CLR properties, in the order those fields appear in the
        // descriptor.
        descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
            new pbr::FileDescriptor[] { global::Evlalor.Types.AppReflection.Descriptor },
            new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
                new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.Update.V3.GetAppVersion), global::Evlalor.Services.Update.V3.GetAppVersion.Parser, null, null, null, null, new pbr::GeneratedClrTypeInfo[] {
                    new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.Update.V3.GetAppVersion.Types.Request), global::Evlalor.Services.Update.V3.GetAppVersion.Types.Request.Parser, new[]{ "CurVersion", "AppId", "Platform", "Channel", "BundleId", "ChipArchitecture" }, null, null, null, null)
                })
            }));
    }
    #endregion

}
