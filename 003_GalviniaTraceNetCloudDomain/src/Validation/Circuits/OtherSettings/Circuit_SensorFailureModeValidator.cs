/*
 * Requires a HighLimitSetting value whenever the power sensor failure mode is SetPoint, checked
 * within a rule set named after the failure mode setting.
 */
using FluentValidation;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;
using Galvinia.TraceNetCloud.Domain.Validation.BaseValidator;
using Galvinia.TraceNetCloud.Domain.Validation.RuleEngine;

namespace Galvinia.TraceNetCloud.Domain.Validation.Circuits.OtherSettings
{
    public class Circuit_SensorFailureModeValidator : SettingValidatorBase<EmbryxCircuitSetting>
    {
		public Circuit_SensorFailureModeValidator(IValidationMessageReader messageReader)
		{
			RuleSet($"{EmbryxCircuitSetting.PowerSensorFailureMode}Equals", () => {
				
				// Alarm is passed as the fallback, so an absent failure mode does not equal
				// SetPoint and the high-limit rule is skipped.
				When(i => GetEnumValueOrDefault<SensorFailModeSetting>(i, EmbryxCircuitSetting.PowerSensorFailureMode, SensorFailModeSetting.Alarm) == SensorFailModeSetting.SetPoint, () => {
					// decimal.MinValue marks an absent high limit, so NotEqual fails only when
					// none is given; the error is reported against HighLimitSetting, and its
					// message key joins both setting names.
					RuleFor(o => GetValueOrDefault(o, EmbryxCircuitSetting.HighLimitSetting, decimal.MinValue)).Cascade(CascadeMode.Stop).NotEqual(decimal.MinValue).OverridePropertyName($"{EmbryxCircuitSetting.HighLimitSetting}").WithMessage(o => messageReader.GetMessageOrDefault($"{EmbryxCircuitSetting.PowerSensorFailureMode}-{EmbryxCircuitSetting.HighLimitSetting}"));
				});
			});
		}
    }
}
