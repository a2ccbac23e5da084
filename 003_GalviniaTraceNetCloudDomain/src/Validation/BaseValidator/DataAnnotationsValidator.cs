using System.ComponentModel.DataAnnotations;

namespace Galvinia.TraceNetCloud.Domain.Validation.BaseValidator;

/// <summary>
/// Static helpers that run the DataAnnotations attributes on an object, returning a fresh result
/// list on every call.
/// </summary>
public class DataAnnotationsValidator
{
    /// <summary>
    /// Validates an object using the data annotation rules (required, min, max, etc...)
    /// </summary>
    /// <param name="object">Object to validate</param>
    /// <param name="results">Validation results</param>
    /// <returns>If valid or not</returns>
    public static bool ValidateOject(object @object, out ICollection<ValidationResult> results)
    {
        var context = new ValidationContext(@object);
        results = new List<ValidationResult>();
        // Passing true validates all properties; with false only Required attributes would be
        // checked and range or length rules would be skipped.
        return Validator.TryValidateObject(@object, context, results, true);
    }

    /// <summary>
    /// Validates an objects member using the data annotation rules (required, min, max, etc...)
    /// </summary>
    /// <param name="object">Object to validate</param>
    /// <param name="memberName">Member (Property or Method) on the object to validate</param>
    /// <param name="value">Value being validated</param>
    /// <param name="results">Validation results</param>
    /// <returns>If valid or not</returns>
    public static bool ValidateProperty<T>(object @object, string memberName, T value, out ICollection<ValidationResult> results)
    {
        // MemberName tells the validator which property's attributes apply to the value; an
        // unknown name makes TryValidateProperty throw.
        var context = new ValidationContext(@object, serviceProvider: null, items: null)
        {
            MemberName = memberName
        };
        results = new List<ValidationResult>();
        // The value is checked on its own, so it need not be assigned to the object first.
        return Validator.TryValidateProperty(value, context, results);
    }
}
