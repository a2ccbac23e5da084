/*
 * Records a sensor setting that has taken a new value, keeping both the old and new values and the
 * device index. Its setting-change message has the same fields as the requested-change event.
 */
using System;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;

namespace Galvinia.TraceNetCloud.Domain.Events.Sensors;

public class SensorSettingChangedEvent : DomainEventBase<SensorSettingChangedEvent>, ICreateSettingChangeMessage
{
    public SensorSettingChangedEvent(Guid sensorId, string sensorName, string externalId,
        EmbryxSensorSetting settingType, string oldValue, string newValue, string unit, byte deviceIndex)
    {
        SensorId = sensorId;
        SensorName = sensorName;
        ExternalId = externalId;
        SettingType = settingType;
        OldValue = oldValue;
        NewValue = newValue;
        Unit = unit;
        DeviceIndex = deviceIndex;
    }

    public Guid SensorId { get; }
    public string SensorName { get; }
    public string DeviceType => "Sensor";
    public string ExternalId { get; }
    public EmbryxSensorSetting SettingType { get; }
    public string OldValue { get; }
    public string NewValue { get; }
    public string Unit { get; }
    public byte DeviceIndex { get; }

    /// <summary>
    /// Writes NewValue into both CurrentValue and RequestedValue and leaves out OldValue and
    /// DeviceIndex. For example, a change from "10" to "12" gives "12" in both fields.
    /// </summary>
    public object ToSettingChangeMessage()
    {
        return new
        {
            DeviceId = SensorId,
            DeviceName = SensorName,
            DeviceType,
            ExternalId,
            SettingType = SettingType.ToString(),
            Unit = Unit.ToDisplayUnit(),
            CurrentValue = NewValue,
            RequestedValue = NewValue
        };
    }
}
