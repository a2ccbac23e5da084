/*
 * Range-checks controller settings by enumerating the validated object itself. Each entry whose
 * setting type is not an enum and whose value text parses as a double is passed to
 * ControllerSetting_RangeValidator.
 */
using Galvinia.TraceNetCloud.Domain.Validation.BaseValidator;
using FluentValidation;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Domain.Validation.RuleEngine;
using System;
using System.Linq;
using Galvinia.TraceNetCloud.Domain.Validation.Controllers.Ranges;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;

namespace Galvinia.TraceNetCloud.Domain.Validation.Controllers;

public class Controller_AllSettingsValidator : SettingValidatorBase<EmbryxControllerSetting>
{
    public Controller_AllSettingsValidator(IValidationMessageReader messageReader)
    {
        // These rules run only when a caller selects this rule set by name or includes all rule
        // sets; a plain Validate call skips them.
        RuleSet("ValidateAll_EmbryxControllerSetting", ValidateAllSettings);
   
    }
   

    private void ValidateAllSettings()
    {

        // The filter keeps enum settings and non-numeric text such as "abc" away from the range
        // validator, whose double.Parse would throw on them. Such entries are skipped rather than
        // reported.
        RuleForEach(o => o)
            .Where(s => !s.Key.Item1.EmbryxSettingMetadata().ValueType.IsEnum &&
                        double.TryParse(s.Value.UnitValue.Value, out var ds))
            .SetValidator(new ControllerSetting_RangeValidator())
            .WithName("ControllerSettingRangeErrors");
    }
}
