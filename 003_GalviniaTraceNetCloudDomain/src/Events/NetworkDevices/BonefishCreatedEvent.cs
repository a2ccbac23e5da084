/*
 * Records the creation of a Bonefish device. The entity itself is hidden from both Newtonsoft and
 * System.Text.Json, and six of its values are written instead as flat properties.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.NetworkDevices;

namespace Galvinia.TraceNetCloud.Domain.Events.NetworkDevices;

public class BonefishCreatedEvent : DomainEventBase<BonefishCreatedEvent>
{
    public BonefishCreatedEvent(Bonefish newDevice)
    {
        NewDevice = newDevice;
    }

    [Newtonsoft.Json.JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public Bonefish NewDevice { get; }
    /// <summary>
    /// Each flat property reads the held entity on every access, so it shows the entity's state
    /// when read, not its state when the event was built.
    /// </summary>
    public Guid DeviceId => NewDevice.DeviceId;
    public string Name => NewDevice.Name;
    public string DeviceType => NewDevice.DeviceType;
    public string ExternalId => NewDevice.ExternalId;
    public bool IsAvailable => NewDevice.IsAvailable;
    public Guid? LocationId => NewDevice.LocationId;
}
