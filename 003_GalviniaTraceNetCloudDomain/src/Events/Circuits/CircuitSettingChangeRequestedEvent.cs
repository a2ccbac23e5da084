/*
 * Event recording that a circuit setting change has been asked for, with the current and requested
 * values in server units and, optionally, in display units. ToSettingChangeMessage builds the
 * outgoing message from the display values. UpdateSettingType lets the setting type be replaced
 * after creation.
 */
using System;
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Events.Circuits;

public class CircuitSettingChangeRequestedEvent : DomainEventBase<CircuitSettingChangeRequestedEvent>, IMutateCircuitSetting, ICreateSettingChangeMessage
{
    public CircuitSettingChangeRequestedEvent(Guid circuitId,
        string circuitName,
        string externalId,
        EmbryxCircuitSetting settingType,
        byte deviceIndex,
        UnitValue currentServerUnitValue,
        UnitValue requestedServerUnitValue,
        UnitValue? currentDisplayUnitValue = null, // Optional parameter
        UnitValue? requestedDisplayUnitValue = null) // Optional parameter
    {
        CircuitId = circuitId;
        CircuitName = circuitName;
        ExternalId = externalId;
        SettingType = settingType;
        CurrentServerUnitValue = currentServerUnitValue;
        RequestedServerUnitValue = requestedServerUnitValue;
        // When no display value is given, the server value is used as it is, so a caller that
        // omits both ends up with display values in server units.
        CurrentDisplayUnitValue = currentDisplayUnitValue ?? currentServerUnitValue;
        RequestedDisplayUnitValue = requestedDisplayUnitValue ?? requestedServerUnitValue;
        DeviceIndex = deviceIndex;
    }

    public Guid CircuitId { get; }
    public string CircuitName { get; }

    public string DeviceType => "Circuit";

    public string ExternalId { get; }

    public EmbryxCircuitSetting SettingType { get; private set; }

    public UnitValue CurrentServerUnitValue { get; }

    public UnitValue RequestedServerUnitValue  { get; }

    public UnitValue CurrentDisplayUnitValue { get; }

    public UnitValue RequestedDisplayUnitValue  { get; }

    public byte DeviceIndex { get; }

    public object ToSettingChangeMessage()
    {
        // Unit comes from the current display value only; the requested display value's unit is
        // not sent.
        return new
        {
            DeviceId = CircuitId,
            DeviceName = CircuitName,
            DeviceType,
            ExternalId,
            SettingType = SettingType.ToString(),
            Unit= CurrentDisplayUnitValue.Unit,
            CurrentValue = CurrentDisplayUnitValue.Value,
            RequestedValue= RequestedDisplayUnitValue.Value,
            DeviceIndex
        };
    }

    /// <summary>
    /// This is the only change possible after construction; the values and units stay as given.
    /// </summary>
    public void UpdateSettingType(EmbryxCircuitSetting newSettingType)
    {
        SettingType = newSettingType;
    }
}
