/*
 * Reports a device setting that changed, given by type id and name. It carries the new value as
 * text with its units, the device's address, id and index, the original event time, and its
 * hierarchy names.
 */
using System;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Messaging.DomainEvents;

public interface ISettingChangedEvent : IHaveDeviceNameHierarchy
{
    string DeviceAddress { get; }
    Guid DeviceId { get; }
    ushort SettingTypeId { get; }
    string SettingTypeName { get; }
    byte DeviceIndex { get; }
    string Value { get; }
    Unit Units { get; }
    DateTimeOffset OriginalEventTimestamp { get; }
}
