/*
 * Defines a protobuf reply message that carries two optional sub-messages: an SDN status in field
 * 1 and a unit list in field 2. Writing goes from WriteTo through InternalWriteTo, and reading
 * goes from MergeFrom(CodedInputStream) through InternalMergeFrom, with both sides keyed on wire
 * tags 10 and 18. Any tag the message does not recognise is stored in _unknownFields and written
 * back out, so such data survives a read-write round trip. A null sub-message means the field is
 * absent, and it is skipped when writing, sizing, hashing and merging.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Calvelix.IdacProto {

#region Messages
/// <summary>
///full status response
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
public sealed class FullSDNStatusReply : pb::IMessage<FullSDNStatusReply>, pb::IBufferMessage {
  /// <summary>
  /// Shared parser whose factory starts each parse from a new empty instance, which
  /// InternalMergeFrom then fills.
  /// </summary>
  private static readonly pb::MessageParser<FullSDNStatusReply> _parser = new pb::MessageParser<FullSDNStatusReply>(() => new FullSDNStatusReply());
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public static pb::MessageParser<FullSDNStatusReply> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public static pbr::MessageDescriptor Descriptor {
    // Finds this message's descriptor by its position, 12, in the message types of the generated
    // reflection class.
    get { return global::Calvelix.IdacProto.GrpcGoReflection.Descriptor.MessageTypes[12]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public FullSDNStatusReply() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public FullSDNStatusReply(FullSDNStatusReply other) : this() {
    // Deep copy: each present sub-message is cloned, so later edits to the copy leave the original
    // untouched, and an absent one stays null.
    SdnStatus = other.sdnStatus_ != null ? other.SdnStatus.Clone() : null;
    UnitList = other.unitList_ != null ? other.UnitList.Clone() : null;
    // Unknown fields are cloned as well, so the copy writes the same bytes as the original.
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public FullSDNStatusReply Clone() {
    return new FullSDNStatusReply(this);
  }

  private global::Calvelix.IdacProto.SDNStatusReply sdnStatus_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::Calvelix.IdacProto.SDNStatusReply SdnStatus {
    get { return sdnStatus_; }
    set {
      // No null check is made here, so assigning null clears field 1 and it is then omitted from
      // the wire.
      sdnStatus_ = value;
    }
  }

  private global::Calvelix.IdacProto.SDNUnitListReply unitList_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::Calvelix.IdacProto.SDNUnitListReply UnitList {
    get { return unitList_; }
    set {
      unitList_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public override bool Equals(object other) {
    return Equals(other as FullSDNStatusReply);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public bool Equals(FullSDNStatusReply other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // object.Equals counts two nulls as equal and exactly one null as unequal; otherwise it defers
    // to the sub-message's own Equals.
    if (!object.Equals(SdnStatus, other.SdnStatus)) return false;
    if (!object.Equals(UnitList, other.UnitList)) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public override int GetHashCode() {
    // Starts at 1 and XORs in each part, so an absent field adds nothing to the hash.
    int hash = 1;
    if (sdnStatus_ != null) hash ^= SdnStatus.GetHashCode();
    if (unitList_ != null) hash ^= UnitList.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public void WriteTo(pb::CodedOutputStream output) {
    // WriteRawMessage hands off to InternalWriteTo, which writes the fields.
    output.WriteRawMessage(this);
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    if (sdnStatus_ != null) {
      // Tag 10 is field number 1 shifted left by 3, OR'd with wire type 2 (length-delimited); the
      // nested message follows as a length prefix plus its bytes.
      output.WriteRawTag(10);
      output.WriteMessage(SdnStatus);
    }
    if (unitList_ != null) {
      // Tag 18 is field 2 with wire type 2, giving (2 << 3) | 2.
      output.WriteRawTag(18);
      output.WriteMessage(UnitList);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public int CalculateSize() {
    int size = 0;
    if (sdnStatus_ != null) {
      // One byte for the tag plus ComputeMessageSize, which counts the length prefix too; for a
      // 5-byte sub-message that is 1 + 1 + 5 = 7.
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(SdnStatus);
    }
    if (unitList_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(UnitList);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public void MergeFrom(FullSDNStatusReply other) {
    // Merging from null changes nothing.
    if (other == null) {
      return;
    }
    // A present sub-message is merged into the existing one rather than replacing it, and an empty
    // target is created first when this side has none.
    if (other.sdnStatus_ != null) {
      if (sdnStatus_ == null) {
        SdnStatus = new global::Calvelix.IdacProto.SDNStatusReply();
      }
      SdnStatus.MergeFrom(other.SdnStatus);
    }
    if (other.unitList_ != null) {
      if (unitList_ == null) {
        UnitList = new global::Calvelix.IdacProto.SDNUnitListReply();
      }
      UnitList.MergeFrom(other.UnitList);
    }
    // Unknown fields from both sides are combined instead of overwritten.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public void MergeFrom(pb::CodedInputStream input) {
    input.ReadRawMessage(this);
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    // ReadTag returns 0 at the end of input, which ends the loop.
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          // Unrecognised tags are kept so that WriteTo can emit them again.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        case 10: {
          // If field 1 appears more than once in the input, each occurrence is merged into the
          // same instance, following the protobuf rule for embedded messages.
          if (sdnStatus_ == null) {
            SdnStatus = new global::Calvelix.IdacProto.SDNStatusReply();
          }
          input.ReadMessage(SdnStatus);
          break;
        }
        case 18: {
          if (unitList_ == null) {
            UnitList = new global::Calvelix.IdacProto.SDNUnitListReply();
          }
          input.ReadMessage(UnitList);
          break;
        }
      }
    }
  }
}
#endregion

}

#endregion Designer generated code
