/*
 * Checks that a circuit's high trip current setpoint is at least its high alarm and high warning
 * setpoints. Failures are reported under the trip setting's name. The rules sit in a named rule
 * set, so FluentValidation runs them only when that rule set is requested.
 */
using FluentValidation;
using Galvinia.TraceNetCloud.Domain.Validation.BaseValidator;
using Galvinia.TraceNetCloud.Domain.Validation.RuleEngine;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Validation.Circuits.CurrentSetPoints
{
    public class Circuit_CurrentHighTripValidator : SettingValidatorBase<EmbryxCircuitSetting>
    {
        public Circuit_CurrentHighTripValidator(IValidationMessageReader messageReader)
        {
            // The rule set name is the enum name plus "GreaterThan", giving
            // "CurrentHighTripGreaterThan".
            RuleSet(EmbryxCircuitSetting.CurrentHighTrip.ToString() + "GreaterThan", () =>
            {
                // With these fallbacks, a missing value passes, because int.MaxValue or
                // int.MinValue always satisfies >=. Stop cascade skips the warning check once the
                // alarm check fails, so at most one error is raised.
                RuleFor(o => GetValueOrDefault(o, EmbryxCircuitSetting.CurrentHighTrip, int.MaxValue))
                    .Cascade(CascadeMode.Stop)
                    .GreaterThanOrEqualTo(o => GetValueOrDefault(o, EmbryxCircuitSetting.CurrentHighAlarm, int.MinValue))
                    .OverridePropertyName(EmbryxCircuitSetting.CurrentHighTrip.ToString())
                    .WithMessage(o => messageReader
                        .GetMessageOrDefault(EmbryxCircuitSetting.CurrentHighTrip.ToString() + "-" + EmbryxCircuitSetting.CurrentHighAlarm.ToString()))
                    .GreaterThanOrEqualTo(o => GetValueOrDefault(o, EmbryxCircuitSetting.CurrentHighWarning, int.MinValue))
                    .OverridePropertyName(EmbryxCircuitSetting.CurrentHighTrip.ToString())
                    .WithMessage(o => messageReader
                        .GetMessageOrDefault(EmbryxCircuitSetting.CurrentHighTrip.ToString() + "-" + EmbryxCircuitSetting.CurrentHighWarning.ToString()));
            });
        }
    }
}
