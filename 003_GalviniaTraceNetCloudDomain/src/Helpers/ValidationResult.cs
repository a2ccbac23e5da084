/*
 * Immutable result holding a validity flag and an optional error message, which stays null when
 * omitted.
 */
namespace Galvinia.TraceNetCloud.Domain.Helpers
{
    public class ValidationResult
    {
        public bool IsValid { get; }
        public string ValidationErrorMessage { get; }
        public ValidationResult(bool isValid, string validationErrorMessage = null)
        {
            IsValid = isValid;
            ValidationErrorMessage = validationErrorMessage;
        }
    }
}
