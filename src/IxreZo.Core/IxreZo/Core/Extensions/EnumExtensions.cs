/*
 * Reads the TranslationKeyAttribute placed on an enum field, finding the field through the value's
 * ToString name and returning the attribute's Key.
 */
using System.Reflection;
using IxreZo.Core.Attributes;

namespace IxreZo.Core.Extensions;

public static class EnumExtensions
{
    // Gets the translation key of an enum value
    public static string GetTranslationKey(this Enum value)
    {
        // A value with no named member, such as an enum cast from 99, turns into "99", matches no
        // member and returns null; a member without the attribute also returns null.
        var memberInfo = value.GetType().GetMember(value.ToString()).FirstOrDefault();
        if (memberInfo == null) return null;
        var attribute = memberInfo.GetCustomAttribute(typeof(TranslationKeyAttribute), false);
        return (attribute as TranslationKeyAttribute)?.Key;
    }
}
