/*
 * Sets up a gRPC client for one service with four single-request, single-response calls:
 * GetAppVersion, GetAssetsVersion, GetSssConfigs and GetBackupApis. Each call is a static Method
 * object that pairs the service name and a method name with a request marshaller and a response
 * marshaller. Every marshaller goes through the shared serialize and deserialize helpers, which
 * convert protobuf messages to and from wire bytes. ApiClient sends each call through its
 * CallInvoker, either blocking or async. Static fields are initialized in the order they are
 * written, so __ServiceName and the marshallers must stay above the Method fields that read them,
 * or those fields would receive null.
 */
using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;
namespace Evlalor.Services.Update;
public static class Api
{
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    private static void __Helper_SerializeMessage(pb::IMessage message, global::Grpc.Core.SerializationContext context)
    {
        // Messages that can write to a buffer skip the intermediate byte array and are written
        // straight into the context's buffer writer.
        if((message) is pb::IBufferMessage)
        {
            // The payload length comes from CalculateSize and is declared before any bytes are
            // written. Complete() then takes no argument because the bytes are already in the
            // writer.
            context.SetPayloadLength(message.CalculateSize());
            pb::MessageExtensions.WriteTo(message, context.GetBufferWriter());
            context.Complete();
            return;
        }

        // Messages without buffer support are first copied into a new byte array, which one
        // Complete call then hands over whole.
        context.Complete(pb::MessageExtensions.ToByteArray(message));
    }

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    private static class __Helper_MessageCache<T>
    {
        /// <summary>
        /// A generic class has separate static fields for each type argument, so this reflection
        /// check runs once per message type rather than on every deserialization.
        /// </summary>
        public static readonly bool IsBufferMessage = global::System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(pb::IBufferMessage)).IsAssignableFrom(typeof(T));
    }

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    private static T __Helper_DeserializeMessage<T>(global::Grpc.Core.DeserializationContext context, pb::MessageParser<T> parser) where T : pb::IMessage<T>
    {
        // The cached flag picks a parser input that fits the message type without redoing the type
        // check.
        if(__Helper_MessageCache<T>.IsBufferMessage)
        {
            // Parsing from the read-only sequence reads the received payload without copying it
            // into a contiguous array first.
            return parser.ParseFrom(context.PayloadAsReadOnlySequence());
        }

        // The fallback path copies the payload into a fresh array and parses from that.
        return parser.ParseFrom(context.PayloadAsNewBuffer());
    }

    public static pbr::ServiceDescriptor Descriptor
    {
        get
        {
            // This takes the first service in the file descriptor, so it relies on this service
            // being declared first there.
            return global::Evlalor.Services.Update.ApiReflection.Descriptor.Services[0];
        }
    }

    /// <summary>
    /// Fully qualified service name. Together with a method name it forms the call path, for
    /// example "/evlalor.services.update.Api/GetAppVersion". It must match the server exactly, or
    /// calls reach no handler.
    /// </summary>
    private static readonly string __ServiceName = "evlalor.services.update.Api";

    /// <summary>
    /// There is one marshaller for each distinct message type. Each is built from the shared
    /// serializer and a lambda that passes that type's Parser to the shared deserializer.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    private static readonly global::Grpc.Core.Marshaller<global::Evlalor.Services.Update.GetAppVersion.Types.Request> __Marshaller_evlalor_services_update_GetAppVersion_Request = global::Grpc.Core.Marshallers.Create(__Helper_SerializeMessage, (context) => __Helper_DeserializeMessage(context, global::Evlalor.Services.Update.GetAppVersion.Types.Request.Parser));

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    private static readonly global::Grpc.Core.Marshaller<global::Evlalor.Types.AppVersion> __Marshaller_evlalor_types_AppVersion = global::Grpc.Core.Marshallers.Create(__Helper_SerializeMessage, (context) => __Helper_DeserializeMessage(context, global::Evlalor.Types.AppVersion.Parser));

    /// <summary>
    /// The Empty marshaller is reused as the request marshaller for three of the four methods.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    private static readonly global::Grpc.Core.Marshaller<global::Google.Protobuf.WellKnownTypes.Empty> __Marshaller_google_protobuf_Empty = global::Grpc.Core.Marshallers.Create(__Helper_SerializeMessage, (context) => __Helper_DeserializeMessage(context, global::Google.Protobuf.WellKnownTypes.Empty.Parser));

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    private static readonly global::Grpc.Core.Marshaller<global::Evlalor.Types.AssetsVersion> __Marshaller_evlalor_types_AssetsVersion = global::Grpc.Core.Marshallers.Create(__Helper_SerializeMessage, (context) => __Helper_DeserializeMessage(context, global::Evlalor.Types.AssetsVersion.Parser));

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    private static readonly global::Grpc.Core.Marshaller<global::Evlalor.Types.SssConfigs> __Marshaller_evlalor_types_SssConfigs = global::Grpc.Core.Marshallers.Create(__Helper_SerializeMessage, (context) => __Helper_DeserializeMessage(context, global::Evlalor.Types.SssConfigs.Parser));

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    private static readonly global::Grpc.Core.Marshaller<global::Evlalor.Types.BackupApis> __Marshaller_evlalor_types_BackupApis = global::Grpc.Core.Marshallers.Create(__Helper_SerializeMessage, (context) => __Helper_DeserializeMessage(context, global::Evlalor.Types.BackupApis.Parser));

    /// <summary>
    /// A unary method sends one request and gets one response. With the service name, the method
    /// name produces the path "/evlalor.services.update.Api/GetAppVersion", and the server must
    /// expose that same path.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    private static readonly global::Grpc.Core.Method<global::Evlalor.Services.Update.GetAppVersion.Types.Request, global::Evlalor.Types.AppVersion> __Method_GetAppVersion = new global::Grpc.Core.Method<global::Evlalor.Services.Update.GetAppVersion.Types.Request, global::Evlalor.Types.AppVersion>(global::Grpc.Core.MethodType.Unary, __ServiceName, "GetAppVersion", __Marshaller_evlalor_services_update_GetAppVersion_Request, __Marshaller_evlalor_types_AppVersion);

    /// <summary>
    /// This call and the two after it take no request data. Callers pass an Empty message.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    private static readonly global::Grpc.Core.Method<global::Google.Protobuf.WellKnownTypes.Empty, global::Evlalor.Types.AssetsVersion> __Method_GetAssetsVersion = new global::Grpc.Core.Method<global::Google.Protobuf.WellKnownTypes.Empty, global::Evlalor.Types.AssetsVersion>(global::Grpc.Core.MethodType.Unary, __ServiceName, "GetAssetsVersion", __Marshaller_google_protobuf_Empty, __Marshaller_evlalor_types_AssetsVersion);

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    private static readonly global::Grpc.Core.Method<global::Google.Protobuf.WellKnownTypes.Empty, global::Evlalor.Types.SssConfigs> __Method_GetSssConfigs = new global::Grpc.Core.Method<global::Google.Protobuf.WellKnownTypes.Empty, global::Evlalor.Types.SssConfigs>(global::Grpc.Core.MethodType.Unary, __ServiceName, "GetSssConfigs", __Marshaller_google_protobuf_Empty, __Marshaller_evlalor_types_SssConfigs);

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    private static readonly global::Grpc.Core.Method<global::Google.Protobuf.WellKnownTypes.Empty, global::Evlalor.Types.BackupApis> __Method_GetBackupApis = new global::Grpc.Core.Method<global::Google.Protobuf.WellKnownTypes.Empty, global::Evlalor.Types.BackupApis>(global::Grpc.Core.MethodType.Unary, __ServiceName, "GetBackupApis", __Marshaller_google_protobuf_Empty, __Marshaller_evlalor_types_BackupApis);

    /// <summary>
    /// Each RPC has four entry points: blocking or async, and taking either separate headers,
    /// deadline and token or a ready CallOptions. The separate-argument form only packs its
    /// arguments into CallOptions and calls the CallOptions form.
    /// </summary>
    public class ApiClient : global::Grpc.Core.ClientBase<Api.ApiClient>
    {
        [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
        public ApiClient(global::Grpc.Core.ChannelBase channel) : base(channel) { }
        [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
        public ApiClient(global::Grpc.Core.CallInvoker callInvoker) : base(callInvoker) { }
        [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
        protected ApiClient() : base() { }
        [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
        protected ApiClient(global::Grpc.Core.ClientBase.ClientBaseConfiguration configuration) : base(configuration) { }

        [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
        public virtual global::Evlalor.Types.AppVersion GetAppVersion(global::Evlalor.Services.Update.GetAppVersion.Types.Request request, global::Grpc.Core.Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
            // A null headers value and a null deadline set no metadata and no time limit. The
            // default token never cancels.
            return GetAppVersion(request, new global::Grpc.Core.CallOptions(headers, deadline, cancellationToken));
        }

        [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
        public virtual global::Evlalor.Types.AppVersion GetAppVersion(global::Evlalor.Services.Update.GetAppVersion.Types.Request request, global::Grpc.Core.CallOptions options)
        {
            // The calling thread blocks until the response arrives. A failed call or an expired
            // deadline is thrown as an RpcException, and the null host lets the invoker use its
            // own target.
            return CallInvoker.BlockingUnaryCall(__Method_GetAppVersion, null, options, request);
        }

        [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
        public virtual global::Grpc.Core.AsyncUnaryCall<global::Evlalor.Types.AppVersion> GetAppVersionAsync(global::Evlalor.Services.Update.GetAppVersion.Types.Request request, global::Grpc.Core.Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
            return GetAppVersionAsync(request, new global::Grpc.Core.CallOptions(headers, deadline, cancellationToken));
        }

        [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
        public virtual global::Grpc.Core.AsyncUnaryCall<global::Evlalor.Types.AppVersion> GetAppVersionAsync(global::Evlalor.Services.Update.GetAppVersion.Types.Request request, global::Grpc.Core.CallOptions options)
        {
            // The call starts immediately. Awaiting the returned object gives the AppVersion, and
            // a failure is thrown as an exception at the await.
            return CallInvoker.AsyncUnaryCall(__Method_GetAppVersion, null, options, request);
        }

        [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
        public virtual global::Evlalor.Types.AssetsVersion GetAssetsVersion(global::Google.Protobuf.WellKnownTypes.Empty request, global::Grpc.Core.Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
            return GetAssetsVersion(request, new global::Grpc.Core.CallOptions(headers, deadline, cancellationToken));
        }

        [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
        public virtual global::Evlalor.Types.AssetsVersion GetAssetsVersion(global::Google.Protobuf.WellKnownTypes.Empty request, global::Grpc.Core.CallOptions options)
        {
            // This is the same blocking pattern, sending an Empty request and decoding the
            // response as AssetsVersion.
            return CallInvoker.BlockingUnaryCall(__Method_GetAssetsVersion, null, options, request);
        }

        [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
        public virtual global::Grpc.Core.AsyncUnaryCall<global::Evlalor.Types.AssetsVersion> GetAssetsVersionAsync(global::Google.Protobuf.WellKnownTypes.Empty request, global::Grpc.Core.Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
            return GetAssetsVersionAsync(request, new global::Grpc.Core.CallOptions(headers, deadline, cancellationToken));
        }

        [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
        public virtual global::Grpc.Core.AsyncUnaryCall<global::Evlalor.Types.AssetsVersion> GetAssetsVersionAsync(global::Google.Protobuf.WellKnownTypes.Empty request, global::Grpc.Core.CallOptions options)
        {
            // This is the async form of GetAssetsVersion. Its result and any error arrive through
            // the returned call object.
            return CallInvoker.AsyncUnaryCall(__Method_GetAssetsVersion, null, options, request);
        }

        [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
        public virtual global::Evlalor.Types.SssConfigs GetSssConfigs(global::Google.Protobuf.WellKnownTypes.Empty request, global::Grpc.Core.Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
            return GetSssConfigs(request, new global::Grpc.Core.CallOptions(headers, deadline, cancellationToken));
        }

        [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
        public virtual global::Evlalor.Types.SssConfigs GetSssConfigs(global::Google.Protobuf.WellKnownTypes.Empty request, global::Grpc.Core.CallOptions options)
        {
            // This is a blocking call whose response is decoded with the SssConfigs marshaller.
            return CallInvoker.BlockingUnaryCall(__Method_GetSssConfigs, null, options, request);
        }

        [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
        public virtual global::Grpc.Core.AsyncUnaryCall<global::Evlalor.Types.SssConfigs> GetSssConfigsAsync(global::Google.Protobuf.WellKnownTypes.Empty request, global::Grpc.Core.Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
            return GetSssConfigsAsync(request, new global::Grpc.Core.CallOptions(headers, deadline, cancellationToken));
        }

        [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
        public virtual global::Grpc.Core.AsyncUnaryCall<global::Evlalor.Types.SssConfigs> GetSssConfigsAsync(global::Google.Protobuf.WellKnownTypes.Empty request, global::Grpc.Core.CallOptions options)
        {
            // This is the async form of GetSssConfigs, sent as the same Method object as the
            // blocking form.
            return CallInvoker.AsyncUnaryCall(__Method_GetSssConfigs, null, options, request);
        }

        [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
        public virtual global::Evlalor.Types.BackupApis GetBackupApis(global::Google.Protobuf.WellKnownTypes.Empty request, global::Grpc.Core.Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
            return GetBackupApis(request, new global::Grpc.Core.CallOptions(headers, deadline, cancellationToken));
        }

        [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
        public virtual global::Evlalor.Types.BackupApis GetBackupApis(global::Google.Protobuf.WellKnownTypes.Empty request, global::Grpc.Core.CallOptions options)
        {
            // This is a blocking call whose response is decoded with the BackupApis marshaller.
            return CallInvoker.BlockingUnaryCall(__Method_GetBackupApis, null, options, request);
        }

        [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
        public virtual global::Grpc.Core.AsyncUnaryCall<global::Evlalor.Types.BackupApis> GetBackupApisAsync(global::Google.Protobuf.WellKnownTypes.Empty request, global::Grpc.Core.Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
            return GetBackupApisAsync(request, new global::Grpc.Core.CallOptions(headers, deadline, cancellationToken));
        }

        [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
        public virtual global::Grpc.Core.AsyncUnaryCall<global::Evlalor.Types.BackupApis> GetBackupApisAsync(global::Google.Protobuf.WellKnownTypes.Empty request, global::Grpc.Core.CallOptions options)
        {
            // This is the async form of GetBackupApis. Disposing of or cancelling the call object
            // stops the RPC early.
            return CallInvoker.AsyncUnaryCall(__Method_GetBackupApis, null, options, request);
        }

        [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
        protected override ApiClient NewInstance(global::Grpc.Core.ClientBase.ClientBaseConfiguration configuration)
        {
            // ClientBase calls this override when it needs a copy of the client with a changed
            // configuration, for example from WithHost. Returning this exact type keeps that copy
            // an ApiClient.
            return new ApiClient(configuration);
        }
    }

}
