// Stand-in for the ServiceStack.Interfaces package: ServiceStack.DataAnnotations.DescriptionAttribute.
namespace ServiceStack.DataAnnotations;

/// <summary>
/// Display text of a type or member; read back by ServiceStack's ToDescription().
/// </summary>
[AttributeUsage(AttributeTargets.All)]
public class DescriptionAttribute : Attribute
{
    public DescriptionAttribute(string description)
    {
        Description = description;
    }

    public string Description { get; set; }
}
