/*
 * Rejects firmware file names that do not end in .genesispackage, ignoring letter case.
 */
using FluentValidation;
using Galvinia.TraceNetCloud.Domain.Entities.Firmware;
using System;

namespace Galvinia.TraceNetCloud.Domain.Validation.Firmware;

public class ValidateFirmwareFileName : AbstractValidator<FirmwareInfo>
{
    public ValidateFirmwareFileName(string message)
    {
        RuleSet("FileExtension", () =>
        {
            RuleFor(f => f.FileName.ToLower())
                .Cascade(CascadeMode.Stop)
                .Matches(@"^.+\.genesispackage$")
                .WithMessage(o => message);
        });
    }
}
