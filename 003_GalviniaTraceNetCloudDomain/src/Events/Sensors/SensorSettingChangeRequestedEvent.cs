/*
 * Records a requested change to a sensor setting. It holds the sensor identity and external id,
 * the setting type, the current and requested values, a unit string and a device index. It can
 * produce a setting-change message with the same fields as the panel events.
 */
using System;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;

namespace Galvinia.TraceNetCloud.Domain.Events.Sensors;

public class SensorSettingChangeRequestedEvent : DomainEventBase<SensorSettingChangeRequestedEvent>, ICreateSettingChangeMessage
{
    public SensorSettingChangeRequestedEvent(Guid sensorId, string sensorName, string externalId,
        EmbryxSensorSetting settingType, string currentValue, string requestedValue, string unit, byte deviceIndex)
    {
        SensorId = sensorId;
        SensorName = sensorName;
        ExternalId = externalId;
        SettingType = settingType;
        CurrentValue = currentValue;
        RequestedValue = requestedValue;
        Unit = unit;
        DeviceIndex = deviceIndex;
    }

    public Guid SensorId { get; }
    public string SensorName { get; }
    /// <summary>
    /// Constant text, so every message from this event reports DeviceType "Sensor".
    /// </summary>
    public string DeviceType => "Sensor";
    public string ExternalId { get; }
    public EmbryxSensorSetting SettingType { get; }
    public string CurrentValue { get; }
    public string RequestedValue { get; }
    public string Unit { get; }
    public byte DeviceIndex { get; }

    /// <summary>
    /// Maps SensorId and SensorName to the generic DeviceId and DeviceName, writes SettingType as
    /// its enum name, and converts Unit through ToDisplayUnit. DeviceIndex is not included in the
    /// message.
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
            CurrentValue,
            RequestedValue
        };
    }
}
