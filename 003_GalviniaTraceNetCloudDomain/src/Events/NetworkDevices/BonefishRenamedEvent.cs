/*
 * Records a Bonefish rename as an immutable set of the device Guid, its external id, and the name
 * before and after the change.
 */
using System;
using Galvinia.TraceNetCloud.Core.Domain.Events;

namespace Galvinia.TraceNetCloud.Domain.Events.NetworkDevices;

public class BonefishRenamedEvent : DomainEventBase<BonefishRenamedEvent>
{
    public BonefishRenamedEvent(Guid deviceId, string externalId, string oldName, string newName)
    {
        DeviceId = deviceId;
        ExternalId = externalId;
        OldName = oldName;
        NewName = newName;
    }

    public Guid DeviceId { get; }
    public string ExternalId { get; }
    public string OldName { get; }
    public string NewName { get; }
}
