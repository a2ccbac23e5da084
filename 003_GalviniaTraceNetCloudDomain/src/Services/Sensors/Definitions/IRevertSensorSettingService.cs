/*
 * Declares RevertSetting for one EmbryxSensorSetting of a device, with an untyped value and a
 * string unit.
 */
using System;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Services.Sensors.Definitions
{
    public interface IRevertSensorSettingService
    {
        void RevertSetting(Guid deviceId, EmbryxSensorSetting settingType, object value, string unit);
    }
}
