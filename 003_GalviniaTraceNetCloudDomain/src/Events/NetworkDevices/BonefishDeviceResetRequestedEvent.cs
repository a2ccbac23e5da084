/*
 * Carries a request to reset a Bonefish device, naming it by Guid and external id; the Reset flag
 * is stored exactly as passed.
 */
using System;
using Galvinia.TraceNetCloud.Core.Domain.Events;

namespace Galvinia.TraceNetCloud.Domain.Events.NetworkDevices;

public class BonefishDeviceResetRequestedEvent : DomainEventBase<BonefishDeviceResetRequestedEvent>
{
    public BonefishDeviceResetRequestedEvent(Guid networkDeviceId, bool reset, string externalId)
    {
        NetworkDeviceId = networkDeviceId;
        ExternalId = externalId;
        Reset = reset;
    }

    public Guid NetworkDeviceId { get; }
    public bool Reset { get; }
    public string ExternalId { get; }
}
