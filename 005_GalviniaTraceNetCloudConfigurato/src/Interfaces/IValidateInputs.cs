/*
 * Implemented by input controls that report validity and, on failure, a message.
 */
namespace Galvinia.TraceNetCloud.Configurator.Interfaces;

public interface IValidateInputs
{
    bool Validate(out string validationFailureMessage);
}
