/*
 * Defines a protobuf message that declares no fields of its own, and a nested Request message that
 * carries one repeated list of string ids as field 1. Both types follow the same paths.
 * MergeFrom(CodedInputStream) goes through ReadRawMessage into InternalMergeFrom, and WriteTo goes
 * through WriteRawMessage into InternalWriteTo. CalculateSize returns the byte count that the
 * write path produces. Fields a type does not recognise are kept in an unknown-field set so they
 * survive a read-then-write round trip, and equality, hashing, cloning and merging all take that
 * set into account.
 */
namespace Evlalor.Services.Conf;

[global::System.Diagnostics.DebuggerDisplay("{ToString(),nq}")]
public sealed class UpdateCache : global::Google.Protobuf.IMessage<UpdateCache>, global::Google.Protobuf.IMessage, global::System.IEquatable<UpdateCache>, global::Google.Protobuf.IDeepCloneable<UpdateCache>, global::Google.Protobuf.IBufferMessage
{
    /// <summary>
    /// Holds every wire field that UpdateCache has no member for. It stays null until the first
    /// such field is merged, which is why each use checks for null first.
    /// </summary>
    private global::Google.Protobuf.UnknownFieldSet? _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static global::Google.Protobuf.MessageParser<UpdateCache> Parser => _parser;

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static global::Google.Protobuf.Reflection.MessageDescriptor Descriptor => ApiReflection.Descriptor.MessageTypes[9];

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    global::Google.Protobuf.Reflection.MessageDescriptor global::Google.Protobuf.IMessage.Descriptor => Descriptor;

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public UpdateCache()
    {
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public UpdateCache(UpdateCache other) : this()
    {
        _unknownFields = global::Google.Protobuf.UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public UpdateCache Clone()
    {
        return new UpdateCache(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other)
    {
        return Equals(other as UpdateCache);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(UpdateCache? other)
    {
        if (other == null)
        {
            return false;
        }

        // Short-circuits comparing an instance with itself before the field comparison.
        if (ReferenceEquals(other, this))
        {
            return true;
        }
        return object.Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode()
    {
        // Starts at 1 and mixes in the unknown-field hash only when a set exists, so every fresh
        // instance hashes to 1, consistent with Equals treating empty instances as equal.
        int hash = 1;
        if (_unknownFields != null)
        {
            hash ^= _unknownFields.GetHashCode();
        }
        return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString()
    {
        // Produces the JSON-style diagnostic text that the DebuggerDisplay attribute on the class
        // also shows.
        return global::Google.Protobuf.JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(global::Google.Protobuf.CodedOutputStream output)
    {
        // WriteRawMessage calls back into InternalWriteTo below, so all serialization logic lives
        // there.
        output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void global::Google.Protobuf.IBufferMessage.InternalWriteTo(ref global::Google.Protobuf.WriteContext output)
    {
        // Only unknown fields are ever written, so an instance without any serializes to zero
        // bytes, matching the 0 that CalculateSize returns in that case.
        if (_unknownFields != null)
        {
            _unknownFields.WriteTo(ref output);
        }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize()
    {
        int size = 0;
        if (_unknownFields != null)
        {
            size += _unknownFields.CalculateSize();
        }
        return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(UpdateCache other)
    {
        if (other == null)
        {
            return;
        }
        // A null argument is ignored above; otherwise the other message's unknown fields are
        // combined into this instance's set, creating the set if it was null.
        _unknownFields = global::Google.Protobuf.UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(global::Google.Protobuf.CodedInputStream input)
    {
        input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void global::Google.Protobuf.IBufferMessage.InternalMergeFrom(ref global::Google.Protobuf.ParseContext input)
    {
        uint tag;
        // ReadTag returns 0 at the end of the input, which ends the loop normally.
        while ((tag = input.ReadTag()) != 0)
        {
            if ((tag & 7u) == 4u)
            {
                // Abort on any end group tag.
                return;
            }
            // Because this message defines no fields, every tag that reaches here is stored as an
            // unknown field.
            _unknownFields = global::Google.Protobuf.UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
        }
    }

    /// <summary>
    /// Built once per type; each parse gets a new empty instance from the factory lambda.
    /// </summary>
    private static readonly global::Google.Protobuf.MessageParser<UpdateCache> _parser = new global::Google.Protobuf.MessageParser<UpdateCache>(() => new UpdateCache());
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static class Types
    {
        /// <summary>
        /// Request message whose single declared field is the repeated discarded snapshot id list.
        /// </summary>
        [global::System.Diagnostics.DebuggerDisplay("{ToString(),nq}")]
        public sealed class Request : global::Google.Protobuf.IMessage<Request>, global::Google.Protobuf.IMessage, global::System.IEquatable<Request>, global::Google.Protobuf.IDeepCloneable<Request>, global::Google.Protobuf.IBufferMessage
        {
            private global::Google.Protobuf.UnknownFieldSet? _unknownFields;

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public static global::Google.Protobuf.MessageParser<Request> Parser => _parser;

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public static global::Google.Protobuf.Reflection.MessageDescriptor Descriptor => UpdateCache.Descriptor.NestedTypes[0];

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            global::Google.Protobuf.Reflection.MessageDescriptor global::Google.Protobuf.IMessage.Descriptor => Descriptor;

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public Request()
            {
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public Request(Request other) : this()
            {
                // Cloning the RepeatedField gives the copy its own list, so adding ids to one
                // request does not change the other.
                discardedSnapshotIds_ = other.discardedSnapshotIds_.Clone();
                _unknownFields = global::Google.Protobuf.UnknownFieldSet.Clone(other._unknownFields);
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public Request Clone()
            {
                return new Request(this);
            }

            /// <summary>Field number for the "discarded_snapshot_ids" field.</summary>
            public const int DiscardedSnapshotIdsFieldNumber = 1;

            /// <summary>
            /// Tag 10 comes from field number 1 shifted left three bits (8) plus wire type 2 for
            /// length-delimited strings. InternalMergeFrom matches this same tag value.
            /// </summary>
            private static readonly global::Google.Protobuf.FieldCodec<string> _repeated_discardedSnapshotIds_codec
                = global::Google.Protobuf.FieldCodec.ForString(10);

            /// <summary>
            /// Readonly and never replaced, so the property never returns null. Callers change the
            /// ids by mutating this list in place.
            /// </summary>
            private readonly global::Google.Protobuf.Collections.RepeatedField<string> discardedSnapshotIds_ = new global::Google.Protobuf.Collections.RepeatedField<string>();

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public global::Google.Protobuf.Collections.RepeatedField<string> DiscardedSnapshotIds
            {
                get { return discardedSnapshotIds_; }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public override bool Equals(object other)
            {
                return Equals(other as Request);
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public bool Equals(Request? other)
            {
                if (other == null)
                {
                    return false;
                }

                if (ReferenceEquals(other, this))
                {
                    return true;
                }
                // RepeatedField equality compares count and then each element in order, so
                // requests holding the same ids in a different order are not equal.
                if(!discardedSnapshotIds_.Equals(other.discardedSnapshotIds_)) return false;
                return object.Equals(_unknownFields, other._unknownFields);
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public override int GetHashCode()
            {
                int hash = 1;
                // The list's hash is always included, even when the list is empty. An empty
                // request with no unknown fields therefore hashes to 1 XOR the empty list's hash.
                hash ^= discardedSnapshotIds_.GetHashCode();
                if (_unknownFields != null)
                {
                    hash ^= _unknownFields.GetHashCode();
                }
                return hash;
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public override string ToString()
            {
                return global::Google.Protobuf.JsonFormatter.ToDiagnosticString(this);
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public void WriteTo(global::Google.Protobuf.CodedOutputStream output)
            {
                output.WriteRawMessage(this);
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            void global::Google.Protobuf.IBufferMessage.InternalWriteTo(ref global::Google.Protobuf.WriteContext output)
            {
                // Writes each id as its own tag-10 entry before any unknown fields. An empty list
                // writes nothing, so an empty request serializes to zero bytes.
                discardedSnapshotIds_.WriteTo(ref output, _repeated_discardedSnapshotIds_codec);
                if (_unknownFields != null)
                {
                    _unknownFields.WriteTo(ref output);
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public int CalculateSize()
            {
                int size = 0;
                // Example: one id "ab" costs 1 tag byte, 1 length byte and 2 content bytes, giving
                // 4, which is exactly what InternalWriteTo emits for it.
                size += discardedSnapshotIds_.CalculateSize(_repeated_discardedSnapshotIds_codec);
                if (_unknownFields != null)
                {
                    size += _unknownFields.CalculateSize();
                }
                return size;
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public void MergeFrom(Request other)
            {
                if (other == null)
                {
                    return;
                }
                // Appends the other request's ids after the existing ones without removing
                // duplicates. Merging two requests that both hold "x" leaves "x" twice.
                discardedSnapshotIds_.Add(other.discardedSnapshotIds_);
                _unknownFields = global::Google.Protobuf.UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public void MergeFrom(global::Google.Protobuf.CodedInputStream input)
            {
                input.ReadRawMessage(this);
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            void global::Google.Protobuf.IBufferMessage.InternalMergeFrom(ref global::Google.Protobuf.ParseContext input)
            {
                uint tag;
                // Reads tags until ReadTag returns 0 at the end of input.
                while ((tag = input.ReadTag()) != 0)
                {
                    if ((tag & 7u) == 4u)
                    {
                        // Abort on any end group tag.
                        return;
                    }
                    // Dispatches on the full tag value, so field number and wire type must both
                    // match for the declared field to be recognised.
                    switch (tag)
                    {
                        default:
                            // Any other tag is preserved as an unknown field, including field 1
                            // arriving with a wire type other than 2.
                            _unknownFields = global::Google.Protobuf.UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                            break;
                        // Each tag-10 occurrence appends its string, so ids spread across several
                        // entries in the stream accumulate in the order they were read.
                        case 10:
                            {
                                discardedSnapshotIds_.AddEntriesFrom(ref input, _repeated_discardedSnapshotIds_codec);
                                break;
                            }
                    }
                }
            }

            /// <summary>
            /// Parser used by the static Parser property; its factory supplies the empty Request
            /// that parsing fills.
            /// </summary>
            private static readonly global::Google.Protobuf.MessageParser<Request> _parser = new global::Google.Protobuf.MessageParser<Request>(() => new Request());
        }
    }
}
