/*
 * Builds the complete circuit-setting validator by merging the rules of separate validators into
 * one, each given the same message reader. The groups are temperature setpoints, current
 * setpoints, ground current setpoints and other settings. The last validator included adds a range
 * check that sits in a named rule set.
 */
using FluentValidation;
using Galvinia.TraceNetCloud.Domain.Validation.BaseValidator;
using Galvinia.TraceNetCloud.Domain.Validation.Circuits.CurrentSetPoints;
using Galvinia.TraceNetCloud.Domain.Validation.Circuits.GroundCurrentSetPoints;
using Galvinia.TraceNetCloud.Domain.Validation.Circuits.OtherSettings;
using Galvinia.TraceNetCloud.Domain.Validation.Circuits.TemperatureSetPoints;
using Galvinia.TraceNetCloud.Domain.Validation.RuleEngine;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Validation.Circuits;

public class CircuitSettingsValidator
: SettingValidatorBase<EmbryxCircuitSetting>
{
    /// <summary>
    /// Each Include copies the included validator's rules into this one, so a single Validate call
    /// on a circuit setting runs every group. The rules run in the order they are included.
    /// </summary>
    public CircuitSettingsValidator(IValidationMessageReader messageReader)
    {
        //======Temperature Setpoints======
        Include(new Circuit_TemperatureHighTripValidator(messageReader));
        Include(new Circuit_TemperatureHighAlarmValidator(messageReader));
        Include(new Circuit_TemperatureMaximumValidator(messageReader));
        Include(new Circuit_TemperatureMaintainValidator(messageReader));
        Include(new Circuit_TemperatureLowAlarmValidator(messageReader));

        //======Current Setpoints======
        Include(new Circuit_CurrentHighTripValidator(messageReader));
        Include(new Circuit_CurrentHighAlarmValidator(messageReader));
        Include(new Circuit_CurrentLowAlarmValidator(messageReader));

        //======Ground Current Setpoints======
        Include(new Circuit_GroundCurrentHighTripValidator(messageReader));
        Include(new Circuit_GroundCurrentHighAlarmValidator(messageReader));

        //======Other Settings======
        Include(new Circuit_PowerClampValidator(messageReader));
        Include(new Circuit_SensorFailureModeValidator(messageReader));

        // This range check sits in a named rule set. It runs only when the caller asks for that
        // rule set, not during default validation.
        Include(new Circuit_AllSettingsValidator(messageReader));
    }
}
