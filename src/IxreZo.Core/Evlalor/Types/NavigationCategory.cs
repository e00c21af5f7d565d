/*
 * Registers the navigation protobuf schema and defines NavigationCategory, a message holding an
 * integer id and two strings. NavigationReflection builds the file descriptor once, from embedded
 * bytes, in its static constructor, and NavigationCategory.Descriptor reads message 0 from it.
 * NavigationCategory is filled by its setters or by parsing; InternalWriteTo and CalculateSize
 * emit only non-default values, and tags the parser does not know are carried in _unknownFields.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using Google.Protobuf;
using Google.Protobuf.Reflection;

namespace Evlalor.Types
{
    public static class NavigationReflection
    {
        private static FileDescriptor descriptor;

        public static FileDescriptor Descriptor
        {
            get { return descriptor; }
        }

        /// <summary>
        /// Runs once, before Descriptor is first read. It passes the serialized schema bytes with
        /// an empty dependency list, and the type info ties NavigationCategory and its parser to
        /// the schema's first message, naming the properties Id, Name and Logo in field order.
        /// </summary>
        static NavigationReflection()
        {
            byte[] descriptorData = Convert.FromBase64String(string.Concat(
                "Ch1hb3h2cG4vdHlwZXMvbmF2aWdhdGlvbi5wcm90bxIMYW94dnBuLnR5cGVz",
                "IjwKEk5hdmlnYXRpb25DYXRlZ29yeRIKCgJpZBgBIAEoBRIMCgRuYW1lGAIg",
                "ASgJEgwKBGxvZ28YAyABKAkiagoOTmF2aWdhdGlvbkxpbmsSCgoCaWQYASAB",
                "KAUSDAoEbmFtZRgCIAEoCRITCgtkZXNjcmlwdGlvbhgDIAEoCRILCgN1cmwY",
                "BCABKAkSDAoEbG9nbxgFIAEoCRIOCgZiYW5uZXIYBiABKAlCP1o9Z2l0bGFi",
                "LmNvbS9hb3h2cG4vY29tbW9uL3Byb3Rvcy5naXQvZ2VuZXJhdGVkLWdvL2Fv",
                "eHZwbi90eXBlc2IGcHJvdG8z"));
            descriptor = FileDescriptor.FromGeneratedCode(descriptorData,
                new FileDescriptor[0],
                new GeneratedClrTypeInfo(null, null, new GeneratedClrTypeInfo[]
                {
                    new GeneratedClrTypeInfo(typeof(NavigationCategory), NavigationCategory.Parser, new[] { "Id", "Name", "Logo" }, null, null, null, null),
                    null
                }));
        }
    }

    [DebuggerDisplay("{ToString(),nq}")]
    public sealed class NavigationCategory : IMessage<NavigationCategory>, IEquatable<NavigationCategory>, IDeepCloneable<NavigationCategory>, IBufferMessage
    {
        private static readonly MessageParser<NavigationCategory> _parser = new MessageParser<NavigationCategory>(() => new NavigationCategory());

        /// <summary>
        /// Stays null until a tag outside fields 1 to 3 is read.
        /// </summary>
        private UnknownFieldSet _unknownFields;

        public const int IdFieldNumber = 1;
        public const int NameFieldNumber = 2;
        public const int LogoFieldNumber = 3;

        private int id_;
        private string name_ = "";
        private string logo_ = "";

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public static MessageParser<NavigationCategory> Parser
        {
            get { return _parser; }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public static MessageDescriptor Descriptor
        {
            // Index 0 must stay aligned with the first entry in the type info list that
            // NavigationReflection builds.
            get { return NavigationReflection.Descriptor.MessageTypes[0]; }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        MessageDescriptor IMessage.Descriptor
        {
            get { return Descriptor; }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public NavigationCategory()
        {
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public NavigationCategory(NavigationCategory other) : this()
        {
            // Strings are immutable, so sharing them is enough; only the unknown fields need a
            // clone.
            id_ = other.id_;
            name_ = other.name_;
            logo_ = other.logo_;
            _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public NavigationCategory Clone()
        {
            return new NavigationCategory(this);
        }

        //分类ID
        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public int Id
        {
            get { return id_; }
            set { id_ = value; }
        }

        //分类名称
        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public string Name
        {
            get { return name_; }
            // Null is rejected; an empty string means unset and is not written.
            set { name_ = ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        //分类图标
        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public string Logo
        {
            get { return logo_; }
            set { logo_ = ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public override bool Equals(object other)
        {
            return Equals(other as NavigationCategory);
        }

        /// <summary>
        /// Compares all three fields and the unknown fields, so two categories with equal values
        /// but different unknown fields are not equal.
        /// </summary>
        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public bool Equals(NavigationCategory other)
        {
            if (ReferenceEquals(other, null)) return false;
            if (ReferenceEquals(other, this)) return true;
            if (Id != other.Id) return false;
            if (Name != other.Name) return false;
            if (Logo != other.Logo) return false;
            return Equals(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public override int GetHashCode()
        {
            // Fields at their default are left out, so an all-default category with no unknown
            // fields hashes to 1.
            int hash = 1;
            if (Id != 0) hash ^= Id.GetHashCode();
            if (Name.Length != 0) hash ^= Name.GetHashCode();
            if (Logo.Length != 0) hash ^= Logo.GetHashCode();
            if (_unknownFields != null) hash ^= _unknownFields.GetHashCode();
            return hash;
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public override string ToString()
        {
            return JsonFormatter.ToDiagnosticString(this);
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public void WriteTo(CodedOutputStream output)
        {
            output.WriteRawMessage(this);
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        void IBufferMessage.InternalWriteTo(ref WriteContext output)
        {
            // Tag 8 is field 1 with the varint wire type, while tags 18 and 26 are fields 2 and 3
            // as length-delimited strings.
            if (Id != 0)
            {
                output.WriteRawTag(8);
                output.WriteInt32(Id);
            }
            if (Name.Length != 0)
            {
                output.WriteRawTag(18);
                output.WriteString(Name);
            }
            if (Logo.Length != 0)
            {
                output.WriteRawTag(26);
                output.WriteString(Logo);
            }
            if (_unknownFields != null)
            {
                _unknownFields.WriteTo(ref output);
            }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public int CalculateSize()
        {
            // This must agree with InternalWriteTo byte for byte. For example, Id = 300 and Name =
            // "ab" give (1 + 2) + (1 + 1 + 2) = 7 bytes, and a negative Id takes 10 varint bytes.
            int size = 0;
            if (Id != 0) size += 1 + CodedOutputStream.ComputeInt32Size(Id);
            if (Name.Length != 0) size += 1 + CodedOutputStream.ComputeStringSize(Name);
            if (Logo.Length != 0) size += 1 + CodedOutputStream.ComputeStringSize(Logo);
            if (_unknownFields != null) size += _unknownFields.CalculateSize();
            return size;
        }

        /// <summary>
        /// Only non-empty and non-zero values overwrite, so merging a category whose Id is 0 keeps
        /// the current Id.
        /// </summary>
        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public void MergeFrom(NavigationCategory other)
        {
            if (other == null) return;
            if (other.Id != 0) Id = other.Id;
            if (other.Name.Length != 0) Name = other.Name;
            if (other.Logo.Length != 0) Logo = other.Logo;
            _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public void MergeFrom(CodedInputStream input)
        {
            input.ReadRawMessage(this);
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        void IBufferMessage.InternalMergeFrom(ref ParseContext input)
        {
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
                // An end-group tag ends this message when it is nested inside a group.
                if ((tag & 7) == 4) return;
                switch (tag)
                {
                    case 8:
                        Id = input.ReadInt32();
                        break;
                    case 18:
                        Name = input.ReadString();
                        break;
                    case 26:
                        Logo = input.ReadString();
                        break;
                    default:
                        // Tags other than 8, 18 and 26 are kept so they are written back out
                        // unchanged.
                        _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                }
            }
        }
    }
}
