/*
 * Validates firmware file info. It fetches the FirmwareFile section of the rule message
 * configuration, builds a FirmwareFileValidator from it and runs every rule set.
 */
using FluentValidation;
using FluentValidation.Results;
using Microsoft.Extensions.Configuration;
using Galvinia.TraceNetCloud.Domain.Entities.Firmware;
using Galvinia.TraceNetCloud.Domain.Validation.RuleEngine;

namespace Galvinia.TraceNetCloud.Domain.Validation.Firmware;

public class FirmwareFileValidationService : IFirmwareFileValidationService
{
    private readonly IRuleValidationMessageService _ruleValidationMessageService;

    public FirmwareFileValidationService(IRuleValidationMessageService ruleValidationMessageService)
    {
        _ruleValidationMessageService = ruleValidationMessageService;
    }

    public ValidationResult ValidateFirmwareFile(FirmwareInfo firmwareInfo)
    {
       
        // A new validator is built on each call, so the message section is fetched again every
        // time.
        return new FirmwareFileValidator(_ruleValidationMessageService.GetFirmwareInfoMessage())
            .Validate(firmwareInfo,
                options =>
                {
                    // The file-name rule sits in a named rule set, which a default Validate call
                    // would not run.
                    options.IncludeAllRuleSets();
                });
    }

}
