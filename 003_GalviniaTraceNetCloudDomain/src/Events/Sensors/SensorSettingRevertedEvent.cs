/*
 * Records a sensor setting change that was reverted. It keeps the same fields as a change request,
 * and its only message is a short timeout notice for an app.
 */
using System;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Events.Sensors;

public class SensorSettingRevertedEvent : DomainEventBase<SensorSettingRevertedEvent>, ICreateSettingTimeoutAppMessage
{
    public SensorSettingRevertedEvent(Guid sensorId, string sensorName, string externalId,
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
    public string ExternalId { get; }
    public EmbryxSensorSetting SettingType { get; }
    public string CurrentValue { get; }
    public string RequestedValue { get; }
    public string Unit { get; }
    public byte DeviceIndex { get; }

    /// <summary>
    /// The header is always "Timed Out" and the priority "Info". For a sensor named Tank 3, the
    /// text is "Tank 3 ", then the setting's enum name, then " change timed out". The values, unit
    /// and device index are not included.
    /// </summary>
    public object ToSettingTimeoutAppMessage()
    {
        return new
        {
            MessageHeader = "Timed Out",
            MessagePriority = "Info",
            MessageText = $"{SensorName} {SettingType} change timed out"
        };
    }
}
