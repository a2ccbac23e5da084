/*
 * Looks up validation message text by key in the injected configuration, falling back to "Invalid
 * entry" when the key has no value.
 */
using Microsoft.Extensions.Configuration;

namespace Galvinia.TraceNetCloud.Domain.Validation.RuleEngine;

public class ValidationMessageReader : IValidationMessageReader
{
    private readonly IConfiguration _configuration;

    public ValidationMessageReader(IConfiguration configuration) => 
        _configuration = configuration;

    public string GetMessageOrDefault(string messageKey)
    {
        return _configuration[messageKey] ?? "Invalid entry";
    }
}
