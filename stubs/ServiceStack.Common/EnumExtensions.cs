// Stand-in for the ServiceStack.Common package: Enum.ToDescription().
using System.Reflection;

namespace ServiceStack;

public static class EnumExtensions
{
    /// <summary>
    /// The text of the member's Description attribute (System.ComponentModel's or
    /// ServiceStack.DataAnnotations'), else the member name. Flag combinations and undefined
    /// values give their ToString().
    /// </summary>
    public static string ToDescription(this Enum @enum)
    {
        var member = @enum.GetType().GetMember(@enum.ToString()).FirstOrDefault();
        if (member == null)
            return @enum.ToString();

        var componentModelDescription = member.GetCustomAttribute<System.ComponentModel.DescriptionAttribute>();
        if (componentModelDescription != null)
            return componentModelDescription.Description;

        var serviceStackDescription = member.GetCustomAttribute<DataAnnotations.DescriptionAttribute>();
        if (serviceStackDescription != null)
            return serviceStackDescription.Description;

        return @enum.ToString();
    }
}
