/*
 * Event recording that a change to an indexed setting has been asked for but not yet applied,
 * holding the device id, the setting type as a boxed enum, and the current and requested indexed
 * values.
 */
using System;
using Galvinia.TraceNetCloud.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.TraceNetCloud.Domain.ValueObjects;

namespace Galvinia.TraceNetCloud.Domain.Entities;

public class IndexedSettingChangeRequestedEvent : DomainEventBase<IndexedSettingChangeRequestedEvent>, ICreateSettingChangeMessage
{
    public IndexedSettingChangeRequestedEvent(Guid deviceId, object settingType, IndexedUnitValue currentIndexedUnitValue, IndexedUnitValue requestedIndexedUnitValue)
    {
        DeviceId = deviceId;
        SettingType = settingType;
        CurrentIndexedUnitValue = currentIndexedUnitValue;
        RequestedIndexedUnitValue = requestedIndexedUnitValue;
    }

    public Guid DeviceId { get; }
    public object SettingType { get; }
    public IndexedUnitValue CurrentIndexedUnitValue { get; }
    public IndexedUnitValue RequestedIndexedUnitValue { get; }

    /// <summary>
    /// Unit and Value come from the current setting. Of the requested setting only the value is
    /// sent, as NewValue, and DeviceType is left empty.
    /// </summary>
    public object ToSettingChangeMessage()
    {
        return new
        {
            DeviceId,
            DeviceType = "",
            SettingName = SettingType.ToString(),
            CurrentIndexedUnitValue.Unit,
            CurrentIndexedUnitValue.Value,
            NewValue=RequestedIndexedUnitValue.Value,
        };
    }
}
