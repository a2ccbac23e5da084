/*
 * Event recording that an indexed setting has changed on a device, with the setting type kept as a
 * boxed enum and the old and new indexed values.
 */
using System;
using Galvinia.TraceNetCloud.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.TraceNetCloud.Domain.ValueObjects;

namespace Galvinia.TraceNetCloud.Domain.Entities;

public class IndexedSettingChangedEvent : DomainEventBase<IndexedSettingChangedEvent>, ICreateSettingChangeMessage
{
    public IndexedSettingChangedEvent(Guid deviceId, object settingType, IndexedUnitValue oldIndexedUnitValue, IndexedUnitValue newIndexedUnitValue)
    {
        DeviceId = deviceId;
        SettingType = settingType;
        OldIndexedUnitValue = oldIndexedUnitValue;
        NewIndexedUnitValue = newIndexedUnitValue;
    }

    public Guid DeviceId { get; }
    public object SettingType { get; }
    public IndexedUnitValue OldIndexedUnitValue { get; }
    public IndexedUnitValue NewIndexedUnitValue { get; }

    /// <summary>
    /// The unit sent is the old value's unit. The new value contributes only NewValue, and
    /// SettingName is the enum member's name from ToString.
    /// </summary>
    public object ToSettingChangeMessage()
    {
        return new
        {
            DeviceId,
            DeviceType = "",
            SettingName = SettingType.ToString(),
            OldIndexedUnitValue.Unit,
            OldIndexedUnitValue.Value,
            NewValue= NewIndexedUnitValue.Value,
        };
    }
}
