/*
 * Checks that a circuit's ground current high alarm setting does not exceed its high trip setting.
 * The check lives in a named FluentValidation rule set, so it runs only when a caller requests
 * that set. Each side reads its value through GetValueOrDefault with a fallback: Int32.MinValue
 * for the alarm and Int32.MaxValue for the trip. Whenever a fallback is used, the comparison
 * passes.
 */
using System;
using FluentValidation;
using Galvinia.TraceNetCloud.Domain.Validation.BaseValidator;
using Galvinia.TraceNetCloud.Domain.Validation.RuleEngine;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Validation.Circuits.GroundCurrentSetPoints
{
    public class Circuit_GroundCurrentHighAlarmValidator :
        SettingValidatorBase<EmbryxCircuitSetting>
    {
        public Circuit_GroundCurrentHighAlarmValidator(
            IValidationMessageReader messageReader
        )
        {
            // The set name interpolates the enum name, giving "GroundCurrentHighAlarmLessThan".
            RuleSet(
                $"{EmbryxCircuitSetting.GroundCurrentHighAlarm}LessThan",
                () =>
                {
                    // A failure is reported under the alarm setting's name. Its message is looked
                    // up by the key "GroundCurrentHighAlarm-GroundCurrentHighTrip".
                    RuleFor(
                            o =>
                                GetValueOrDefault(
                                    o,
                                    EmbryxCircuitSetting.GroundCurrentHighAlarm,
                                    Int32.MinValue
                                ))
                        .Cascade(CascadeMode.Stop)
                        .LessThanOrEqualTo(
                            i =>
                                GetValueOrDefault(
                                    i,
                                    EmbryxCircuitSetting.GroundCurrentHighTrip,
                                    Int32.MaxValue
                                ))
                        .OverridePropertyName(
                            EmbryxCircuitSetting.GroundCurrentHighAlarm.ToString()
                        )
                        .WithMessage(
                            o => messageReader.GetMessageOrDefault(
                                    $"{EmbryxCircuitSetting.GroundCurrentHighAlarm}-{EmbryxCircuitSetting.GroundCurrentHighTrip}"
                                )
                        );
                }
            );
        }
    }
}
