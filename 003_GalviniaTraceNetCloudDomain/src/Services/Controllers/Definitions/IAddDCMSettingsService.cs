/*
 * Declares AddSettings for a DCM entity that the caller has already loaded and passes by
 * reference, not by id. The settings come as a read-only map from (EmbryxControllerSetting, zone
 * number byte) to UnitValue.
 */
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using System.Collections.Generic;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions
{
    public interface IAddDCMSettingsService
    {
        void AddSettings(DCM controller,
            IReadOnlyDictionary<(EmbryxControllerSetting SettingType, byte ZoneNumber), UnitValue> settings);
    }
}
