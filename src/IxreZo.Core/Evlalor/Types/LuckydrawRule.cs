/*
 * Holds a lucky-draw rule as a protobuf message and converts it to and from the protobuf wire
 * format. Values enter through the property setters, through MergeFrom(LuckydrawRule), or through
 * parsing, where Parser or MergeFrom(CodedInputStream) reaches InternalMergeFrom. Values leave
 * through WriteTo, which reaches InternalWriteTo, and CalculateSize predicts the byte count of
 * that same output. A field at its default (empty string, zero or null sub-message) is not
 * written, not sized, not hashed and not copied by merge, so a default value and an absent one
 * look the same. Tags the reader does not recognise are kept in _unknownFields and written back
 * out after the known fields.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.Reflection;

namespace Evlalor.Types
{
    [DebuggerDisplay("{ToString(),nq}")]
    public sealed class LuckydrawRule : IMessage<LuckydrawRule>, IEquatable<LuckydrawRule>, IDeepCloneable<LuckydrawRule>, IBufferMessage
    {
        /// <summary>
        /// The shared parser's factory builds an empty message, which parsing then fills through
        /// InternalMergeFrom.
        /// </summary>
        private static readonly MessageParser<LuckydrawRule> _parser = new MessageParser<LuckydrawRule>(() => new LuckydrawRule());

        /// <summary>
        /// Codec for the Extends map. Each entry is an embedded message under tag 82 (field 10,
        /// length-delimited: 10&lt;&lt;3|2), with its key under tag 10 (entry field 1) and its
        /// value under tag 18 (entry field 2), both strings defaulting to empty.
        /// </summary>
        private static readonly MapField<string, string>.Codec _map_extends_codec =
            new MapField<string, string>.Codec(FieldCodec.ForString(10, ""), FieldCodec.ForString(18, ""), 82);

        /// <summary>
        /// Holds fields read with tags this class does not handle; it is null until the first such
        /// field arrives, and clone, merge, equality and writing all carry it.
        /// </summary>
        private UnknownFieldSet _unknownFields;

        /// <summary>
        /// These are the field numbers on the wire. A tag is the number shifted left by 3 plus the
        /// wire type, so RuleType (3) with varint type 0 gives tag 24, as used in InternalWriteTo.
        /// </summary>
        public const int RuleTitleFieldNumber = 1;
        public const int RuleDescriptionFieldNumber = 2;
        public const int RuleTypeFieldNumber = 3;
        public const int AttemptsDailyFieldNumber = 4;
        public const int AttemptsPerOrderFieldNumber = 5;
        public const int MinimunPerOrderFieldNumber = 6;
        public const int StartTimeFieldNumber = 8;
        public const int EndTimeFieldNumber = 9;
        public const int ExtendsFieldNumber = 10;
        public const int FreeVipFieldNumber = 11;
        public const int PurchaseQuantityFieldNumber = 12;

        private string ruleTitle_ = "";
        private string ruleDescription_ = "";
        private LuckydrawRuleType ruleType_;
        private long attemptsDaily_;
        private long attemptsPerOrder_;
        /// <summary>
        /// Sub-message fields are null when absent, so the writer, the sizer and the hash test them
        /// for null rather than for a default value.
        /// </summary>
        private Price minimunPerOrder_;
        private long startTime_;
        private long endTime_;
        private TimePeriod freeVip_;
        private long purchaseQuantity_;
        /// <summary>
        /// The map is readonly: it is only filled, never replaced, which is why Extends has no
        /// setter; the copy constructor is the one place that assigns a different instance.
        /// </summary>
        private readonly MapField<string, string> extends_ = new MapField<string, string>();

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public static MessageParser<LuckydrawRule> Parser
        {
            get { return _parser; }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public static MessageDescriptor Descriptor
        {
            // Index 3 selects this message's entry in the file descriptor held by
            // LuckydrawReflection, and it must keep matching that position for reflection and JSON
            // formatting to work.
            get { return LuckydrawReflection.Descriptor.MessageTypes[3]; }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        MessageDescriptor IMessage.Descriptor
        {
            get { return Descriptor; }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public LuckydrawRule()
        {
        }

        /// <summary>
        /// Makes a deep copy. Strings and numbers are copied directly, while Price, TimePeriod, the
        /// map and the unknown fields are cloned, so later changes to either copy stay separate.
        /// </summary>
        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public LuckydrawRule(LuckydrawRule other) : this()
        {
            ruleTitle_ = other.ruleTitle_;
            ruleDescription_ = other.ruleDescription_;
            ruleType_ = other.ruleType_;
            attemptsDaily_ = other.attemptsDaily_;
            attemptsPerOrder_ = other.attemptsPerOrder_;
            // A null sub-message stays null in the copy instead of becoming an empty instance, so
            // absence is preserved.
            minimunPerOrder_ = other.minimunPerOrder_ != null ? other.minimunPerOrder_.Clone() : null;
            startTime_ = other.startTime_;
            endTime_ = other.endTime_;
            freeVip_ = other.freeVip_ != null ? other.freeVip_.Clone() : null;
            purchaseQuantity_ = other.purchaseQuantity_;
            extends_ = other.extends_.Clone();
            _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public LuckydrawRule Clone()
        {
            return new LuckydrawRule(this);
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public string RuleTitle
        {
            get { return ruleTitle_; }
            // Null is rejected here; the empty string is the unset value.
            set { ruleTitle_ = ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public string RuleDescription
        {
            get { return ruleDescription_; }
            set { ruleDescription_ = ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public LuckydrawRuleType RuleType
        {
            get { return ruleType_; }
            set { ruleType_ = value; }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public long AttemptsDaily
        {
            get { return attemptsDaily_; }
            set { attemptsDaily_ = value; }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public long AttemptsPerOrder
        {
            get { return attemptsPerOrder_; }
            set { attemptsPerOrder_ = value; }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public Price MinimunPerOrder
        {
            get { return minimunPerOrder_; }
            // Unlike the string setters, this setter accepts null, which marks the price as
            // absent.
            set { minimunPerOrder_ = value; }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public long StartTime
        {
            get { return startTime_; }
            set { startTime_ = value; }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public long EndTime
        {
            get { return endTime_; }
            set { endTime_ = value; }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public TimePeriod FreeVip
        {
            get { return freeVip_; }
            set { freeVip_ = value; }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public long PurchaseQuantity
        {
            get { return purchaseQuantity_; }
            set { purchaseQuantity_ = value; }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public MapField<string, string> Extends
        {
            get { return extends_; }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public override bool Equals(object other)
        {
            return Equals(other as LuckydrawRule);
        }

        /// <summary>
        /// Compares every field, including the map and the unknown fields. Sub-messages go through
        /// static object.Equals, so two nulls are equal and a null against an instance is not.
        /// </summary>
        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public bool Equals(LuckydrawRule other)
        {
            if (ReferenceEquals(other, null)) return false;
            if (ReferenceEquals(other, this)) return true;
            if (RuleTitle != other.RuleTitle) return false;
            if (RuleDescription != other.RuleDescription) return false;
            if (RuleType != other.RuleType) return false;
            if (AttemptsDaily != other.AttemptsDaily) return false;
            if (AttemptsPerOrder != other.AttemptsPerOrder) return false;
            if (!Equals(MinimunPerOrder, other.MinimunPerOrder)) return false;
            if (StartTime != other.StartTime) return false;
            if (EndTime != other.EndTime) return false;
            if (!Equals(FreeVip, other.FreeVip)) return false;
            if (PurchaseQuantity != other.PurchaseQuantity) return false;
            if (!Extends.Equals(other.Extends)) return false;
            return Equals(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public override int GetHashCode()
        {
            // XORs together the hashes of the non-default fields, starting from 1; fields at their
            // default are left out, just as they are left off the wire.
            int hash = 1;
            if (RuleTitle.Length != 0) hash ^= RuleTitle.GetHashCode();
            if (RuleDescription.Length != 0) hash ^= RuleDescription.GetHashCode();
            if (RuleType != default(LuckydrawRuleType)) hash ^= RuleType.GetHashCode();
            if (AttemptsDaily != 0L) hash ^= AttemptsDaily.GetHashCode();
            if (AttemptsPerOrder != 0L) hash ^= AttemptsPerOrder.GetHashCode();
            if (minimunPerOrder_ != null) hash ^= MinimunPerOrder.GetHashCode();
            if (StartTime != 0L) hash ^= StartTime.GetHashCode();
            if (EndTime != 0L) hash ^= EndTime.GetHashCode();
            if (freeVip_ != null) hash ^= FreeVip.GetHashCode();
            if (PurchaseQuantity != 0L) hash ^= PurchaseQuantity.GetHashCode();
            hash ^= Extends.GetHashCode();
            if (_unknownFields != null) hash ^= _unknownFields.GetHashCode();
            return hash;
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public override string ToString()
        {
            // Returns diagnostic JSON, which the DebuggerDisplay attribute also shows in the
            // debugger.
            return JsonFormatter.ToDiagnosticString(this);
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public void WriteTo(CodedOutputStream output)
        {
            // WriteRawMessage reaches InternalWriteTo through the IBufferMessage interface.
            output.WriteRawMessage(this);
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        void IBufferMessage.InternalWriteTo(ref WriteContext output)
        {
            // Each field is skipped when it is at its default, so a fresh message writes nothing
            // except any unknown fields.
            if (RuleTitle.Length != 0)
            {
                output.WriteRawTag(10);
                output.WriteString(RuleTitle);
            }
            if (RuleDescription.Length != 0)
            {
                output.WriteRawTag(18);
                output.WriteString(RuleDescription);
            }
            if (RuleType != default(LuckydrawRuleType))
            {
                output.WriteRawTag(24);
                output.WriteEnum((int)RuleType);
            }
            if (AttemptsDaily != 0L)
            {
                output.WriteRawTag(32);
                output.WriteInt64(AttemptsDaily);
            }
            if (AttemptsPerOrder != 0L)
            {
                output.WriteRawTag(40);
                output.WriteInt64(AttemptsPerOrder);
            }
            if (minimunPerOrder_ != null)
            {
                output.WriteRawTag(50);
                output.WriteMessage(MinimunPerOrder);
            }
            if (StartTime != 0L)
            {
                output.WriteRawTag(64);
                output.WriteInt64(StartTime);
            }
            if (EndTime != 0L)
            {
                output.WriteRawTag(72);
                output.WriteInt64(EndTime);
            }
            // The map is written here, between field 9 and field 11, so the output stays in
            // field-number order; the codec frames each entry with tag 82.
            extends_.WriteTo(ref output, _map_extends_codec);
            if (freeVip_ != null)
            {
                output.WriteRawTag(90);
                output.WriteMessage(FreeVip);
            }
            if (PurchaseQuantity != 0L)
            {
                output.WriteRawTag(96);
                output.WriteInt64(PurchaseQuantity);
            }
            // Unknown fields go last, so fields that were read but not understood pass through
            // unchanged.
            if (_unknownFields != null)
            {
                _unknownFields.WriteTo(ref output);
            }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public int CalculateSize()
        {
            // This must mirror InternalWriteTo. Every tag here is below 128 and so costs 1 byte,
            // which is added to the value's own size. For example, AttemptsDaily = 300 adds 1 + 2
            // = 3 bytes, because 300 needs two varint bytes.
            int size = 0;
            if (RuleTitle.Length != 0) size += 1 + CodedOutputStream.ComputeStringSize(RuleTitle);
            if (RuleDescription.Length != 0) size += 1 + CodedOutputStream.ComputeStringSize(RuleDescription);
            if (RuleType != default(LuckydrawRuleType)) size += 1 + CodedOutputStream.ComputeEnumSize((int)RuleType);
            if (AttemptsDaily != 0L) size += 1 + CodedOutputStream.ComputeInt64Size(AttemptsDaily);
            if (AttemptsPerOrder != 0L) size += 1 + CodedOutputStream.ComputeInt64Size(AttemptsPerOrder);
            if (minimunPerOrder_ != null) size += 1 + CodedOutputStream.ComputeMessageSize(MinimunPerOrder);
            if (StartTime != 0L) size += 1 + CodedOutputStream.ComputeInt64Size(StartTime);
            if (EndTime != 0L) size += 1 + CodedOutputStream.ComputeInt64Size(EndTime);
            if (freeVip_ != null) size += 1 + CodedOutputStream.ComputeMessageSize(FreeVip);
            if (PurchaseQuantity != 0L) size += 1 + CodedOutputStream.ComputeInt64Size(PurchaseQuantity);
            // The map codec counts each entry's tag, length prefix and key and value bytes itself,
            // so no extra 1 is added here.
            size += extends_.CalculateSize(_map_extends_codec);
            if (_unknownFields != null) size += _unknownFields.CalculateSize();
            return size;
        }

        /// <summary>
        /// Overlays other onto this message, and a null other is ignored. Only non-default scalars
        /// overwrite, so a merge cannot reset a field to empty or zero: other.AttemptsDaily = 0
        /// leaves this AttemptsDaily unchanged.
        /// </summary>
        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public void MergeFrom(LuckydrawRule other)
        {
            if (other == null) return;
            if (other.RuleTitle.Length != 0) RuleTitle = other.RuleTitle;
            if (other.RuleDescription.Length != 0) RuleDescription = other.RuleDescription;
            if (other.RuleType != default(LuckydrawRuleType)) RuleType = other.RuleType;
            if (other.AttemptsDaily != 0L) AttemptsDaily = other.AttemptsDaily;
            if (other.AttemptsPerOrder != 0L) AttemptsPerOrder = other.AttemptsPerOrder;
            // A sub-message is merged field by field into the existing instance, which is created
            // empty first if absent, rather than being replaced.
            if (other.minimunPerOrder_ != null)
            {
                if (minimunPerOrder_ == null)
                {
                    MinimunPerOrder = new Price();
                }
                MinimunPerOrder.MergeFrom(other.MinimunPerOrder);
            }
            if (other.StartTime != 0L) StartTime = other.StartTime;
            if (other.EndTime != 0L) EndTime = other.EndTime;
            if (other.freeVip_ != null)
            {
                if (freeVip_ == null)
                {
                    FreeVip = new TimePeriod();
                }
                FreeVip.MergeFrom(other.FreeVip);
            }
            if (other.PurchaseQuantity != 0L) PurchaseQuantity = other.PurchaseQuantity;
            // Entries from other are added to this map, and a key already present takes other's
            // value.
            extends_.MergeFrom(other.extends_);
            _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public void MergeFrom(CodedInputStream input)
        {
            // ReadRawMessage reaches InternalMergeFrom through the IBufferMessage interface.
            input.ReadRawMessage(this);
        }

        /// <summary>
        /// Reads tags until the end of input, where ReadTag returns 0, and sends each one to its
        /// field. A scalar tag that appears twice overwrites the earlier value, so the last value
        /// read wins.
        /// </summary>
        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        void IBufferMessage.InternalMergeFrom(ref ParseContext input)
        {
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
                // Wire type 4 marks an end-group tag; returning here stops at the end of an
                // enclosing group instead of reading past it.
                if ((tag & 7) == 4) return;
                switch (tag)
                {
                    case 10:
                        RuleTitle = input.ReadString();
                        break;
                    case 18:
                        RuleDescription = input.ReadString();
                        break;
                    case 24:
                        RuleType = (LuckydrawRuleType)input.ReadEnum();
                        break;
                    case 32:
                        AttemptsDaily = input.ReadInt64();
                        break;
                    case 40:
                        AttemptsPerOrder = input.ReadInt64();
                        break;
                    case 50:
                        // A second occurrence of field 6 merges into the Price already read
                        // instead of replacing it.
                        if (minimunPerOrder_ == null)
                        {
                            MinimunPerOrder = new Price();
                        }
                        input.ReadMessage(MinimunPerOrder);
                        break;
                    case 64:
                        StartTime = input.ReadInt64();
                        break;
                    case 72:
                        EndTime = input.ReadInt64();
                        break;
                    case 82:
                        // Each tag-82 occurrence carries one map entry, and a later entry with the
                        // same key replaces an earlier one.
                        extends_.AddEntriesFrom(ref input, _map_extends_codec);
                        break;
                    case 90:
                        if (freeVip_ == null)
                        {
                            FreeVip = new TimePeriod();
                        }
                        input.ReadMessage(FreeVip);
                        break;
                    case 96:
                        PurchaseQuantity = input.ReadInt64();
                        break;
                    default:
                        // Unrecognised tags are stored rather than dropped; this includes a known
                        // field number sent with a different wire type, since that produces a
                        // different tag value.
                        _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                }
            }
        }
    }
}
