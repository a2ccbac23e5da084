/*
 * Records deletion of a network device. The NetworkDeviceBase entity is hidden from both JSON
 * serializers, and six of its values are exposed as flat properties that the serializers write
 * instead.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.NetworkDevices;

namespace Galvinia.TraceNetCloud.Domain.Events.NetworkDevices;

public class NetworkDeviceDeletedEvent : DomainEventBase<NetworkDeviceDeletedEvent>
{
    public NetworkDeviceDeletedEvent(NetworkDeviceBase networkDevice)
    {
        NetworkDevice = networkDevice;
    }

    [Newtonsoft.Json.JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public NetworkDeviceBase NetworkDevice { get; }
    /// <summary>
    /// These read the held entity each time they are accessed, including during serialization, so
    /// the entity must still be present when the event is written.
    /// </summary>
    public Guid DeviceId => NetworkDevice.DeviceId;
    public string Name => NetworkDevice.Name;
    public string DeviceType => NetworkDevice.DeviceType;
    public string ExternalId => NetworkDevice.ExternalId;
    public bool IsAvailable => NetworkDevice.IsAvailable;
    public Guid? LocationId => NetworkDevice.LocationId;
}
