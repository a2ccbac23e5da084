/*
 * Bridge form of a network-device setting change request. It adds no members, and its constructor
 * forwards all nine arguments to NetworkDeviceSettingChangeRequestedEvent in the same order, so
 * only its runtime type differs.
 */
using System;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Events.NetworkDevices;

public class BridgeSettingChangeRequestedEvent : NetworkDeviceSettingChangeRequestedEvent
{
    public BridgeSettingChangeRequestedEvent(Guid networkDeviceId, string networkDeviceName, string deviceType, string externalId,
        EmbryxNetworkDeviceSetting settingType, string currentValue, string requestedValue, 
        string oldSettingUnit, byte deviceIndex) :
        base(networkDeviceId, networkDeviceName, deviceType, externalId,
            settingType, currentValue, requestedValue, oldSettingUnit, deviceIndex)
    {
    }
}
