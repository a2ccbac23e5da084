/*
 * Declares UpdateSettings with an optional panel id, a device id, a map from
 * (EmbryxControllerSetting, ControllerIndex byte) to UnitValue, and a validateOnly flag that has
 * no default.
 */
using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions
{
    public interface IUpdateControllerSettingsService
    {
        void UpdateSettings(
            Guid? panelId,
            Guid commandDeviceId,
            IReadOnlyDictionary<(EmbryxControllerSetting Setting, byte ControllerIndex), UnitValue> commandSettings,
            bool validateOnly);
    }
}
