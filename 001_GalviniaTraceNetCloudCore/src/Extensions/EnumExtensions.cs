/*
 * Reflection helpers that read an attribute from one enum member and test whether an enum type
 * carries FlagsAttribute.
 */
namespace Galvinia.TraceNetCloud.Core.Extensions;

public static class EnumExtensions
{
    public static T? GetAttributeOfType<T>(this Enum enumVal) where T : Attribute
    {
        // enumVal must be a single named member: an undefined number or a combined flags value
        // gives text that names no member, so indexing the empty GetMember result throws. Only the
        // first matching attribute is returned, and inherited attributes are not searched.
        object[] attributes = enumVal.GetType().GetMember(enumVal.ToString())[0].GetCustomAttributes(typeof(T), false);

        return attributes.Length > 0 ? (T)attributes[0] : null;
    }

    public static bool IsFlagsEnum<TEnum>(this TEnum enumVal) where TEnum : struct, Enum
    {
        Type type = enumVal.GetType();

        return type.IsEnum && type.GetCustomAttributes(typeof(FlagsAttribute), false).Length > 0;
    }

    public static bool IsFlagsEnum(this Type enumType)
    {
        if (enumType is null) throw new ArgumentNullException(nameof(enumType));

        return enumType.IsEnum && enumType.GetCustomAttributes(typeof(FlagsAttribute), false).Length > 0;
    }
}
