/*
 * Forces every protobuf descriptor in the Evlalor namespaces to be built, so that a broken
 * dependency name or message index fails a test rather than the first real call. The theory reads
 * each file-level reflection class's static Descriptor. The fact walks every message type in the
 * assembly and checks that its descriptor points back at that same CLR type.
 */
using System.Reflection;
using Google.Protobuf;
using Google.Protobuf.Reflection;
using Xunit;

namespace IxreZo.Core.Tests;

/// <summary>
/// The protobuf layer checks dependency names and message indices only when a descriptor is first built,
/// so these tests build every reflection class kept in the core.
/// </summary>
public class EvlalorDescriptorTests
{
    public static TheoryData<Type> ReflectionClasses => new()
    {
        typeof(Evlalor.Types.CommonReflection),
        typeof(Evlalor.Types.AppReflection),
        typeof(Evlalor.Types.PromotionReflection),
        typeof(Evlalor.Types.NavigationReflection),
        typeof(Evlalor.Types.UserReflection),
        typeof(Evlalor.Types.ZoneReflection),
        typeof(Evlalor.Types.NodeReflection),
        typeof(Evlalor.Types.OrderReflection),
        typeof(Evlalor.Types.ProductReflection),
        typeof(Evlalor.Types.AssetsReflection),
        typeof(Evlalor.Config.PagesReflection),
        typeof(Evlalor.Config.ZonesReflection),
        typeof(Evlalor.Services.Assets.ApiReflection),
        typeof(Evlalor.Services.Auth.ApiReflection),
        typeof(Evlalor.Services.Device.ApiReflection),
        typeof(Evlalor.Services.Nodes.ApiReflection),
        typeof(Evlalor.Services.Nodes.V2.ApiReflection),
        typeof(Evlalor.Services.Order.ApiReflection),
        typeof(Evlalor.Services.Order.WebapiReflection),
        typeof(Evlalor.Services.Product.ApiReflection),
        typeof(Evlalor.Services.Promotion.ApiReflection),
        typeof(Evlalor.Services.Update.V3.ApiReflection),
        typeof(Evlalor.Services.User.ApiReflection),
        typeof(Evlalor.Services.User.WebapiReflection),
    };

    [Theory]
    [MemberData(nameof(ReflectionClasses))]
    public void Descriptor_builds_with_its_recorded_dependencies(Type reflection)
    {
        // Reading the static Descriptor property is what builds the file descriptor and its
        // dependencies.
        var descriptor = (FileDescriptor)reflection.GetProperty("Descriptor")!.GetValue(null);

        Assert.NotNull(descriptor);
    }

    [Fact]
    public void Every_message_class_reads_its_own_descriptor_entry()
    {
        // Collects every type in an Evlalor namespace that implements IMessage, including nested
        // message types.
        var messages = typeof(Evlalor.Types.User).Assembly.GetTypes()
            .Where(t => t.Namespace?.StartsWith("Evlalor") == true && typeof(IMessage).IsAssignableFrom(t));

        foreach (var type in messages)
        {
            var descriptor = (MessageDescriptor)type.GetProperty("Descriptor", BindingFlags.Public | BindingFlags.Static)!.GetValue(null);
            // If a message read the wrong index, its descriptor would name another CLR type and
            // this check would fail.
            Assert.Equal(type, descriptor.ClrType);
        }
    }
}
