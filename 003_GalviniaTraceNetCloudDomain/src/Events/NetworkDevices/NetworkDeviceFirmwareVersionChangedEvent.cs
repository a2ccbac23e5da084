/*
 * Records a new firmware version for a network device. It stores the device Guid and type, the
 * previous value as passed in OldSettingCurrentValue, and the new version string.
 */
using System;
using Galvinia.TraceNetCloud.Core.Domain.Events;

namespace Galvinia.TraceNetCloud.Domain.Events.NetworkDevices;

public class NetworkDeviceFirmwareVersionChangedEvent : DomainEventBase<NetworkDeviceFirmwareVersionChangedEvent>
{
    public NetworkDeviceFirmwareVersionChangedEvent(Guid deviceId, string deviceType, string oldSettingCurrentValue, string newFirmwareVersion)
    {
        DeviceId = deviceId;
        DeviceType = deviceType;
        OldSettingCurrentValue = oldSettingCurrentValue;
        NewFirmwareVersion = newFirmwareVersion;
    }

    public Guid DeviceId { get; }
    public string DeviceType { get; }
    public string OldSettingCurrentValue { get; }
    public string NewFirmwareVersion { get; }
}
