/*
 * Checks one controller setting entry, keyed by a setting and a byte, against the minimum and
 * maximum in its SettingValueValidationObject. Each bound is inclusive or exclusive according to
 * the range's flags.
 */
using System.Collections.Generic;
using FluentValidation;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.Core.Extensions;

namespace Galvinia.TraceNetCloud.Domain.Validation.Controllers.Ranges
{
    public class ControllerSetting_RangeValidator : AbstractValidator<KeyValuePair<(EmbryxControllerSetting, byte), SettingValueValidationObject>>
    {
        public ControllerSetting_RangeValidator()
        {
            RuleSet("Validate_EmbryxControllerSetting_Range", () =>
            {
                // double.Parse throws on non-numeric text, so callers must filter such values out
                // before this rule runs. Both inclusive flags are passed to Between after the two
                // bounds.
                RuleFor(x => x)
                    .Must(x => double.Parse(x.Value.UnitValue.Value)
                        .Between(x.Value.ValueRange.MinValue, x.Value.ValueRange.MaxValue, x.Value.ValueRange.MinValueInclusive,
                            x.Value.ValueRange.MaxValueInclusive)
                    )
                    .WithName(o => o.Key.ToString())
                    .WithMessage(o => $"Setting {o.Key.Item1.DisplayName()} is out of range [{o.Value.ValueRange.MinValue} - {o.Value.ValueRange.MaxValue}]");
            });
        }
    }
}
