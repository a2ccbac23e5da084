/*
 * Declares validation of a map of controller settings, keyed by (EmbryxControllerSetting, zone
 * number byte), against a DeviceType. It returns a FluentValidation ValidationResult and takes an
 * optional throwIfInvalid flag that defaults to false.
 */
using System.Collections.Generic;
using FluentValidation.Results;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions
{
    public interface IControllerSettingValidationService
    {
        ValidationResult ValidateControllerSettings(IReadOnlyDictionary<(EmbryxControllerSetting SettingType, byte ZoneNumber), UnitValue> settings, DeviceType controllerType, bool throwIfInvalid = false);
    }
}
