/*
 * Checks, in a named rule set, that a circuit's GroundCurrentHighTrip value is at least its
 * GFH_LOW_TRIP value.
 */
using FluentValidation;
using Galvinia.TraceNetCloud.Domain.Validation.BaseValidator;
using Galvinia.TraceNetCloud.Domain.Validation.RuleEngine;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Validation.Circuits.GroundCurrentSetPoints;
public class Circuit_GroundCurrentHighTripValidator : SettingValidatorBase<EmbryxCircuitSetting>
{
    public Circuit_GroundCurrentHighTripValidator(IValidationMessageReader messageReader)
    {
        // FluentValidation runs this rule only when the caller asks for the rule set named
        // GroundCurrentHighTripGreaterThan.
        RuleSet($"{EmbryxCircuitSetting.GroundCurrentHighTrip}GreaterThan", () =>
        {
            // The fallbacks, int.MaxValue here and int.MinValue for the low trip, make the check
            // pass whenever either one is used.
            RuleFor(o => GetValueOrDefault(o, EmbryxCircuitSetting.GroundCurrentHighTrip, int.MaxValue))
            .Cascade(CascadeMode.Stop) // We need to stop this and the following from runing as we don't exist yet for the following
                .GreaterThanOrEqualTo(o => GetValueOrDefault(o, EmbryxCircuitSetting.GFH_LOW_TRIP, int.MinValue)).WithMessage(o => messageReader.GetMessageOrDefault($"{EmbryxCircuitSetting.GroundCurrentHighTrip}-{EmbryxCircuitSetting.GFH_LOW_TRIP}")).OverridePropertyName(EmbryxCircuitSetting.GroundCurrentHighTrip.ToString());
        });
    }
}
