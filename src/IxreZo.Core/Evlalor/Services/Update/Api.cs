/*
 * Defines protocol buffer message classes for a request that asks for an application version, plus
 * a static holder that builds the file descriptor from embedded serialized data and binds it to
 * these CLR types. GetAppVersion declares no fields of its own: it only keeps unknown fields and
 * nests Request, which carries four platform flags and two sub-messages. Each message serializes
 * through WriteTo into InternalWriteTo and parses through MergeFrom(CodedInputStream) into
 * InternalMergeFrom. CalculateSize must agree byte for byte with what InternalWriteTo emits. The
 * Descriptor properties index into the descriptor built by the static constructor, so the order of
 * messages and nested types in that data matters.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Evlalor.Services.Update {

  /// <summary>Holder for reflection information generated from evlalor/services/update/api.proto</summary>
  public static partial class ApiReflection {

    #region Descriptor
    /// <summary>File descriptor for evlalor/services/update/api.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    /// <summary>
    /// Set once by the static constructor, which the runtime runs before any static member of this
    /// class is used, so the Descriptor getter does not see it unassigned.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Decodes the embedded Base64 text into the serialized file descriptor and builds the runtime
    /// descriptor from it. FromGeneratedCode resolves type references in that data against the
    /// dependency descriptors passed in, so each referenced file's descriptor must be listed.
    /// </summary>
    static ApiReflection() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CiBhb3h2cG4vc2VydmljZXMvdXBkYXRlL2FwaS5wcm90bxIWYW94dnBuLnNl",
            "cnZpY2VzLnVwZGF0ZRobZ29vZ2xlL3Byb3RvYnVmL2VtcHR5LnByb3RvGhZh",
            "b3h2cG4vdHlwZXMvYXBwLnByb3RvGhlhb3h2cG4vdHlwZXMvYXNzZXRzLnBy",
            "b3RvGhlhb3h2cG4vdHlwZXMvdXBkYXRlLnByb3RvIqsBCg1HZXRBcHBWZXJz",
            "aW9uGpkBCgdSZXF1ZXN0Eg8KB3dpbmRvd3MYASABKAgSDwoHYW5kcm9pZBgC",
            "IAEoCBINCgVtYWNvcxgDIAEoCBILCgNpb3MYBCABKAgSJgoHYXBwaW5mbxgF",
            "IAEoCzIVLmFveHZwbi50eXBlcy5BcHBJbmZvEigKCG1ldGFpbmZvGAYgASgL",
            "MhYuYW94dnBuLnR5cGVzLk1ldGFJbmZvMrYCCgNBcGkSWgoNR2V0QXBwVmVy",
            "c2lvbhItLmFveHZwbi5zZXJ2aWNlcy51cGRhdGUuR2V0QXBwVmVyc2lvbi5S",
            "ZXF1ZXN0GhguYW94dnBuLnR5cGVzLkFwcFZlcnNpb24iABJJChBHZXRBc3Nl",
            "dHNWZXJzaW9uEhYuZ29vZ2xlLnByb3RvYnVmLkVtcHR5GhsuYW94dnBuLnR5",
            "cGVzLkFzc2V0c1ZlcnNpb24iABJDCg1HZXRTc3NDb25maWdzEhYuZ29vZ2xl",
            "LnByb3RvYnVmLkVtcHR5GhguYW94dnBuLnR5cGVzLlNzc0NvbmZpZ3MiABJD",
            "Cg1HZXRCYWNrdXBBcGlzEhYuZ29vZ2xlLnByb3RvYnVmLkVtcHR5GhguYW94",
            "dnBuLnR5cGVzLkJhY2t1cEFwaXMiAEJQWk5naXRsYWIuY29tL2FveHZwbi9j",
            "b21tb24vcHJvdG9zLmdpdC9nZW5lcmF0ZWQtZ28vYW94dnBuL3NlcnZpY2Vz",
            "L3VwZGF0ZTt1cGRhdGViBnByb3RvMw=="));
      // The nested type-info tree mirrors the message nesting: GetAppVersion has no field
      // properties, and Request names its properties in field-number order so reflection can match
      // each descriptor field to its C# accessor.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.EmptyReflection.Descriptor, global::Evlalor.Types.AppReflection.Descriptor, global::Evlalor.Types.AssetsReflection.Descriptor, global::Evlalor.Types.UpdateReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.Update.GetAppVersion), global::Evlalor.Services.Update.GetAppVersion.Parser, null, null, null, null, new pbr::GeneratedClrTypeInfo[] {
              new pbr::GeneratedClrTypeInfo(typeof(global::Evlalor.Services.Update.GetAppVersion.Types.Request), global::Evlalor.Services.Update.GetAppVersion.Types.Request.Parser, new[]{ "Windows", "Android", "Macos", "Ios", "Appinfo", "Metainfo" }, null, null, null, null)})
          }));
    }
    #endregion
  }
  #region Messages
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class GetAppVersion : pb::IMessage<GetAppVersion>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Holds fields whose tags this class does not recognise when parsing, so they survive a
    /// parse-then-write round trip; stays null until the first such field is read or merged.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    public GetAppVersion() {
    }

    /// <summary>
    /// Clones the unknown-field set instead of sharing it, so later changes to the copy do not
    /// affect the source.
    /// </summary>
    public GetAppVersion(GetAppVersion other) : this() {
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public GetAppVersion Clone() {
      return new GetAppVersion(this);
    }

    public static pb::MessageParser<GetAppVersion> Parser { get { return _parser; } }
    /// <summary>
    /// One shared parser whose factory creates a fresh empty instance for each parse.
    /// </summary>
    private static readonly pb::MessageParser<GetAppVersion> _parser = new pb::MessageParser<GetAppVersion>(() => new GetAppVersion());

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public static pbr::MessageDescriptor Descriptor {
      // GetAppVersion is the first top-level message in the file descriptor, hence index 0.
      get { return global::Evlalor.Services.Update.ApiReflection.Descriptor.MessageTypes[0]; }
    }

    public override bool Equals(object other) {
      return Equals(other as GetAppVersion);
    }

    public bool Equals(GetAppVersion other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // With no declared fields, equality depends only on unknown fields; two instances that both
      // have none compare equal, because the static Equals treats two nulls as equal.
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      // Starts at 1 and XORs in the unknown-field hash only when present, so every empty instance
      // hashes to 1.
      int hash = 1;
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }

    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    /// <summary>
    /// An instance with no unknown fields serializes to zero bytes.
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    public void MergeFrom(GetAppVersion other) {
      if (other == null) {
        return;
      }
      // Appends the other message's unknown fields to this one's, creating the set if this side
      // has none.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input or the current length limit, which ends the
      // loop. A wire type of 4 marks an end-group tag; returning leaves it for an enclosing group
      // parser.
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Every tag falls here, since this message declares no fields.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
        }
      }
    }

    /// <summary>Nested message and enum types in GetAppVersion.</summary>
    public static partial class Types {
      [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
      public sealed partial class Request : pb::IMessage<Request>
          , pb::IBufferMessage
      {
        private pb::UnknownFieldSet _unknownFields;

        public Request() {
        }

        public Request(Request other) : this() {
          // Flags are copied by value, while the two sub-messages are deep-cloned, so editing the
          // copy's Appinfo or Metainfo does not touch the original.
          windows_ = other.windows_;
          android_ = other.android_;
          macos_ = other.macos_;
          ios_ = other.ios_;
          appinfo_ = other.appinfo_ != null ? other.appinfo_.Clone() : null;
          metainfo_ = other.metainfo_ != null ? other.metainfo_.Clone() : null;
          _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        public Request Clone() {
          return new Request(this);
        }

        /// <summary>Field number for the "windows" field.</summary>
        public const int WindowsFieldNumber = 1;
        /// <summary>
        /// A wire tag is the field number shifted left by three bits, ORed with the wire type.
        /// Windows is field 1 with varint type 0, so its tag is 8. Android, Macos and Ios follow as
        /// 16, 24 and 32.
        /// </summary>
        private bool windows_;
        public bool Windows {
          get { return windows_; }
          set {
            windows_ = value;
          }
        }

        /// <summary>Field number for the "android" field.</summary>
        public const int AndroidFieldNumber = 2;
        private bool android_;
        public bool Android {
          get { return android_; }
          set {
            android_ = value;
          }
        }

        /// <summary>Field number for the "macos" field.</summary>
        public const int MacosFieldNumber = 3;
        private bool macos_;
        public bool Macos {
          get { return macos_; }
          set {
            macos_ = value;
          }
        }

        /// <summary>Field number for the "ios" field.</summary>
        public const int IosFieldNumber = 4;
        private bool ios_;
        public bool Ios {
          get { return ios_; }
          set {
            ios_ = value;
          }
        }

        /// <summary>Field number for the "appinfo" field.</summary>
        public const int AppinfoFieldNumber = 5;
        private global::Evlalor.Types.AppInfo appinfo_;
        public global::Evlalor.Types.AppInfo Appinfo {
          get { return appinfo_; }
          set {
            appinfo_ = value;
          }
        }

        /// <summary>Field number for the "metainfo" field.</summary>
        public const int MetainfoFieldNumber = 6;
        private global::Evlalor.Types.MetaInfo metainfo_;
        public global::Evlalor.Types.MetaInfo Metainfo {
          get { return metainfo_; }
          set {
            metainfo_ = value;
          }
        }

        public static pb::MessageParser<Request> Parser { get { return _parser; } }
        private static readonly pb::MessageParser<Request> _parser = new pb::MessageParser<Request>(() => new Request());

        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        public static pbr::MessageDescriptor Descriptor {
          // Request is the first nested type declared inside GetAppVersion.
          get { return global::Evlalor.Services.Update.GetAppVersion.Descriptor.NestedTypes[0]; }
        }

        public override bool Equals(object other) {
          return Equals(other as Request);
        }

        public bool Equals(Request other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          // Compares every field. object.Equals on the sub-messages treats two nulls as equal and
          // a null against a set value as different.
          if (Windows != other.Windows) return false;
          if (Android != other.Android) return false;
          if (Macos != other.Macos) return false;
          if (Ios != other.Ios) return false;
          if (!object.Equals(Appinfo, other.Appinfo)) return false;
          if (!object.Equals(Metainfo, other.Metainfo)) return false;
          return Equals(_unknownFields, other._unknownFields);
        }

        public override int GetHashCode() {
          int hash = 1;
          // Only values that differ from the default feed the hash, matching the serialization
          // rule that default values are not written.
          if (Windows != false) hash ^= Windows.GetHashCode();
          if (Android != false) hash ^= Android.GetHashCode();
          if (Macos != false) hash ^= Macos.GetHashCode();
          if (Ios != false) hash ^= Ios.GetHashCode();
          if (appinfo_ != null) hash ^= Appinfo.GetHashCode();
          if (metainfo_ != null) hash ^= Metainfo.GetHashCode();
          if (_unknownFields != null) {
            hash ^= _unknownFields.GetHashCode();
          }
          return hash;
        }

        public override string ToString() {
          return pb::JsonFormatter.ToDiagnosticString(this);
        }

        public void WriteTo(pb::CodedOutputStream output) {
          output.WriteRawMessage(this);
        }

        void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
          // Fields equal to their default (false or null) are skipped, so an all-default Request
          // writes nothing but any unknown fields.
          if (Windows != false) {
            output.WriteRawTag(8);
            output.WriteBool(Windows);
          }
          if (Android != false) {
            output.WriteRawTag(16);
            output.WriteBool(Android);
          }
          if (Macos != false) {
            output.WriteRawTag(24);
            output.WriteBool(Macos);
          }
          if (Ios != false) {
            output.WriteRawTag(32);
            output.WriteBool(Ios);
          }
          if (appinfo_ != null) {
            // 42 is field 5 shifted by three, ORed with length-delimited type 2; WriteMessage
            // writes the length prefix and then the sub-message bytes. Metainfo uses 50 for field
            // 6.
            output.WriteRawTag(42);
            output.WriteMessage(Appinfo);
          }
          if (metainfo_ != null) {
            output.WriteRawTag(50);
            output.WriteMessage(Metainfo);
          }
          if (_unknownFields != null) {
            _unknownFields.WriteTo(ref output);
          }
        }

        public int CalculateSize() {
          int size = 0;
          if (Windows != false) {
            // One tag byte plus one byte for the boolean varint. For example, with Windows and Ios
            // true and nothing else set, the size is 4.
            size += 1 + 1;
          }
          if (Android != false) {
            size += 1 + 1;
          }
          if (Macos != false) {
            size += 1 + 1;
          }
          if (Ios != false) {
            size += 1 + 1;
          }
          if (appinfo_ != null) {
            // ComputeMessageSize already includes the length prefix, so only the one-byte tag is
            // added here.
            size += 1 + pb::CodedOutputStream.ComputeMessageSize(Appinfo);
          }
          if (metainfo_ != null) {
            size += 1 + pb::CodedOutputStream.ComputeMessageSize(Metainfo);
          }
          if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
          }
          return size;
        }

        public void MergeFrom(Request other) {
          if (other == null) {
            return;
          }
          // A false flag in the other message never clears a true flag here, because false is
          // indistinguishable from unset.
          if (other.Windows != false) {
            Windows = other.Windows;
          }
          if (other.Android != false) {
            Android = other.Android;
          }
          if (other.Macos != false) {
            Macos = other.Macos;
          }
          if (other.Ios != false) {
            Ios = other.Ios;
          }
          if (other.appinfo_ != null) {
            // An empty sub-message is created first, so merging combines fields recursively
            // instead of replacing the whole object.
            if (appinfo_ == null) {
              Appinfo = new global::Evlalor.Types.AppInfo();
            }
            Appinfo.MergeFrom(other.Appinfo);
          }
          if (other.metainfo_ != null) {
            if (metainfo_ == null) {
              Metainfo = new global::Evlalor.Types.MetaInfo();
            }
            Metainfo.MergeFrom(other.Metainfo);
          }
          _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        public void MergeFrom(pb::CodedInputStream input) {
          input.ReadRawMessage(this);
        }

        void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
          uint tag;
          while ((tag = input.ReadTag()) != 0) {
          if ((tag & 7) == 4) {
            // Abort on any end group tag.
            return;
          }
          switch(tag) {
              // Covers both unknown field numbers and known numbers sent with an unexpected wire
              // type. For example, field 1 sent length-delimited arrives as tag 10, not 8, and is
              // kept as an unknown field.
              default:
                _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                break;
              case 8: {
                // If a flag appears more than once in the input, the last value read wins.
                Windows = input.ReadBool();
                break;
              }
              case 16: {
                Android = input.ReadBool();
                break;
              }
              case 24: {
                Macos = input.ReadBool();
                break;
              }
              case 32: {
                Ios = input.ReadBool();
                break;
              }
              case 42: {
                // A repeated occurrence of field 5 merges into the existing AppInfo rather than
                // replacing it, which matches MergeFrom(Request).
                if (appinfo_ == null) {
                  Appinfo = new global::Evlalor.Types.AppInfo();
                }
                input.ReadMessage(Appinfo);
                break;
              }
              case 50: {
                // Same rule for field 6: later occurrences merge into the Metainfo already read.
                if (metainfo_ == null) {
                  Metainfo = new global::Evlalor.Types.MetaInfo();
                }
                input.ReadMessage(Metainfo);
                break;
              }
            }
          }
        }
      }
    }
  }
  #endregion
}

#endregion Designer generated code
