/*
 * Checks one circuit setting entry, keyed by setting and a byte, against the numeric range in its
 * validation object, only within the Validate_EmbryxCircuitSetting_Range rule set.
 */
using System.Collections.Generic;
using FluentValidation;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.Domain.ValueObjects;

namespace Galvinia.TraceNetCloud.Domain.Validation.Circuits.Range
{
    public class CircuitSetting_RangeValidator : AbstractValidator<KeyValuePair<(EmbryxCircuitSetting, byte), SettingValueValidationObject>>
    {
		public CircuitSetting_RangeValidator()
		{
			RuleSet("Validate_EmbryxCircuitSetting_Range", () => {
				// The text value goes through double.Parse, so non-numeric text throws instead of
				// failing validation; both bounds and their inclusivity flags are handed to
				// Between, and the message shows the setting's display name.
				RuleFor(x => x).Must(x => double.Parse(x.Value.UnitValue.Value).Between(x.Value.ValueRange.MinValue,
									x.Value.ValueRange.MaxValue,
									x.Value.ValueRange.MinValueInclusive,
									x.Value.ValueRange.MaxValueInclusive)).WithName(o => o.Key.ToString()).WithMessage(o => $"Setting {o.Key.Item1.DisplayName()} is out of range [{o.Value.ValueRange.MinValue} - {o.Value.ValueRange.MaxValue}]");
			});
		}
    }
}
