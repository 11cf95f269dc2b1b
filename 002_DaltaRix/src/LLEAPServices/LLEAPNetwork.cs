#pragma warning disable 0414, 1591, 8981
#region Designer generated code

using grpc = global::Grpc.Core;

namespace LLEAPServices {
  public static class LLEAPNetwork
  {
    /// <summary>
    /// This name and each method name below form the call path on the wire, as
    /// "/lleapservices.LLEAPNetwork/LaunchApp". Both ends must use the same strings, or calls fail
    /// with an Unimplemented status.
    /// </summary>
    static readonly string __ServiceName = "lleapservices.LLEAPNetwork";

    /// <summary>
    /// Every message type gets its own marshaller, shared by client and server. It serializes with
    /// ToByteArray and parses with the type's static Parser. A payload that does not parse as that
    /// message makes the call fail rather than return a partial object.
    /// </summary>
    static readonly grpc::Marshaller<global::LLEAPServices.LaunchRequest> __Marshaller_lleapservices_LaunchRequest = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::LLEAPServices.LaunchRequest.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::LLEAPServices.LaunchReply> __Marshaller_lleapservices_LaunchReply = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::LLEAPServices.LaunchReply.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::LLEAPServices.InstalledAppsRequest> __Marshaller_lleapservices_InstalledAppsRequest = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::LLEAPServices.InstalledAppsRequest.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::LLEAPServices.InstalledAppsReply> __Marshaller_lleapservices_InstalledAppsReply = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::LLEAPServices.InstalledAppsReply.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::LLEAPServices.RunningAppsRequest> __Marshaller_lleapservices_RunningAppsRequest = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::LLEAPServices.RunningAppsRequest.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::LLEAPServices.RunningAppsReply> __Marshaller_lleapservices_RunningAppsReply = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::LLEAPServices.RunningAppsReply.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::LLEAPServices.NetworkInterfacesRequest> __Marshaller_lleapservices_NetworkInterfacesRequest = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::LLEAPServices.NetworkInterfacesRequest.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::LLEAPServices.NetworkInterfacesReply> __Marshaller_lleapservices_NetworkInterfacesReply = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::LLEAPServices.NetworkInterfacesReply.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::LLEAPServices.ConnectWiFiRequest> __Marshaller_lleapservices_ConnectWiFiRequest = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::LLEAPServices.ConnectWiFiRequest.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::LLEAPServices.ConnectWiFiReply> __Marshaller_lleapservices_ConnectWiFiReply = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::LLEAPServices.ConnectWiFiReply.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::LLEAPServices.DisconnectWiFiRequest> __Marshaller_lleapservices_DisconnectWiFiRequest = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::LLEAPServices.DisconnectWiFiRequest.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::LLEAPServices.DisconnectWiFiReply> __Marshaller_lleapservices_DisconnectWiFiReply = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::LLEAPServices.DisconnectWiFiReply.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::LLEAPServices.ResetWiFiRequest> __Marshaller_lleapservices_ResetWiFiRequest = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::LLEAPServices.ResetWiFiRequest.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::LLEAPServices.ResetWiFiReply> __Marshaller_lleapservices_ResetWiFiReply = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::LLEAPServices.ResetWiFiReply.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::LLEAPServices.IPAddressRequest> __Marshaller_lleapservices_IPAddressRequest = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::LLEAPServices.IPAddressRequest.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::LLEAPServices.IPAddressReply> __Marshaller_lleapservices_IPAddressReply = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::LLEAPServices.IPAddressReply.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::LLEAPServices.DHCPRequest> __Marshaller_lleapservices_DHCPRequest = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::LLEAPServices.DHCPRequest.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::LLEAPServices.DHCPReply> __Marshaller_lleapservices_DHCPReply = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::LLEAPServices.DHCPReply.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::LLEAPServices.ComputerInfoRequest> __Marshaller_lleapservices_ComputerInfoRequest = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::LLEAPServices.ComputerInfoRequest.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::LLEAPServices.ComputerInfoReply> __Marshaller_lleapservices_ComputerInfoReply = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::LLEAPServices.ComputerInfoReply.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::LLEAPServices.ShutDownRequest> __Marshaller_lleapservices_ShutDownRequest = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::LLEAPServices.ShutDownRequest.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::LLEAPServices.ShutDownReply> __Marshaller_lleapservices_ShutDownReply = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::LLEAPServices.ShutDownReply.Parser.ParseFrom);

