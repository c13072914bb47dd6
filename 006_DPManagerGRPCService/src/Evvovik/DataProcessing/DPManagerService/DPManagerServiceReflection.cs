/*
 * Builds the Protobuf file descriptor behind the service definition and keeps it for later
 * lookups. On first use of the class, the static constructor decodes an embedded Base64 serialized
 * descriptor. It links that descriptor against the Empty well-known type and the DPMessages file
 * it depends on, then stores the result in a private field. The Descriptor property returns that
 * field, and DPManagerService.Descriptor reads its service entry from it.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Evvovik.DataProcessing.DPManagerService {

  /// <summary>Holder for reflection information generated from DPManagerService.proto</summary>
  public static class DPManagerServiceReflection {

    #region Descriptor
    /// <summary>File descriptor for DPManagerService.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // The runtime finishes the static constructor before this getter runs. The getter therefore
      // returns the built descriptor, unless construction threw, in which case the type fails to
      // initialize.
      get { return descriptor; }
    }
    /// <summary>
    /// Written once, by the static constructor only, and read through Descriptor.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The runtime runs a static constructor at most once per type, so the decode and link work
    /// happens a single time even with concurrent first callers.
    /// </summary>
    static DPManagerServiceReflection() {
      // The concatenated pieces form one Base64 text holding a serialized descriptor. Its segments
      // must stay together in order, since editing part of it yields bytes that no longer decode
      // into a valid descriptor.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChZEUE1hbmFnZXJTZXJ2aWNlLnByb3RvEiZTaXJvbmEuRGF0YVByb2Nlc3Np",
            "bmcuRFBNYW5hZ2VyU2VydmljZRobZ29vZ2xlL3Byb3RvYnVmL2VtcHR5LnBy",
            "b3RvGhFEUF9NZXNzYWdlcy5wcm90bzL0CwoQRFBNYW5hZ2VyU2VydmljZRKI",
            "AQoLT3BlblNlc3Npb24SOi5TaXJvbmEuRGF0YVByb2Nlc3NpbmcuRFBNYW5h",
            "Z2VyU2VydmljZS5PcGVuU2Vzc2lvblJlcXVlc3QaOy5TaXJvbmEuRGF0YVBy",
            "b2Nlc3NpbmcuRFBNYW5hZ2VyU2VydmljZS5PcGVuU2Vzc2lvblJlc3BvbnNl",
            "IgASfgoKSW5pdGlhbGl6ZRI5LlNpcm9uYS5EYXRhUHJvY2Vzc2luZy5EUE1h",
            "bmFnZXJTZXJ2aWNlLkluaXRpYWxpemVSZXF1ZXN0GjMuU2lyb25hLkRhdGFQ",
            "cm9jZXNzaW5nLkRQTWFuYWdlclNlcnZpY2UuQWNrUmVzcG9uc2UiABJ0CgVS",
            "ZXNldBI0LlNpcm9uYS5EYXRhUHJvY2Vzc2luZy5EUE1hbmFnZXJTZXJ2aWNl",
            "LlJlc2V0UmVxdWVzdBozLlNpcm9uYS5EYXRhUHJvY2Vzc2luZy5EUE1hbmFn",
            "ZXJTZXJ2aWNlLkFja1Jlc3BvbnNlIgASggEKDERhdGFDb21wbGV0ZRI7LlNp",
            "cm9uYS5EYXRhUHJvY2Vzc2luZy5EUE1hbmFnZXJTZXJ2aWNlLkRhdGFDb21w",
            "bGV0ZVJlcXVlc3QaMy5TaXJvbmEuRGF0YVByb2Nlc3NpbmcuRFBNYW5hZ2Vy",
            "U2VydmljZS5BY2tSZXNwb25zZSIAEngKB1JlbGVhc2USNi5TaXJvbmEuRGF0",
            "YVByb2Nlc3NpbmcuRFBNYW5hZ2VyU2VydmljZS5SZWxlYXNlUmVxdWVzdBoz",
            "LlNpcm9uYS5EYXRhUHJvY2Vzc2luZy5EUE1hbmFnZXJTZXJ2aWNlLkFja1Jl",
            "c3BvbnNlIgASfAoOUHJvY2Vzc0RhdGFNTUYSMy5TaXJvbmEuRGF0YVByb2Nl",
            "c3NpbmcuRFBNYW5hZ2VyU2VydmljZS5NTUZfTWVzc2FnZRozLlNpcm9uYS5E",
            "YXRhUHJvY2Vzc2luZy5EUE1hbmFnZXJTZXJ2aWNlLkFja1Jlc3BvbnNlIgAS",
            "gQEKD0Fja25vd2xlZGdlRGF0YRI3LlNpcm9uYS5EYXRhUHJvY2Vzc2luZy5E",
            "UE1hbmFnZXJTZXJ2aWNlLk1NRl9BY2tub3dsZWRnZRozLlNpcm9uYS5EYXRh",
            "UHJvY2Vzc2luZy5EUE1hbmFnZXJTZXJ2aWNlLkFja1Jlc3BvbnNlIgASfAoJ",
            "R2V0U3RhdHVzEjguU2lyb25hLkRhdGFQcm9jZXNzaW5nLkRQTWFuYWdlclNl",
            "cnZpY2UuR2V0U3RhdHVzUmVxdWVzdBozLlNpcm9uYS5EYXRhUHJvY2Vzc2lu",
            "Zy5EUE1hbmFnZXJTZXJ2aWNlLkFja1Jlc3BvbnNlIgASaQoPUmVjZWl2ZU1l",
            "c3NhZ2VzEhYuZ29vZ2xlLnByb3RvYnVmLkVtcHR5GjouU2lyb25hLkRhdGFQ",
            "cm9jZXNzaW5nLkRQTWFuYWdlclNlcnZpY2UuRFBNX1NlcnZlclJlc3BvbnNl",
            "IgAwARJkChJHZXRVcGxvYWRDaHVua1NpemUSFi5nb29nbGUucHJvdG9idWYu",
            "RW1wdHkaNC5TaXJvbmEuRGF0YVByb2Nlc3NpbmcuRFBNYW5hZ2VyU2Vydmlj",
            "ZS5EYXRhUmVzcG9uc2UiABKDAQoKVXBsb2FkRGF0YRI7LlNpcm9uYS5EYXRh",
            "UHJvY2Vzc2luZy5EUE1hbmFnZXJTZXJ2aWNlLkZpbGVUcmFuc2ZlclBhY2th",
            "Z2UaNC5TaXJvbmEuRGF0YVByb2Nlc3NpbmcuRFBNYW5hZ2VyU2VydmljZS5E",
            "YXRhUmVzcG9uc2UiACgBEogBCgxEb3dubG9hZERhdGESNy5TaXJvbmEuRGF0",
            "YVByb2Nlc3NpbmcuRFBNYW5hZ2VyU2VydmljZS5Eb3dubG9hZFJlcXVlc3Qa",
            "Oy5TaXJvbmEuRGF0YVByb2Nlc3NpbmcuRFBNYW5hZ2VyU2VydmljZS5GaWxl",
            "VHJhbnNmZXJQYWNrYWdlIgAwAWIGcHJvdG8z"));
      // The dependency array must match the files that this descriptor imports. Reading those
      // Descriptor properties first runs their own static initialization. The GeneratedClrTypeInfo
      // with three null arguments maps no enums, messages or extensions to CLR types for this
      // file.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.EmptyReflection.Descriptor, global::Evvovik.DataProcessing.DPManagerService.DPMessagesReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, null));
    }
    #endregion
  }
}

#endregion Designer generated code
