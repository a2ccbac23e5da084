/*
 * Declares GetMessageOrDefault, which maps a message key string to a message string.
 */
using Microsoft.Extensions.Configuration;

namespace Galvinia.TraceNetCloud.Domain.Validation.RuleEngine
{
    public interface IValidationMessageReader
    {
        string GetMessageOrDefault(string messageKey);
    }
}
