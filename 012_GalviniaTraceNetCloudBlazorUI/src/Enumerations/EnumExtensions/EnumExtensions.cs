/*
 * Gives an enum value's display text: reflection finds the field named after the value and returns
 * its DisplayAttribute Name, or the member name when no such attribute is declared.
 */
using System.Reflection;
using System.ComponentModel.DataAnnotations;

namespace Galvinia.TraceNetCloud.BlazorUI.Enumerations.EnumExtensions
{
    public static class EnumExtensions
    {
        public static string GetDisplayValue(this Enum value)
        {
            var fieldInfo = value.GetType().GetField(value.ToString());
            var descriptionAttributes = fieldInfo.GetCustomAttributes(typeof(DisplayAttribute), false) as DisplayAttribute[];
            if (descriptionAttributes != null && descriptionAttributes.Any())
                return descriptionAttributes.First().Name;
            return value.ToString();
        }
    }
}
