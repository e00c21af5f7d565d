/*
 * Defines the gRPC client plumbing for a single unary call. Static fields build marshallers that
 * turn request and response protobuf messages into bytes and back, then combine them with the
 * service name into a Method descriptor that the nested client class hands to its CallInvoker.
 * Serialization writes straight into the transport's buffer when the message supports it, and
 * otherwise copies through a byte array. Deserialization chooses between a read-only-sequence
 * parse and a fresh-buffer parse, using a per-type flag computed once. Static field initializers
 * run in textual order, so the service name and marshallers are ready before __Method_GetNotify is
 * built.
 */
#pragma warning disable 0414, 1591, 8981
#region Designer generated code

using grpc = global::Grpc.Core;

namespace Evlalor.Services.Notify {
  /// <summary>用于通知服务</summary>
  public static class Api
  {
    /// <summary>
    /// This must match the server's fully qualified service name, because calls are routed to
    /// "/evlalor.services.notify.Api/GetNotify".
    /// </summary>
    static readonly string __ServiceName = "evlalor.services.notify.Api";

    /// <summary>
    /// Shared serializer for both marshallers. Buffer-capable messages report their size first so
    /// the context can prepare its writer, then write in place with no intermediate array.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static void __Helper_SerializeMessage(global::Google.Protobuf.IMessage message, grpc::SerializationContext context)
    {
      if (message is global::Google.Protobuf.IBufferMessage)
      {
        // The payload length is declared before GetBufferWriter is used, and WriteTo must then
        // emit exactly that many bytes.
        context.SetPayloadLength(message.CalculateSize());
        global::Google.Protobuf.MessageExtensions.WriteTo(message, context.GetBufferWriter());
        // Complete with no argument ends the buffer-writer path. The return keeps the fallback
        // below from completing the context a second time.
        context.Complete();
        return;
      }
      // Fallback for messages without buffer support: serializes to a new array and hands it over
      // in one call.
      context.Complete(global::Google.Protobuf.MessageExtensions.ToByteArray(message));
    }

    /// <summary>
    /// Holds one flag per message type T. As a generic static class, it is initialized once for
    /// each closed type, so the reflection check is not repeated on every call.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static class __Helper_MessageCache<T>
    {
      /// <summary>
      /// Uses an assignability test, so T counts as a buffer message whether it implements
      /// IBufferMessage directly or through a base type.
      /// </summary>
      public static readonly bool IsBufferMessage = global::System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(global::Google.Protobuf.IBufferMessage)).IsAssignableFrom(typeof(T));
    }

    /// <summary>
    /// Shared deserializer. The parser passed in fixes the concrete message type, so one helper
    /// serves both requests and responses.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static T __Helper_DeserializeMessage<T>(grpc::DeserializationContext context, global::Google.Protobuf.MessageParser<T> parser) where T : global::Google.Protobuf.IMessage<T>
    {
      if (__Helper_MessageCache<T>.IsBufferMessage)
      {
        // Parses directly from the payload as a ReadOnlySequence, without copying it into a new
        // array.
        return parser.ParseFrom(context.PayloadAsReadOnlySequence());
      }
      // Copies the payload into a freshly allocated array before parsing.
      return parser.ParseFrom(context.PayloadAsNewBuffer());
    }

    /// <summary>
    /// Pairs the shared serializer with a parser bound to the concrete type. The lambda only reads
    /// the static Parser, so the marshaller holds no per-call state and is reused across calls.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::Evlalor.Services.Notify.GetNotify.Types.Request> __Marshaller_evlalor_services_notify_GetNotify_Request = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Evlalor.Services.Notify.GetNotify.Types.Request.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::Evlalor.Services.Notify.GetNotify.Types.Response> __Marshaller_evlalor_services_notify_GetNotify_Response = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Evlalor.Services.Notify.GetNotify.Types.Response.Parser));

