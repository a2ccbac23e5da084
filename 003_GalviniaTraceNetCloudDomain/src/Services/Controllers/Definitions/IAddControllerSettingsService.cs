/*
 * Declares AddSettings twice: one overload finds the target by a string external id, the other by
 * a Guid device id. Both take the same read-only map from (EmbryxControllerSetting,
 * ProductInstanceId byte) to UnitValue.
 */
using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Domain.ValueObjects;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions
{
    public interface IAddControllerSettingsService
    {
        void AddSettings(string commandExternalId,
            IReadOnlyDictionary<(EmbryxControllerSetting Setting, byte ProductInstanceId), UnitValue> commandSettings);

        void AddSettings(Guid deviceId,
            IReadOnlyDictionary<(EmbryxControllerSetting Setting, byte ProductInstanceId), UnitValue> commandSettings);
    }
}
