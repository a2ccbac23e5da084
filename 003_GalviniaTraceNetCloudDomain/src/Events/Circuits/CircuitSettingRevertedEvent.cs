/*
 * Event for a circuit setting change whose request timed out, holding the current and requested
 * values as strings with their server and display units. Its only public behaviour is building an
 * informational "Timed Out" app message that names the circuit and setting. The values, units and
 * device index are kept on the event, but none of them appear in that message.
 */
using System;
using ServiceStack;
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Attributes;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Helper;

namespace Galvinia.TraceNetCloud.Domain.Events.Circuits;

public class CircuitSettingRevertedEvent : DomainEventBase<CircuitSettingRevertedEvent>, ICreateSettingTimeoutAppMessage
{
    public CircuitSettingRevertedEvent(Guid circuitId, string circuitName, string externalId, EmbryxCircuitSetting settingType, string currentValue, string requestedValue, Unit serverUnit, Unit displayUnit, byte deviceIndex)
    {
        CircuitId = circuitId;
        CircuitName = circuitName;
        ExternalId = externalId;
        SettingType = settingType;
        CurrentValue = currentValue;
        RequestedValue = requestedValue;
        ServerUnit = serverUnit;
        DisplayUnit = displayUnit;
        DeviceIndex = deviceIndex;
    }

    public Guid CircuitId { get; }
    public string CircuitName { get; }
    public string ExternalId { get; }

    public EmbryxCircuitSetting SettingType { get; }

    public string CurrentValue { get; }
    public string RequestedValue { get; }

    public Unit ServerUnit { get; }
    public Unit DisplayUnit { get; }
    public byte DeviceIndex { get; }

    public object ToSettingTimeoutAppMessage()
    {
        // Only GroundFaultCurrentThreshold gets a suffix, which names unsupported controller
        // firmware as another possible cause.
        var portFirmwarePortion =
            SettingType == EmbryxCircuitSetting.GroundFaultCurrentThreshold
                ? " or Controller's firmware version does not support this option"
                : "";
        // The text uses the enum member name and no values. For example, a circuit named HT-1 with
        // that setting gives "HT-1 GroundFaultCurrentThreshold change timed out or Controller's
        // firmware version does not support this option".
        return new
        {
            MessageHeader = "Timed Out",
            MessagePriority = "Info",
            MessageText = $"{CircuitName} {SettingType} change timed out{portFirmwarePortion}"
        };
    }

    private string ConvertToDisplayUnits(string value)
    {
        var settingMetadata = SettingType.EmbryxSettingMetadata();
        if (ServerUnit == DisplayUnit || !settingMetadata.ValueType.IsNumericType())
            return value;

        var format = settingMetadata.ValueType.IsIntegerType() ? "F0" : "F1";
        var num = double.Parse(value);
        var isDelta = SettingType == EmbryxCircuitSetting.SetPointDeadBandTemperature;
        var convertedValue = UnitConverter.Convert(num, ServerUnit, DisplayUnit, isDelta);

        return convertedValue.ToString(format);
    }
}