    /// <summary>
    /// Unary means one request and one response. The method path is built from __ServiceName and
    /// this method name, so both must be set before this field is initialized.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::Evlalor.Services.Notify.GetNotify.Types.Request, global::Evlalor.Services.Notify.GetNotify.Types.Response> __Method_GetNotify = new grpc::Method<global::Evlalor.Services.Notify.GetNotify.Types.Request, global::Evlalor.Services.Notify.GetNotify.Types.Response>(
        grpc::MethodType.Unary,
        __ServiceName,
        "GetNotify",
        __Marshaller_evlalor_services_notify_GetNotify_Request,
        __Marshaller_evlalor_services_notify_GetNotify_Response);

    /// <summary>Service descriptor</summary>
    public static global::Google.Protobuf.Reflection.ServiceDescriptor Descriptor
    {
      // Takes the first service declared in the descriptor of a separate reflection class, not the
      // one this class defines.
      get { return global::Evlalor.Services.Notify.ApiReflection.Descriptor.Services[0]; }
    }

    /// <summary>Client for Api</summary>
    public class ApiClient : grpc::ClientBase<ApiClient>
    {
      /// <summary>Creates a new client for Api</summary>
      /// <param name="channel">The channel to use to make remote calls.</param>
      [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public ApiClient(grpc::ChannelBase channel) : base(channel)
      {
      }
      /// <summary>Creates a new client for Api that uses a custom <c>CallInvoker</c>.</summary>
      /// <param name="callInvoker">The callInvoker to use to make remote calls.</param>
      [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public ApiClient(grpc::CallInvoker callInvoker) : base(callInvoker)
      {
      }
      /// <summary>Protected parameterless constructor to allow creation of test doubles.</summary>
      [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      protected ApiClient() : base()
      {
      }
      /// <summary>Protected constructor to allow creation of configured clients.</summary>
      /// <param name="configuration">The client configuration.</param>
      [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      protected ApiClient(ClientBaseConfiguration configuration) : base(configuration)
      {
      }

      /// <summary>
      /// Convenience overload: packs headers, deadline and cancellation token into CallOptions and
      /// delegates to the virtual overload below. A subclass that overrides only that overload
      /// therefore also changes this path.
      /// </summary>
      [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual global::Evlalor.Services.Notify.GetNotify.Types.Response GetNotify(global::Evlalor.Services.Notify.GetNotify.Types.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetNotify(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual global::Evlalor.Services.Notify.GetNotify.Types.Response GetNotify(global::Evlalor.Services.Notify.GetNotify.Types.Request request, grpc::CallOptions options)
      {
        // Blocks the calling thread until the response arrives. The null host leaves target
        // selection to the channel, and call failures surface as RpcException.
        return CallInvoker.BlockingUnaryCall(__Method_GetNotify, null, options, request);
      }
      [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncUnaryCall<global::Evlalor.Services.Notify.GetNotify.Types.Response> GetNotifyAsync(global::Evlalor.Services.Notify.GetNotify.Types.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // Same packing of headers, deadline and token as the blocking variant, routed to the
        // virtual async overload.
        return GetNotifyAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncUnaryCall<global::Evlalor.Services.Notify.GetNotify.Types.Response> GetNotifyAsync(global::Evlalor.Services.Notify.GetNotify.Types.Request request, grpc::CallOptions options)
      {
        // Returns at once; the AsyncUnaryCall is awaited for the response, also exposes headers,
        // status and trailers, and should be disposed to release call resources.
        return CallInvoker.AsyncUnaryCall(__Method_GetNotify, null, options, request);
      }
      /// <summary>Creates a new instance of client from given <c>ClientBaseConfiguration</c>.</summary>
      [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      protected override ApiClient NewInstance(ClientBaseConfiguration configuration)
      {
        // Called by the base class when it needs a copy of this client with a changed
        // configuration. A subclass that must keep its own type should override this method.
        return new ApiClient(configuration);
      }
    }

  }
}
#endregion
