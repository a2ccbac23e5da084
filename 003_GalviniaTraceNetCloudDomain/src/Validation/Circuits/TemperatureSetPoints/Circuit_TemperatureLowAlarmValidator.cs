/*
 * Checks that a circuit's low temperature alarm setting is not above four related settings: the
 * lower limit alarm, the into-constraint alarm plus the lower limit, the loss-of-control alarm and
 * the high alarm. Each failure is reported under the low alarm's property name, with a message
 * looked up by a key that joins both setting names.
 */
using FluentValidation;
using Galvinia.TraceNetCloud.Domain.Validation.BaseValidator;
using Galvinia.TraceNetCloud.Domain.Validation.RuleEngine;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Validation.Circuits.TemperatureSetPoints;

public class Circuit_TemperatureLowAlarmValidator : SettingValidatorBase<EmbryxCircuitSetting>
{
    public Circuit_TemperatureLowAlarmValidator(IValidationMessageReader messageReader)
    {
        // FluentValidation runs a rule set only when its name is requested, so these checks apply
        // only when "TemperatureLowAlarmLessThan" is asked for.
        RuleSet($"{EmbryxCircuitSetting.TemperatureLowAlarm}LessThan",
            () =>
            {
                // Stop cascade ends the chain at the first failed comparison, so at most one
                // message comes out. With int.MinValue passed for the low alarm and int.MaxValue
                // for the settings it is compared to, an absent setting passes. Example: low alarm
                // 12 against lower limit 10 fails the first check (12 > 10), and the remaining
                // three are not run.
                RuleFor(o => GetValueOrDefault(o, EmbryxCircuitSetting.TemperatureLowAlarm, int.MinValue)).Cascade(CascadeMode.Stop)
                    .LessThanOrEqualTo(i => GetValueOrDefault(i, EmbryxCircuitSetting.TemperatureSetPointLowerLimitAlarm, int.MaxValue))
                    .OverridePropertyName(EmbryxCircuitSetting.TemperatureLowAlarm.ToString())
                    .WithMessage(o => messageReader.GetMessageOrDefault($"{EmbryxCircuitSetting.TemperatureLowAlarm}-{EmbryxCircuitSetting.TemperatureSetPointLowerLimitAlarm}"))
                    .LessThanOrEqualTo(i => GetValueOrDefault(i, EmbryxCircuitSetting.TemperatureIntoConstraintAlarm, int.MaxValue) + GetValueOrDefault(i, EmbryxCircuitSetting.TemperatureSetPointLowerLimitAlarm, 0))
                    .OverridePropertyName(EmbryxCircuitSetting.TemperatureLowAlarm.ToString())
                    .WithMessage(o => messageReader.GetMessageOrDefault($"{EmbryxCircuitSetting.TemperatureLowAlarm}-{EmbryxCircuitSetting.TemperatureIntoConstraintAlarm}"))
                    .LessThanOrEqualTo(i => GetValueOrDefault(i, EmbryxCircuitSetting.TemperatureLossOfControlAlarm, int.MaxValue))
                    .OverridePropertyName(EmbryxCircuitSetting.TemperatureLowAlarm.ToString())
                    .WithMessage(o => messageReader.GetMessageOrDefault($"{EmbryxCircuitSetting.TemperatureLowAlarm}-{EmbryxCircuitSetting.TemperatureLossOfControlAlarm}"))
                    .LessThanOrEqualTo(i => GetValueOrDefault(i, EmbryxCircuitSetting.TemperatureHighAlarm, int.MaxValue))
                    .OverridePropertyName(EmbryxCircuitSetting.TemperatureLowAlarm.ToString())
                    .WithMessage(o => messageReader.GetMessageOrDefault($"{EmbryxCircuitSetting.TemperatureLowAlarm}-{EmbryxCircuitSetting.TemperatureHighAlarm}"));
            });
    }
}
