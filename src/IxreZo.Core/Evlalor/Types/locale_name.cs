#nullable disable
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.Reflection;

namespace Evlalor.Types;

/// <summary>
/// Locale.
/// </summary>
public enum Locale
{
    /// <summary>
    /// English
    /// </summary>
    En = 0,
    /// <summary>
    /// Chinese Simplified
    /// </summary>
    ZhHans = 1,
    /// <summary>
    /// Chinese Traditional
    /// </summary>
    ZhHant = 2,
}

/// <summary>
/// Names keyed by locale.
/// </summary>
[DebuggerDisplay("{ToString(),nq}")]
[GeneratedCode("protoc", null)]
public sealed class LocaleName : IMessage<LocaleName>, IEquatable<LocaleName>, IDeepCloneable<LocaleName>, IBufferMessage
{
    private static readonly MessageParser<LocaleName> _parser = new(() => new LocaleName());
    private static readonly MapField<uint, string>.Codec _map_names_codec =
        new(FieldCodec.ForUInt32(8, 0), FieldCodec.ForString(18, ""), 10);

    private UnknownFieldSet _unknownFields;

    /// <summary>
    /// Field number of names.
    /// </summary>
    public const int NamesFieldNumber = 1;
    private readonly MapField<uint, string> names_ = new();

    /// <summary>
    /// Parser.
    /// </summary>
    public static MessageParser<LocaleName> Parser => _parser;

    /// <summary>
    /// Descriptor.
    /// </summary>
    public static MessageDescriptor Descriptor => CommonReflection.Descriptor.MessageTypes[1];

    MessageDescriptor IMessage.Descriptor => Descriptor;

    /// <summary>
    /// New LocaleName.
    /// </summary>
    public LocaleName()
    {
    }

    /// <summary>
    /// Copy of a LocaleName.
    /// </summary>
    /// <param name="other"></param>
    public LocaleName(LocaleName other) : this()
    {
        names_ = other.names_.Clone();
        _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
    }

    /// <summary>
    /// Names.
    /// </summary>
    public MapField<uint, string> Names => names_;

    public LocaleName Clone() => new(this);

    public override bool Equals(object other) => Equals(other as LocaleName);

    public bool Equals(LocaleName other)
    {
        if (other is null)
        {
            return false;
        }
        if (ReferenceEquals(other, this))
        {
            return true;
        }
        if (!Names.Equals(other.Names))
        {
            return false;
        }
        return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode()
    {
        int hash = 1;
        hash ^= Names.GetHashCode();
        if (_unknownFields != null)
        {
            hash ^= _unknownFields.GetHashCode();
        }
        return hash;
    }

    public override string ToString() => JsonFormatter.ToDiagnosticString(this);

    public void WriteTo(CodedOutputStream output) => output.WriteRawMessage(this);

    void IBufferMessage.InternalWriteTo(ref WriteContext output)
    {
        names_.WriteTo(ref output, _map_names_codec);
        _unknownFields?.WriteTo(ref output);
    }

    public int CalculateSize()
    {
        int size = 0;
        size += names_.CalculateSize(_map_names_codec);
        if (_unknownFields != null)
        {
            size += _unknownFields.CalculateSize();
        }
        return size;
    }

    public void MergeFrom(LocaleName other)
    {
        if (other is null)
        {
            return;
        }
        names_.MergeFrom((IDictionary<uint, string>)other.names_);
        _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(CodedInputStream input) => input.ReadRawMessage(this);

    void IBufferMessage.InternalMergeFrom(ref ParseContext input)
    {
        uint tag;
        while ((tag = input.ReadTag()) != 0)
        {
            if ((tag & 7) == 4)
            {
                return;
            }
            if (tag == 10)
            {
                names_.AddEntriesFrom(ref input, _map_names_codec);
            }
            else
            {
                _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            }
        }
    }
}
