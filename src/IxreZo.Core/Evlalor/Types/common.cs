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
/// Reflection of the common types.
/// </summary>
public static class CommonReflection
{
    private static readonly FileDescriptor descriptor;

    /// <summary>
    /// File descriptor.
    /// </summary>
    public static FileDescriptor Descriptor => descriptor;

    static CommonReflection()
    {
        byte[] descriptorData = Convert.FromBase64String(string.Concat(
            "Chlhb3h2cG4vdHlwZXMvY29tbW9uLnByb3RvEgxhb3h2cG4udHlwZXMiGAoG",
            "SXBBZGRyEg4KBnZhbHVlcxgBIAMoDSJuCgpMb2NhbGVOYW1lEjIKBW5hbWVz",
            "GAEgAygLMiMuYW94dnBuLnR5cGVzLkxvY2FsZU5hbWUuTmFtZXNFbnRyeRos",
            "CgpOYW1lc0VudHJ5EgsKA2tleRgBIAEoDRINCgV2YWx1ZRgCIAEoCToCOAEi",
            "PwoKVGltZVBlcmlvZBILCgNudW0YASABKAUSJAoGcGVyaW9kGAIgASgOMhQu",
            "YW94dnBuLnR5cGVzLlBlcmlvZCJACgtOZXRXb3JrRmxvdxILCgNudW0YASAB",
            "KAUSJAoEdW5pdBgCIAEoDjIWLmFveHZwbi50eXBlcy5GbG93VW5pdCIpCgVQ",
            "cmljZRIOCgZhbW91bnQYASABKAESEAoIQ3VycmVuY3kYAiABKAkiOAoJUGFy",
            "dGl0aW9uEhMKC3NuYXBzaG90X2lkGAEgASgJEhYKDnBhcnRpdGlvbl90eXBl",
            "GAIgASgDKioKBkxvY2FsZRIGCgJlbhAAEgsKB3poX0hhbnMQARILCgd6aF9I",
            "YW50EAIqQgoMUHJvZHVjdExldmVsEgsKB0NPTUJPX0EQABILCgdDT01CT19C",
            "EAESCwoHQ09NQk9fQxACEgsKB0NPTUJPX0QQAypYCg9WaXBQcm9kdWN0TGV2",
            "ZWwSEgoOVklQX0NPTUJPX05PTkUQABIPCgtWSVBfQ09NQk9fQhABEg8KC1ZJ",
            "UF9DT01CT19DEAISDwoLVklQX0NPTUJPX0QQAypHCgZQZXJpb2QSBwoDREFZ",
            "EAASCAoEV0VFSxABEgkKBU1PTlRIEAISCAoEWUVBUhADEggKBEhPVVIQBBIL",
            "CgdNSU5VVEVTEAUqKgoIRmxvd1VuaXQSCAoEQllURRAAEgkKBU1CWVRFEAES",
            "CQoFR0JZVEUQAip+CgpBcHBDaGFubmVsEggKBE5vbmUQABIMCghBUEtfSE9N",
            "RRABEg8KC0dPT0dMRV9QTEFZEAISDwoLQVBQTEVfU1RPUkUQAxILCgdXSU5E",
            "T1dTEAQSCQoFTUFDT1MQBRIHCgNXRUIQBhIVChFBUFBMRV9TVE9SRV9DSElO",
            "QRAHKiEKC1Byb2R1Y3RVbml0EgkKBU1vbnRoEAASBwoDQWxsEAEqOQoGU291",
            "cmNlEg8KC1NPVVJDRV9OT05FEAASDgoKU09VUkNFX1dFQhABEg4KClNPVVJD",
            "RV9BUFAQAiopCgdWaXBUeXBlEgsKB0RFRkFVTFQQABIHCgNWSVAQARIICgRT",
            "VklQEAJCP1o9Z2l0bGFiLmNvbS9hb3h2cG4vY29tbW9uL3Byb3Rvcy5naXQv",
            "Z2VuZXJhdGVkLWdvL2FveHZwbi90eXBlc2IGcHJvdG8z"));

        descriptor = FileDescriptor.FromGeneratedCode(
            descriptorData,
            new FileDescriptor[0],
            new GeneratedClrTypeInfo(
                new[]
                {
                    typeof(Locale), typeof(ProductLevel), typeof(VipProductLevel), typeof(Period),
                    typeof(FlowUnit), typeof(AppChannel), typeof(ProductUnit), typeof(Source), typeof(VipType),
                },
                null,
                new[]
                {
                    new GeneratedClrTypeInfo(typeof(IpAddr), IpAddr.Parser, new[] { "Values" }, null, null, null, null),
                    null,
                    new GeneratedClrTypeInfo(typeof(TimePeriod), TimePeriod.Parser, new[] { "Num", "Period" }, null, null, null, null),
                    null,
                    new GeneratedClrTypeInfo(typeof(Price), Price.Parser, new[] { "Amount", "Currency" }, null, null, null, null),
                    null,
                }));
    }
}

/// <summary>
/// Ip address values.
/// </summary>
[DebuggerDisplay("{ToString(),nq}")]
[GeneratedCode("protoc", null)]
public sealed class IpAddr : IMessage<IpAddr>, IEquatable<IpAddr>, IDeepCloneable<IpAddr>, IBufferMessage
{
    private static readonly MessageParser<IpAddr> _parser = new(() => new IpAddr());
    private static readonly FieldCodec<uint> _repeated_values_codec = FieldCodec.ForUInt32(10);

    private UnknownFieldSet _unknownFields;

    /// <summary>
    /// Field number of values.
    /// </summary>
    public const int ValuesFieldNumber = 1;
    private readonly RepeatedField<uint> values_ = new();

    /// <summary>
    /// Parser.
    /// </summary>
    public static MessageParser<IpAddr> Parser => _parser;

    /// <summary>
    /// Descriptor.
    /// </summary>
    public static MessageDescriptor Descriptor => CommonReflection.Descriptor.MessageTypes[0];

    MessageDescriptor IMessage.Descriptor => Descriptor;

    /// <summary>
    /// New IpAddr.
    /// </summary>
    public IpAddr()
    {
    }

    /// <summary>
    /// Copy of an IpAddr.
    /// </summary>
    /// <param name="other"></param>
    public IpAddr(IpAddr other) : this()
    {
        values_ = other.values_.Clone();
        _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
    }

    /// <summary>
    /// Values.
    /// </summary>
    public RepeatedField<uint> Values => values_;

    public IpAddr Clone() => new(this);

    public override bool Equals(object other) => Equals(other as IpAddr);

    public bool Equals(IpAddr other)
    {
        if (other is null)
        {
            return false;
        }
        if (ReferenceEquals(other, this))
        {
            return true;
        }
        if (!values_.Equals(other.values_))
        {
            return false;
        }
        return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode()
    {
        int hash = 1;
        hash ^= values_.GetHashCode();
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
        values_.WriteTo(ref output, _repeated_values_codec);
        _unknownFields?.WriteTo(ref output);
    }

    public int CalculateSize()
    {
        int size = 0;
        size += values_.CalculateSize(_repeated_values_codec);
        if (_unknownFields != null)
        {
            size += _unknownFields.CalculateSize();
        }
        return size;
    }

    public void MergeFrom(IpAddr other)
    {
        if (other is null)
        {
            return;
        }
        values_.Add((IEnumerable<uint>)other.values_);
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
                case 8:
                case 10:
                    values_.AddEntriesFrom(ref input, _repeated_values_codec);
                    break;
                default:
                    _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                    break;
            }
        }
    }
}
