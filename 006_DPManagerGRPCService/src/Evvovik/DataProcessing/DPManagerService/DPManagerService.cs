/*
 * Defines the client and server contract for a data-processing manager gRPC service with twelve
 * remote calls, and registers a server implementation against that contract. Two shared helpers
 * turn Protobuf messages into bytes and back. Each message type gets one Marshaller that wraps
 * those helpers. Each Method object pairs a call name and call kind with the marshallers for its
 * request and response. A server subclasses DPManagerServiceBase, overrides the calls it supports,
 * and passes itself to one of the two BindService overloads. Any call left unoverridden answers
 * with the Unimplemented status, and Descriptor exposes the service entry from
 * DPManagerServiceReflection.
 */
#pragma warning disable 0414, 1591
#region Designer generated code

using grpc = global::Grpc.Core;

namespace Evvovik.DataProcessing.DPManagerService {
  /// <summary>
  /// Static container only: all of its state is static readonly fields, built once when the type is
  /// first used and shared by every call.
  /// </summary>
  public static class DPManagerService
  {
    /// <summary>
    /// Fully qualified service name that each Method below is built with, so it must match what the
    /// peers use. Changing it stops calls from matching between client and server.
    /// </summary>
    static readonly string __ServiceName = "Evvovik.DataProcessing.DPManagerService.DPManagerService";

    /// <summary>
    /// Shared serializer used by every marshaller in this class. Messages that implement
    /// IBufferMessage are written straight into the context's buffer writer. Any other message is
    /// first copied into a new byte array and handed over in one call.
    /// </summary>
    static void __Helper_SerializeMessage(global::Google.Protobuf.IMessage message, grpc::SerializationContext context)
    {
      if (message is global::Google.Protobuf.IBufferMessage)
      {
        // The payload length comes from CalculateSize and is declared before anything is written,
        // so the context knows how much the buffer writer will receive.
        context.SetPayloadLength(message.CalculateSize());
        global::Google.Protobuf.MessageExtensions.WriteTo(message, context.GetBufferWriter());
        // Complete() with no argument marks the bytes already written to the buffer writer as the
        // finished payload.
        context.Complete();
        // Returning here keeps the fallback below from completing the same context a second time.
        return;
      }
      // Fallback for messages without buffer support: ToByteArray serializes into a fresh array,
      // which Complete(byte[]) takes as the whole payload.
      context.Complete(global::Google.Protobuf.MessageExtensions.ToByteArray(message));
    }

    /// <summary>
    /// A static readonly field in a generic class is initialized once per closed type T. The
    /// reflection check therefore runs once per message type, not once per message.
    /// </summary>
    static class __Helper_MessageCache<T>
    {
      /// <summary>
      /// True when T implements IBufferMessage. The deserializer reads this value on every call to
      /// pick its parsing path.
      /// </summary>
      public static readonly bool IsBufferMessage = global::System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(global::Google.Protobuf.IBufferMessage)).IsAssignableFrom(typeof(T));
    }

    /// <summary>
    /// Shared deserializer. The constraint ties T to its own parser, so each marshaller returns its
    /// exact message type.
    /// </summary>
    static T __Helper_DeserializeMessage<T>(grpc::DeserializationContext context, global::Google.Protobuf.MessageParser<T> parser) where T : global::Google.Protobuf.IMessage<T>
    {
      // The per-type cached flag decides the path without repeating the reflection check.
      if (__Helper_MessageCache<T>.IsBufferMessage)
      {
        // Buffer-capable messages parse directly from the payload as a read-only sequence.
        return parser.ParseFrom(context.PayloadAsReadOnlySequence());
      }
      // Other messages get the payload copied into a new contiguous array before parsing.
      return parser.ParseFrom(context.PayloadAsNewBuffer());
    }

