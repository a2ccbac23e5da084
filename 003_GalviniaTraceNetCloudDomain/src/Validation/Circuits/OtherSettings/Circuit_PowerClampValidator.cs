/*
 * Validates the circuit's PowerClamp setting within a rule set named after that setting, so the
 * check runs only when that rule set is requested.
 */
using FluentValidation;
using Galvinia.TraceNetCloud.Domain.Validation.BaseValidator;
using Galvinia.TraceNetCloud.Domain.Validation.RuleEngine;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;


namespace Galvinia.TraceNetCloud.Domain.Validation.Circuits.OtherSettings
{
    public class Circuit_PowerClampValidator : SettingValidatorBase<EmbryxCircuitSetting>
    {
		public Circuit_PowerClampValidator(IValidationMessageReader messageReader)
		{
			RuleSet($"{EmbryxCircuitSetting.PowerClamp}Range", () => {
				// With 50 passed as the fallback, a missing value falls inside the inclusive
				// 20–100 range and passes; 19.9 or 100.1 fails, reported under the PowerClamp
				// name.
				RuleFor(o => GetValueOrDefault(o, EmbryxCircuitSetting.PowerClamp, 50M)).InclusiveBetween(20M, 100M).OverridePropertyName($"{EmbryxCircuitSetting.PowerClamp}").WithMessage(o => messageReader.GetMessageOrDefault($"{EmbryxCircuitSetting.PowerClamp}Range"));
			});
		}
    }
}
