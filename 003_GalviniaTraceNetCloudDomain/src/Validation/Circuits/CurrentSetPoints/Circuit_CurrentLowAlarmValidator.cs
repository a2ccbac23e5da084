/*
 * Checks that the circuit's current low alarm does not exceed the breaker overcurrent maximum or
 * the current minimum limit, reporting each failure under the low alarm's name with a message
 * looked up by an alarm-limit key.
 */
using FluentValidation;
using Galvinia.TraceNetCloud.Domain.Validation.BaseValidator;
using Galvinia.TraceNetCloud.Domain.Validation.RuleEngine;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Validation.Circuits.CurrentSetPoints
{
    public class Circuit_CurrentLowAlarmValidator : SettingValidatorBase<EmbryxCircuitSetting>
    {
        public Circuit_CurrentLowAlarmValidator(IValidationMessageReader messageReader)
        {
            // This rule only runs when the caller asks for the rule set named
            // "CurrentLowAlarmLessThan".
            RuleSet($"{EmbryxCircuitSetting.CurrentLowAlarm}LessThan", () =>
            {
                // A missing low alarm reads as int.MinValue and a missing limit as int.MaxValue,
                // so absent values pass; Stop skips the second check once the first fails, e.g.
                // alarm 30 against breaker limit 25 yields only the breaker message.
                RuleFor(o => GetValueOrDefault(o, EmbryxCircuitSetting.CurrentLowAlarm, int.MinValue))
                .Cascade(FluentValidation.CascadeMode.Stop)
                .LessThanOrEqualTo(i => GetValueOrDefault(i, EmbryxCircuitSetting.Cct_BreakerOvercurrentMaxLimit, int.MaxValue))
                .OverridePropertyName($"{EmbryxCircuitSetting.CurrentLowAlarm}")
                .WithMessage(o => messageReader.GetMessageOrDefault($"{EmbryxCircuitSetting.CurrentLowAlarm}-{EmbryxCircuitSetting.Cct_BreakerOvercurrentMaxLimit}"))
                .LessThanOrEqualTo(i => GetValueOrDefault(i, EmbryxCircuitSetting.Cct_CurrentMinLimit, int.MaxValue))
                .OverridePropertyName($"{EmbryxCircuitSetting.CurrentLowAlarm}")
                .WithMessage(o => messageReader.GetMessageOrDefault($"{EmbryxCircuitSetting.CurrentLowAlarm}-{EmbryxCircuitSetting.Cct_CurrentMinLimit}"));
            });
        }
    }
}
