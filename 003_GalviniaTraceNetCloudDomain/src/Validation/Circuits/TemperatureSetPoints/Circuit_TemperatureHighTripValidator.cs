/*
 * Checks that a circuit's high trip temperature is not below its low trip, its
 * alarm-plus-set-point bound, its set point or its override set point. All checks sit in one named
 * rule set, so they run only when a caller selects it. They stop at the first failure and report
 * one message under the high trip setting name.
 */
using FluentValidation;
using Galvinia.TraceNetCloud.Domain.Validation.BaseValidator;
using Galvinia.TraceNetCloud.Domain.Validation.RuleEngine;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Validation.Circuits.TemperatureSetPoints
{
	public class Circuit_TemperatureHighTripValidator : SettingValidatorBase<EmbryxCircuitSetting>
	{
		#region Constructors

		internal Circuit_TemperatureHighTripValidator(IValidationMessageReader messageReader)
		{
			// The rule set name resolves to "TemperatureHighTripGreaterThan".
			RuleSet($"{EmbryxCircuitSetting.TemperatureHighTrip}GreaterThan",
					() =>
					{
						// A missing high trip falls back to int.MaxValue, and the low trip, set
						// point and override comparands fall back to int.MinValue, so an absent
						// value lets its check pass.
						RuleFor(o => GetValueOrDefault(o, EmbryxCircuitSetting.TemperatureHighTrip, int.MaxValue))
							.Cascade(CascadeMode.Stop)
							.GreaterThanOrEqualTo(i => GetValueOrDefault(i, EmbryxCircuitSetting.TemperatureLowTrip, int.MinValue))
							.OverridePropertyName(EmbryxCircuitSetting.TemperatureHighTrip.ToString())
							.WithMessage(context =>
							{
								// Each message key pairs the two compared settings, here
								// "TemperatureHighTrip-TemperatureLowTrip".
								return messageReader.GetMessageOrDefault(
									$"{EmbryxCircuitSetting.TemperatureHighTrip}-{EmbryxCircuitSetting.TemperatureLowTrip}");
							})
							.GreaterThanOrEqualTo(i => GetValueOrDefault(i, EmbryxCircuitSetting.TemperatureAlarm, int.MinValue) + GetValueOrDefault(i, EmbryxCircuitSetting.TemperatureSetPoint, 0))
							.OverridePropertyName(EmbryxCircuitSetting.TemperatureHighTrip.ToString())
							.WithMessage(context =>
							{
								// This bound is alarm plus set point: set point 50 and alarm 10
								// require a high trip of at least 60.
								return messageReader.GetMessageOrDefault(
									$"{EmbryxCircuitSetting.TemperatureHighTrip}-{EmbryxCircuitSetting.TemperatureAlarm}");
							})
							.GreaterThanOrEqualTo(i => GetValueOrDefault(i, EmbryxCircuitSetting.TemperatureSetPoint, int.MinValue))
							.OverridePropertyName(EmbryxCircuitSetting.TemperatureHighTrip.ToString())
							.WithMessage(context =>
							{
								return messageReader.GetMessageOrDefault(
									$"{EmbryxCircuitSetting.TemperatureHighTrip}-{EmbryxCircuitSetting.TemperatureSetPoint}");
							})
							.GreaterThanOrEqualTo(i => GetValueOrDefault(i, EmbryxCircuitSetting.TemperatureOverrideSetPoint, int.MinValue))
							.OverridePropertyName(EmbryxCircuitSetting.TemperatureHighTrip.ToString())
							.WithMessage(context =>
							{
								return messageReader.GetMessageOrDefault(
									$"{EmbryxCircuitSetting.TemperatureHighTrip}-{EmbryxCircuitSetting.TemperatureOverrideSetPoint}");
							});
					});
		}

		#endregion
	}
}
