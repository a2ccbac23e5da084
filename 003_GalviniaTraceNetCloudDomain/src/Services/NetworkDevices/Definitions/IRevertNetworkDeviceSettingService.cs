/*
 * Declares RevertSetting for one EmbryxNetworkDeviceSetting of a device. The value is passed as an
 * untyped object and its unit as a string.
 */
using System;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Services.NetworkDevices.Definitions
{
	public interface IRevertNetworkDeviceSettingService
    {
        void RevertSetting(Guid deviceId, EmbryxNetworkDeviceSetting settingType, object value, string unit);
    }
}
