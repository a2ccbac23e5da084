/*
 * Validates circuit settings, keyed by setting type and byte device index, against a controller
 * DeviceType and returns a FluentValidation ValidationResult. The method name refers to index 0
 * even though the key can carry any index.
 */
using FluentValidation.Results;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;

public interface ICircuitSettingValidationService
{
    ValidationResult ValidateCircuitSettingsAtIndex0(
        IReadOnlyDictionary<(EmbryxCircuitSetting settingType, byte deviceIndex), UnitValue> settings,
        DeviceType controllerType);
}
