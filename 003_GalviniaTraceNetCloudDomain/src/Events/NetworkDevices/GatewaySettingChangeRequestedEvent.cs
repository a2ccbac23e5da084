/*
 * Gateway form of a network-device setting change request. It declares nothing of its own and
 * passes all nine constructor arguments straight to NetworkDeviceSettingChangeRequestedEvent, so
 * it differs only in runtime type.
 */
using System;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Events.NetworkDevices;

public class GatewaySettingChangeRequestedEvent : NetworkDeviceSettingChangeRequestedEvent
{
    public GatewaySettingChangeRequestedEvent(Guid networkDeviceId, string networkDeviceName, string deviceType, string externalId,
        EmbryxNetworkDeviceSetting settingType, string currentValue, string requestedValue, 
        string oldSettingUnit, byte deviceIndex) :
        base(networkDeviceId, networkDeviceName, deviceType, externalId,
            settingType, currentValue, requestedValue, oldSettingUnit, deviceIndex)
    {
    }
}
