/*
 * Declares checking a FirmwareInfo object and returning a FluentValidation ValidationResult for
 * the caller to inspect.
 */
using Galvinia.TraceNetCloud.Domain.Entities.Firmware;
using FluentValidation.Results;

namespace Galvinia.TraceNetCloud.Domain.Validation.Firmware
{
    public interface IFirmwareFileValidationService
    {
        ValidationResult ValidateFirmwareFile(FirmwareInfo firmwareInfo);
    }
}
