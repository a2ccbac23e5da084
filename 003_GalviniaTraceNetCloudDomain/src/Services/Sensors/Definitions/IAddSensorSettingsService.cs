/*
 * Declares AddSettings for a sensor found by external id. The map is keyed by EmbryxSensorSetting
 * alone, so each setting type has one value.
 */
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Services.Sensors.Definitions
{
    public interface IAddSensorSettingsService
    {
        void AddSettings(string commandExternalId,
            IReadOnlyDictionary<EmbryxSensorSetting, UnitValue> commandSettings);
    }
}
