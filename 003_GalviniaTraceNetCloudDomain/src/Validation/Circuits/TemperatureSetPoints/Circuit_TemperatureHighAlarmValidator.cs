/*
 * Checks a circuit's high temperature alarm setting against related settings in two named
 * FluentValidation rule sets, which run only when a caller selects them by name. One rule set caps
 * the alarm at the alarm maximum, and the other requires it to reach three lower bounds. Every
 * failure is reported under the TemperatureHighAlarm property name. Its message is looked up by a
 * key that joins the two setting names with a hyphen.
 */
using FluentValidation;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Domain.Validation.BaseValidator;
using Galvinia.TraceNetCloud.Domain.Validation.RuleEngine;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Validation.Circuits.TemperatureSetPoints;

public class Circuit_TemperatureHighAlarmValidator : SettingValidatorBase<EmbryxCircuitSetting>
{
    public Circuit_TemperatureHighAlarmValidator(IValidationMessageReader messageReader)
    {
        RuleSet(ruleSetName: $"{EmbryxCircuitSetting.TemperatureHighAlarm}LessThan", action: () =>
        {
            // The fallbacks int.MinValue for the alarm and int.MaxValue for the maximum make this
            // check pass whenever either side falls back, since no int lies outside them.
            RuleFor(o => GetValueOrDefault(o, EmbryxCircuitSetting.TemperatureHighAlarm, int.MinValue)).Cascade(CascadeMode.Stop)
                .LessThanOrEqualTo(o => GetValueOrDefault(o, EmbryxCircuitSetting.TemperatureAlarmMax, int.MaxValue))
                .OverridePropertyName(EmbryxCircuitSetting.TemperatureHighAlarm.ToString())
                .WithMessage(
                    messageProvider: o => messageReader.GetMessageOrDefault(messageKey: $"{EmbryxCircuitSetting.TemperatureHighAlarm}-{EmbryxCircuitSetting.TemperatureAlarmMax}"))
                ;
        });

        RuleSet(ruleSetName: $"{EmbryxCircuitSetting.TemperatureHighAlarm}GreaterThan", action: () =>
        {
            // Cascade Stop ends the chain at the first failing bound. With alarm 70,
            // TemperatureLimitHighAlarm 60 and TemperatureLimit2 15, 70 is below 75, so only the
            // TemperatureLimitHighAlarm message is produced. The TemperatureLimit2 and sensor
            // block checks are then skipped.
            RuleFor(o => GetValueOrDefault(o, EmbryxCircuitSetting.TemperatureHighAlarm, int.MaxValue)).Cascade(CascadeMode.Stop)
                .GreaterThanOrEqualTo(o => GetValueOrDefault(o, EmbryxCircuitSetting.TemperatureLimitHighAlarm, int.MinValue) + GetValueOrDefault(o, EmbryxCircuitSetting.TemperatureLimit2, 0))
                .OverridePropertyName(EmbryxCircuitSetting.TemperatureHighAlarm.ToString())
                .WithMessage(
                    messageProvider: o => messageReader.GetMessageOrDefault(messageKey: $"{EmbryxCircuitSetting.TemperatureHighAlarm}-{EmbryxCircuitSetting.TemperatureLimitHighAlarm}"))

                .GreaterThanOrEqualTo(x => GetValueOrDefault(x, EmbryxCircuitSetting.TemperatureLimit2, int.MinValue))
                .OverridePropertyName(EmbryxCircuitSetting.TemperatureHighAlarm.ToString())
                .WithMessage(
                    messageProvider: o => messageReader.GetMessageOrDefault(messageKey: $"{EmbryxCircuitSetting.TemperatureHighAlarm}-{EmbryxCircuitSetting.TemperatureLimit2}"))

                .GreaterThanOrEqualTo(x => GetValueOrDefault(x, EmbryxCircuitSetting.HighSensorBlockDetectLimit, int.MinValue))
                .OverridePropertyName(EmbryxCircuitSetting.TemperatureHighAlarm.ToString())
                .WithMessage(
                    messageProvider: o => messageReader.GetMessageOrDefault(messageKey: $"{EmbryxCircuitSetting.TemperatureHighAlarm}-{EmbryxCircuitSetting.HighSensorBlockDetectLimit}"))
                ;
        });
    }
}
