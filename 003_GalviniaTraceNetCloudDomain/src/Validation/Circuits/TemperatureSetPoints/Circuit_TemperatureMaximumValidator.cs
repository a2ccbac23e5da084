/*
 * Validates a circuit's maximum temperature setting against related settings, using two
 * FluentValidation rule sets built in the constructor. One set requires maximum plus deadband to
 * stay at or below both the operating control temperature and the circuit temperature limit. The
 * other requires the maximum to be non-negative and maximum plus deadband to reach the circuit
 * minimum. Error messages come from the injected message reader, keyed by the two setting names
 * joined with a hyphen.
 */
using System;
using FluentValidation;
using Microsoft.Extensions.Configuration;
using Galvinia.TraceNetCloud.Domain.Validation.BaseValidator;
using Galvinia.TraceNetCloud.Domain.Validation.RuleEngine;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Validation.Circuits.TemperatureSetPoints
{
    public class Circuit_TemperatureMaximumValidator : SettingValidatorBase<EmbryxCircuitSetting>
    {
        public Circuit_TemperatureMaximumValidator(IValidationMessageReader messageReader)
        {
            // Rules inside a named rule set run only when a caller asks for that set, so the upper
            // and lower bound checks can be run separately.
            RuleSet(nameof(EmbryxCircuitSetting.TemperatureMaximum) + "LessThan", () =>
            {
                // Example: a maximum of 60 and a deadband of 5 give 65. With an operating
                // temperature of 62, the first check fails and CascadeMode.Stop skips the limit
                // check. The single error is then filed under TemperatureMaximum rather than the
                // summed expression.
                RuleFor(o => GetValueOrDefault(o, EmbryxCircuitSetting.TemperatureMaximum, Int32.MinValue) + GetValueOrDefault(o, EmbryxCircuitSetting.CircuitTemperatureDeadband, 0))
                    .Cascade(CascadeMode.Stop)
                    .LessThanOrEqualTo(i => GetValueOrDefault(i, EmbryxCircuitSetting.ControlTemperatureOperating, Int32.MaxValue))
                    .OverridePropertyName(nameof(EmbryxCircuitSetting.TemperatureMaximum))
                    .WithMessage(_ => messageReader.GetMessageOrDefault($"{EmbryxCircuitSetting.TemperatureMaximum}-{EmbryxCircuitSetting.ControlTemperatureOperating}"))
                    .LessThanOrEqualTo(i => GetValueOrDefault(i, EmbryxCircuitSetting.CircuitTemperatureLimit, Int32.MaxValue))
                    .OverridePropertyName(nameof(EmbryxCircuitSetting.TemperatureMaximum))
                    .WithMessage(_ => messageReader.GetMessageOrDefault($"{EmbryxCircuitSetting.TemperatureMaximum}-{EmbryxCircuitSetting.CircuitTemperatureLimit}"));
            });

            RuleSet(nameof(EmbryxCircuitSetting.TemperatureMaximum) + "GreaterThan", () =>
            {
                // Rule-level CascadeMode.Stop acts only within this chain, so it does not keep the
                // deadband rule below from being evaluated.
                RuleFor(o => GetValueOrDefault(o, EmbryxCircuitSetting.TemperatureMaximum, 0))
                    .Cascade(CascadeMode.Stop)
                    .GreaterThanOrEqualTo(i => 0)
                    .OverridePropertyName(nameof(EmbryxCircuitSetting.TemperatureMaximum))
                    .WithMessage(_ => messageReader.GetMessageOrDefault($"{EmbryxCircuitSetting.TemperatureMaximum}-MinValue"));
                
                RuleFor(o => GetValueOrDefault(o, EmbryxCircuitSetting.TemperatureMaximum, Int32.MaxValue) + GetValueOrDefault(o, EmbryxCircuitSetting.CircuitTemperatureDeadband, 0))
                    .Cascade(CascadeMode.Stop)
                    .GreaterThanOrEqualTo(i => GetValueOrDefault(i, EmbryxCircuitSetting.CircuitTemperatureMinimum, Int32.MinValue))
                    .OverridePropertyName(nameof(EmbryxCircuitSetting.TemperatureMaximum))
                    .WithMessage(_ => messageReader.GetMessageOrDefault($"{EmbryxCircuitSetting.TemperatureMaximum}-{EmbryxCircuitSetting.CircuitTemperatureMinimum}"));
            });
        }
    }
}
