/*
 * Reports a reading received from a device, identified by its id, address, index and reading type.
 * It carries both a device value with its unit and a display value with its unit, the original
 * event time, and the device's hierarchy names.
 */
using System;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Readings;

namespace Galvinia.TraceNetCloud.Messaging.DomainEvents;

public interface IReadingReceivedEvent : IHaveDeviceNameHierarchy
{
    Guid DeviceId { get; }
    string DeviceAddress { get; }
    EmbryxReadingType ReadingType { get; }
    byte DeviceIndex { get; }
    double DeviceReadingValue { get; }
    string DeviceReadingUnit { get; }
    double DisplayReadingValue { get; }
    string DisplayReadingUnit { get; }
    DateTimeOffset OriginalEventTimestamp { get; }
}