    /// <summary>
    /// All eleven methods are Unary: one request message in, one reply message out, with no
    /// streaming. Changing the type here without changing the peer breaks the exchange.
    /// </summary>
    static readonly grpc::Method<global::LLEAPServices.LaunchRequest, global::LLEAPServices.LaunchReply> __Method_LaunchApp = new grpc::Method<global::LLEAPServices.LaunchRequest, global::LLEAPServices.LaunchReply>(
        grpc::MethodType.Unary,
        __ServiceName,
        "LaunchApp",
        __Marshaller_lleapservices_LaunchRequest,
        __Marshaller_lleapservices_LaunchReply);

    static readonly grpc::Method<global::LLEAPServices.InstalledAppsRequest, global::LLEAPServices.InstalledAppsReply> __Method_GetInstalledApps = new grpc::Method<global::LLEAPServices.InstalledAppsRequest, global::LLEAPServices.InstalledAppsReply>(
        grpc::MethodType.Unary,
        __ServiceName,
        "GetInstalledApps",
        __Marshaller_lleapservices_InstalledAppsRequest,
        __Marshaller_lleapservices_InstalledAppsReply);

    static readonly grpc::Method<global::LLEAPServices.RunningAppsRequest, global::LLEAPServices.RunningAppsReply> __Method_GetRunningApps = new grpc::Method<global::LLEAPServices.RunningAppsRequest, global::LLEAPServices.RunningAppsReply>(
        grpc::MethodType.Unary,
        __ServiceName,
        "GetRunningApps",
        __Marshaller_lleapservices_RunningAppsRequest,
        __Marshaller_lleapservices_RunningAppsReply);

    static readonly grpc::Method<global::LLEAPServices.NetworkInterfacesRequest, global::LLEAPServices.NetworkInterfacesReply> __Method_GetNetworkInterfaces = new grpc::Method<global::LLEAPServices.NetworkInterfacesRequest, global::LLEAPServices.NetworkInterfacesReply>(
        grpc::MethodType.Unary,
        __ServiceName,
        "GetNetworkInterfaces",
        __Marshaller_lleapservices_NetworkInterfacesRequest,
        __Marshaller_lleapservices_NetworkInterfacesReply);

    static readonly grpc::Method<global::LLEAPServices.ConnectWiFiRequest, global::LLEAPServices.ConnectWiFiReply> __Method_ConnectToWiFi = new grpc::Method<global::LLEAPServices.ConnectWiFiRequest, global::LLEAPServices.ConnectWiFiReply>(
        grpc::MethodType.Unary,
        __ServiceName,
        "ConnectToWiFi",
        __Marshaller_lleapservices_ConnectWiFiRequest,
        __Marshaller_lleapservices_ConnectWiFiReply);

    /// <summary>
    /// The string "DisonnectFromWiFi" is the wire name and must stay byte-for-byte equal to the
    /// peer's name. The C# member names can change without affecting calls, but this string cannot.
    /// </summary>
    static readonly grpc::Method<global::LLEAPServices.DisconnectWiFiRequest, global::LLEAPServices.DisconnectWiFiReply> __Method_DisonnectFromWiFi = new grpc::Method<global::LLEAPServices.DisconnectWiFiRequest, global::LLEAPServices.DisconnectWiFiReply>(
        grpc::MethodType.Unary,
        __ServiceName,
        "DisonnectFromWiFi",
        __Marshaller_lleapservices_DisconnectWiFiRequest,
        __Marshaller_lleapservices_DisconnectWiFiReply);

    static readonly grpc::Method<global::LLEAPServices.ResetWiFiRequest, global::LLEAPServices.ResetWiFiReply> __Method_ResetWiFi = new grpc::Method<global::LLEAPServices.ResetWiFiRequest, global::LLEAPServices.ResetWiFiReply>(
        grpc::MethodType.Unary,
        __ServiceName,
        "ResetWiFi",
        __Marshaller_lleapservices_ResetWiFiRequest,
        __Marshaller_lleapservices_ResetWiFiReply);

