#nullable disable
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using Google.Protobuf;
using Google.Protobuf.Reflection;

namespace Evlalor.Types;

/// <summary>
/// Acknowledgement of a command group.
/// </summary>
[DebuggerDisplay("{ToString(),nq}")]
[GeneratedCode("protoc", null)]
public sealed class CommandAck : IMessage<CommandAck>, IEquatable<CommandAck>, IDeepCloneable<CommandAck>, IBufferMessage
{
    private static readonly MessageParser<CommandAck> _parser = new(() => new CommandAck());

    private UnknownFieldSet _unknownFields;

    /// <summary>
    /// Field number of group.
    /// </summary>
    public const int GroupFieldNumber = 1;
    private Group group_;

    /// <summary>
    /// Field number of seq.
    /// </summary>
    public const int SeqFieldNumber = 2;
    private long seq_;

    /// <summary>
    /// Parser.
    /// </summary>
    public static MessageParser<CommandAck> Parser => _parser;

    /// <summary>
    /// Descriptor.
    /// </summary>
    public static MessageDescriptor Descriptor => CommandReflection.Descriptor.MessageTypes[4];

    MessageDescriptor IMessage.Descriptor => Descriptor;

    /// <summary>
    /// New CommandAck.
    /// </summary>
    public CommandAck()
    {
    }

    /// <summary>
    /// Copy of a CommandAck.
    /// </summary>
    /// <param name="other"></param>
    public CommandAck(CommandAck other) : this()
    {
        group_ = other.group_ != null ? other.group_.Clone() : null;
        seq_ = other.seq_;
        _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
    }

    public CommandAck Clone() => new(this);

    /// <summary>
    /// Group.
    /// </summary>
    public Group Group
    {
        get => group_;
        set => group_ = value;
    }

    /// <summary>
    /// Sequence number.
    /// </summary>
    public long Seq
    {
        get => seq_;
        set => seq_ = value;
    }

    public override bool Equals(object other) => Equals(other as CommandAck);

    public bool Equals(CommandAck other)
    {
        if (other is null)
        {
            return false;
        }
        if (ReferenceEquals(other, this))
        {
            return true;
        }
        if (!Equals(Group, other.Group))
        {
            return false;
        }
        if (Seq != other.Seq)
        {
            return false;
        }
        return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode()
    {
        int hash = 1;
        if (group_ != null)
        {
            hash ^= Group.GetHashCode();
        }
        if (Seq != 0L)
        {
            hash ^= Seq.GetHashCode();
        }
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
        if (group_ != null)
        {
            output.WriteRawTag(10);
            output.WriteMessage(Group);
        }
        if (Seq != 0L)
        {
            output.WriteRawTag(16);
            output.WriteInt64(Seq);
        }
        _unknownFields?.WriteTo(ref output);
    }

    public int CalculateSize()
    {
        int size = 0;
        if (group_ != null)
        {
            size += 1 + CodedOutputStream.ComputeMessageSize(Group);
        }
        if (Seq != 0L)
        {
            size += 1 + CodedOutputStream.ComputeInt64Size(Seq);
        }
        if (_unknownFields != null)
        {
            size += _unknownFields.CalculateSize();
        }
        return size;
    }

    public void MergeFrom(CommandAck other)
    {
        if (other is null)
        {
            return;
        }
        if (other.group_ != null)
        {
            if (group_ == null)
            {
                Group = new Group();
            }
            Group.MergeFrom(other.Group);
        }
        if (other.Seq != 0L)
        {
            Seq = other.Seq;
        }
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
            switch (tag)
            {
                case 10:
                    if (group_ == null)
                    {
                        Group = new Group();
                    }
                    input.ReadMessage(Group);
                    break;
                case 16:
                    Seq = input.ReadInt64();
                    break;
                default:
                    _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                    break;
            }
        }
    }
}
