/*
 * Names five value-range dictionaries, numbered 0 to 4 in declaration order.
 */
namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.ValueRanges;

public enum ValueRangeDictionaries
{
    LowCurrentAlarmValueRanges,
    ControlSoftStartValueRanges,
    RtdControlModeValueRanges,
    ModbusAddressValueRanges,
    ModbusSubaddressValueRanges
}
