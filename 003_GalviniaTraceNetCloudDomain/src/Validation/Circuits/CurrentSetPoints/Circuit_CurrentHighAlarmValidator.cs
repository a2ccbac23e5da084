/*
 * Checks a circuit's current high alarm setting against related current settings, using two named
 * FluentValidation rule sets: one compares it with the low alarm and one with the set point. Each
 * rule reads its values through GetValueOrDefault with an extreme default, so an absent value
 * cannot fail the comparison. Failures are reported under the CurrentHighAlarm property name, with
 * text looked up by a key that joins the two setting names. A caller runs a check by naming its
 * rule set.
 */
using FluentValidation;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Domain.Validation.BaseValidator;
using Galvinia.TraceNetCloud.Domain.Validation.RuleEngine;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Validation.Circuits.CurrentSetPoints
{
    public class Circuit_CurrentHighAlarmValidator : SettingValidatorBase<EmbryxCircuitSetting>
    {
        public Circuit_CurrentHighAlarmValidator(IValidationMessageReader messageReader)
        {
            // The rule-set name is the setting name followed by "LessThan", and a caller must pass
            // that name to run this check.
            RuleSet
            (
                $"{EmbryxCircuitSetting.CurrentHighAlarm}LessThan",
                () =>
                {
                    // The low alarm must not be above the high alarm. A missing low alarm reads as
                    // int.MinValue and a missing high alarm as int.MaxValue, so the check passes
                    // unless both values are present.
                    RuleFor(o =>
                            GetValueOrDefault(o, EmbryxCircuitSetting.CurrentLowAlarm, int.MinValue))
                        .Cascade(CascadeMode.Stop)
                        .LessThanOrEqualTo(i
                            => GetValueOrDefault(i, EmbryxCircuitSetting.CurrentHighAlarm, int.MaxValue))
                        .OverridePropertyName(EmbryxCircuitSetting.CurrentHighAlarm.ToString())
                        .WithMessage(o =>
                            messageReader.GetMessageOrDefault(
                                $"{EmbryxCircuitSetting.CurrentHighAlarm}-{EmbryxCircuitSetting.CurrentLowAlarm}"));
                }
            );

            RuleSet
            (
                $"{EmbryxCircuitSetting.CurrentHighAlarm}GreaterThan",
                () =>
                {
                    // The high alarm must be at least the set point. A missing high alarm reads as
                    // int.MaxValue and a missing set point as int.MinValue. For example, a set
                    // point of 10 with a high alarm of 8 fails, while either value missing passes.
                    RuleFor(o => GetValueOrDefault(o, EmbryxCircuitSetting.CurrentHighAlarm, int.MaxValue))
                        .Cascade(CascadeMode.Stop)
                        .GreaterThanOrEqualTo(i => GetValueOrDefault(i, EmbryxCircuitSetting.CurrentSetPoint, int.MinValue))
                        .OverridePropertyName(EmbryxCircuitSetting.CurrentHighAlarm.ToString())
                        .WithMessage
                        (
                            o => messageReader.GetMessageOrDefault(
                                $"{EmbryxCircuitSetting.CurrentHighAlarm}-{EmbryxCircuitSetting.CurrentSetPoint}"
                            )
                        );
                }
            );
        }
    }
}
