/*
 * Checks the TemperatureMaintain circuit setting against related limits in two named
 * FluentValidation rule sets that a caller selects by name: one bounds it from above by the sensor
 * 1 band high temperature and the high alarm, the other from below by the sensor 1 band low
 * temperature.
 */
using FluentValidation;
using Galvinia.TraceNetCloud.Domain.Validation.BaseValidator;
using Galvinia.TraceNetCloud.Domain.Validation.RuleEngine;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Validation.Circuits.TemperatureSetPoints;

public class Circuit_TemperatureMaintainValidator : SettingValidatorBase<EmbryxCircuitSetting>
{
    public Circuit_TemperatureMaintainValidator(IValidationMessageReader messageReader)
    {
        // Cascade Stop reports only the first upper bound that is broken, and each error is filed
        // under the setting name with a message keyed as "TemperatureMaintain-OtherSetting".
        RuleSet($"{EmbryxCircuitSetting.TemperatureMaintain}LessThan", () =>
        {
            // The fallback int.MinValue here and int.MaxValue for the limits make a check pass
            // whenever a fallback is used, e.g. int.MinValue <= any limit.
            RuleFor(o => GetValueOrDefault(o, EmbryxCircuitSetting.TemperatureMaintain, int.MinValue))
                .Cascade(CascadeMode.Stop)
                .LessThanOrEqualTo(i => GetValueOrDefault(i, EmbryxCircuitSetting.CircuitSensor1TemperatureMaintenanceBandHighTemperature, int.MaxValue))
                .OverridePropertyName(EmbryxCircuitSetting.TemperatureMaintain.ToString())
                .WithMessage(o => messageReader.GetMessageOrDefault($"{EmbryxCircuitSetting.TemperatureMaintain}-{EmbryxCircuitSetting.CircuitSensor1TemperatureMaintenanceBandHighTemperature}"))
                .LessThanOrEqualTo(i => GetValueOrDefault(i, EmbryxCircuitSetting.TemperatureHighAlarm, int.MaxValue))
                .OverridePropertyName(EmbryxCircuitSetting.TemperatureMaintain.ToString())
                .WithMessage(o => messageReader.GetMessageOrDefault($"{EmbryxCircuitSetting.TemperatureMaintain}-{EmbryxCircuitSetting.TemperatureHighAlarm}"));
        });

        RuleSet($"{EmbryxCircuitSetting.TemperatureMaintain}GreaterThan", () =>
        {
            // The fallbacks are reversed from the upper rule set, so int.MaxValue >= any low band
            // value and the check passes.
            RuleFor(o => GetValueOrDefault(o, EmbryxCircuitSetting.TemperatureMaintain, int.MaxValue))
                .Cascade(CascadeMode.Stop)
                .GreaterThanOrEqualTo(i => GetValueOrDefault(i, EmbryxCircuitSetting.CircuitSensor1TemperatureMaintenanceBandLowTemperature, int.MinValue))
                .OverridePropertyName(EmbryxCircuitSetting.TemperatureMaintain.ToString())
                .WithMessage(o => messageReader.GetMessageOrDefault($"{EmbryxCircuitSetting.TemperatureMaintain}-{EmbryxCircuitSetting.CircuitSensor1TemperatureMaintenanceBandLowTemperature}"));
        });
    }
}