    static readonly grpc::Method<global::LLEAPServices.IPAddressRequest, global::LLEAPServices.IPAddressReply> __Method_SetIPAddress = new grpc::Method<global::LLEAPServices.IPAddressRequest, global::LLEAPServices.IPAddressReply>(
        grpc::MethodType.Unary,
        __ServiceName,
        "SetIPAddress",
        __Marshaller_lleapservices_IPAddressRequest,
        __Marshaller_lleapservices_IPAddressReply);

    static readonly grpc::Method<global::LLEAPServices.DHCPRequest, global::LLEAPServices.DHCPReply> __Method_SetDHCP = new grpc::Method<global::LLEAPServices.DHCPRequest, global::LLEAPServices.DHCPReply>(
        grpc::MethodType.Unary,
        __ServiceName,
        "SetDHCP",
        __Marshaller_lleapservices_DHCPRequest,
        __Marshaller_lleapservices_DHCPReply);

    static readonly grpc::Method<global::LLEAPServices.ComputerInfoRequest, global::LLEAPServices.ComputerInfoReply> __Method_GetComputerInfo = new grpc::Method<global::LLEAPServices.ComputerInfoRequest, global::LLEAPServices.ComputerInfoReply>(
        grpc::MethodType.Unary,
        __ServiceName,
        "GetComputerInfo",
        __Marshaller_lleapservices_ComputerInfoRequest,
        __Marshaller_lleapservices_ComputerInfoReply);

    static readonly grpc::Method<global::LLEAPServices.ShutDownRequest, global::LLEAPServices.ShutDownReply> __Method_ShutDown = new grpc::Method<global::LLEAPServices.ShutDownRequest, global::LLEAPServices.ShutDownReply>(
        grpc::MethodType.Unary,
        __ServiceName,
        "ShutDown",
        __Marshaller_lleapservices_ShutDownRequest,
        __Marshaller_lleapservices_ShutDownReply);

    /// <summary>Service descriptor</summary>
    public static global::Google.Protobuf.Reflection.ServiceDescriptor Descriptor
    {
      // Index 0 holds only while this service is the first one declared in its proto file. Adding
      // a service ahead of it would make this return the wrong descriptor.
      get { return global::LLEAPServices.LLEAPReflection.Descriptor.Services[0]; }
    }

