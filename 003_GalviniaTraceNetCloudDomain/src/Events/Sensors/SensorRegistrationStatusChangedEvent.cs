/*
 * Records a sensor's registration status change as the sensor Guid, its external id, and the old
 * and new DeviceRegistrationStatus values. The constructor does not require the two values to
 * differ.
 */
using System;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Domain.Events.Sensors;

public class SensorRegistrationStatusChangedEvent : DomainEventBase<SensorRegistrationStatusChangedEvent>
{
    public SensorRegistrationStatusChangedEvent(Guid sensorId, string externalId,
        DeviceRegistrationStatus oldValue, DeviceRegistrationStatus newValue)
    {
        SensorId = sensorId;
        ExternalId = externalId;
        OldValue = oldValue;
        NewValue = newValue;
    }

    public Guid SensorId { get; }
    public string ExternalId { get; }
    public DeviceRegistrationStatus OldValue { get; }
    public DeviceRegistrationStatus NewValue { get; }
}
