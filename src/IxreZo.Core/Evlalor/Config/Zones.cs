/*
 * Protobuf support for a message holding a repeated list of Evlalor.Types.Zone entries.
 * ZonesReflection builds the file descriptor on first use, and Zones is the message type that
 * descriptor describes. Building the descriptor requires ZoneReflection's descriptor, so the
 * imported Zone type is loaded first. At run time, writing goes through WriteTo into
 * InternalWriteTo, and parsing goes through MergeFrom(CodedInputStream) into InternalMergeFrom.
 * Both share one codec for field 1, and fields this class does not know are kept in _unknownFields
 * and written back after the zones.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Evlalor.Config {

  /// <summary>Holder for reflection information generated from evlalor/config/zones.proto</summary>
  public static class ZonesReflection {

    #region Descriptor
    /// <summary>File descriptor for evlalor/config/zones.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned once by the static constructor, which the runtime runs before the first access to
    /// Descriptor.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    static ZonesReflection() {
      // The string pieces are joined and Base64-decoded into the serialized descriptor bytes that
      // FromGeneratedCode parses.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "Chlhb3h2cG4vY29uZmlnL3pvbmVzLnByb3RvEg1hb3h2cG4uY29uZmlnGhdh",
            "b3h2cG4vdHlwZXMvem9uZS5wcm90byIqCgVab25lcxIhCgV6b25lcxgBIAMo",
            "CzISLmFveHZwbi50eXBlcy5ab25lQkBaPmdpdGxhYi5jb20vYW94dnBuL2Nv",
            "bW1vbi9wcm90b3MuZ2l0L2dlbmVyYXRlZC1nby9hb3h2cG4vY29uZmlnYgZw",
            "cm90bzM="));
      // The dependency array must list every imported descriptor; the GeneratedClrTypeInfo binds
      // the one message type to the Zones class, its parser and its C# property name Zones_.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Evlalor.Types.ZoneReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Config.Zones), global::Evlalor.Config.Zones.Parser, new[]{ "Zones_" }, null, null, null, null)
          }));
    }
    #endregion

  }
  #region Messages
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class Zones : pb::IMessage<Zones>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Factory for empty Zones instances that parsing then fills; one parser is shared across all
    /// callers.
    /// </summary>
    private static readonly pb::MessageParser<Zones> _parser = new pb::MessageParser<Zones>(() => new Zones());
    /// <summary>
    /// Null until parsing or merging meets a field this class does not recognize.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<Zones> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // MessageTypes[0] is Zones, the one message type registered in the descriptor built above.
      get { return global::Evlalor.Config.ZonesReflection.Descriptor.MessageTypes[0]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    /// <summary>
    /// Tag 10 is field 1 shifted left by 3, OR'd with wire type 2 (length-delimited): (1 &lt;&lt;
    /// 3) | 2.
    /// </summary>
    private static readonly pb::FieldCodec<global::Evlalor.Types.Zone> _repeated_zones_codec
        = pb::FieldCodec.ForMessage(10, global::Evlalor.Types.Zone.Parser);
    /// <summary>
    /// Only the copy constructor assigns it besides this initializer; Zones_ exposes this instance,
    /// so callers add and remove zones directly on it.
    /// </summary>
    private readonly pbc::RepeatedField<global::Evlalor.Types.Zone> zones_ = new pbc::RepeatedField<global::Evlalor.Types.Zone>();

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public Zones() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public Zones(Zones other) : this() {
      // Deep copy: the cloned list holds cloned Zone messages, so the copy and the source share no
      // elements.
      zones_ = other.zones_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public Zones Clone() {
      return new Zones(this);
    }

    /// <summary>Field number for the "zones" field.</summary>
    public const int Zones_FieldNumber = 1;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Evlalor.Types.Zone> Zones_ {
      get { return zones_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      // A non-Zones argument becomes null through the cast and so compares unequal.
      return Equals(other as Zones);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(Zones other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Order matters: both lists must have equal elements at equal positions.
      if(!zones_.Equals(other.zones_)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      // Combines the list hash and, when present, the unknown-field hash by XOR from a seed of 1.
      hash ^= zones_.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Zones come first, then any unknown fields, so unknown data read earlier is written out
      // again after the known field.
      zones_.WriteTo(ref output, _repeated_zones_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      // Sums the same pieces InternalWriteTo writes; both must change together or the length
      // prefixes of nested messages go wrong.
      size += zones_.CalculateSize(_repeated_zones_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(Zones other) {
      if (other == null) {
        return;
      }
      // Appends rather than replaces; an empty other adds nothing, and a null other is ignored
      // above.
      zones_.Add(other.zones_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        // Low three bits equal to 4 mark an end-group tag; parsing stops here so the enclosing
        // reader can continue.
        if ((tag & 7) == 4) {
          // Abort on any end group tag.
          return;
        }
        switch(tag) {
          default:
            // Unrecognized tags are skipped over and kept, not treated as errors.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // Each occurrence of tag 10 adds one parsed Zone at the end of the list.
            zones_.AddEntriesFrom(ref input, _repeated_zones_codec);
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