    /// <summary>Base class for server-side implementations of LLEAPNetwork</summary>
    [grpc::BindServiceMethod(typeof(LLEAPNetwork), "BindService")]
    public abstract class LLEAPNetworkBase
    {
      /// <summary>
      ///Commands to Launch app
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      public virtual global::System.Threading.Tasks.Task<global::LLEAPServices.LaunchReply> LaunchApp(global::LLEAPServices.LaunchRequest request, grpc::ServerCallContext context)
      {
        // Any handler not overridden in a subclass ends here. The client then gets an RpcException
        // with StatusCode.Unimplemented and an empty detail string, not a default reply.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      ///get list of installed apps on device
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      public virtual global::System.Threading.Tasks.Task<global::LLEAPServices.InstalledAppsReply> GetInstalledApps(global::LLEAPServices.InstalledAppsRequest request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      ///get list of currently running aopps on device
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      public virtual global::System.Threading.Tasks.Task<global::LLEAPServices.RunningAppsReply> GetRunningApps(global::LLEAPServices.RunningAppsRequest request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      ///get list of network interfaces on device
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      public virtual global::System.Threading.Tasks.Task<global::LLEAPServices.NetworkInterfacesReply> GetNetworkInterfaces(global::LLEAPServices.NetworkInterfacesRequest request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      ///connect to wifi
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      public virtual global::System.Threading.Tasks.Task<global::LLEAPServices.ConnectWiFiReply> ConnectToWiFi(global::LLEAPServices.ConnectWiFiRequest request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      ///disconnect from wifi
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      public virtual global::System.Threading.Tasks.Task<global::LLEAPServices.DisconnectWiFiReply> DisonnectFromWiFi(global::LLEAPServices.DisconnectWiFiRequest request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      ///reset wifi
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      public virtual global::System.Threading.Tasks.Task<global::LLEAPServices.ResetWiFiReply> ResetWiFi(global::LLEAPServices.ResetWiFiRequest request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      ///set static ip address
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      public virtual global::System.Threading.Tasks.Task<global::LLEAPServices.IPAddressReply> SetIPAddress(global::LLEAPServices.IPAddressRequest request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      ///set ip address to dhcp
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      public virtual global::System.Threading.Tasks.Task<global::LLEAPServices.DHCPReply> SetDHCP(global::LLEAPServices.DHCPRequest request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      ///get the computer info
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      public virtual global::System.Threading.Tasks.Task<global::LLEAPServices.ComputerInfoReply> GetComputerInfo(global::LLEAPServices.ComputerInfoRequest request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      ///shut down the device
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      public virtual global::System.Threading.Tasks.Task<global::LLEAPServices.ShutDownReply> ShutDown(global::LLEAPServices.ShutDownRequest request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

    }

    /// <summary>Client for LLEAPNetwork</summary>
    public class LLEAPNetworkClient : grpc::ClientBase<LLEAPNetworkClient>
    {
      /// <summary>Creates a new client for LLEAPNetwork</summary>
      /// <param name="channel">The channel to use to make remote calls.</param>
      public LLEAPNetworkClient(grpc::ChannelBase channel) : base(channel)
      {
      }
      /// <summary>Creates a new client for LLEAPNetwork that uses a custom <c>CallInvoker</c>.</summary>
      /// <param name="callInvoker">The callInvoker to use to make remote calls.</param>
      public LLEAPNetworkClient(grpc::CallInvoker callInvoker) : base(callInvoker)
      {
      }
      /// <summary>Protected parameterless constructor to allow creation of test doubles.</summary>
      protected LLEAPNetworkClient() : base()
      {
      }
      /// <summary>Protected constructor to allow creation of configured clients.</summary>
      /// <param name="configuration">The client configuration.</param>
      protected LLEAPNetworkClient(ClientBaseConfiguration configuration) : base(configuration)
      {
      }

      /// <summary>
      ///Commands to Launch app
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::LLEAPServices.LaunchReply LaunchApp(global::LLEAPServices.LaunchRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // The optional arguments are packed into one CallOptions. A null deadline means the call
        // has no time limit, so a device that never answers blocks the caller until the token is
        // cancelled.
        return LaunchApp(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      ///Commands to Launch app
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::LLEAPServices.LaunchReply LaunchApp(global::LLEAPServices.LaunchRequest request, grpc::CallOptions options)
      {
        // This blocks the calling thread until the reply arrives or the call fails. A failure,
        // including a deadline being hit or a cancellation, surfaces as an RpcException and not as
        // a null reply. The null host argument means the channel's own target is used.
        return CallInvoker.BlockingUnaryCall(__Method_LaunchApp, null, options, request);
      }
      /// <summary>
      ///Commands to Launch app
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::LLEAPServices.LaunchReply> LaunchAppAsync(global::LLEAPServices.LaunchRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return LaunchAppAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      ///Commands to Launch app
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::LLEAPServices.LaunchReply> LaunchAppAsync(global::LLEAPServices.LaunchRequest request, grpc::CallOptions options)
      {
        // This returns at once. The reply, or an RpcException, comes when the ResponseAsync of the
        // returned call is awaited. The call object should be disposed so an abandoned call does
        // not stay open.
        return CallInvoker.AsyncUnaryCall(__Method_LaunchApp, null, options, request);
      }
      /// <summary>
      ///get list of installed apps on device
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::LLEAPServices.InstalledAppsReply GetInstalledApps(global::LLEAPServices.InstalledAppsRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetInstalledApps(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      ///get list of installed apps on device
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::LLEAPServices.InstalledAppsReply GetInstalledApps(global::LLEAPServices.InstalledAppsRequest request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_GetInstalledApps, null, options, request);
      }
      /// <summary>
      ///get list of installed apps on device
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::LLEAPServices.InstalledAppsReply> GetInstalledAppsAsync(global::LLEAPServices.InstalledAppsRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetInstalledAppsAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      ///get list of installed apps on device
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::LLEAPServices.InstalledAppsReply> GetInstalledAppsAsync(global::LLEAPServices.InstalledAppsRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_GetInstalledApps, null, options, request);
      }
      /// <summary>
      ///get list of currently running aopps on device
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::LLEAPServices.RunningAppsReply GetRunningApps(global::LLEAPServices.RunningAppsRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetRunningApps(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      ///get list of currently running aopps on device
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::LLEAPServices.RunningAppsReply GetRunningApps(global::LLEAPServices.RunningAppsRequest request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_GetRunningApps, null, options, request);
      }
      /// <summary>
      ///get list of currently running aopps on device
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::LLEAPServices.RunningAppsReply> GetRunningAppsAsync(global::LLEAPServices.RunningAppsRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetRunningAppsAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      ///get list of currently running aopps on device
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::LLEAPServices.RunningAppsReply> GetRunningAppsAsync(global::LLEAPServices.RunningAppsRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_GetRunningApps, null, options, request);
      }
      /// <summary>
      ///get list of network interfaces on device
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::LLEAPServices.NetworkInterfacesReply GetNetworkInterfaces(global::LLEAPServices.NetworkInterfacesRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetNetworkInterfaces(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      ///get list of network interfaces on device
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::LLEAPServices.NetworkInterfacesReply GetNetworkInterfaces(global::LLEAPServices.NetworkInterfacesRequest request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_GetNetworkInterfaces, null, options, request);
      }
      /// <summary>
      ///get list of network interfaces on device
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::LLEAPServices.NetworkInterfacesReply> GetNetworkInterfacesAsync(global::LLEAPServices.NetworkInterfacesRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetNetworkInterfacesAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      ///get list of network interfaces on device
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::LLEAPServices.NetworkInterfacesReply> GetNetworkInterfacesAsync(global::LLEAPServices.NetworkInterfacesRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_GetNetworkInterfaces, null, options, request);
      }
      /// <summary>
      ///connect to wifi
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::LLEAPServices.ConnectWiFiReply ConnectToWiFi(global::LLEAPServices.ConnectWiFiRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return ConnectToWiFi(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      ///connect to wifi
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::LLEAPServices.ConnectWiFiReply ConnectToWiFi(global::LLEAPServices.ConnectWiFiRequest request, grpc::CallOptions options)
      {
        // Like every blocking wrapper here, this only passes through to the CallInvoker.
        // Interceptors or test doubles can take over by overriding these virtual members, or by
        // supplying a custom CallInvoker.
        return CallInvoker.BlockingUnaryCall(__Method_ConnectToWiFi, null, options, request);
      }
      /// <summary>
      ///connect to wifi
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::LLEAPServices.ConnectWiFiReply> ConnectToWiFiAsync(global::LLEAPServices.ConnectWiFiRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return ConnectToWiFiAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      ///connect to wifi
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::LLEAPServices.ConnectWiFiReply> ConnectToWiFiAsync(global::LLEAPServices.ConnectWiFiRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_ConnectToWiFi, null, options, request);
      }
      /// <summary>
      ///disconnect from wifi
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::LLEAPServices.DisconnectWiFiReply DisonnectFromWiFi(global::LLEAPServices.DisconnectWiFiRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return DisonnectFromWiFi(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      ///disconnect from wifi
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::LLEAPServices.DisconnectWiFiReply DisonnectFromWiFi(global::LLEAPServices.DisconnectWiFiRequest request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_DisonnectFromWiFi, null, options, request);
      }
      /// <summary>
      ///disconnect from wifi
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::LLEAPServices.DisconnectWiFiReply> DisonnectFromWiFiAsync(global::LLEAPServices.DisconnectWiFiRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return DisonnectFromWiFiAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      ///disconnect from wifi
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::LLEAPServices.DisconnectWiFiReply> DisonnectFromWiFiAsync(global::LLEAPServices.DisconnectWiFiRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_DisonnectFromWiFi, null, options, request);
      }
      /// <summary>
      ///reset wifi
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::LLEAPServices.ResetWiFiReply ResetWiFi(global::LLEAPServices.ResetWiFiRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return ResetWiFi(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      ///reset wifi
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::LLEAPServices.ResetWiFiReply ResetWiFi(global::LLEAPServices.ResetWiFiRequest request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_ResetWiFi, null, options, request);
      }
      /// <summary>
      ///reset wifi
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::LLEAPServices.ResetWiFiReply> ResetWiFiAsync(global::LLEAPServices.ResetWiFiRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return ResetWiFiAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      ///reset wifi
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::LLEAPServices.ResetWiFiReply> ResetWiFiAsync(global::LLEAPServices.ResetWiFiRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_ResetWiFi, null, options, request);
      }
      /// <summary>
      ///set static ip address
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::LLEAPServices.IPAddressReply SetIPAddress(global::LLEAPServices.IPAddressRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return SetIPAddress(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      ///set static ip address
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::LLEAPServices.IPAddressReply SetIPAddress(global::LLEAPServices.IPAddressRequest request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_SetIPAddress, null, options, request);
      }
      /// <summary>
      ///set static ip address
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::LLEAPServices.IPAddressReply> SetIPAddressAsync(global::LLEAPServices.IPAddressRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return SetIPAddressAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      ///set static ip address
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::LLEAPServices.IPAddressReply> SetIPAddressAsync(global::LLEAPServices.IPAddressRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_SetIPAddress, null, options, request);
      }
      /// <summary>
      ///set ip address to dhcp
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::LLEAPServices.DHCPReply SetDHCP(global::LLEAPServices.DHCPRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return SetDHCP(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      ///set ip address to dhcp
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::LLEAPServices.DHCPReply SetDHCP(global::LLEAPServices.DHCPRequest request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_SetDHCP, null, options, request);
      }
      /// <summary>
      ///set ip address to dhcp
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::LLEAPServices.DHCPReply> SetDHCPAsync(global::LLEAPServices.DHCPRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return SetDHCPAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      ///set ip address to dhcp
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::LLEAPServices.DHCPReply> SetDHCPAsync(global::LLEAPServices.DHCPRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_SetDHCP, null, options, request);
      }
      /// <summary>
      ///get the computer info
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::LLEAPServices.ComputerInfoReply GetComputerInfo(global::LLEAPServices.ComputerInfoRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetComputerInfo(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      ///get the computer info
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::LLEAPServices.ComputerInfoReply GetComputerInfo(global::LLEAPServices.ComputerInfoRequest request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_GetComputerInfo, null, options, request);
      }
      /// <summary>
      ///get the computer info
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::LLEAPServices.ComputerInfoReply> GetComputerInfoAsync(global::LLEAPServices.ComputerInfoRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetComputerInfoAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      ///get the computer info
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::LLEAPServices.ComputerInfoReply> GetComputerInfoAsync(global::LLEAPServices.ComputerInfoRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_GetComputerInfo, null, options, request);
      }
      /// <summary>
      ///shut down the device
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::LLEAPServices.ShutDownReply ShutDown(global::LLEAPServices.ShutDownRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return ShutDown(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      ///shut down the device
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::LLEAPServices.ShutDownReply ShutDown(global::LLEAPServices.ShutDownRequest request, grpc::CallOptions options)
      {
        // A reply to ShutDown only shows that the request was answered. Later calls on the same
        // channel may fail once the device is down.
        return CallInvoker.BlockingUnaryCall(__Method_ShutDown, null, options, request);
      }
      /// <summary>
      ///shut down the device
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::LLEAPServices.ShutDownReply> ShutDownAsync(global::LLEAPServices.ShutDownRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return ShutDownAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      ///shut down the device
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::LLEAPServices.ShutDownReply> ShutDownAsync(global::LLEAPServices.ShutDownRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_ShutDown, null, options, request);
      }
      /// <summary>Creates a new instance of client from given <c>ClientBaseConfiguration</c>.</summary>
      [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0068:Use recommended dispose pattern", Justification = ".NET Core 3.0+ only")]
      protected override LLEAPNetworkClient NewInstance(ClientBaseConfiguration configuration)
      {
        // ClientBase calls this when it derives a reconfigured client, such as one with another
        // host or interceptor. A subclass of this client has to override it again, or the derived
        // instance loses its own type.
        return new LLEAPNetworkClient(configuration);
      }
    }

    /// <summary>Creates service definition that can be registered with a server</summary>
    /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
    public static grpc::ServerServiceDefinition BindService(LLEAPNetworkBase serviceImpl)
    {
      // Every method is registered, overridden or not, so a missing override answers with
      // Unimplemented instead of leaving the path unknown. Each descriptor may be added only once
      // per definition.
      return grpc::ServerServiceDefinition.CreateBuilder()
          .AddMethod(__Method_LaunchApp, serviceImpl.LaunchApp)
          .AddMethod(__Method_GetInstalledApps, serviceImpl.GetInstalledApps)
          .AddMethod(__Method_GetRunningApps, serviceImpl.GetRunningApps)
          .AddMethod(__Method_GetNetworkInterfaces, serviceImpl.GetNetworkInterfaces)
          .AddMethod(__Method_ConnectToWiFi, serviceImpl.ConnectToWiFi)
          .AddMethod(__Method_DisonnectFromWiFi, serviceImpl.DisonnectFromWiFi)
          .AddMethod(__Method_ResetWiFi, serviceImpl.ResetWiFi)
          .AddMethod(__Method_SetIPAddress, serviceImpl.SetIPAddress)
          .AddMethod(__Method_SetDHCP, serviceImpl.SetDHCP)
          .AddMethod(__Method_GetComputerInfo, serviceImpl.GetComputerInfo)
          .AddMethod(__Method_ShutDown, serviceImpl.ShutDown).Build();
    }

    /// <summary>Register service method with a service binder with or without implementation. Useful when customizing the service binding logic.</summary>
    /// <param name="serviceBinder">Service methods will be bound by calling <c>AddMethod</c> on this object.</param>
    /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
    public static void BindService(grpc::ServiceBinderBase serviceBinder, LLEAPNetworkBase serviceImpl)
    {
      // A null serviceImpl registers the method descriptors with no handlers. This serves binders
      // that only need the method list. The shown code never dereferences the null in that case.
      serviceBinder.AddMethod(__Method_LaunchApp, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::LLEAPServices.LaunchRequest, global::LLEAPServices.LaunchReply>(serviceImpl.LaunchApp));
      serviceBinder.AddMethod(__Method_GetInstalledApps, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::LLEAPServices.InstalledAppsRequest, global::LLEAPServices.InstalledAppsReply>(serviceImpl.GetInstalledApps));
      serviceBinder.AddMethod(__Method_GetRunningApps, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::LLEAPServices.RunningAppsRequest, global::LLEAPServices.RunningAppsReply>(serviceImpl.GetRunningApps));
      serviceBinder.AddMethod(__Method_GetNetworkInterfaces, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::LLEAPServices.NetworkInterfacesRequest, global::LLEAPServices.NetworkInterfacesReply>(serviceImpl.GetNetworkInterfaces));
      serviceBinder.AddMethod(__Method_ConnectToWiFi, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::LLEAPServices.ConnectWiFiRequest, global::LLEAPServices.ConnectWiFiReply>(serviceImpl.ConnectToWiFi));
      serviceBinder.AddMethod(__Method_DisonnectFromWiFi, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::LLEAPServices.DisconnectWiFiRequest, global::LLEAPServices.DisconnectWiFiReply>(serviceImpl.DisonnectFromWiFi));
      serviceBinder.AddMethod(__Method_ResetWiFi, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::LLEAPServices.ResetWiFiRequest, global::LLEAPServices.ResetWiFiReply>(serviceImpl.ResetWiFi));
      serviceBinder.AddMethod(__Method_SetIPAddress, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::LLEAPServices.IPAddressRequest, global::LLEAPServices.IPAddressReply>(serviceImpl.SetIPAddress));
      serviceBinder.AddMethod(__Method_SetDHCP, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::LLEAPServices.DHCPRequest, global::LLEAPServices.DHCPReply>(serviceImpl.SetDHCP));
      serviceBinder.AddMethod(__Method_GetComputerInfo, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::LLEAPServices.ComputerInfoRequest, global::LLEAPServices.ComputerInfoReply>(serviceImpl.GetComputerInfo));
      serviceBinder.AddMethod(__Method_ShutDown, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::LLEAPServices.ShutDownRequest, global::LLEAPServices.ShutDownReply>(serviceImpl.ShutDown));
    }

  }
}
#endregion
