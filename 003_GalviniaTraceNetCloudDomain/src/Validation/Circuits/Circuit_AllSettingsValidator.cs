/*
 * Checks the range of every numeric circuit setting entry, but only when the named rule set is
 * requested during validation.
 */
using System;
using System.Linq;
using FluentValidation;
using Galvinia.TraceNetCloud.Core;
using Galvinia.TraceNetCloud.Domain.Validation.BaseValidator;
using Galvinia.TraceNetCloud.Domain.Validation.Circuits.Range;
using Galvinia.TraceNetCloud.Domain.Validation.RuleEngine;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;

namespace Galvinia.TraceNetCloud.Domain.Validation.Circuits;

public class Circuit_AllSettingsValidator
    : SettingValidatorBase<EmbryxCircuitSetting>
{
    public Circuit_AllSettingsValidator(IValidationMessageReader messageReader) 
    {
        // The setting itself is enumerated and each entry is filtered first. An entry is skipped
        // if its metadata value type is an enum, even if its text is numeric. An entry is also
        // skipped if its unit value text doesn't parse as a double. Only the remaining entries
        // reach the range validator, and their errors are reported under the given name.
        RuleSet("ValidateAll_EmbryxCircuitSetting", () =>
        {
            //==========Circuit Range==========
            RuleForEach(o => o)
                .Where(s =>
                    !s.Key.Item1.EmbryxSettingMetadata().ValueType.IsEnum &&
                    Double.TryParse(s.Value.UnitValue.Value, out _))
                .SetValidator(new CircuitSetting_RangeValidator())
                .WithName("CircuitSettingRangeErrors");
        });
    }
}
