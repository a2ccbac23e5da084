/*
 * Records a new firmware date for a network device, keeping the device Guid and type. The previous
 * value arrives as a plain string while the new one is a DateTimeOffset, so the two are not in the
 * same form.
 */
using System;
using Galvinia.TraceNetCloud.Core.Domain.Events;

namespace Galvinia.TraceNetCloud.Domain.Events.NetworkDevices;

public class NetworkDeviceFirmwareDateChangedEvent : DomainEventBase<NetworkDeviceFirmwareDateChangedEvent>
{
    public NetworkDeviceFirmwareDateChangedEvent(Guid deviceId, string deviceType, string oldSettingCurrentValue, DateTimeOffset newFirmwareDate)
    {
        DeviceId = deviceId;
        DeviceType = deviceType;
        OldSettingCurrentValue = oldSettingCurrentValue;
        NewFirmwareDate = newFirmwareDate;
    }

    public Guid DeviceId { get; }
    public string DeviceType { get; }
    public string OldSettingCurrentValue { get; }
    public DateTimeOffset NewFirmwareDate { get; }
}
