/*
 * Event recording that a circuit setting has changed, holding the old and new values as strings in
 * server units along with the server and display units. Consumers read it through several aliases:
 * DeviceId, DeviceAddress, SettingTypeId, Value and Units map onto the circuit id, external id,
 * setting type and display unit, and Value is converted to display units. The site, location,
 * bridge, panel and controller names start null. SetDeviceNameHierarchy fills them and also
 * replaces the circuit name given to the constructor.
 */
using System;
using ServiceStack;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Attributes;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Helper;
using Galvinia.TraceNetCloud.Messaging;
using Galvinia.TraceNetCloud.Messaging.DomainEvents;

namespace Galvinia.TraceNetCloud.Domain.Events.Circuits;

public class CircuitSettingChangedEvent : DomainEventBase<CircuitSettingChangedEvent>,
    IMutateCircuitSetting,
    ICreateSettingChangeMessage,
    ISettingChangedEvent
{
    public CircuitSettingChangedEvent(Guid circuitId, string circuitName, string externalId, EmbryxCircuitSetting settingType, string oldValue, string newValue, Unit serverUnit, Unit displayUnit, byte deviceIndex = 0)
    {
        CircuitId = circuitId;
        CircuitName = circuitName;
        ExternalId = externalId;
        SettingType = settingType;
        OldValue = oldValue;
        NewValue = newValue;
        ServerUnit = serverUnit;
        DisplayUnit = displayUnit;
        DeviceIndex = deviceIndex;
    }

    public Guid CircuitId { get; }
    public string SiteName { get; private set; }
    public string LocationName { get; private set; }
    public string BridgeName { get; private set; }
    public string PanelName { get; private set; }
    public string ControllerName { get; private set; }
    public string CircuitName { get; private set; }

    public string DeviceType => "Circuit";

    public string ExternalId { get; }
    public string DeviceAddress => ExternalId;

    public Guid DeviceId => CircuitId;

    public EmbryxCircuitSetting SettingType { get; private set; }

    public ushort SettingTypeId => (ushort)SettingType;

    public string SettingTypeName => SettingType.ToString();

    public string OldValue { get; }
    public string NewValue { get; }

    public Unit ServerUnit { get; }
    public Unit DisplayUnit { get; }

    public byte DeviceIndex { get; }

    public string Value => ConvertToDisplayUnits(NewValue);

    public Unit Units => DisplayUnit;

    public object ToSettingChangeMessage()
    {
        // CurrentValue and RequestedValue are both the new value converted to display units, and
        // Unit is the display unit's display string.
        return new
        {
            DeviceId = CircuitId,
            DeviceName = CircuitName,
            DeviceType,
            ExternalId,
            SettingType = SettingType.ToString(),
            Unit = DisplayUnit.DisplayString(),
            CurrentValue = ConvertToDisplayUnits(NewValue),
            RequestedValue = ConvertToDisplayUnits(NewValue),
            DeviceIndex
        };
    }

    /// <summary>
    /// Captured once when the event is created, so every read returns the same time.
    /// </summary>
    public DateTimeOffset OriginalEventTimestamp { get; } = DateTimeOffset.UtcNow;

    /// <summary>
    /// Returns the string unchanged when both units are the same or the setting's value type is not
    /// numeric. Otherwise it parses, converts and formats the value with F0 for integer types or F1
    /// for the rest, so a converted 72.4 becomes "72" or "72.4". double.Parse reads with the
    /// current culture and throws FormatException on text that is not a number.
    /// </summary>
    private string ConvertToDisplayUnits(string value)
    {
        var settingMetadata = SettingType.EmbryxSettingMetadata();
        if (ServerUnit == DisplayUnit || !settingMetadata.ValueType.IsNumericType())
            return value;

        var format = settingMetadata.ValueType.IsIntegerType() ? "F0" : "F1";
        var num = double.Parse(value);
        // Only the dead band is a temperature difference, as on the query side; every other
        // setting is converted as a value.
        var isDelta = SettingType == EmbryxCircuitSetting.SetPointDeadBandTemperature;
        var convertedValue = UnitConverter.Convert(num, ServerUnit, DisplayUnit, isDelta);

        return convertedValue.ToString(format);
    }

    /// <summary>
    /// Changing the type also changes how ConvertToDisplayUnits treats the values, because it reads
    /// the type's metadata on every call.
    /// </summary>
    public void UpdateSettingType(EmbryxCircuitSetting newSettingType)
    {
        SettingType = newSettingType;
    }

    internal void SetDeviceNameHierarchy(IHaveDeviceNameHierarchy? deviceNameHierarchy)
    {
        // This overwrites CircuitName as well, so a null hierarchy blanks the name the constructor
        // stored.
        SiteName = deviceNameHierarchy?.SiteName ?? string.Empty;
        LocationName = deviceNameHierarchy?.LocationName ?? string.Empty;
        BridgeName = deviceNameHierarchy?.BridgeName ?? string.Empty;
        PanelName = deviceNameHierarchy?.PanelName ?? string.Empty;
        ControllerName = deviceNameHierarchy?.ControllerName ?? string.Empty;
        CircuitName = deviceNameHierarchy?.CircuitName ?? string.Empty;
    }
}
