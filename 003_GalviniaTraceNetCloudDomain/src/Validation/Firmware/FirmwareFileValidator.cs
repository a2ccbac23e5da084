/*
 * Builds the firmware file rules, passing the FileExtension entry of the given configuration
 * section to the file-name validator as its error text.
 */
using FluentValidation;
using Microsoft.Extensions.Configuration;
using Galvinia.TraceNetCloud.Domain.Entities.Firmware;

namespace Galvinia.TraceNetCloud.Domain.Validation.Firmware;

public class FirmwareFileValidator : AbstractValidator<FirmwareInfo>
{
    public FirmwareFileValidator(IConfiguration configuration)
    {
        Include(new ValidateFirmwareFileName(configuration["FileExtension"]));
    }
}
