/*
 * Records a network device's availability change as the device Guid, its external id, and the old
 * and new status flags. The constructor does not check that the two flags differ.
 */
using System;
using Galvinia.TraceNetCloud.Core.Domain.Events;

namespace Galvinia.TraceNetCloud.Domain.Events.NetworkDevices;

public class NetworkDeviceAvailabilityChangedEvent : DomainEventBase<NetworkDeviceAvailabilityChangedEvent>
{
    public NetworkDeviceAvailabilityChangedEvent(Guid deviceId, string externalId, bool oldStatus, bool newStatus)
    {
        DeviceId = deviceId;
        ExternalId = externalId;
        OldStatus = oldStatus;
        NewStatus = newStatus;
    }

    public Guid DeviceId { get; }
    public string ExternalId { get; }
    public bool OldStatus { get; }
    public bool NewStatus { get; }
}
