/*
 * Declares protobuf message classes for a data processing service, plus the reflection descriptor
 * they share. DPMessagesReflection decodes an embedded serialized descriptor, names
 * DPGeneralReflection.Descriptor as its dependency so enum-typed fields resolve, and pairs each
 * message CLR type with its parser and property names; each class's static Descriptor then reads
 * MessageTypes at its own fixed position. Each message class here keeps its fields in private
 * backing members, writes only fields that differ from the proto3 default, and parses by looping
 * over wire tags. Tags it does not recognise go into an UnknownFieldSet, which is carried through
 * copying, equality, hashing, serialization and merging, so data from a newer schema survives a
 * round trip.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Evvovik.DataProcessing.DPManagerService {

/// <summary>
/// Owns the descriptor for this schema file, whose message fields use enum types from the DPGeneral
/// descriptor.
/// </summary>
public static class DPMessagesReflection {

  #region Descriptor
  /// <summary>
  /// Reading this property runs the static constructor, so the descriptor exists before any message
  /// class indexes into it.
  /// </summary>
  public static pbr::FileDescriptor Descriptor {
    get { return descriptor; }
  }
  private static pbr::FileDescriptor descriptor;

  /// <summary>
  /// Runs once per process; the DPGeneral descriptor must be available first, and referencing
  /// DPGeneralReflection.Descriptor below forces that.
  /// </summary>
  static DPMessagesReflection() {
    byte[] descriptorData = global::System.Convert.FromBase64String(
        string.Concat(
          "ChFEUF9NZXNzYWdlcy5wcm90bxImU2lyb25hLkRhdGFQcm9jZXNzaW5nLkRQ",
          "TWFuYWdlclNlcnZpY2UaEERQX0dlbmVyYWwucHJvdG8ifAoLRFBNX01lc3Nh",
          "Z2USPQoEQ29kZRgBIAEoDjIvLlNpcm9uYS5EYXRhUHJvY2Vzc2luZy5EUE1h",
          "bmFnZXJTZXJ2aWNlLkRQX0NvZGUSDwoHTWVzc2FnZRgCIAEoCRIdChVBZGRp",
          "dGlvbmFsSW5mb3JtYXRpb24YAyABKAkiIgoST3BlblNlc3Npb25SZXF1ZXN0",
          "EgwKBGxjaWQYASABKAMiJQoRSW5pdGlhbGl6ZVJlcXVlc3QSEAoIRFBDb25m",
          "aWcYASABKAkiDgoMUmVzZXRSZXF1ZXN0IhUKE0RhdGFDb21wbGV0ZVJlcXVl",
          "c3QiEAoOUmVsZWFzZVJlcXVlc3QiEgoQR2V0U3RhdHVzUmVxdWVzdCKzAQoK",
          "RFBNX1N0YXR1cxJMCgdEUFN0YXRlGAEgASgOMjsuU2lyb25hLkRhdGFQcm9j",
          "ZXNzaW5nLkRQTWFuYWdlclNlcnZpY2UuRGF0YVByb2Nlc3NpbmdTdGF0ZRIQ",
          "CghQcm9ncmVzcxgCIAEoAhJFCghNZXNzYWdlcxgDIAMoCzIzLlNpcm9uYS5E",
          "YXRhUHJvY2Vzc2luZy5EUE1hbmFnZXJTZXJ2aWNlLkRQTV9NZXNzYWdlIlAK",
          "C0Fja1Jlc3BvbnNlEkEKBXN0YXRlGAEgASgLMjIuU2lyb25hLkRhdGFQcm9j",
          "ZXNzaW5nLkRQTWFuYWdlclNlcnZpY2UuRFBNX1N0YXR1cyJvCgxGaWxlTWV0",
          "YURhdGESDAoETmFtZRgBIAEoCRJDCgRUeXBlGAIgASgOMjUuU2lyb25hLkRh",
          "dGFQcm9jZXNzaW5nLkRQTWFuYWdlclNlcnZpY2UuUHJvdG9GaWxlVHlwZRIM",
          "CgRTaXplGAMgASgDInQKC01NRl9NZXNzYWdlEg0KBU1NRklkGAIgASgJEkYK",
          "CEZpbGVJbmZvGAEgASgLMjQuU2lyb25hLkRhdGFQcm9jZXNzaW5nLkRQTWFu",
          "YWdlclNlcnZpY2UuRmlsZU1ldGFEYXRhEg4KBk9mZnNldBgDIAEoAyJqCg9E",
          "b3dubG9hZFJlcXVlc3QSRAoHSW5mb01NRhgBIAEoCzIzLlNpcm9uYS5EYXRh",
          "UHJvY2Vzc2luZy5EUE1hbmFnZXJTZXJ2aWNlLk1NRl9NZXNzYWdlEhEKCUNo",
          "dW5rU2l6ZRgCIAEoAyIdCg9NTUZfQWNrbm93bGVkZ2USCgoCSWQYASABKAki",
          "VgoMRGF0YVJlc3BvbnNlEkYKCEZpbGVJbmZvGAEgASgLMjQuU2lyb25hLkRh",
          "dGFQcm9jZXNzaW5nLkRQTWFuYWdlclNlcnZpY2UuRmlsZU1ldGFEYXRhIiQK",
          "E09wZW5TZXNzaW9uUmVzcG9uc2USDQoFVG9rZW4YASABKAkiiAIKEkRQTV9T",
          "ZXJ2ZXJSZXNwb25zZRJFCgdEUFN0YXRlGAEgASgLMjIuU2lyb25hLkRhdGFQ",
          "cm9jZXNzaW5nLkRQTWFuYWdlclNlcnZpY2UuRFBNX1N0YXR1c0gAEksKDERh",
          "dGFUcmFuc2ZlchgCIAEoCzIzLlNpcm9uYS5EYXRhUHJvY2Vzc2luZy5EUE1h",
          "bmFnZXJTZXJ2aWNlLk1NRl9NZXNzYWdlSAASUgoPRGF0YUFja25vd2xlZGdl",
          "GAMgASgLMjcuU2lyb25hLkRhdGFQcm9jZXNzaW5nLkRQTWFuYWdlclNlcnZp",
          "Y2UuTU1GX0Fja25vd2xlZGdlSABCCgoIcmVzcG9uc2UiewoTRmlsZVRyYW5z",
          "ZmVyUGFja2FnZRJICghGaWxlSW5mbxgBIAEoCzI0LlNpcm9uYS5EYXRhUHJv",
          "Y2Vzc2luZy5EUE1hbmFnZXJTZXJ2aWNlLkZpbGVNZXRhRGF0YUgAEg8KBUNo",
          "dW5rGAIgASgMSABCCQoHQ29udGVudGIGcHJvdG8z"));
    // The dependency array must contain the DPGeneral descriptor, because fields such as
    // DPM_Message.Code use types declared there. The entries must follow the descriptor's message
    // order, since DPM_Message uses MessageTypes[0] and OpenSessionRequest uses MessageTypes[1].
    // Each property-name array lists one name per field in field order, and the last two entries
    // also name a oneof ("Response" and "Content") that groups their properties.
    descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
        new pbr::FileDescriptor[] { global::Evvovik.DataProcessing.DPManagerService.DPGeneralReflection.Descriptor, },
        new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
          new pbr::GeneratedClrTypeInfo(typeof(global::Evvovik.DataProcessing.DPManagerService.DPM_Message), global::Evvovik.DataProcessing.DPManagerService.DPM_Message.Parser, new[]{ "Code", "Message", "AdditionalInformation" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::Evvovik.DataProcessing.DPManagerService.OpenSessionRequest), global::Evvovik.DataProcessing.DPManagerService.OpenSessionRequest.Parser, new[]{ "Lcid" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::Evvovik.DataProcessing.DPManagerService.InitializeRequest), global::Evvovik.DataProcessing.DPManagerService.InitializeRequest.Parser, new[]{ "DPConfig" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::Evvovik.DataProcessing.DPManagerService.ResetRequest), global::Evvovik.DataProcessing.DPManagerService.ResetRequest.Parser, null, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::Evvovik.DataProcessing.DPManagerService.DataCompleteRequest), global::Evvovik.DataProcessing.DPManagerService.DataCompleteRequest.Parser, null, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::Evvovik.DataProcessing.DPManagerService.ReleaseRequest), global::Evvovik.DataProcessing.DPManagerService.ReleaseRequest.Parser, null, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::Evvovik.DataProcessing.DPManagerService.GetStatusRequest), global::Evvovik.DataProcessing.DPManagerService.GetStatusRequest.Parser, null, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::Evvovik.DataProcessing.DPManagerService.DPM_Status), global::Evvovik.DataProcessing.DPManagerService.DPM_Status.Parser, new[]{ "DPState", "Progress", "Messages" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::Evvovik.DataProcessing.DPManagerService.AckResponse), global::Evvovik.DataProcessing.DPManagerService.AckResponse.Parser, new[]{ "State" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::Evvovik.DataProcessing.DPManagerService.FileMetaData), global::Evvovik.DataProcessing.DPManagerService.FileMetaData.Parser, new[]{ "Name", "Type", "Size" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::Evvovik.DataProcessing.DPManagerService.MMF_Message), global::Evvovik.DataProcessing.DPManagerService.MMF_Message.Parser, new[]{ "MMFId", "FileInfo", "Offset" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::Evvovik.DataProcessing.DPManagerService.DownloadRequest), global::Evvovik.DataProcessing.DPManagerService.DownloadRequest.Parser, new[]{ "InfoMMF", "ChunkSize" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::Evvovik.DataProcessing.DPManagerService.MMF_Acknowledge), global::Evvovik.DataProcessing.DPManagerService.MMF_Acknowledge.Parser, new[]{ "Id" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::Evvovik.DataProcessing.DPManagerService.DataResponse), global::Evvovik.DataProcessing.DPManagerService.DataResponse.Parser, new[]{ "FileInfo" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::Evvovik.DataProcessing.DPManagerService.OpenSessionResponse), global::Evvovik.DataProcessing.DPManagerService.OpenSessionResponse.Parser, new[]{ "Token" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::Evvovik.DataProcessing.DPManagerService.DPM_ServerResponse), global::Evvovik.DataProcessing.DPManagerService.DPM_ServerResponse.Parser, new[]{ "DPState", "DataTransfer", "DataAcknowledge" }, new[]{ "Response" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::Evvovik.DataProcessing.DPManagerService.FileTransferPackage), global::Evvovik.DataProcessing.DPManagerService.FileTransferPackage.Parser, new[]{ "FileInfo", "Chunk" }, new[]{ "Content" }, null, null, null)
        }));
  }
  #endregion

}
#region Messages
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
public sealed partial class DPM_Message : pb::IMessage<DPM_Message>, pb::IBufferMessage {
  /// <summary>
  /// Parser creates an empty instance through this factory and then merges the input into it.
  /// </summary>
  private static readonly pb::MessageParser<DPM_Message> _parser = new pb::MessageParser<DPM_Message>(() => new DPM_Message());
  /// <summary>
  /// Remains null until a tag with no matching case is read; stays null for messages built in code.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;
  #region Properties
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pb::MessageParser<DPM_Message> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pbr::MessageDescriptor Descriptor {
    // Index 0 ties this class to the first message type in the descriptor; it must change if the
    // message order in the descriptor changes.
    get { return global::Evvovik.DataProcessing.DPManagerService.DPMessagesReflection.Descriptor.MessageTypes[0]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public DPM_Message() {
    // If no partial implementation of OnConstruction exists, C# removes this call, so the
    // constructor does nothing else.
    OnConstruction();
  }

  partial void OnConstruction();

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public DPM_Message(DPM_Message other) : this() {
    code_ = other.code_;
    message_ = other.message_;
    additionalInformation_ = other.additionalInformation_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public DPM_Message Clone() {
    return new DPM_Message(this);
  }

  /// <summary>Field number for the "Code" field.</summary>
  public const int CodeFieldNumber = 1;
  /// <summary>
  /// Starts at 0, which is ErrcGeneralError, the proto3 default.
  /// </summary>
  private global::Evvovik.DataProcessing.DPManagerService.DP_Code code_ = 0;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Evvovik.DataProcessing.DPManagerService.DP_Code Code {
    get { return code_; }
    set {
      code_ = value;
    }
  }

  /// <summary>Field number for the "Message" field.</summary>
  public const int MessageFieldNumber = 2;
  /// <summary>
  /// Starts as an empty string rather than null, so Length checks in hashing, writing and merging
  /// never meet null.
  /// </summary>
  private string message_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public string Message {
    get { return message_; }
    set {
      // CheckNotNull throws on null, which keeps the non-null rule that the rest of the class
      // depends on.
      message_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "AdditionalInformation" field.</summary>
  public const int AdditionalInformationFieldNumber = 3;
  private string additionalInformation_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public string AdditionalInformation {
    get { return additionalInformation_; }
    set {
      // Same non-null rule as Message; the empty string counts as "not set" and is not serialized.
      additionalInformation_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  #endregion
  #region Standard methods

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override bool Equals(object other) {
    // The `as` cast yields null for any other type, and the typed overload returns false for null.
    return Equals(other as DPM_Message);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public bool Equals(DPM_Message other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Fields are compared by value in field order, then unknown fields through the static Equals,
    // which also treats two null sets as equal.
    if (Code != other.Code) return false;
    if (Message != other.Message) return false;
    if (AdditionalInformation != other.AdditionalInformation) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override int GetHashCode() {
    // Starts at 1 and XORs in only non-default fields, so a message with every field at its
    // default hashes to 1, the same as any other default instance it equals.
    int hash = 1;
    if (Code != 0) hash ^= Code.GetHashCode();
    if (Message.Length != 0) hash ^= Message.GetHashCode();
    if (AdditionalInformation.Length != 0) hash ^= AdditionalInformation.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override string ToString() {
    // Returns the JSON diagnostic form, which is useful for logging.
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void WriteTo(pb::CodedOutputStream output) {
    // Passes control to InternalWriteTo through the buffer-based writer.
    output.WriteRawMessage(this);
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    // Tag 8 is field 1 shifted left by 3 with wire type 0 (varint). A zero Code is skipped, which
    // is the proto3 rule of omitting defaults.
    if (Code != 0) {
      output.WriteRawTag(8);
      output.WriteEnum((int) Code);
    }
    if (Message.Length != 0) {
      // Tag 18 is field 2 with wire type 2 (length-delimited); an empty string is not written.
      output.WriteRawTag(18);
      output.WriteString(Message);
    }
    if (AdditionalInformation.Length != 0) {
      // Tag 26 is field 3 with wire type 2.
      output.WriteRawTag(26);
      output.WriteString(AdditionalInformation);
    }
    if (_unknownFields != null) {
      // Unknown fields are written after the known ones, exactly as they were read.
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int CalculateSize() {
    // Must match InternalWriteTo field for field. Each tag takes 1 byte because the field numbers
    // are below 16. Example: Code = ErrcDataCorruptError (10) gives 1 + 1 = 2, and Message "abc"
    // gives 1 + 1 length byte + 3 = 5, so the total is 7.
    int size = 0;
    if (Code != 0) {
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Code);
    }
    if (Message.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(Message);
    }
    if (AdditionalInformation.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(AdditionalInformation);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(DPM_Message other) {
    // Merging a null message is a no-op rather than an error.
    if (other == null) {
      return;
    }
    // Only non-default values overwrite, so merging cannot reset a field back to 0 or to the empty
    // string.
    if (other.Code != 0) {
      Code = other.Code;
    }
    if (other.Message.Length != 0) {
      Message = other.Message;
    }
    if (other.AdditionalInformation.Length != 0) {
      AdditionalInformation = other.AdditionalInformation;
    }
    // Unknown fields from both sides are combined instead of replaced.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(pb::CodedInputStream input) {
    // Existing values stay unless the input contains that field, so parsing into a reused instance
    // merges rather than resets it.
    input.ReadRawMessage(this);
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    // ReadTag returns 0 at the end of the input, which ends the loop.
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          // Any tag that no case below handles lands here, including a known field number sent
          // with a different wire type, because the tag value then differs.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        case 8: {
          // ReadEnum returns a plain int, and the cast keeps numbers that DP_Code does not name
          // instead of rejecting them.
          Code = (global::Evvovik.DataProcessing.DPManagerService.DP_Code) input.ReadEnum();
          break;
        }
        case 18: {
          // If the field appears more than once, the last occurrence wins.
          Message = input.ReadString();
          break;
        }
        case 26: {
          AdditionalInformation = input.ReadString();
          break;
        }
      }
    }
  }

  #endregion

}

[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
public sealed partial class OpenSessionRequest : pb::IMessage<OpenSessionRequest>, pb::IBufferMessage {
  /// <summary>
  /// Factory used by Parser to create the empty instance it merges into.
  /// </summary>
  private static readonly pb::MessageParser<OpenSessionRequest> _parser = new pb::MessageParser<OpenSessionRequest>(() => new OpenSessionRequest());
  private pb::UnknownFieldSet _unknownFields;
  #region Properties
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pb::MessageParser<OpenSessionRequest> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pbr::MessageDescriptor Descriptor {
    // Index 1 must match this message's position in the descriptor's message list.
    get { return global::Evvovik.DataProcessing.DPManagerService.DPMessagesReflection.Descriptor.MessageTypes[1]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public OpenSessionRequest() {
    OnConstruction();
  }

  partial void OnConstruction();

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public OpenSessionRequest(OpenSessionRequest other) : this() {
    // Copies the one scalar field and clones the unknown fields, as the DPM_Message copy
    // constructor does.
    lcid_ = other.lcid_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public OpenSessionRequest Clone() {
    return new OpenSessionRequest(this);
  }

  /// <summary>Field number for the "lcid" field.</summary>
  public const int LcidFieldNumber = 1;
  /// <summary>
  /// Defaults to 0, which is treated as "not set" and never serialized.
  /// </summary>
  private long lcid_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public long Lcid {
    get { return lcid_; }
    set {
      // Any long is accepted; there is no range check.
      lcid_ = value;
    }
  }

  #endregion
  #region Standard methods

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override bool Equals(object other) {
    return Equals(other as OpenSessionRequest);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public bool Equals(OpenSessionRequest other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Only the one field and the unknown fields decide equality.
    if (Lcid != other.Lcid) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override int GetHashCode() {
    int hash = 1;
    // A Lcid of 0 adds nothing, so a default instance hashes to 1.
    if (Lcid != 0L) hash ^= Lcid.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void WriteTo(pb::CodedOutputStream output) {
    output.WriteRawMessage(this);
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    // Tag 8 is field 1 as a varint. WriteInt64 sign-extends negative values, so any negative Lcid
    // takes 10 bytes.
    if (Lcid != 0L) {
      output.WriteRawTag(8);
      output.WriteInt64(Lcid);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int CalculateSize() {
    int size = 0;
    if (Lcid != 0L) {
      // Example: Lcid = 300 needs a 2-byte varint, so the size is 1 + 2 = 3; Lcid = -1 gives 1 +
      // 10 = 11.
      size += 1 + pb::CodedOutputStream.ComputeInt64Size(Lcid);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(OpenSessionRequest other) {
    if (other == null) {
      return;
    }
    // A zero Lcid in the other message leaves this one unchanged.
    if (other.Lcid != 0L) {
      Lcid = other.Lcid;
    }
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(pb::CodedInputStream input) {
    input.ReadRawMessage(this);
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        case 8: {
          // ReadInt64 reads the varint back into a long, undoing the sign extension used when
          // writing.
          Lcid = input.ReadInt64();
          break;
        }
      }
    }
  }

  #endregion

}

#endregion

}

#endregion Designer generated code