    /// <summary>
    /// One marshaller per message type. Each pairs the shared serializer with a lambda that feeds
    /// that type's static Parser to the shared deserializer. A message type used by several calls
    /// shares one marshaller.
    /// </summary>
    static readonly grpc::Marshaller<global::Evvovik.DataProcessing.DPManagerService.OpenSessionRequest> __Marshaller_Evvovik_DataProcessing_DPManagerService_OpenSessionRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Evvovik.DataProcessing.DPManagerService.OpenSessionRequest.Parser));
    static readonly grpc::Marshaller<global::Evvovik.DataProcessing.DPManagerService.OpenSessionResponse> __Marshaller_Evvovik_DataProcessing_DPManagerService_OpenSessionResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Evvovik.DataProcessing.DPManagerService.OpenSessionResponse.Parser));
    static readonly grpc::Marshaller<global::Evvovik.DataProcessing.DPManagerService.InitializeRequest> __Marshaller_Evvovik_DataProcessing_DPManagerService_InitializeRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Evvovik.DataProcessing.DPManagerService.InitializeRequest.Parser));
    /// <summary>
    /// AckResponse is the reply type for seven calls: Initialize, Reset, DataComplete, Release,
    /// ProcessDataMMF, AcknowledgeData and GetStatus. All of them use this single marshaller.
    /// </summary>
    static readonly grpc::Marshaller<global::Evvovik.DataProcessing.DPManagerService.AckResponse> __Marshaller_Evvovik_DataProcessing_DPManagerService_AckResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Evvovik.DataProcessing.DPManagerService.AckResponse.Parser));
    static readonly grpc::Marshaller<global::Evvovik.DataProcessing.DPManagerService.ResetRequest> __Marshaller_Evvovik_DataProcessing_DPManagerService_ResetRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Evvovik.DataProcessing.DPManagerService.ResetRequest.Parser));
    static readonly grpc::Marshaller<global::Evvovik.DataProcessing.DPManagerService.DataCompleteRequest> __Marshaller_Evvovik_DataProcessing_DPManagerService_DataCompleteRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Evvovik.DataProcessing.DPManagerService.DataCompleteRequest.Parser));
    static readonly grpc::Marshaller<global::Evvovik.DataProcessing.DPManagerService.ReleaseRequest> __Marshaller_Evvovik_DataProcessing_DPManagerService_ReleaseRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Evvovik.DataProcessing.DPManagerService.ReleaseRequest.Parser));
    static readonly grpc::Marshaller<global::Evvovik.DataProcessing.DPManagerService.MMF_Message> __Marshaller_Evvovik_DataProcessing_DPManagerService_MMF_Message = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Evvovik.DataProcessing.DPManagerService.MMF_Message.Parser));
    static readonly grpc::Marshaller<global::Evvovik.DataProcessing.DPManagerService.MMF_Acknowledge> __Marshaller_Evvovik_DataProcessing_DPManagerService_MMF_Acknowledge = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Evvovik.DataProcessing.DPManagerService.MMF_Acknowledge.Parser));
    static readonly grpc::Marshaller<global::Evvovik.DataProcessing.DPManagerService.GetStatusRequest> __Marshaller_Evvovik_DataProcessing_DPManagerService_GetStatusRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Evvovik.DataProcessing.DPManagerService.GetStatusRequest.Parser));
    /// <summary>
    /// The Empty well-known type is the request for both ReceiveMessages and GetUploadChunkSize,
    /// which take no input.
    /// </summary>
    static readonly grpc::Marshaller<global::Google.Protobuf.WellKnownTypes.Empty> __Marshaller_google_protobuf_Empty = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Google.Protobuf.WellKnownTypes.Empty.Parser));
    static readonly grpc::Marshaller<global::Evvovik.DataProcessing.DPManagerService.DPM_ServerResponse> __Marshaller_Evvovik_DataProcessing_DPManagerService_DPM_ServerResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Evvovik.DataProcessing.DPManagerService.DPM_ServerResponse.Parser));
    /// <summary>
    /// DataResponse is the reply for both GetUploadChunkSize and UploadData.
    /// </summary>
    static readonly grpc::Marshaller<global::Evvovik.DataProcessing.DPManagerService.DataResponse> __Marshaller_Evvovik_DataProcessing_DPManagerService_DataResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Evvovik.DataProcessing.DPManagerService.DataResponse.Parser));
    /// <summary>
    /// FileTransferPackage travels in both directions: it is the client stream of UploadData and
    /// the server stream of DownloadData.
    /// </summary>
    static readonly grpc::Marshaller<global::Evvovik.DataProcessing.DPManagerService.FileTransferPackage> __Marshaller_Evvovik_DataProcessing_DPManagerService_FileTransferPackage = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Evvovik.DataProcessing.DPManagerService.FileTransferPackage.Parser));
    static readonly grpc::Marshaller<global::Evvovik.DataProcessing.DPManagerService.DownloadRequest> __Marshaller_Evvovik_DataProcessing_DPManagerService_DownloadRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Evvovik.DataProcessing.DPManagerService.DownloadRequest.Parser));

    /// <summary>
    /// Each Method couples the call kind, the service name, the method name and the two
    /// marshallers. Unary means exactly one request message and one response message.
    /// </summary>
    static readonly grpc::Method<global::Evvovik.DataProcessing.DPManagerService.OpenSessionRequest, global::Evvovik.DataProcessing.DPManagerService.OpenSessionResponse> __Method_OpenSession = new grpc::Method<global::Evvovik.DataProcessing.DPManagerService.OpenSessionRequest, global::Evvovik.DataProcessing.DPManagerService.OpenSessionResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "OpenSession",
        __Marshaller_Evvovik_DataProcessing_DPManagerService_OpenSessionRequest,
        __Marshaller_Evvovik_DataProcessing_DPManagerService_OpenSessionResponse);

    static readonly grpc::Method<global::Evvovik.DataProcessing.DPManagerService.InitializeRequest, global::Evvovik.DataProcessing.DPManagerService.AckResponse> __Method_Initialize = new grpc::Method<global::Evvovik.DataProcessing.DPManagerService.InitializeRequest, global::Evvovik.DataProcessing.DPManagerService.AckResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "Initialize",
        __Marshaller_Evvovik_DataProcessing_DPManagerService_InitializeRequest,
        __Marshaller_Evvovik_DataProcessing_DPManagerService_AckResponse);

    static readonly grpc::Method<global::Evvovik.DataProcessing.DPManagerService.ResetRequest, global::Evvovik.DataProcessing.DPManagerService.AckResponse> __Method_Reset = new grpc::Method<global::Evvovik.DataProcessing.DPManagerService.ResetRequest, global::Evvovik.DataProcessing.DPManagerService.AckResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "Reset",
        __Marshaller_Evvovik_DataProcessing_DPManagerService_ResetRequest,
        __Marshaller_Evvovik_DataProcessing_DPManagerService_AckResponse);

    static readonly grpc::Method<global::Evvovik.DataProcessing.DPManagerService.DataCompleteRequest, global::Evvovik.DataProcessing.DPManagerService.AckResponse> __Method_DataComplete = new grpc::Method<global::Evvovik.DataProcessing.DPManagerService.DataCompleteRequest, global::Evvovik.DataProcessing.DPManagerService.AckResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "DataComplete",
        __Marshaller_Evvovik_DataProcessing_DPManagerService_DataCompleteRequest,
        __Marshaller_Evvovik_DataProcessing_DPManagerService_AckResponse);

    static readonly grpc::Method<global::Evvovik.DataProcessing.DPManagerService.ReleaseRequest, global::Evvovik.DataProcessing.DPManagerService.AckResponse> __Method_Release = new grpc::Method<global::Evvovik.DataProcessing.DPManagerService.ReleaseRequest, global::Evvovik.DataProcessing.DPManagerService.AckResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "Release",
        __Marshaller_Evvovik_DataProcessing_DPManagerService_ReleaseRequest,
        __Marshaller_Evvovik_DataProcessing_DPManagerService_AckResponse);

    /// <summary>
    /// ProcessDataMMF is unary: one MMF_Message in, one AckResponse out.
    /// </summary>
    static readonly grpc::Method<global::Evvovik.DataProcessing.DPManagerService.MMF_Message, global::Evvovik.DataProcessing.DPManagerService.AckResponse> __Method_ProcessDataMMF = new grpc::Method<global::Evvovik.DataProcessing.DPManagerService.MMF_Message, global::Evvovik.DataProcessing.DPManagerService.AckResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "ProcessDataMMF",
        __Marshaller_Evvovik_DataProcessing_DPManagerService_MMF_Message,
        __Marshaller_Evvovik_DataProcessing_DPManagerService_AckResponse);

    /// <summary>
    /// AcknowledgeData takes an MMF_Acknowledge and, like the other control calls, replies with
    /// AckResponse.
    /// </summary>
    static readonly grpc::Method<global::Evvovik.DataProcessing.DPManagerService.MMF_Acknowledge, global::Evvovik.DataProcessing.DPManagerService.AckResponse> __Method_AcknowledgeData = new grpc::Method<global::Evvovik.DataProcessing.DPManagerService.MMF_Acknowledge, global::Evvovik.DataProcessing.DPManagerService.AckResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "AcknowledgeData",
        __Marshaller_Evvovik_DataProcessing_DPManagerService_MMF_Acknowledge,
        __Marshaller_Evvovik_DataProcessing_DPManagerService_AckResponse);

    static readonly grpc::Method<global::Evvovik.DataProcessing.DPManagerService.GetStatusRequest, global::Evvovik.DataProcessing.DPManagerService.AckResponse> __Method_GetStatus = new grpc::Method<global::Evvovik.DataProcessing.DPManagerService.GetStatusRequest, global::Evvovik.DataProcessing.DPManagerService.AckResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "GetStatus",
        __Marshaller_Evvovik_DataProcessing_DPManagerService_GetStatusRequest,
        __Marshaller_Evvovik_DataProcessing_DPManagerService_AckResponse);

    /// <summary>
    /// Server streaming: the client sends one Empty request, and the server may push any number of
    /// DPM_ServerResponse messages until its handler finishes.
    /// </summary>
    static readonly grpc::Method<global::Google.Protobuf.WellKnownTypes.Empty, global::Evvovik.DataProcessing.DPManagerService.DPM_ServerResponse> __Method_ReceiveMessages = new grpc::Method<global::Google.Protobuf.WellKnownTypes.Empty, global::Evvovik.DataProcessing.DPManagerService.DPM_ServerResponse>(
        grpc::MethodType.ServerStreaming,
        __ServiceName,
        "ReceiveMessages",
        __Marshaller_google_protobuf_Empty,
        __Marshaller_Evvovik_DataProcessing_DPManagerService_DPM_ServerResponse);

    /// <summary>
    /// Unary with an Empty request. The reply carries its data in a DataResponse instead of the
    /// AckResponse used by the control calls.
    /// </summary>
    static readonly grpc::Method<global::Google.Protobuf.WellKnownTypes.Empty, global::Evvovik.DataProcessing.DPManagerService.DataResponse> __Method_GetUploadChunkSize = new grpc::Method<global::Google.Protobuf.WellKnownTypes.Empty, global::Evvovik.DataProcessing.DPManagerService.DataResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "GetUploadChunkSize",
        __Marshaller_google_protobuf_Empty,
        __Marshaller_Evvovik_DataProcessing_DPManagerService_DataResponse);

    /// <summary>
    /// Client streaming: the client sends a sequence of FileTransferPackage messages and gets back
    /// a single DataResponse once the call finishes.
    /// </summary>
    static readonly grpc::Method<global::Evvovik.DataProcessing.DPManagerService.FileTransferPackage, global::Evvovik.DataProcessing.DPManagerService.DataResponse> __Method_UploadData = new grpc::Method<global::Evvovik.DataProcessing.DPManagerService.FileTransferPackage, global::Evvovik.DataProcessing.DPManagerService.DataResponse>(
        grpc::MethodType.ClientStreaming,
        __ServiceName,
        "UploadData",
        __Marshaller_Evvovik_DataProcessing_DPManagerService_FileTransferPackage,
        __Marshaller_Evvovik_DataProcessing_DPManagerService_DataResponse);

    /// <summary>
    /// Server streaming: one DownloadRequest in, then a sequence of FileTransferPackage messages
    /// out.
    /// </summary>
    static readonly grpc::Method<global::Evvovik.DataProcessing.DPManagerService.DownloadRequest, global::Evvovik.DataProcessing.DPManagerService.FileTransferPackage> __Method_DownloadData = new grpc::Method<global::Evvovik.DataProcessing.DPManagerService.DownloadRequest, global::Evvovik.DataProcessing.DPManagerService.FileTransferPackage>(
        grpc::MethodType.ServerStreaming,
        __ServiceName,
        "DownloadData",
        __Marshaller_Evvovik_DataProcessing_DPManagerService_DownloadRequest,
        __Marshaller_Evvovik_DataProcessing_DPManagerService_FileTransferPackage);

    /// <summary>Service descriptor</summary>
    public static global::Google.Protobuf.Reflection.ServiceDescriptor Descriptor
    {
      // Takes the first service declared in the file descriptor, so it relies on this service
      // sitting at index 0. Reading it triggers the reflection class's static constructor if it
      // has not run yet.
      get { return global::Evvovik.DataProcessing.DPManagerService.DPManagerServiceReflection.Descriptor.Services[0]; }
    }

    /// <summary>Base class for server-side implementations of DPManagerService</summary>
    [grpc::BindServiceMethod(typeof(DPManagerService), "BindService")]
    public abstract class DPManagerServiceBase
    {
      /// <summary>
      /// Every virtual here defaults to throwing RpcException with StatusCode.Unimplemented. A
      /// client calling a method the subclass did not override therefore gets that status instead
      /// of a hang or a crash.
      /// </summary>
      public virtual global::System.Threading.Tasks.Task<global::Evvovik.DataProcessing.DPManagerService.OpenSessionResponse> OpenSession(global::Evvovik.DataProcessing.DPManagerService.OpenSessionRequest request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      public virtual global::System.Threading.Tasks.Task<global::Evvovik.DataProcessing.DPManagerService.AckResponse> Initialize(global::Evvovik.DataProcessing.DPManagerService.InitializeRequest request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      public virtual global::System.Threading.Tasks.Task<global::Evvovik.DataProcessing.DPManagerService.AckResponse> Reset(global::Evvovik.DataProcessing.DPManagerService.ResetRequest request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      public virtual global::System.Threading.Tasks.Task<global::Evvovik.DataProcessing.DPManagerService.AckResponse> DataComplete(global::Evvovik.DataProcessing.DPManagerService.DataCompleteRequest request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      public virtual global::System.Threading.Tasks.Task<global::Evvovik.DataProcessing.DPManagerService.AckResponse> Release(global::Evvovik.DataProcessing.DPManagerService.ReleaseRequest request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      public virtual global::System.Threading.Tasks.Task<global::Evvovik.DataProcessing.DPManagerService.AckResponse> ProcessDataMMF(global::Evvovik.DataProcessing.DPManagerService.MMF_Message request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      public virtual global::System.Threading.Tasks.Task<global::Evvovik.DataProcessing.DPManagerService.AckResponse> AcknowledgeData(global::Evvovik.DataProcessing.DPManagerService.MMF_Acknowledge request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      public virtual global::System.Threading.Tasks.Task<global::Evvovik.DataProcessing.DPManagerService.AckResponse> GetStatus(global::Evvovik.DataProcessing.DPManagerService.GetStatusRequest request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// An override writes DPM_ServerResponse messages to responseStream. The stream to the client
      /// ends when the returned Task completes.
      /// </summary>
      public virtual global::System.Threading.Tasks.Task ReceiveMessages(global::Google.Protobuf.WellKnownTypes.Empty request, grpc::IServerStreamWriter<global::Evvovik.DataProcessing.DPManagerService.DPM_ServerResponse> responseStream, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// Override to return the DataResponse for this call. Like the other defaults, it answers
      /// Unimplemented until overridden.
      /// </summary>
      public virtual global::System.Threading.Tasks.Task<global::Evvovik.DataProcessing.DPManagerService.DataResponse> GetUploadChunkSize(global::Google.Protobuf.WellKnownTypes.Empty request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// An override gets the client's packages through requestStream and returns one DataResponse.
      /// There is no separate request argument, because all input arrives on the stream.
      /// </summary>
      public virtual global::System.Threading.Tasks.Task<global::Evvovik.DataProcessing.DPManagerService.DataResponse> UploadData(grpc::IAsyncStreamReader<global::Evvovik.DataProcessing.DPManagerService.FileTransferPackage> requestStream, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// An override streams FileTransferPackage messages to the client through responseStream. The
      /// download ends when the returned Task completes.
      /// </summary>
      public virtual global::System.Threading.Tasks.Task DownloadData(global::Evvovik.DataProcessing.DPManagerService.DownloadRequest request, grpc::IServerStreamWriter<global::Evvovik.DataProcessing.DPManagerService.FileTransferPackage> responseStream, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

    }

    /// <summary>Creates service definition that can be registered with a server</summary>
    /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
    public static grpc::ServerServiceDefinition BindService(DPManagerServiceBase serviceImpl)
    {
      // Builds a definition that maps each of the twelve Method objects to the matching method
      // group on serviceImpl. Because these are virtual methods, the subclass's overrides are the
      // handlers that run. The Method's call kind and the delegate's signature must agree for each
      // entry.
      return grpc::ServerServiceDefinition.CreateBuilder()
          .AddMethod(__Method_OpenSession, serviceImpl.OpenSession)
          .AddMethod(__Method_Initialize, serviceImpl.Initialize)
          .AddMethod(__Method_Reset, serviceImpl.Reset)
          .AddMethod(__Method_DataComplete, serviceImpl.DataComplete)
          .AddMethod(__Method_Release, serviceImpl.Release)
          .AddMethod(__Method_ProcessDataMMF, serviceImpl.ProcessDataMMF)
          .AddMethod(__Method_AcknowledgeData, serviceImpl.AcknowledgeData)
          .AddMethod(__Method_GetStatus, serviceImpl.GetStatus)
          .AddMethod(__Method_ReceiveMessages, serviceImpl.ReceiveMessages)
          .AddMethod(__Method_GetUploadChunkSize, serviceImpl.GetUploadChunkSize)
          .AddMethod(__Method_UploadData, serviceImpl.UploadData)
          .AddMethod(__Method_DownloadData, serviceImpl.DownloadData).Build();
    }

    /// <summary>Register service method with a service binder with or without implementation. Useful when customizing the service binding logic.
    /// Note: this method is part of an experimental API that can change or be removed without any prior notice.</summary>
    /// <param name="serviceBinder">Service methods will be bound by calling <c>AddMethod</c> on this object.</param>
    /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
    public static void BindService(grpc::ServiceBinderBase serviceBinder, DPManagerServiceBase serviceImpl)
    {
      // Unlike the builder overload, this one tolerates a null serviceImpl and then registers each
      // Method with a null handler. The explicit delegate type on each line selects the AddMethod
      // overload for that call kind.
      serviceBinder.AddMethod(__Method_OpenSession, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Evvovik.DataProcessing.DPManagerService.OpenSessionRequest, global::Evvovik.DataProcessing.DPManagerService.OpenSessionResponse>(serviceImpl.OpenSession));
      serviceBinder.AddMethod(__Method_Initialize, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Evvovik.DataProcessing.DPManagerService.InitializeRequest, global::Evvovik.DataProcessing.DPManagerService.AckResponse>(serviceImpl.Initialize));
      serviceBinder.AddMethod(__Method_Reset, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Evvovik.DataProcessing.DPManagerService.ResetRequest, global::Evvovik.DataProcessing.DPManagerService.AckResponse>(serviceImpl.Reset));
      serviceBinder.AddMethod(__Method_DataComplete, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Evvovik.DataProcessing.DPManagerService.DataCompleteRequest, global::Evvovik.DataProcessing.DPManagerService.AckResponse>(serviceImpl.DataComplete));
      serviceBinder.AddMethod(__Method_Release, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Evvovik.DataProcessing.DPManagerService.ReleaseRequest, global::Evvovik.DataProcessing.DPManagerService.AckResponse>(serviceImpl.Release));
      serviceBinder.AddMethod(__Method_ProcessDataMMF, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Evvovik.DataProcessing.DPManagerService.MMF_Message, global::Evvovik.DataProcessing.DPManagerService.AckResponse>(serviceImpl.ProcessDataMMF));
      serviceBinder.AddMethod(__Method_AcknowledgeData, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Evvovik.DataProcessing.DPManagerService.MMF_Acknowledge, global::Evvovik.DataProcessing.DPManagerService.AckResponse>(serviceImpl.AcknowledgeData));
      serviceBinder.AddMethod(__Method_GetStatus, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Evvovik.DataProcessing.DPManagerService.GetStatusRequest, global::Evvovik.DataProcessing.DPManagerService.AckResponse>(serviceImpl.GetStatus));
      // ServerStreamingServerMethod matches the ServerStreaming kind declared for ReceiveMessages.
      // The handler receives the request plus a stream writer.
      serviceBinder.AddMethod(__Method_ReceiveMessages, serviceImpl == null ? null : new grpc::ServerStreamingServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::Evvovik.DataProcessing.DPManagerService.DPM_ServerResponse>(serviceImpl.ReceiveMessages));
      serviceBinder.AddMethod(__Method_GetUploadChunkSize, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::Evvovik.DataProcessing.DPManagerService.DataResponse>(serviceImpl.GetUploadChunkSize));
      // ClientStreamingServerMethod matches UploadData's ClientStreaming kind. The handler
      // receives a stream reader instead of a single request.
      serviceBinder.AddMethod(__Method_UploadData, serviceImpl == null ? null : new grpc::ClientStreamingServerMethod<global::Evvovik.DataProcessing.DPManagerService.FileTransferPackage, global::Evvovik.DataProcessing.DPManagerService.DataResponse>(serviceImpl.UploadData));
      // DownloadData is the second server-streaming call, so it uses the same delegate shape as
      // ReceiveMessages.
      serviceBinder.AddMethod(__Method_DownloadData, serviceImpl == null ? null : new grpc::ServerStreamingServerMethod<global::Evvovik.DataProcessing.DPManagerService.DownloadRequest, global::Evvovik.DataProcessing.DPManagerService.FileTransferPackage>(serviceImpl.DownloadData));
    }

  }
}
#endregion
